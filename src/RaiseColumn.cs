using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A pooled breakable column; while raised, it blocks its tile in the TileManager.
/// </summary>
public class RaiseColumn : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip clipColumnShake;

    [SerializeField]
    private GameObject column;

    [SerializeField]
    private GameObject vfxsGroup;

    [SerializeField]
    private Collider vfxCollider;

    [SerializeField]
    private float magnitureEffect = 3;

    [SerializeField]
    private float fadeInTime = 0.75f;

    [SerializeField]
    private float fadeOutTime = 0.75f;
    
    [SerializeField]
    [Header("Debug")]
    private bool raiseColumn = false;

    /// <summary>
    /// Uses the current world position, so the position must be set before this is called.
    /// </summary>
    public void PlayColumnAnimation()
    {
        // Should also set the tile to be NOT WALKABLE
        TileManager.instance.UpdateTileStateInDictionary(transform.position, false);

        // Fire up the particles
        column.SetActive(true);
        vfxsGroup.SetActive(true);
        SetParticleEffect(true);

        // Start the camera shake
        EZCameraShake.CameraShaker.Instance.ShakeOnce(magnitureEffect, 10, fadeInTime, fadeOutTime);

        // Start the audio!
        audioSource.clip = clipColumnShake;
        audioSource.Play();

        // Enable the vfx collider.
        vfxCollider.enabled = true;

        // DEBUG
        Utils.SpawnDebugSpheres(Color.red, transform.position,name, gameObject);
    }

    /// <summary>
    /// Triggered when the column raise to maximum height.
    /// </summary>
    public void PlayShakeOnAnimationEnds()
    {
        SetParticleEffect(false);
        EZCameraShake.CameraShaker.Instance.StopCustomShake();
        EZCameraShake.CameraShaker.Instance.ShakeOnce(5, 10, 0.75f, 0.75f);
    }


    /// <summary>
    /// Start or stop the particle effect.
    /// </summary>
    private void SetParticleEffect(bool isStarting)
    {
        // Includes inactive particle systems so they can be switched on before playing.
        List<ParticleSystem> particles = vfxsGroup.GetComponentsInChildren<ParticleSystem>(true).ToList();
        if (!isStarting)
        {
            particles.ForEach(x => x.Stop());
            return;
        }
        
        particles.ForEach(x =>
        {
            if (!x.gameObject.activeSelf) x.gameObject.SetActive(true);
            x.Play();
        });
    }

    /// <summary>
    /// Frees the tile at the current position, which has to be the same position that was blocked
    /// when the column was raised.
    /// </summary>
    public void ColumnIsDestroyed()
    {
        // When the destroy animation triggered, we call the BossFightManager script to remove this column from the Busy columns
        BossFightManager.Instance.RemoveColumnOnDestroyed(gameObject);

        // The tile can be set to walkable again!
        TileManager.instance.UpdateTileStateInDictionary(transform.position, true);

        // Disable the collider.
        vfxCollider.enabled = false;

        // DEBUG        
        Utils.ClearDebugPrimitives(gameObject);
    }

    // DEBUG
    private void Update()
    {
        if (raiseColumn)
        {
            raiseColumn = false;
            PlayColumnAnimation();
        }
    }

    /// <summary>
    /// Returns the column to its parent origin and hides it for reuse from the pool.
    /// </summary>
    public void ResetColumn()
    {
        transform.localPosition = Vector3.zero;
        vfxsGroup.SetActive(false);        
        column.SetActive(false);
    }
}
