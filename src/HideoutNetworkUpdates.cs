/*
 * Waits until HideoutManager exists, then marks the linked hideout's GUID as unlocked in its
 * network.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HideoutNetworkUpdates : MonoBehaviour
{
    [SerializeField]
    private BankHideout bankHideout;
    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        while (!HideoutManager.Instance)
        {
            yield return null;
        }
        HideoutManager.Instance.UpdateHideoutInNetwork(bankHideout.guidGenerator._id);
    }

}
