/*
 * Swaps the character portrait between the player's own sprite and a shared death picture. A death
 * event redraws it for the player named in the event, and a panel change redraws it for the
 * currently selected character.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Update the character picture in UI
/// </summary>
public class UICharacterPic : MonoBehaviour
{
    public Image        characterPic;
    public Sprite       deathPicture;

    private void OnEnable()
    {
        // Removing the handlers before adding them keeps a single subscription if OnEnable runs
        // again.
        PlayerFormulas.PlayerIsDead -= new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        UIMainWindow.PanelHasChanged -= new UIMainWindow.OnPanelChanged(PanelHasChanged);

        PlayerFormulas.PlayerIsDead += new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        UIMainWindow.PanelHasChanged += new UIMainWindow.OnPanelChanged(PanelHasChanged);

    }

    private void OnDisable()
    {
        PlayerFormulas.PlayerIsDead -= new PlayerFormulas.OnPlayerDeath(PlayerIsDead);
        UIMainWindow.PanelHasChanged -= new UIMainWindow.OnPanelChanged(PanelHasChanged);
    }

    private void PanelHasChanged(UIPanelButtonSwitch.PanelType panelType)
    {
        SetCharacterPic(PlayerManager.Instance.ReturnCurrentSelectedCharacter());
    }

    /// <summary>
    /// The isDead argument is ignored; the picture follows player.IsPlayerDead when it is read.
    /// </summary>
    private void PlayerIsDead(PlayerManager.Player player, bool isDead)
    {
        SetCharacterPic(player);
    }


    public void SetCharacterPic(PlayerManager.Player player)
    {
        // A null player leaves the previous sprite in place.
        if(player == null) { return; }
        if(player.IsPlayerDead)
        {
            characterPic.sprite = deathPicture;
            return;
        }
        characterPic.sprite = player.attributes.SpriteImage;
    }
}
