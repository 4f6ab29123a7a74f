/*
 * Makes an object's local scale pulse on chosen axes. Start picks a random scale per axis, turns
 * the inspector limits into absolute bounds around the current scale, then launches one looping
 * coroutine per axis after random delays. Each axis coroutine ramps its own current value up past
 * the upper bound and back down past the lower bound, one frame at a time, then restarts itself.
 * The coroutines share transformGO, but each writes only its own component of localScale.
 */
using System.Collections;
using UnityEngine;

public class RandomScale : MonoBehaviour
{
    public bool scaleAll;
    public bool scaleX;
    public bool scaleY;
    public bool scaleZ;
    private Transform transformGO;
    public bool scaleAtRuntime;
    public float scaleMaxX = 2;
    public float scaleMaxY = 2;
    public float scaleMaxZ = 2;
    public float scaleMinX = 1;
    public float scaleMinY = 1;
    public float scaleMinZ = 1;
    public float scaleSpeed = 1;
    private float scaY;
    private float scaZ;
    private float scaX;
    private float currentScaleX;
    private float currentScaleY;
    private float currentScaleZ;


    /// <summary>
    /// Start runs once per component, so the limits below are converted from offsets to absolute
    /// bounds only once.
    /// </summary>
    private IEnumerator Start()
    {
        transformGO = transform;
        scaX = Random.Range(scaleMinX, scaleMaxX);
        scaY = Random.Range(scaleMinY, scaleMaxY);
        scaZ = Random.Range(scaleMinZ, scaleMaxZ);

        // These values are read before the random scale is applied, so each axis coroutine
        // continues from the original scale and overrides scaX, scaY or scaZ on its first frame.
        currentScaleX = transformGO.localScale.x;
        currentScaleY = transformGO.localScale.y;
        currentScaleZ = transformGO.localScale.z;

        // The maximum is added to the current scale and the minimum is subtracted from it. With
        // localScale.x 1 and the defaults 2 and 1, X swings between about 3 and 0.
        scaleMaxX = currentScaleX + scaleMaxX;
        scaleMaxY = currentScaleY + scaleMaxY;
        scaleMaxZ = currentScaleZ + scaleMaxZ;

        scaleMinX = currentScaleX - scaleMinX;
        scaleMinY = currentScaleY - scaleMinY;
        scaleMinZ = currentScaleZ - scaleMinZ;

        // Random.Range with ints excludes the upper value, so this gives 0.00 to 1.00 seconds in
        // steps of 0.01.
        var syncMove = Random.Range(0, 101) / 100f;

        // The delays add up. With scaleAll set, Y starts one delay after X and Z two delays after
        // X, and each later flag waits once more.
        if (scaleAll)
        {
            transformGO.localScale = new Vector3(scaX, scaY, scaZ);
            StartCoroutine(ScaleInOutX());
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(ScaleInOutY());
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(ScaleInOutZ());
        }
        if (scaleX)
        {
            transformGO.localScale = new Vector3(scaX, transformGO.localScale.y, transformGO.localScale.z);
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(ScaleInOutX());
            
        }
        if (scaleY)
        {
            transformGO.localScale = new Vector3(transformGO.localScale.x, scaY, transformGO.localScale.z);
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(ScaleInOutY());
            
        }
        if (scaleZ)
        {
            transformGO.localScale = new Vector3(transformGO.localScale.x, transformGO.localScale.y, scaZ);
            yield return new WaitForSeconds(syncMove);
            StartCoroutine(ScaleInOutZ());        
        }
    }

    private IEnumerator ScaleInOutX()
    {
        // Each loop step takes one frame and exits only once the bound is passed, so the value can
        // overshoot by up to one frame's step.
        while (currentScaleX <= scaleMaxX)
        {
            currentScaleX += Time.deltaTime * scaleSpeed;
            transformGO.localScale = new Vector3(currentScaleX, transformGO.localScale.y, transformGO.localScale.z);

            yield return null;
        }
        while (currentScaleX >= scaleMinX)
        {
            currentScaleX -= Time.deltaTime * scaleSpeed;
            transformGO.localScale = new Vector3(currentScaleX, transformGO.localScale.y, transformGO.localScale.z);

            yield return null;
        }
        // A fresh coroutine replaces this one for the next cycle, so the pulse never stops on its
        // own.
        StartCoroutine(ScaleInOutX());
    }

    private IEnumerator ScaleInOutY()
    {
        while (currentScaleY <= scaleMaxY)
        {
            currentScaleY += Time.deltaTime * scaleSpeed;
            transformGO.localScale = new Vector3(transformGO.localScale.x, currentScaleY, transformGO.localScale.z);
            yield return null;
        }
        while (currentScaleY >= scaleMinY)
        {
            currentScaleY -= Time.deltaTime * scaleSpeed;
            transformGO.localScale = new Vector3(transformGO.localScale.x, currentScaleY, transformGO.localScale.z);

            yield return null;
        }
        StartCoroutine(ScaleInOutY());
    }

    private IEnumerator ScaleInOutZ()
    {
        while (currentScaleZ <= scaleMaxZ)
        {
            currentScaleZ += Time.deltaTime * scaleSpeed;
            transformGO.localScale = new Vector3(transformGO.localScale.x, transformGO.localScale.y, currentScaleZ);
            yield return null;
        }
        while (currentScaleZ >= scaleMinZ)
        {
            currentScaleZ -= Time.deltaTime * scaleSpeed;
            transformGO.localScale = new Vector3(transformGO.localScale.x, transformGO.localScale.y, currentScaleZ);
            yield return null;
        }
        StartCoroutine(ScaleInOutZ());
    }
}
