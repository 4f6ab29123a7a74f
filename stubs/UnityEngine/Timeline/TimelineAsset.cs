// Stand-in for UnityEngine.Timeline.TimelineAsset: a timeline holds no tracks here, so its length is the
// fixed duration it was given.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        public double fixedDuration { get; set; }
        public override double duration { get { return fixedDuration; } }
    }
}
