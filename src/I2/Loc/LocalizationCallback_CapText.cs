/*
 * Caps the Localize component's translated text at a character count written as "MaxLength:N" in
 * the current term's description; Start applies this once, after 0.1 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace I2.Loc
{
	[RequireComponent(typeof(Localize))]
	public class LocalizationCallback_CapText : MonoBehaviour
	{
		IEnumerator Start()
		{
			yield return new WaitForSeconds(0.1f);
			OnModifyLocalization();
		}

		public void OnModifyLocalization()
		{
			if (string.IsNullOrEmpty(Localize.MainTranslation))
				return;

			TermData termData = LocalizationManager.GetTermData(Localize.CallBackTerm);
			if (string.IsNullOrEmpty(termData.Description))
				return;

			int i = termData.Description.IndexOf("MaxLength:");
			if (i < 0)
				return;
			i += "MaxLength:".Length;

			int start = i;
			// Collects the digits after the marker, so "MaxLength:12 chars" gives "12"; with no
			// digits the substring is empty, TryParse fails and the text is left unchanged.
			while (termData.Description.Length > i && char.IsDigit(termData.Description[i]))
				++i;

			int maxChars;
			if (!int.TryParse(termData.Description.Substring(start, i - start), out maxChars))
				return;

			if (Localize.MainTranslation.Length > maxChars)
				Localize.MainTranslation = Localize.MainTranslation.Substring(0, maxChars);
		}
	}
}
