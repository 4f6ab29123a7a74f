/*
 * When a bark starts, stores this component as the shared static Instance and copies its actor's
 * portrait, so other code reads the last barking actor's sprite.
 */
using UnityEngine;

using UnityEngine.Playables;
using UnityEngine.AI;
using I2.Loc;
using PixelCrushers.DialogueSystem;

public class NPCBarksCallbacks : MonoBehaviour
{
    [SerializeField] private DialogueActor dialogueActor;

    public static NPCBarksCallbacks Instance { get; set; }

    public Sprite actorSprite;

    public void OnBarkStart(Transform actor)
    {
        Instance = this;
        actorSprite = dialogueActor.spritePortrait;
    }
}
