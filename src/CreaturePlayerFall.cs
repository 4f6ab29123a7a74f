using UnityEngine;

public class CreaturePlayerFall : MonoBehaviour
{
    CreatureHP MyCreatureHP;
    CreatureTriggerGameplay CreatureTriggerGameplay;

    void Start()
    {
        MyCreatureHP = GetComponent<CreatureHP>();
        CreatureTriggerGameplay = GetComponent<CreatureTriggerGameplay>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (TagsList.CompareColliderTagWithPlayer(other))
        {
            //We don't want to put the player in danger when the creature is hidden
            if (MyCreatureHP.MyCreature.IscreatureHidden)
            {
                return;
            }

            // A falling player touching a visible creature kills that creature.
            if (PlayerMovement.Instance.IsFalling)
            {
                //another check in case both the creature and the player are falling
                MyCreatureHP.KillCreature();
            }
        }
    }
}
