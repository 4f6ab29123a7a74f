/*
 * Shows the icon of an active spell buff and runs its lifetime in a coroutine. Every 0.25 seconds
 * it reports the elapsed time to SpellsManager, and every dotTickDelay seconds it applies the
 * spell's periodic bonus. It pulses the icon's alpha near the end, then has SpellsManager remove
 * the buff and destroys its own GameObject. UpdateEffect restarts the countdown from the spell's
 * current remainingDuration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISpellUpdate : MonoBehaviour {

	#region properties 

	#region private 
	//The UI
	[SerializeField]
	private Image spellImage;
	[SerializeField]
	private CanvasGroup CanvasGroup;

	//Member
	private float startWarningTime = 3f;
	#endregion

	#region public 
	public Spells MySpell { get; set; }

	#endregion

	#endregion

	#region Main 

	public void StartEffect(Spells mySpell, PlayerManager.Player currentPlayer) {

		// Only StartEffect sets the sprite; UpdateEffect keeps the one already shown.
		spellImage.sprite = SpellsManager.Instance.ReturnSpellSprite(mySpell.spellName);

		StartCoroutine(StartSpellEffect(mySpell,currentPlayer));
	}

	public void UpdateEffect(Spells mySpell, PlayerManager.Player currentPlayer) {
		// Stopping first keeps two countdowns from running at once, which would report elapsed
		// time and apply bonuses twice.
		StopAllCoroutines();

		StartCoroutine(StartSpellEffect(mySpell, currentPlayer));
	}

	#endregion

	#region Coroutines 
	IEnumerator StartSpellEffect(Spells mySpell, PlayerManager.Player currentPlayer) {

		// t is the absolute end time; remainingDuration is read only once, here.
		float t = Time.time + mySpell.remainingDuration;
		float tEnd = 0f;
		float alpha = 1f;
		bool fadeIn = true;
		float d = 1.5f;
		const float timeCheckDelay = 0.25f;
		// These deadlines advance by fixed steps rather than being reset to the current time.
		// After a long frame, later frames catch up on missed reports and ticks, one per frame.
		var timeEverySecond = Time.time + timeCheckDelay;

		var bonusDelay = Time.time + mySpell.dotTickDelay;

		MySpell = mySpell;

		if (mySpell.remainingDuration > startWarningTime) {
			CanvasGroup.alpha = 1f;
			// A duration longer than three seconds shows the icon fully opaque and starts pulsing
			// three seconds before the end. A shorter one leaves tEnd at 0, so pulsing starts at
			// once.
			tEnd = t - startWarningTime;
		} else
			tEnd = 0f;

		while (Time.time < t) {

			if (timeEverySecond <= Time.time) {
				SpellsManager.Instance.UpdateRemainingSpellTime(currentPlayer, mySpell, -timeCheckDelay);
				timeEverySecond += timeCheckDelay;
			}

			if (bonusDelay <= Time.time) {
				ApplyBonusEffect(mySpell, currentPlayer);
				// If dotTickDelay is zero, this deadline never moves, so the bonus is applied
				// every frame.
				bonusDelay += mySpell.dotTickDelay;
			}

			// Alpha moves 1.5 per second between about 0.15 and 0.85, so one sweep takes roughly
			// half a second. The first pass starts from 1 and goes straight to fading out.
			if (Time.time > tEnd) {
				if (fadeIn) {
					if (alpha < 0.85f) {
						alpha += Time.deltaTime * d;
						CanvasGroup.alpha = alpha;
					} else {
						fadeIn = false;
					}
				} else {
					if (alpha > 0.15f) {
						alpha -= Time.deltaTime * d;
						CanvasGroup.alpha = alpha;
					} else {
						fadeIn = true;
					}
				}
			}

			yield return null;
		}

		DestroyEffect(mySpell, currentPlayer);

		yield return null;
	}

	void ApplyBonusEffect(Spells mySpell, PlayerManager.Player currentPlayer) {

		// Only HealRegeneration spells have a periodic effect here; other spell types tick without
		// doing anything.
		if(mySpell.spellTypeEnum == ResourcesEnum.SpellType.HealRegeneration) {
			if (mySpell.affectGroup) {
				PlayerFormulas.UpdateAllPlayersHealth(mySpell.buffBonusOvertime, false, true);
			} else {
				PlayerFormulas.UpdatePlayerHealth(currentPlayer, mySpell.buffBonusOvertime, false);
			}

			if (DebugPrintManager.Instance.enableSpellsDebug) {
				Utils.DebugCustomDisplay(true, null, Utils.DebugCode.Spells, "Applying Bonus Effect: " + mySpell.spellTypeEnum.ToString(), Utils.DebugCode.Informative);
			}
		}
	}

	void DestroyEffect(Spells mySpell, PlayerManager.Player currentPlayer) {
		// The buff is removed from the player before the icon is destroyed.
		SpellsManager.Instance.RemovePlayerSpellBuff(currentPlayer, mySpell);
		Destroy(this.gameObject);
	}
	#endregion
}
