/*
 * Deactivates its GameObject when Start runs, either right away or, with waitAFrame set, after
 * waiting for the end of that frame.
 */
using System.Collections;
using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
    [SerializeField]
    private bool waitAFrame;

    private IEnumerator Start()
    {
        if (!waitAFrame)
        {
            gameObject.SetActive(false);
        }
        else
        {
            yield return new WaitForEndOfFrame();
            gameObject.SetActive(false);
        }

        yield return null;
    }
}
