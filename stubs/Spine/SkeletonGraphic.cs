// Stands in for the Spine runtime's UI skeleton component and its data asset: it holds the asset
// and hands back each animation set as data; nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        public Spine.AnimationState AnimationState { get; private set; }

        private void Awake()
        {
            Initialize(false);
        }

        /// <summary>
        /// Builds the skeleton from skeletonDataAsset; overwrite rebuilds it.
        /// Without an asset there is no skeleton and no AnimationState.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (AnimationState != null && !overwrite)
            {
                return;
            }
            AnimationState = skeletonDataAsset != null ? new Spine.AnimationState() : null;
        }
    }
}

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex;
        public string AnimationName;
        public bool Loop;
    }

    public class AnimationState
    {
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
        }
    }
}
