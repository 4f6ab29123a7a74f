// Stand-in for I2 Localization's Localize component: translates the text label on its object. The
// term is the label's own text, taken when the component is enabled, when it starts (a label written
// by the script that cloned it) and again each time the language changes, unless the text is still
// the translation this component wrote.
using TMPro;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        /// <summary>The translation being applied, readable (and changeable) by localization callbacks.</summary>
        public static string MainTranslation;

        /// <summary>The term being applied, readable by localization callbacks.</summary>
        public static string CallBackTerm;

        private string term;
        private string lastWritten;

        private void OnEnable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }

        private void Start()
        {
            OnLocalize();
        }

        private void OnDisable()
        {
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
        }

        /// <summary>A term with no translation leaves the label as it is.</summary>
        private void OnLocalize()
        {
            TMP_Text label = GetComponent<TMP_Text>();
            if (label == null)
                return;

            if (!string.IsNullOrEmpty(label.text) && label.text != lastWritten)
                term = label.text;

            string translation = term == null ? null : LocalizationManager.GetTranslation(term);
            if (translation == null)
                return;

            CallBackTerm = term;
            MainTranslation = translation;
            label.text = MainTranslation;
            lastWritten = label.text;
        }
    }
}
