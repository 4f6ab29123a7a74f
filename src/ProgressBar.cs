/*
 * Fills a UI bar while a button is held and drains it when the button is released. It updates a
 * percent label and raises a static completion event at 100.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    [Header("Time per second to increase 1%")]
    float loadingSpeed = 6f;

    [Header("Time per second to decrease 1%")]
    [SerializeField]
    float unloadingSpeed = 15f;

    public Transform loadingBar;
    public Transform textIndicator;
    public bool displayText = true;
    TextMeshProUGUI progressPercent;
    public delegate void OnRequestComplete();
    /// <summary>
    /// Static, so subscribers hear completion from any ProgressBar instance.
    /// </summary>
    public static event OnRequestComplete RequestCompleted;
    public float CurrentAmount { get; set; }
    Image loadingBarImage;

    /// <summary>
    /// CurrentAmount is not reset here, so progress carries over across disable and enable.
    /// </summary>
    private void OnEnable()
    {
        DisplayProgressBarMessage(true);
        progressPercent = textIndicator.GetComponent<TextMeshProUGUI>();
        loadingBarImage = loadingBar.GetComponent<Image>();
    }

    /// <summary>
    /// Meant to be called every frame while the button is held. It adds loadingSpeed percent per
    /// second, so the default of 6 fills from 0 in about 16.7 s; once at 100 it returns true and
    /// raises RequestCompleted on every call.
    /// </summary>
    public bool OnButtonPressed()
    {
        DisplayProgressBarMessage(false);
        if (CurrentAmount < 100)
        {
            CurrentAmount += loadingSpeed * Time.deltaTime;
            if (displayText)
            {
                progressPercent.text = ((int)CurrentAmount).ToString() + "%";
            }
        }
        loadingBarImage.fillAmount = CurrentAmount / 100;
        if (CurrentAmount >= 100)
        {
            RequestCompleted?.Invoke();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Drains at unloadingSpeed percent per second (default 15, about 6.7 s from full). A bar at
    /// 100 is left full, and the label reappears once the amount reaches 0 or below.
    /// </summary>
    public void OnButtonUnPressed()
    {
        if (CurrentAmount <= 0)
        {
            DisplayProgressBarMessage(true);
            return;
        }

        if (CurrentAmount < 100 && CurrentAmount >= 0)
        {
            CurrentAmount -= unloadingSpeed * Time.deltaTime;
            if (displayText)
            {
                progressPercent.text = ((int)CurrentAmount).ToString() + "%";
            }
        }
        loadingBarImage.fillAmount = CurrentAmount / 100;
    }

    private void DisplayProgressBarMessage(bool shouldDisplay) => textIndicator.gameObject.SetActive(shouldDisplay);
}
