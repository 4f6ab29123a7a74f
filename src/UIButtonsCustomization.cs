/*
 * Steps the player through the character creation panels, one per Customization value, using Back
 * and Next buttons, and replaces Next with Start Game on the last step. The enum value doubles as
 * the index of the shown panel, so the panels array must follow enum order and match its length,
 * which Start checks. Start Game clears the game, creates the character and loads the PrisonCells
 * level. A coroutine then captures a portrait once the level manager asks for one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIButtonsCustomization : MonoBehaviour
{
    public enum Customization
    {
        CharacterCustomization,
        CharacterStats,
        CharacterTraits
    }
    public Customization CustomizationState;

    [Header("List of Panels to activate through the Character Creation")]
    [SerializeField] private GameObject[] characterPanels;
    [SerializeField] private CapturePNG capturePNG;
    [SerializeField] private UICharacterRotate uICharacterRotate;

    [Header("Button Setups for Navigating in the Character Creation Panel")]
    [SerializeField] private GameObject buttonBack;
    [SerializeField] private GameObject buttonNext;
    [SerializeField] private GameObject buttonStartGame;
    private Button ButtonBack { get; set; }
    private Button ButtonNext { get; set; }
    private Button ButtonStartGame { get; set; }
    /// <summary>
    /// Number of Customization values, 3; set in OnEnable and compared with the panel count in
    /// Start.
    /// </summary>
    private int EnumLength { get; set; }

    void OnEnable()
    {
        if (buttonBack != null)
            ButtonBack = buttonBack.GetComponentInChildren<Button>();

        if (buttonNext != null)
            ButtonNext = buttonNext.GetComponentInChildren<Button>();

        if (buttonNext != null)
            ButtonStartGame = buttonStartGame.GetComponentInChildren<Button>();

        // Lambdas cannot be removed one at a time, so OnDisable clears all listeners on these
        // buttons instead.
        ButtonBack.onClick.AddListener(() => ClickBack());
        ButtonNext.onClick.AddListener(() => ClickNext());
        ButtonStartGame.onClick.AddListener(() => ClickStartGame());

        buttonBack.SetActive(false);
        buttonStartGame.SetActive(false);
        buttonNext.SetActive(true);
        // Every enable resets to the first step: only panel 0 is shown, and Back and Start Game
        // are hidden.
        CustomizationState = Customization.CharacterCustomization;
        EnumLength = System.Enum.GetValues(typeof(Customization)).Length;

        for (int i = 0; i < characterPanels.Length; i++)
        {
            bool value = false;
            if (i == 0) value = true;
            characterPanels[i].SetActive(value);
        }
    }

    private void Start()
    {
        // Runs after the first OnEnable, so EnumLength is already set; a mismatch stops with an
        // exception.
        if (characterPanels.Length != EnumLength)
        {
            throw new MissingComponentException("The nb of Panels is not equal to the Enum Customization");
        }
    }

    void OnDisable()
    {
        ButtonBack.onClick.RemoveAllListeners();
        ButtonNext.onClick.RemoveAllListeners();
        ButtonStartGame.onClick.RemoveAllListeners();
    }

    private void ClickBack()
    {
        if (!buttonNext.activeSelf)
            buttonNext.SetActive(true);

        if (buttonStartGame.activeSelf)
            buttonStartGame.SetActive(false);

        // SwitchPanel reads the state before it changes, so the index still points at the panel
        // being left.
        SwitchPanel((int)CustomizationState, false);
        CustomizationState = CustomizationState.Previous();
        if (CustomizationState == Customization.CharacterCustomization)
            buttonBack.SetActive(false);
    }

    private void ClickNext()
    {
        if (!buttonBack.activeSelf)
            buttonBack.SetActive(true);

        SwitchPanel((int)CustomizationState, true);
        CustomizationState = CustomizationState.Next();

        // Start Game appears on the last step: with 3 values, moving to state 2 gives 2 + 1 == 3,
        // so Next hides.
        bool shouldActiveStartButton = ((int)CustomizationState + 1) == EnumLength;
        buttonNext.SetActive(!shouldActiveStartButton);
        buttonStartGame.SetActive(shouldActiveStartButton);
    }

    /// <summary>
    /// Indices are not range-checked; button visibility keeps them in range, with Back hidden at
    /// step 0 and Next hidden at the last step.
    /// </summary>
    private void SwitchPanel(int currentPanel, bool shouldIncrease)
    {
        characterPanels[currentPanel].SetActive(false);
        if (shouldIncrease)
            characterPanels[currentPanel + 1].SetActive(true);
        else
            characterPanels[currentPanel - 1].SetActive(true);
    }

    private void ClickStartGame()
    {
        UIMainMenu.Instance.IsStartGameTriggered = true;

        #region Initial Start Game Commands
        SaveGameManager.Instance.ClearGame(true);
        PlayerManager.Instance.CreateCharacter(true);
        StartCoroutine(SetCaptureCharacterPortrait());
        LevelManager.Instance.UpdateLevelsInGame(LevelManager.AllLevels.PrisonCells, UnityEngine.SceneManagement.LoadSceneMode.Additive, LevelManager.AllLevels.MainMenu, false, true, true);
        #endregion
    }

    IEnumerator SetCaptureCharacterPortrait()
    {
        // Waits one frame at a time until the level manager's ShouldTakePicture flag turns true.
        while (!LevelManager.Instance.ShouldTakePicture)
            yield return null;

        //Retrieve the name of the newly created character
        UICharacterPointsManager.Instance.ReturnStatsForNewlyCreatedCharacter(out _, out _, out _, out _, out _, out string personName, out _, out _);

        if (uICharacterRotate != null)
            uICharacterRotate.ResetPivot();

        if (capturePNG != null)
        {
            // Time.time keeps names apart between captures, e.g. Sc_<name>_12.5.
            string imageName = "Sc_" + personName + "_" + Time.time;

            capturePNG.gameObject.SetActive(true);

            // Waits for the screenshot coroutine to finish so GeneratedSprite holds the new
            // capture.
            yield return StartCoroutine(capturePNG.EnableScreenShot(imageName));
            Sprite tempSprite = capturePNG.GeneratedSprite;
            tempSprite.name = imageName;

            PlayerManager.Instance.SaveSpriteForSaveGame(imageName, tempSprite);
        }

        // Reset so a later start waits for a fresh request.
        LevelManager.Instance.ShouldTakePicture = false;

        yield return null;
    }
}
