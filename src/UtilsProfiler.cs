using Unity.Profiling;

/// <summary>
/// Profiler markers that game scripts open and close with Utils.StartProfilerMarker and
/// Utils.StopProfilerMarker.
/// </summary>
public static class UtilsProfiler
{
    /// <summary>
    /// The measured part of PlayerMovement.Update. It is the marker ProfilerController records for
    /// its player movement line, so that line shows what PlayerMovement measures.
    /// </summary>
    public static ProfilerMarker PlayerMovement_Update_SubSection => ProfilerController.UpdatePlayerMarker;
}
