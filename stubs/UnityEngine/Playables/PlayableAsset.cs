// Stand-in for UnityEngine.Playables: the base of playable assets such as timelines. Nothing is played.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration { get { return 0.0; } }
    }
}
