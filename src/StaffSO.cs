/*
 * Holds one Staff value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Staffs", menuName = "ScriptableObjects/Staffs")]
public class StaffSO : ScriptableObject
{
    public Staff myItem;
}
