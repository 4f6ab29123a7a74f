/*
 * Holds a ResourcesEnum.Class value that other code sets and reads; it has no behavior of its own.
 */
using UnityEngine;

public class UISetItemClass : MonoBehaviour
{
    public ResourcesEnum.Class ResourceEnumClass { get; set; }
}
