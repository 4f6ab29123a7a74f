using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows or hides tutorial effects when TutorialManager raises DisplayTutorial, filtered per entry
/// by panel state or by the player this UI belongs to.
/// </summary>
public class TutorialVfxEvent : MonoBehaviour
{
    [System.Serializable]
    public class TutorialVFX
    {
        public TutorialManager.TutorialSection myTutorialSection;
        public GameObject tutorialVFX;
        public bool requiresSpecificPanel;
        [Tooltip("If the panel is enabled we display the tutorial event.")]
        public GameObject panelToUseOnActivation;
        [Tooltip("If the panel requires the correct player to display the information.")]
        public bool isCharacterSpecific;
        [Tooltip("If not null, will override the UIRefAnchorForTutorial from the tutorial manager.")]
        public RectTransform UIRefAnchorForTutorial;
    }

    #region Public variables

    [Tooltip("Reference to access the characters that receive the event and compare them with the requested one from the tutorial")]
    [SerializeField] UICharacterInGame uICharacterInGame;
    [SerializeField] public List<TutorialVFX> myTutorialVFXs = new List<TutorialVFX>();

    #endregion

    #region Unity API
    private void OnEnable()
    {
        // Removing before adding keeps a single subscription if OnEnable runs twice without
        // OnDisable in between.
        TutorialManager.DisplayTutorial -= DisplayTutorial;
        TutorialManager.DisplayTutorial += DisplayTutorial;
    }

    private void OnDisable()
    {
        TutorialManager.DisplayTutorial -= DisplayTutorial;
    }
    #endregion


    #region Receive Events
    /// <summary>
    /// Hiding always applies to every matching entry; showing skips only the entries whose panel
    /// or player check fails, so later entries for the same section are still processed.
    /// </summary>
    void DisplayTutorial(TutorialManager.TutorialSection tutorialSection, bool isEnabled)
    {
        for (int i = 0; i < myTutorialVFXs.Count; i++)
        {
            if (tutorialSection == myTutorialVFXs[i].myTutorialSection)
            {
                //if display equals false we just disable tutorial effect/s
                if (!isEnabled)
                {
                    myTutorialVFXs[i].tutorialVFX.SetActive(isEnabled);
                }
                else
                {
                    if (!myTutorialVFXs[i].isCharacterSpecific)
                    {
                        // An entry that requires a panel but has none assigned is never shown.
                        if (myTutorialVFXs[i].requiresSpecificPanel && myTutorialVFXs[i].panelToUseOnActivation == null)
                            continue;

                        //if there is a panel we need to use to display the tutorial vfx and it has been disabled we also skip this entry
                        if (myTutorialVFXs[i].panelToUseOnActivation != null && !myTutorialVFXs[i].panelToUseOnActivation.activeSelf)
                            continue;
                    }
                    //the tutorial vfx is only displayed to the player the tutorial is meant for
                    else if (uICharacterInGame.MyPlayer != TutorialManager.Instance.CurrentTutorialPlayer)
                    {
                        // Character-specific entries skip the panel checks and depend only on the
                        // player match.
                        continue;
                    }


                    myTutorialVFXs[i].tutorialVFX.SetActive(isEnabled);
                    //check if current status requires a UI anchor reference to place the tutorial
                    if (myTutorialVFXs[i].UIRefAnchorForTutorial != null)
                    {
                        // The anchor override is used only when the manager still returns a
                        // tutorial for this section.
                        TutorialManager.Tutorials myCurrentDisplayedTutorial = TutorialManager.Instance.GetTutorial(tutorialSection);
                        if (myCurrentDisplayedTutorial != null)
                        {
                            StartCoroutine(TutorialManager.Instance.SetTutorialPosition(myCurrentDisplayedTutorial, myTutorialVFXs[i].UIRefAnchorForTutorial));
                        }
                    }
                }
            }
        }
    }

    #endregion
}
