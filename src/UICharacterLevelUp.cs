using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the level-up panel, keeps it on screen, then fades it out and turns it off.
/// </summary>
public class UICharacterLevelUp : MonoBehaviour
{
    public float        onScreenPanelDuration = 2;

    private UIFade      UIFade { get; set; }

    private void OnEnable()
    {
        if (UIFade == null) { UIFade = GetComponentInChildren<UIFade>(true); }
    }

    /// <summary>
    /// Activate the UI panel and display rewards (exp) then wait and desactivate it
    /// </summary>
    /// <returns></returns>
    public IEnumerator FadeXPPanel()
    {
        // Each step checks activeSelf because the panel can be turned off by other code while the
        // coroutine waits; it takes two waits of onScreenPanelDuration, 4 seconds at the default
        // of 2.
        if (this.gameObject.activeSelf) { UIFade.Fade(true, this.gameObject); }
        yield return new WaitForSeconds(onScreenPanelDuration);

        if (this.gameObject.activeSelf) { UIFade.Fade(false, this.gameObject); }
        yield return new WaitForSeconds(onScreenPanelDuration);

        if (this.gameObject.activeSelf) { this.gameObject.SetActive(false); }
    }
}
