// Stand-in for the Spine runtime's Skeleton, SkeletonData, Bone, Skin and attachments (namespace Spine): a blank
// skeleton. Its data knows any animation asked for (1 s long); a bone asked for sits at the skeleton's origin; the
// default skin holds no attachments.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public SkeletonData data;
        readonly Dictionary<string, Bone> bones = new Dictionary<string, Bone>();

        internal Skeleton(SkeletonData data) { this.data = data; }

        public SkeletonData Data => data;

        public Bone FindBone(string boneName)
        {
            if (boneName == null) return null;
            if (!bones.TryGetValue(boneName, out Bone b)) bones[boneName] = b = new Bone();
            return b;
        }
    }

    public class SkeletonData
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Skin DefaultSkin { get; } = new Skin();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) return null;
            if (!animations.TryGetValue(animationName, out Animation a)) animations[animationName] = a = new Animation(animationName, 1);
            return a;
        }
    }

    public class Bone
    {
        public float WorldX { get; internal set; }
        public float WorldY { get; internal set; }
    }

    public class Skin
    {
        public struct AttachmentKeyTuple { }

        public Dictionary<AttachmentKeyTuple, Attachment> Attachments { get; } = new Dictionary<AttachmentKeyTuple, Attachment>();
    }

    public abstract class Attachment { }

    public class RegionAttachment : Attachment
    {
        public string Path { get; set; }
        public float A { get; set; } = 1;
    }
}
