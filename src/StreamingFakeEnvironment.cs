/*
 * Shows or hides an optional placeholder object; when none is assigned, the call does nothing.
 */
using UnityEngine;

public class StreamingFakeEnvironment : MonoBehaviour
{
    [SerializeField] private GameObject fakeEnvironment;
    public void SetFakeEnvironment(bool isEnabled)
    {
        if (fakeEnvironment)
        {
            fakeEnvironment.SetActive(isEnabled);
        }
    }
}
