/*
 * Fills every enum-to-string table once, when the object awakens.
 */
using UnityEngine;

public class EnumStringManager : MonoBehaviour
{
    void Awake()
    {
        EnumToString.SetAllEnumToString();
    }
}
