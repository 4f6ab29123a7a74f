using UnityEngine;

/// <summary>
/// All NPC variables available in NPCsSO are prefil with the values specified in Base Entity for the specified ennemy.
/// -> We can change values inside the NPCsSO without affecting the Base Entity (we get a clone).
/// </summary>
[CreateAssetMenu(fileName = "NPCs", menuName = "ScriptableObjects/NPCs")]
public class NPCsSO : ScriptableObject
{

    /// <summary>
    /// NPC properties available in Item Database
    /// </summary>
    public Npc myItem;
    /// <summary>
    /// NPC stats 
    /// </summary>
    public PlayerManager.Player myPlayer;

    /// <summary>
    /// Json data to customize the character. Sorry for its weird look.
    /// </summary>
    public string jsonCustomisation;

}
