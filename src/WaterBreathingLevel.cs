/*
 * Drives one character's hazard gauge, a filled UI Image. The gauge fills while the character is
 * in water, in a hazard zone, or out in snow away from a fire camp, and it deals damage on each
 * step while it stays full. Static events from WaterDetection, PlayerHazardDetection,
 * BreathingArea and WaterManager all lead into StartEffect, which starts either the fill loop or
 * the drain loop. A StopAllCoroutines call before each start keeps a single loop on the gauge. The
 * gauge does not fill while the character can breathe underwater, resists snow, or the team is in
 * nightmare. Start waits for the characters to be created before caching the player, so MyPlayer
 * is unset until then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaterBreathingLevel : MonoBehaviour
{
    [SerializeField] private Image waterLevel = default;
    [SerializeField] private Sprite frostEffect = default;
    [Tooltip("If the player is in a regular hazard effect we display a white sprite.")]
    [SerializeField] private Sprite genericEffect = default;
    [Tooltip("If TRUE, the player can't use any weapons or anything else in the hands.")]
    [SerializeField] private bool shouldHandsBeDisabled = false;
    /// <summary>
    /// Shown while the character is inside a hazard, and only when shouldHandsBeDisabled is set.
    /// </summary>
    [SerializeField] private GameObject BothBusyHands = default;

    private PlayerManager.Player MyPlayer { get; set; }

    private UICharacterInGameUpdate UICharacterInGameUpdate { get; set; }

    /// <summary>
    /// Polls each frame until the characters exist, then reads the player from the components on
    /// this same object.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        while (!PlayerManager.AreCharactersCreated)
        {
            yield return null;
        }

        UICharacterInGameUpdate = GetComponent<UICharacterInGameUpdate>();
        MyPlayer = GetComponent<UICharacterInGame>().MyPlayer;
    }

    private void OnEnable()
    {
        // Each handler is removed before it is added, so a repeated OnEnable never subscribes it
        // twice.
        WaterDetection.PlayerWater -= WaterManager_PlayerWater;
        WaterDetection.PlayerWater += WaterManager_PlayerWater;

        PlayerHazardDetection.PlayerIsInHazard -= PlayerHazardDetection_PlayerIsInHazard;
        PlayerHazardDetection.PlayerIsInHazard += PlayerHazardDetection_PlayerIsInHazard;

        BreathingArea.PlayerIsInsideBreathingArea -= BreathingArea_PlayerIsInBreathingArea;
        BreathingArea.PlayerIsInsideBreathingArea += BreathingArea_PlayerIsInBreathingArea;

        //Detects if any of the team members are at the fire camp and will stop indicator if they are.
        WaterManager.TeamIsUsingFireCamp -= WaterManager_TeamIsUsingFireCamp;
        WaterManager.TeamIsUsingFireCamp += WaterManager_TeamIsUsingFireCamp;
    }

    /// <summary>
    /// Unsubscribing here stops a disabled object from reacting to the static events.
    /// </summary>
    private void OnDisable()
    {
        WaterDetection.PlayerWater -= WaterManager_PlayerWater;
        PlayerHazardDetection.PlayerIsInHazard -= PlayerHazardDetection_PlayerIsInHazard;
        BreathingArea.PlayerIsInsideBreathingArea -= BreathingArea_PlayerIsInBreathingArea;
        WaterManager.TeamIsUsingFireCamp -= WaterManager_TeamIsUsingFireCamp;
    }

    private void WaterManager_TeamIsUsingFireCamp(bool isAtFireCamp)
    {
        // The fire camp matters only on snow maps. Leaving the camp starts the fill, and reaching
        // it starts the drain.
        if(WaterManager.Instance.HazardType != WaterManager.HazardEnumType.Snow)
        {
            return;
        }

        StartEffect(!isAtFireCamp, false, WaterManager.HazardEnumType.Snow);
    }

    private void BreathingArea_PlayerIsInBreathingArea(bool isInside, bool isWater)
    {
        // This event is inverted: being inside a breathing area is safe, so the fill starts when
        // isInside is false. isWater decides whether the breathing checks apply.
        StartEffect(!isInside, isWater, WaterManager.HazardEnumType.Water);
    }

    private void PlayerHazardDetection_PlayerIsInHazard(bool isInside, WaterManager.HazardEnumType hazardType)
    {
        // Hazard icons are set only on entry. On exit the drain runs, and ResetLevel clears the
        // icons.
        StartEffect(isInside, false, hazardType);
        if(isInside)
        {
            SetHazardEffect(hazardType);
        }
    }

    private void SetHazardEffect(WaterManager.HazardEnumType hazardType)
    {
        switch (hazardType)
        {
            case WaterManager.HazardEnumType.Poison:
                UICharacterDmgFeedback.Instance.SetHazardEffect(UICharacterDmgFeedback.DmgEffect.PoisonHazard, true);
                break;
            case WaterManager.HazardEnumType.Snow:
                UICharacterDmgFeedback.Instance.SetHazardEffect(UICharacterDmgFeedback.DmgEffect.SnowHazard, true);
                break;
            case WaterManager.HazardEnumType.Lava:
                UICharacterDmgFeedback.Instance.SetHazardEffect(UICharacterDmgFeedback.DmgEffect.LavaHazard, true);
                break;
            default:
                break;
        }
    }

    private void WaterManager_PlayerWater(bool isInside, WaterManager.HazardEnumType hazardType)
    {
        StartEffect(isInside, true, hazardType);
    }

    /// <summary>
    /// On entry it picks the frost sprite for snow and the generic sprite otherwise, sets the
    /// hazard colour, and restarts the fill loop. On exit it starts the drain from the current
    /// fill. The defaults treat a call as water.
    /// </summary>
    private void StartEffect(bool isInside, bool isWater = true, WaterManager.HazardEnumType hazardType = WaterManager.HazardEnumType.Water)
    {
        if (isInside)
        {
            waterLevel.sprite = hazardType == WaterManager.HazardEnumType.Snow ? frostEffect : genericEffect;
            waterLevel.color = UIColorTemplate.Instance.ReturnHazardColor(hazardType);
            // Any running fill or drain loop is stopped first, so only one loop changes the gauge.
            StopAllCoroutines();
            StartCoroutine(RaiseDangerIndicatorLevel(isWater, hazardType));
            if(shouldHandsBeDisabled)
            {
                BothBusyHands.SetActive(true);
            }
        }
        else
        {
            if (shouldHandsBeDisabled)
            {
                BothBusyHands.SetActive(false);
            }
            ResetIndicatorLevel(isWater, hazardType);
        }
    }

    /// <summary>
    /// Each step waits the hazard delay, then adds the fill amount. For example, with a 1 s delay
    /// and a fill of 0.2, the gauge is full after 5 steps, about 5 s. From then on each step also
    /// waits dmgOverTimeDelay before dealing damage.
    /// </summary>
    System.Collections.IEnumerator RaiseDangerIndicatorLevel(bool isWater, WaterManager.HazardEnumType hazardType)
    {
        yield return new WaitForSeconds(WaterManager.Instance.ReturnHazardIndicatorTimeDelay());

        if(MyPlayer.IsPlayerDead)
        {
            PlayerIsDead();
            yield break;
        }

        // While protected, nothing is added, but the loop keeps polling, so the gauge holds its
        // level until protection ends.
        if (!ReturnIfPlayerCanBreath(isWater) && !ReturnIfPlayerResistsSnowEffect(hazardType) && !PlayerMovement.Instance.IsTeamNightMare)
        {
            waterLevel.fillAmount += WaterManager.Instance.ReturnHazardFillAmount();
            //Update the UI in the corner
            if(WaterManager.Instance.shouldDisplayHazardFeedbackOnUI)
            {
                switch (hazardType)
                {
                    case WaterManager.HazardEnumType.Poison:
                        UICharacterDmgFeedback.Instance.UpdateHazardEffect(UICharacterDmgFeedback.DmgEffect.PoisonHazard, WaterManager.Instance.ReturnHazardFillAmount());
                        break;
                    case WaterManager.HazardEnumType.Snow:
                        UICharacterDmgFeedback.Instance.UpdateHazardEffect(UICharacterDmgFeedback.DmgEffect.SnowHazard, WaterManager.Instance.ReturnHazardFillAmount());
                        break;
                    case WaterManager.HazardEnumType.Lava:
                        UICharacterDmgFeedback.Instance.UpdateHazardEffect(UICharacterDmgFeedback.DmgEffect.LavaHazard, WaterManager.Instance.ReturnHazardFillAmount());
                        break;
                    default:
                        break;
                }
            }



            // The fill is capped at 1, so the full gauge stays exactly full while damage repeats.
            if (waterLevel.fillAmount >= 1)
            {
                waterLevel.fillAmount = 1;
                yield return new WaitForSeconds(WaterManager.Instance.dmgOverTimeDelay);
                // The amount is negated so that the health update lowers health.
                PlayerFormulas.UpdatePlayerHealth(MyPlayer, -WaterManager.Instance.dmgOverTime, false);

                if (!MyPlayer.IsPlayerDead)
                {
                    PlayerAudio.Instance.PlayHitDamage(true);
                }
                else
                {
                    PlayerIsDead();
                    yield break;
                }
            }
        }

        // Restarts itself instead of looping in place. The loop ends only through
        // StopAllCoroutines in StartEffect, ResetIndicatorLevel or PlayerIsDead.
        StartCoroutine(RaiseDangerIndicatorLevel(isWater, hazardType));
    }

    private bool ReturnIfPlayerCanBreath(bool isWater)
    {
        // No trait or buff allows breathing through a non-water hazard.
        if(!isWater)
        {
            return false;
        }

        // The trait's out array is discarded; only whether the trait is present matters here.
        if (TraitsManager.instance.ReturnPlayerTrait(MyPlayer, out int[] _, Traits.TraitsClass.Aquaman))
        {
            return true;
        }

        return SpellsManager.Instance.ReturnIfPlayerHasBuff(MyPlayer, ResourcesEnum.SpellType.UnderwaterBreathing);
    }

    private bool ReturnIfPlayerResistsSnowEffect(WaterManager.HazardEnumType hazardType)
    {
        if(hazardType != WaterManager.HazardEnumType.Snow)
        {
            return false;
        }

        // Resting or nightmare protects the team from snow. Otherwise the character needs a lit
        // torch in hand.
        if(PlayerMovement.Instance.IsTeamResting || PlayerMovement.Instance.IsTeamNightMare)
        {
            return true;
        }

        return TorchPlayer.Instance.ReturnIfCharacterHasTorchLitInHands(this.UICharacterInGameUpdate);
    }

    /// <summary>
    /// On death the gauge is cleared at once, with no drain.
    /// </summary>
    private void PlayerIsDead()
    {
        StopAllCoroutines();
        ResetLevel();
    }

    private void ResetIndicatorLevel(bool isWater, WaterManager.HazardEnumType hazardType)
    {
        StopAllCoroutines();
        //After exiting area
        StartCoroutine(DecreaseIndicatorLevel(isWater, hazardType));
    }

    System.Collections.IEnumerator DecreaseIndicatorLevel(bool isWater, WaterManager.HazardEnumType hazardType)
    {
        // The gauge drains by a fixed amount each frame, with no deltaTime. At 0.02 per frame, a
        // fill of 0.5 empties in 25 frames. ResetLevel then sets it exactly to 0.
        while (waterLevel.fillAmount > 0)
        {
            waterLevel.fillAmount -= WaterManager.Instance.ReturnHazardDecreaseAmount(hazardType);
            //Update the UI 
            if (WaterManager.Instance.shouldDisplayHazardFeedbackOnUI)
            {
                switch (hazardType)
                {
                    case WaterManager.HazardEnumType.Poison:
                        // The corner UI is passed a negative amount, so its indicator falls in
                        // step with the gauge.
                        UICharacterDmgFeedback.Instance.UpdateHazardEffect(UICharacterDmgFeedback.DmgEffect.PoisonHazard, -WaterManager.Instance.ReturnHazardDecreaseAmount(WaterManager.HazardEnumType.Poison));
                        break;
                    case WaterManager.HazardEnumType.Snow:
                        UICharacterDmgFeedback.Instance.UpdateHazardEffect(UICharacterDmgFeedback.DmgEffect.SnowHazard, -WaterManager.Instance.ReturnHazardDecreaseAmount(WaterManager.HazardEnumType.Snow));
                        break;
                    case WaterManager.HazardEnumType.Lava:
                        UICharacterDmgFeedback.Instance.UpdateHazardEffect(UICharacterDmgFeedback.DmgEffect.LavaHazard, -WaterManager.Instance.ReturnHazardDecreaseAmount(WaterManager.HazardEnumType.Lava));
                        break;
                    default:
                        break;
                }
            }
            yield return null;
        }
        ResetLevel();
    }

    private void ResetLevel()
    {
        // Clears every hazard icon and restores the generic sprite, whichever hazard was active.
        UICharacterDmgFeedback.Instance.ResetAllHazardEffets();
        waterLevel.sprite = genericEffect;
        waterLevel.fillAmount = 0;
    }
}
