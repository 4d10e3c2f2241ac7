// Stand-in for Unity's camera, renderers, particles, audio and WWW (UnityEngine): plain state, an orthographic
// camera mapping the 960x540 screen into the world, a simple particle emitter, silent audio, WWW over HttpClient or files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public Rect rect = new Rect(0, 0, 1, 1);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        public float aspect => pixelRect.width / pixelRect.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject root in Engine.RootObjects())
                    foreach (GameObject g in root.Tree())
                        if (g.CompareTag("MainCamera") && g.activeInHierarchy)
                            foreach (Component c in g.components)
                                if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Rect r = pixelRect;
            var l = new Vector3(((s.x - r.x) / r.width - 0.5f) * 2 * orthographicSize * aspect, ((s.y - r.y) / r.height - 0.5f) * 2 * orthographicSize, s.z);
            return transform.position + transform.rotation * l;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        bool seen;
        /// <summary>
        /// A renderer without its own bounds, such as a MeshRenderer or a TrailRenderer, gets a
        /// zero-size box at its object's position in this stub, while Unity's bounds enclose what
        /// the renderer draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // after LateUpdate: a renderer entering or leaving every camera's view tells its object's scripts once they have started
        internal static void UpdateVisibility()
        {
            var views = new List<Rect>();
            foreach (Camera c in Object.FindObjectsOfType<Camera>())
            {
                float h = c.orthographicSize, w = h * c.aspect;
                Vector3 p = c.transform.position;
                // The view box here uses only each camera's position, orthographic size and
                // aspect, and ignores its rotation and depth, while Unity tests renderers against
                // each camera's full view volume.
                views.Add(new Rect(p.x - w, p.y - h, 2 * w, 2 * h));
            }
            foreach (GameObject root in Engine.RootObjects())
                foreach (GameObject g in root.Tree())
                    foreach (Component k in g.components.ToArray())
                    {
                        if (!(k is Renderer r)) continue;
                        bool v = false;
                        if (r.enabled && g.activeInHierarchy)
                        {
                            Bounds b = r.bounds;
                            var br = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
                            foreach (Rect view in views) v |= view.Overlaps(br) || view.Contains(b.center);
                        }
                        if (v == r.seen || g.components.Exists(c => c is MonoBehaviour m && !m.started && m.isActiveAndEnabled)) continue;
                        r.seen = v;
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour mb && mb.started && !mb.destroyed) Engine.Call(mb, v ? "OnBecameVisible" : "OnBecameInvisible");
                    }
        }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = Vector3.Scale(sprite.bounds.size, transform.lossyScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public Color endColor = Color.white;
        /// <summary>
        /// Empty in this stub, so no trail points are removed, while Unity's Clear removes all
        /// points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public enum ParticleSystemSimulationSpace { Local = 0, World = 1 }

    // emits along the object's forward axis while playing; particles age out after startLifetime
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float remainingLifetime, startLifetime;
        }
        public float startLifetime = 5, startSpeed = 5, emissionRate = 10, duration = 5;
        public bool loop = true, playOnAwake = true;
        public ParticleSystemSimulationSpace simulationSpace;
        readonly List<Particle> live = new List<Particle>();
        bool playing, begun;
        float age, owed;
        int stepped = -1;

        public bool isPlaying { get { Sim(); return playing; } }
        public int particleCount { get { Sim(); return live.Count; } }
        public void Play() { Sim(); playing = true; }
        public void Stop() { Sim(); playing = false; age = 0; }
        public int GetParticles(Particle[] particles)
        {
            Sim();
            int n = Math.Min(particles.Length, live.Count);
            for (int i = 0; i < n; i++) particles[i] = live[i];
            return n;
        }

        void Spawn()
        {
            bool world = simulationSpace == ParticleSystemSimulationSpace.World;
            // Every particle here starts at the emitter's centre and moves straight along the
            // forward axis, while Unity's default emission shape is a cone that gives particles
            // spread-out directions.
            live.Add(new Particle
            {
                position = world ? transform.position : Vector3.zero,
                velocity = (world ? transform.forward : Vector3.forward) * startSpeed,
                remainingLifetime = startLifetime, startLifetime = startLifetime,
            });
        }

        // advance to the current frame (lazily: once per frame when asked)
        void Sim()
        {
            if (!begun) { begun = true; playing = playOnAwake; stepped = Engine.FrameCount; }
            for (; stepped < Engine.FrameCount; stepped++)
            {
                if (!go.activeInHierarchy) continue;
                float dt = Time.deltaTime;
                for (int i = live.Count - 1; i >= 0; i--)
                {
                    Particle p = live[i];
                    p.remainingLifetime -= dt;
                    p.position += p.velocity * dt;
                    if (p.remainingLifetime <= 0) live.RemoveAt(i); else live[i] = p;
                }
                if (!playing) continue;
                age += dt;
                if (!loop && age > duration) { playing = false; continue; }
                for (owed += emissionRate * dt; owed >= 1; owed--) Spawn();
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool playing, paused;
        float startedAt;
        public bool isPlaying
        {
            get
            {
                if (playing && !paused && !loop && clip != null && Time.unscaledTime - startedAt >= clip.length) playing = false;
                return playing && !paused;
            }
        }
        public void Play() { if (clip == null) return; playing = true; paused = false; startedAt = Time.unscaledTime; }
        public void Stop() { playing = paused = false; }
        public void Pause() { if (playing) paused = true; }
        /// <summary>
        /// Empty in this stub, so the clip is not played and isPlaying is unchanged, while Unity
        /// plays the given clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, RGBA4444 = 13 }

    // HTTP GET on a background task (file:// and plain paths are read from disk); a coroutine yield waits for it
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task task;
        byte[] data;
        string err;

        public WWW(string url)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    if (url.StartsWith("http://") || url.StartsWith("https://"))
                    {
                        var r = await http.GetAsync(url);
                        data = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                    else data = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                }
                catch (Exception e) { err = e.InnerException?.Message ?? e.Message; data = new byte[0]; }
            });
        }
        public bool isDone => task.IsCompleted;
        // The player loop runs faster than real time, so a frame waits for the answer: the
        // coroutine resumes on the frame after the request, whatever the network's speed.
        public override bool keepWaiting { get { task.Wait(); return false; } }
        public string error { get { task.Wait(); return err; } }
        public byte[] bytes { get { task.Wait(); return data; } }
        public string text { get { task.Wait(); return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
        /// <summary>
        /// Empty in this stub, so a request still running is not stopped, while Unity's Dispose
        /// aborts the download and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
