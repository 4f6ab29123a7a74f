// Stand-in for the Dialogue System's line display (Subtitle, CharacterInfo, FormattedText, Response, StandardBarkUI,
// StandardUISubtitlePanel, StandardDialogueUI, StandardUIResponseButton): a line with its speaker's name and portrait,
// put into the UI's text and image; the player's responses on buttons, one of which the player clicks.
using System;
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

    /// <summary>A response offered to the player: its text and the entry it leads to.</summary>
    public class Response
    {
        public FormattedText formattedText;
        public DialogueEntry destinationEntry;

        public Response(FormattedText formattedText, DialogueEntry destinationEntry)
        {
            this.formattedText = formattedText;
            this.destinationEntry = destinationEntry;
        }
    }

    /// <summary>The conversation window: the subtitle panel shows the conversant's lines; the response buttons offer
    /// the player's responses, and a click on one (OnClick) chooses it.</summary>
    public class StandardDialogueUI : MonoBehaviour
    {
        public StandardUISubtitlePanel subtitlePanel;
        public StandardUIResponseButton[] responseButtons = new StandardUIResponseButton[0];

        public bool isOpen { get; private set; }
        /// <summary>The responses offered now, in order; empty while a line is said.</summary>
        public Response[] responses { get; private set; } = new Response[0];

        public virtual void Open()
        {
            isOpen = true;
        }

        public virtual void Close()
        {
            isOpen = false;
            ShowResponses(new Response[0]);
        }

        public virtual void ShowSubtitle(Subtitle subtitle)
        {
            ShowResponses(new Response[0]);
            if (subtitlePanel != null) subtitlePanel.SetContent(subtitle);
        }

        /// <summary>Puts each response on a response button, in order, and hides the buttons left over.</summary>
        public virtual void ShowResponses(Response[] responses)
        {
            this.responses = responses;
            for (int i = 0; i < responseButtons.Length; i++)
            {
                responseButtons[i].response = i < responses.Length ? responses[i] : null;
                if (responseButtons[i].label != null) responseButtons[i].label.text = i < responses.Length ? responses[i].formattedText.text : string.Empty;
                responseButtons[i].gameObject.SetActive(i < responses.Length);
            }
        }

        /// <summary>A response was clicked: if it is on offer, the conversation goes on with it.</summary>
        public virtual void OnClick(object data)
        {
            var response = data as Response;
            if (response == null || Array.IndexOf(responses, response) < 0) return;
            ShowResponses(new Response[0]);
            if (DialogueManager.instance != null) DialogueManager.instance.ChooseResponse(response);
        }
    }

    /// <summary>One response of the menu, under the dialogue UI; its Button's onClick calls OnClick.</summary>
    public class StandardUIResponseButton : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public Response response;

        public void OnClick()
        {
            var dialogueUI = GetComponentInParent<StandardDialogueUI>();
            if (dialogueUI != null) dialogueUI.OnClick(response);
        }
    }
}
