/*
 * Holds one Projectile value as a project asset, created from the editor's Create menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Projectile", menuName = "ScriptableObjects/Projectiles")]
public class ProjectileSO : ScriptableObject
{
    public Projectile myItem;
}
