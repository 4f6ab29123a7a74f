/*
 * Starts a looping camp animation on an NPC at a random point of its clip, so several NPCs do not
 * move in sync. EnableAnimation works out the team size and whether this NPC wears a helmet. It
 * then waits until the animation manager exists before choosing the animation. The chosen type
 * also selects the item placed in the NPC's hands, which is reset to none when the object is
 * disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;


public class PlayerNPCFireCampAnimation : MonoBehaviour
{
    [Tooltip("Range % value for starting the NPC animation to avoid synced anims")]
    public List<float> startingAnimTiming = new() { 10.0f, 90.0f };
    /// <summary>
    /// npcIndex indexes the team list read from the last save, so it must be below the number of
    /// team members there.
    /// </summary>
    [SerializeField] private int npcIndex;

    private bool hasHelmet;
    private float animationOffsetStartingPos = 0.2f;
    private Animator MyAnimator { get; set; }
    private void OnDisable()
    {
        // Stopping coroutines first keeps a pending DelayAnimation from setting an item after it
        // has been cleared here.
        StopAllCoroutines();
        SetItemToUse(AnimationManager.AnimationType.None);
    }

    public void EnableAnimation()
    {
        MyAnimator = GetComponentInChildren<Animator>();

        // Stays 1 outside the main menu or when no save exists, and hasHelmet then stays false.
        int currentNPCAtCamp = 1;

        if (UIMainMenu.Instance != null)
        {
            List<SaveGameManager.SaveGameStats> lastSaveGame = SaveGameManager.Instance.ReturnLastSaveGamePlayed();
            if (lastSaveGame.Count > 0)
            {
                //Is in team
                SaveGameManager.Instance.ReturnSaveGameInfo(lastSaveGame[0].saveGameName, out List<PlayerManager.Player> playerList);

                List<PlayerManager.Player> team = playerList.Where(x => x.attributes.isInTeam == true).ToList();
                currentNPCAtCamp = team.Count();

                hasHelmet = InventoryManager.Instance.ReturnAllEquippedItems(team[npcIndex]).Where(x => x.inventorySection == InventoryManager.InventorySection.Helmet).FirstOrDefault() != null;
            }
        }

        StartCoroutine(WaitForManager(currentNPCAtCamp));
    }

    private IEnumerator WaitForManager(int currentNPCAtCamp)
    {
        while (AnimationManager.Instance == null)
        {
            yield return null;
        }

        // The out argument overwrites animationOffsetStartingPos with the manager's value.
        AnimationManager.AnimationType animationType = AnimationManager.Instance.ReturnAnimationToPlay(currentNPCAtCamp, npcIndex, hasHelmet, out animationOffsetStartingPos);
        StartCoroutine(DelayAnimation(animationType));
    }

    private IEnumerator DelayAnimation(AnimationManager.AnimationType animationType)
    {
        // The state name uses a dot while the clip lookup below uses no separator: a type X gives
        // state X.Loop and clip XLoop.
        string animationName = animationType.ToString() + ".Loop";
        int stateHash = Animator.StringToHash(animationName);

        float duration = AnimationManager.Instance.ReturnAnimationClipDuration(animationType.ToString() + "Loop");
        // Scales the clip length by a random percentage between the two bounds. A 2 second clip
        // and a roll of 50 give 1.0, which Play below receives as its normalized start time on
        // layer 0.
        duration = duration * UnityEngine.Random.Range(startingAnimTiming[0], startingAnimTiming[1]) / 100;

        MyAnimator.SetInteger(AnimationManager.Instance.animationActionName, (int)animationType);
        MyAnimator.SetTrigger(AnimationManager.Instance.animationTriggerActionName);
        //Workaround force animation to change
        yield return new WaitForSeconds(0.1f);
        MyAnimator.Play(stateHash, 0, duration);

        SetItemToUse(animationType);
        yield return null;
    }

    private void SetItemToUse(AnimationManager.AnimationType animationType)
    {
        // OnDisable can reach this before EnableAnimation has cached the Animator, so it is looked
        // up lazily.
        if (MyAnimator == null)
        {
            MyAnimator = GetComponentInChildren<Animator>();
        }

        NPCItemsController npcItemsController = MyAnimator.GetComponentInChildren<NPCItemsController>();

        if (npcItemsController != null)
        {
            npcItemsController.SetItemInHands(animationType);
        }
    }
}
