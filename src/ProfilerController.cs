/*
 * Shows an on-screen performance readout that ToggleState switches on and off. Enabling starts
 * ProfilerRecorder counters for memory, main-thread time, draw calls, shadow casters and the
 * Player.Update marker, and enables legacy Recorder samplers for named engine sections. Disabling
 * disposes the counters, disables the samplers and clears the text. While enabled, Update rebuilds
 * the text every frame from those recorders. CurrentEnabledState gates both Update and
 * DisableDebug.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Profiling;
using UnityEngine;
using UnityEngine.Profiling;
using System.Text;

public class ProfilerController : MonoBehaviour
{

    ProfilerRecorder systemMemoryRecorder;
    ProfilerRecorder gcMemoryRecorder;
    ProfilerRecorder mainThreadTimeRecorder;
    ProfilerRecorder drawCallsCountRecorder;
    ProfilerRecorder updatePlayerRecorder;
    ProfilerRecorder shadowCasterCountRecorder;

    Recorder vfxUpdateRecorder, fixedBehaviourUpdateRecorder, playerLoopRecorder, auraCameraRecorder, ambientOcclusionRecorder, amplifyColorEffectRecorder, cullingRecorder, cullSceneObjectsRecorder, postProcessingLayerRecorder, postProcessLayerRecorder;
	
    public TextMeshProUGUI textArea;

    /// <summary>
    /// Sampled by updatePlayerRecorder, which only sees time from code that begins and ends this
    /// marker.
    /// </summary>
    public static ProfilerMarker UpdatePlayerMarker = new ProfilerMarker("Player.Update");

    /// <summary>
    /// False until the first ToggleState.
    /// </summary>
    private bool CurrentEnabledState { get; set; }

    /// <summary>
    /// Sums every sample copied from the buffer and divides by Capacity. A recorder with zero
    /// capacity returns 0 rather than dividing by zero.
    /// </summary>
    static double GetRecorderFrameAverage(ProfilerRecorder recorder)
    {
        var samplesCount = recorder.Capacity;
        if (samplesCount == 0)
        {
            return 0;
        }

        double r = 0;
        // Preallocating to Capacity lets CopyTo fill the list without regrowing it.
        var samples = new List<ProfilerRecorderSample>(samplesCount);
        recorder.CopyTo(samples);
        for (var i = 0; i < samples.Count; ++i)
        {
            r += samples[i].Value;
        }

        r /= samplesCount;

        return r;
    }
	
    public void ToggleState()
    {
        if (!CurrentEnabledState)
        {
            EnableDebug();
        }
        else
        {
            DisableDebug();
        }
		
        // The flip comes after the call because DisableDebug returns early unless the state is
        // still true.
        CurrentEnabledState = !CurrentEnabledState;
    }

    void EnableDebug()
    {
        // The profiler flag on PlayerMovement is set only when an instance exists.
        if (PlayerMovement.Instance)
        {
            PlayerMovement.Instance.EnableProfilerMarker = true;
        }
		
        //VFX
        vfxUpdateRecorder = Recorder.Get("ParticleSystem.Update");
        fixedBehaviourUpdateRecorder = Recorder.Get("FixedBehaviourUpdate");
        playerLoopRecorder = Recorder.Get("PlayerLoop");
        auraCameraRecorder = Recorder.Get("AuraCamera");
        ambientOcclusionRecorder = Recorder.Get("Ambient Occlusion");
        amplifyColorEffectRecorder = Recorder.Get("AmplifyColorEffect");
        cullingRecorder = Recorder.Get("Culling");
        cullSceneObjectsRecorder = Recorder.Get("CullSceneObjects");
        postProcessingLayerRecorder = Recorder.Get("Post-processing");
        postProcessLayerRecorder = Recorder.Get("PostProcessLayer");
		
        SetRecorders(true);
        systemMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "System Used Memory");
        gcMemoryRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Memory, "GC Reserved Memory");
        // Main Thread keeps the last 15 samples, giving GetRecorderFrameAverage a 15-frame window.
        // The other counters are read through LastValue.
        mainThreadTimeRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Internal, "Main Thread", 15);
        drawCallsCountRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Render, "Draw Calls Count");
        shadowCasterCountRecorder = ProfilerRecorder.StartNew(ProfilerCategory.Render, "Shadow Casters Count");
        updatePlayerRecorder = ProfilerRecorder.StartNew(UpdatePlayerMarker);

        GetAvailableProfilerStats.EnumerateProfilerStats();
    }
	
    private void OnDisable()
    {
        // When debug is already off, DisableDebug returns at once, so no recorder is disposed
        // twice.
        DisableDebug();
    }

    void DisableDebug()
    {
        if (!CurrentEnabledState)
            return;
		
        if (PlayerMovement.Instance)
        {
            PlayerMovement.Instance.EnableProfilerMarker = false;
        }

        // Each ProfilerRecorder is a disposable struct holding native resources, so every one
        // started in EnableDebug is released here.
        systemMemoryRecorder.Dispose();
        gcMemoryRecorder.Dispose();
        mainThreadTimeRecorder.Dispose();
        drawCallsCountRecorder.Dispose();
        updatePlayerRecorder.Dispose();
        shadowCasterCountRecorder.Dispose();

        SetRecorders(false);

        // Clears the readout so stale figures are not left on screen.
        textArea.text = string.Empty;
    }

    /// <summary>
    /// Legacy Recorder samplers only collect timing while enabled. Every field here is assigned by
    /// EnableDebug before this runs.
    /// </summary>
    void SetRecorders(bool isEnabled)
    {
        vfxUpdateRecorder.enabled = isEnabled;
        fixedBehaviourUpdateRecorder.enabled = isEnabled;
        playerLoopRecorder.enabled = isEnabled;
        auraCameraRecorder.enabled = isEnabled;
        ambientOcclusionRecorder.enabled = isEnabled;
        amplifyColorEffectRecorder.enabled = isEnabled;
        cullingRecorder.enabled = isEnabled;
        cullSceneObjectsRecorder.enabled = isEnabled;
        postProcessingLayerRecorder.enabled = isEnabled;
        postProcessLayerRecorder.enabled = isEnabled;
    }

    void Update()
    {
        if (!CurrentEnabledState)
            return;
		
        var sb = new StringBuilder(500);
        // ProfilerRecorder time values are nanoseconds, so multiplying by 1e-6 gives milliseconds:
        // 16,600,000 ns shows as 16.6 ms.
        sb.AppendLine($"Frame Time: {GetRecorderFrameAverage(mainThreadTimeRecorder) * (1e-6f):F1} ms");
        // LastValue is in bytes, and integer division by 1024*1024 truncates to whole megabytes,
        // so 1,572,864 bytes shows as 1 MB.
        sb.AppendLine($"GC Memory: {gcMemoryRecorder.LastValue / (1024 * 1024)} MB");
        sb.AppendLine($"System Memory: {systemMemoryRecorder.LastValue / (1024 * 1024)} MB");
        sb.AppendLine($"Draw Calls: {drawCallsCountRecorder.LastValue}");
        sb.AppendLine($"Shadow Caster Counts: {shadowCasterCountRecorder.LastValue}");

        // A sampler name the engine does not know yields a Recorder whose isValid is false, so
        // each sampler line is written only when valid.
        if (playerLoopRecorder.isValid)
            sb.AppendLine($"Player Loop: {playerLoopRecorder.elapsedNanoseconds * (1e-6f):F1} ms");

        // Stays at 0 ms when nothing emits the Player.Update marker, since every buffered sample
        // is then zero.
        sb.AppendLine($"Dravivan 2 Player Mvt Updates: {GetRecorderFrameAverage(updatePlayerRecorder) * (1e-6f):F1} ms");
		
        if (fixedBehaviourUpdateRecorder.isValid)
            sb.AppendLine($"Fixed Updates: {fixedBehaviourUpdateRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        if (cullSceneObjectsRecorder.isValid)
            sb.AppendLine($"Culling: {cullSceneObjectsRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        if (vfxUpdateRecorder.isValid)
            sb.AppendLine($"Vfx Updates: {vfxUpdateRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
										   
        if (auraCameraRecorder.isValid)
            sb.AppendLine($"Aura Camera: {auraCameraRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        if (amplifyColorEffectRecorder.isValid)
            sb.AppendLine($"Amplify Color Effect: {amplifyColorEffectRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        if (ambientOcclusionRecorder.isValid)
            sb.AppendLine($"Ambiant Occlusion: {ambientOcclusionRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        if (postProcessingLayerRecorder.isValid)
            sb.AppendLine($"Post Processing: {postProcessingLayerRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        if (postProcessLayerRecorder.isValid)
            sb.AppendLine($"PostProcess Layer: {postProcessLayerRecorder.elapsedNanoseconds * (1e-6f):F1} ms");
		
        // Unity's bool conversion skips the assignment when textArea is unassigned or destroyed.
        if (textArea)
        {
            textArea.text = sb.ToString();
        }
    }
}
