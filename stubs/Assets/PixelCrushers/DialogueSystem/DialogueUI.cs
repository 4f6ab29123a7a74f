// Stand-in for the Dialogue System's line display (Subtitle, CharacterInfo, FormattedText, StandardBarkUI,
// StandardUISubtitlePanel): a line with its speaker's name and portrait, put into the UI's text and image.
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace PixelCrushers.DialogueSystem
{
    public class CharacterInfo
    {
        public string Name;
        public Sprite portrait;

        public CharacterInfo(string name, Sprite portrait)
        {
            Name = name;
            this.portrait = portrait;
        }
    }

    public class FormattedText
    {
        public string text;

        public FormattedText(string text) { this.text = text ?? string.Empty; }

        /// <summary>Reads dialogue markup: each [var=Name] becomes the value of that Lua variable.</summary>
        public static FormattedText Parse(string rawText)
        {
            return new FormattedText(Regex.Replace(rawText ?? string.Empty, @"\[var=([^\]]+)\]", m => DialogueLua.GetVariable(m.Groups[1].Value).asString));
        }
    }

    public class Subtitle
    {
        public CharacterInfo speakerInfo;
        public FormattedText formattedText;

        public Subtitle(CharacterInfo speakerInfo, FormattedText formattedText)
        {
            this.speakerInfo = speakerInfo;
            this.formattedText = formattedText;
        }
    }

    /// <summary>Shows a bark over its speaker for a few seconds.</summary>
    public class StandardBarkUI : MonoBehaviour
    {
        public TextMeshProUGUI barkText;
        public TextMeshProUGUI nameText;
        public Image portraitImage;
        [Tooltip("Seconds the bark stays shown.")]
        public float duration = 4f;

        public bool isPlaying { get; private set; }
        private float hideTime;

        public virtual void Bark(Subtitle subtitle)
        {
            if (barkText != null) barkText.text = subtitle.formattedText.text;
            if (nameText != null) nameText.text = subtitle.speakerInfo.Name;
            if (portraitImage != null) portraitImage.sprite = subtitle.speakerInfo.portrait;
            isPlaying = true;
            hideTime = Time.time + duration;
        }

        private void Update()
        {
            if (!isPlaying || Time.time < hideTime) return;
            isPlaying = false;
            if (barkText != null) barkText.text = string.Empty;
        }
    }

    /// <summary>The panel that shows the current conversation line.</summary>
    public class StandardUISubtitlePanel : MonoBehaviour
    {
        public TextMeshProUGUI subtitleText;
        public TextMeshProUGUI portraitName;
        public Image portraitImage;

        public virtual void SetContent(Subtitle subtitle)
        {
            if (subtitleText != null) subtitleText.text = subtitle.formattedText.text;
            if (portraitName != null) portraitName.text = subtitle.speakerInfo.Name;
            if (portraitImage != null) portraitImage.sprite = subtitle.speakerInfo.portrait;
        }
    }
}
