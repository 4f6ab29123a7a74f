using System.Collections.Generic;
using System.Text;
using Unity.Profiling;
using UnityEngine;

/// <summary>
/// Lists in the console every profiler stat that a ProfilerRecorder can read on this platform,
/// with its category, so the overlay's recorder names can be checked against it.
/// </summary>
public static class GetAvailableProfilerStats
{
    public static void EnumerateProfilerStats()
    {
        List<ProfilerRecorderHandle> handles = new List<ProfilerRecorderHandle>();
        ProfilerRecorderHandle.GetAvailable(handles);

        StringBuilder stats = new StringBuilder("Available profiler stats:");
        foreach (ProfilerRecorderHandle handle in handles)
        {
            ProfilerRecorderDescription description = ProfilerRecorderHandle.GetDescription(handle);
            stats.Append('\n').Append(description.Category.Name).Append(" - ").Append(description.Name);
        }

        Debug.Log(stats.ToString());
    }
}
