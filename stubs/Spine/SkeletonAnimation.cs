// Stand-in for spine-unity (Spine.Unity): SkeletonAnimation, SkeletonGraphic (a UI graphic), SkeletonUtility and
// the SkeletonExtensions the game calls. Each component holds a blank Skeleton and its AnimationState, built again
// by Awake (so a copy gets its own) and by Initialize(true), and advances the state in Update by Time.deltaTime x
// timeScale. Both skeleton components implement UnityEngine.IKeyedEventSource: the device's `event` command makes
// the skeleton fire a keyed event, as the art would.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour, IKeyedEventSource
    {
        public Spine.AnimationState state;
        public Skeleton skeleton;
        public bool valid;
        public float timeScale = 1;
        string animationName; // the inspector's starting animation (the start's registry sets it through AnimationName)

        public Spine.AnimationState AnimationState => state;
        public string AnimationName
        {
            get => state?.GetCurrent(0)?.animation.name ?? animationName;
            set
            {
                animationName = value;
                if (state != null && !string.IsNullOrEmpty(value)) state.SetAnimation(0, value, false);
            }
        }
        public Skeleton Skeleton => skeleton;

        void Awake() => Initialize(true);

        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            var data = new SkeletonData();
            skeleton = new Skeleton(data);
            state = new Spine.AnimationState(data);
            valid = true;
            if (!string.IsNullOrEmpty(animationName)) state.SetAnimation(0, animationName, false);
        }

        void Update()
        {
            if (valid) state.Update(Time.deltaTime * timeScale);
        }

        public void FireKeyedEvent(string name, string stringValue, int intValue)
            => state?.FireEvent(new Spine.Event(new EventData(name)) { stringValue = stringValue, intValue = intValue });
    }

    public class SkeletonGraphic : MaskableGraphic, IKeyedEventSource
    {
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1;
        Spine.AnimationState state;

        public Spine.AnimationState AnimationState => state;

        protected override void Awake()
        {
            base.Awake();
            Initialize(true);
        }

        // a new state, playing startingAnimation on track 0 when one is set
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            state = new Spine.AnimationState(new SkeletonData());
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        void Update()
        {
            if (state != null) state.Update(Time.deltaTime * timeScale);
        }

        public void FireKeyedEvent(string name, string stringValue, int intValue)
            => state?.FireEvent(new Spine.Event(new EventData(name)) { stringValue = stringValue, intValue = intValue });
    }

    // boneRoot: the "SkeletonUtility-Root" child that holds the object's bone transforms
    public class SkeletonUtility : MonoBehaviour
    {
        public Transform boneRoot;

        void Awake()
        {
            if (boneRoot != null) return;
            boneRoot = transform.FindChild("SkeletonUtility-Root");
            if (boneRoot == null)
            {
                boneRoot = new GameObject("SkeletonUtility-Root").transform;
                boneRoot.SetParent(transform, false);
            }
        }
    }

    public static class SkeletonExtensions
    {
        // a blank skeleton draws nothing, so there is nothing to tint
        public static void SetColor(this Skeleton skeleton, Color color) { }

        public static Vector3 GetWorldPosition(this Bone bone, Transform spineGameObjectTransform)
            => spineGameObjectTransform.TransformPoint(new Vector3(bone.WorldX, bone.WorldY, 0));
    }
}
