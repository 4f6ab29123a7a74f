/*
 * Editor-creatable asset that wraps a Creatures value and reports whether its creature type is
 * BossFight.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Creatures", menuName = "ScriptableObjects/Creatures")]
public class CreaturesSO : ScriptableObject
{
    public Creatures myItem;
    
    public bool IsCreatureBossFight()
    {
        return myItem.creatureType == Creatures.CreatureType.BossFight;
    }
}
