// Stand-in for UnityEngine.Profiling.Recorder: the stand-in engine has no named profiler samplers, so a
// recorder asked for one is not valid and measures nothing.
namespace UnityEngine.Profiling
{
    public sealed class Recorder
    {
        public bool isValid { get { return false; } }
        public bool enabled { get; set; }
        public long elapsedNanoseconds { get { return 0; } }

        public static Recorder Get(string samplerName) { return new Recorder(); }
    }
}
