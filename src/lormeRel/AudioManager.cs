using UnityEngine;
using System.Collections.Generic;

namespace lormeRel
{
    /// <summary>
    /// Sound effects and music by clip name, loaded once from Resources/sound/ and kept. Effects
    /// follow Config.mSoundEnable, music follows Config.mMusicEnable.
    /// </summary>
    public static class AudioManager
    {
        private static Dictionary<string, AudioClip> mClips = new Dictionary<string, AudioClip>();

        public static AudioClip addClip(string name)
        {
            AudioClip clip;
            if (!mClips.TryGetValue(name, out clip))
            {
                clip = Resources.Load<AudioClip>("sound/" + name);
                mClips[name] = clip;
            }
            return clip;
        }

        public static void playAudio(AudioSource source, string name)
        {
            if (!Config.mSoundEnable || string.IsNullOrEmpty(name))
            {
                return;
            }
            playAudio(source, addClip(name));
        }

        public static void playAudio(AudioSource source, AudioClip clip)
        {
            if (!Config.mSoundEnable || source == null || clip == null)
            {
                return;
            }
            source.PlayOneShot(clip);
        }

        /// <summary>
        /// Makes name the source's looping music; it starts only while music is on.
        /// </summary>
        public static void playMusic(AudioSource source, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return;
            }
            source.clip = addClip(name);
            playMusic(source);
        }

        /// <summary>
        /// Starts the source's own music again (the music switch turned back on).
        /// </summary>
        public static void playMusic(AudioSource source)
        {
            if (!Config.mMusicEnable || source.clip == null)
            {
                return;
            }
            source.loop = true;
            source.Play();
        }

        public static void stopMusic(AudioSource source)
        {
            source.Stop();
        }
    }
}
