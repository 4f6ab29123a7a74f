// Stand-in for Unity.Profiling: markers and recorders. The stand-in engine keeps no per-frame profiler
// counters; a recorder of the process's memory reads it live, the others record no samples.
using System;
using System.Collections.Generic;

namespace Unity.Profiling
{
    public readonly struct ProfilerCategory
    {
        public string Name { get; }
        public ProfilerCategory(string categoryName) { Name = categoryName; }
        public static ProfilerCategory Render { get { return new ProfilerCategory("Render"); } }
        public static ProfilerCategory Memory { get { return new ProfilerCategory("Memory"); } }
        public static ProfilerCategory Internal { get { return new ProfilerCategory("Internal"); } }
    }

    public readonly struct ProfilerMarker
    {
        public string Name { get; }
        public ProfilerMarker(string name) { Name = name; }
        /// <summary>
        /// Begin and End record nothing here, unlike Unity's, which open and close a profiler
        /// sample.
        /// </summary>
        public void Begin() { }
        public void End() { }
    }

    public struct ProfilerRecorderSample
    {
        public long Value { get; internal set; }
    }

    public struct ProfilerRecorder : IDisposable
    {
        string m_Stat;
        int m_Capacity;
        bool m_Valid;

        public static ProfilerRecorder StartNew(ProfilerCategory category, string statName, int capacity = 1)
        {
            return new ProfilerRecorder { m_Stat = statName, m_Capacity = capacity, m_Valid = true };
        }

        public static ProfilerRecorder StartNew(ProfilerMarker marker, int capacity = 1)
        {
            return new ProfilerRecorder { m_Stat = marker.Name, m_Capacity = capacity, m_Valid = true };
        }

        public int Capacity { get { return m_Valid ? m_Capacity : 0; } }

        long? Live
        {
            get
            {
                if (!m_Valid) return null;
                return ProfilerRecorderHandle.Read(m_Stat);
            }
        }

        /// <summary>
        /// Reads the stat live rather than Unity's last recorded sample; a stat other than the
        /// three memory figures gives 0.
        /// </summary>
        public long LastValue { get { return Live ?? 0; } }

        /// <summary>
        /// Gives at most one sample, read live, and ignores reset; Unity copies the recorded
        /// samples.
        /// </summary>
        public void CopyTo(List<ProfilerRecorderSample> outSamples, bool reset = false)
        {
            outSamples.Clear();
            var v = Live;
            if (v.HasValue) outSamples.Add(new ProfilerRecorderSample { Value = v.Value });
        }

        public void Dispose() { m_Valid = false; }
    }

    public readonly struct ProfilerRecorderDescription
    {
        public ProfilerCategory Category { get; }
        public string Name { get; }
        internal ProfilerRecorderDescription(ProfilerCategory category, string name) { Category = category; Name = name; }
    }

    // The stats this stand-in can read: the process's memory figures, read live.
    public readonly struct ProfilerRecorderHandle
    {
        static readonly string[] s_Stats = { "GC Reserved Memory", "GC Used Memory", "System Used Memory" };
        readonly int m_Index;
        ProfilerRecorderHandle(int index) { m_Index = index; }

        internal static long? Read(string stat)
        {
            switch (stat)
            {
                case "GC Reserved Memory": case "GC Used Memory": return GC.GetTotalMemory(false);
                case "System Used Memory": return Environment.WorkingSet;
                default: return null;
            }
        }

        public static void GetAvailable(List<ProfilerRecorderHandle> outRecorderHandleList)
        {
            outRecorderHandleList.Clear();
            for (int i = 0; i < s_Stats.Length; i++) outRecorderHandleList.Add(new ProfilerRecorderHandle(i));
        }

        public static ProfilerRecorderDescription GetDescription(ProfilerRecorderHandle handle)
        {
            return new ProfilerRecorderDescription(ProfilerCategory.Memory, s_Stats[handle.m_Index]);
        }
    }
}
