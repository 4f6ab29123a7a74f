/*
 * Shows, in the tooltip image, the portrait of the usable NPC that the Selector is pointing at. It
 * subscribes to the Selector on the same object. On selection it goes from the usable's
 * DialogueActor to the actor's Lua Name field, then to the master database actor and its portrait.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.UI;

public class NPCSelector : MonoBehaviour
{
    private Selector Selector { get; set; }

    [Tooltip("The Sprite Image reference is from the \"tooltip\" UI prefab asset. When we move the mouse over the NPC that can have a conversation, the picture will appear.")]
    [SerializeField] private Image spriteNPC;

    private void OnEnable()
    {
        // Selector is fetched here because OnDisable also needs it to unsubscribe.
        Selector = GetComponent<Selector>();
        Selector.SelectedUsableObject -= OnSelectedUsable;
        Selector.DeselectedUsableObject -= OnDeselectedUsable;
        Selector.SelectedUsableObject += OnSelectedUsable;
        Selector.DeselectedUsableObject += OnDeselectedUsable;
    }

    private void OnDisable()
    {
        Selector.SelectedUsableObject -= OnSelectedUsable;
        Selector.DeselectedUsableObject -= OnDeselectedUsable;
    }

    private void OnSelectedUsable(Usable usable)
    {
        // Reading the Lua Name field means a name changed in Lua at runtime is what the database
        // lookup uses.
        string actorName = DialogueLua.GetActorField(DialogueActor.GetDialogueActorComponent(usable.transform).actor, "Name").asString;
        Actor npcActor = DialogueManager.masterDatabase.GetActor(actorName);
        if (npcActor == null)
        {
            if (DebugPrintManager.Instance.enableQuestsDebug)
                Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "Actor Name was not found! Cannot get the portrait! -> Cancelling. -> " +
                    "usable.transform.Name: " + usable.transform.name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");

            return;
        }

        // Asks for portrait number 1; when that is null, the tooltip keeps its previous sprite.
        Sprite npcSprite = npcActor.GetPortraitSprite(1);
        if (npcSprite != null)
        {
            spriteNPC.sprite = npcSprite;
            return;
        }

        if (DebugPrintManager.Instance.enableQuestsDebug)
            Utils.DebugCustomDisplay(true, gameObject, Utils.DebugCode.Quests, "Actor Sprite was not found! -> " +
                "npcActor.Name: " + npcActor.Name, Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "", Utils.DebugCode.Informative, "");
    }

    /// <summary>
    /// Deselection leaves the last sprite in place.
    /// </summary>
    private void OnDeselectedUsable(Usable usable)
    {
        return;
    }
}
