/*
 * Finds a tagged body part object, trying the alternate tag only when nothing carries the first
 * tag. It returns the match in the wanted scene, or the first object found when scene names are
 * ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UICharacterBodyPartSelect
{
    #region Return the body part prefabs available in from Bone Reference
    public static GameObject ReturnBodyPart(string tag, string wantedScene, bool shouldIgnoreSceneName = false, string alternateTag = "")
    {
        List<GameObject> temp = GameObject.FindGameObjectsWithTag(tag).ToList();

        if(temp.Count == 0 && !string.IsNullOrEmpty(alternateTag))
        {
            temp = GameObject.FindGameObjectsWithTag(alternateTag).ToList();
        }

        for (int i = 0; i < temp.Count; i++)
        {
            if (temp[i].scene.name == wantedScene && !shouldIgnoreSceneName)
            {
                return temp[i];
            }
        }

        if (shouldIgnoreSceneName)
        {
            // With shouldIgnoreSceneName set, the scene loop never matches, so the result is the
            // first object found, or null if there is none.
            return temp?.Count > 0 ? temp[0] : null;
        }

        return null;
    }
    #endregion
}
