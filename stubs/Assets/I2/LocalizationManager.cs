// Stand-in for I2 Localization's LocalizationManager (namespace I2.Loc). Translations come from the
// language table shipped with the game, Resources/I2Languages.csv: a header row, then one row a
// term. Columns: Term, Description, then one column a language headed "Name [code]". A term the
// table lacks, or an empty cell, has no translation and is answered with null.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        /// <summary>Raised each time a language of the table is set as the current language.</summary>
        public static event OnLocalizeCallback OnLocalizeEvent;

        private const string TableName = "I2Languages";
        private const string LanguageSetting = "I2 Language";

        private static List<string> languages;
        private static List<string> languageCodes;
        private static Dictionary<string, TermData> terms;
        private static string currentLanguage = string.Empty;

        /// <summary>
        /// Name of the language translations are taken from. Setting a name the table lacks changes
        /// nothing.
        /// </summary>
        public static string CurrentLanguage
        {
            get
            {
                LoadTable();
                return currentLanguage;
            }
            set
            {
                if (!HasLanguage(value))
                    return;
                currentLanguage = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        /// <summary>Code of the current language, such as "fr"; setting a code selects its language.</summary>
        public static string CurrentLanguageCode
        {
            get
            {
                LoadTable();
                int index = languages.IndexOf(currentLanguage);
                return index < 0 ? string.Empty : languageCodes[index];
            }
            set
            {
                LoadTable();
                int index = languageCodes.FindIndex(code => string.Equals(code, value, StringComparison.OrdinalIgnoreCase));
                if (index >= 0)
                    CurrentLanguage = languages[index];
            }
        }

        public static List<string> GetAllLanguages(bool skipDisabled)
        {
            LoadTable();
            return new List<string>(languages);
        }

        public static bool HasLanguage(string language)
        {
            LoadTable();
            return language != null && languages.Contains(language);
        }

        /// <summary>The table's entry for the term, or null if the table lacks it.</summary>
        public static TermData GetTermData(string term)
        {
            LoadTable();
            return term != null && terms.TryGetValue(term, out TermData data) ? data : null;
        }

        /// <summary>
        /// Translation of the term into overrideLanguage, or the current language when that is null.
        /// The table holds no right-to-left language and no parameter tags, so the RTL and parameter
        /// arguments change nothing.
        /// </summary>
        public static string GetTranslation(string term, bool fixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
            string overrideLanguage = null, bool allowLocalizedParameters = true)
        {
            TermData data = GetTermData(term);
            int index = languages.IndexOf(overrideLanguage ?? currentLanguage);
            if (data == null || index < 0 || index >= data.Translations.Length)
                return null;
            string translation = data.Translations[index];
            return string.IsNullOrEmpty(translation) ? null : translation;
        }

        /// <summary>
        /// Reads the table once. The starting language is the one stored under "I2 Language" when the
        /// table has it, else the table's first language.
        /// </summary>
        private static void LoadTable()
        {
            if (terms != null)
                return;

            languages = new List<string>();
            languageCodes = new List<string>();
            terms = new Dictionary<string, TermData>();

            TextAsset table = Resources.Load<TextAsset>(TableName);
            List<List<string>> rows = table != null ? ParseCsv(table.text) : new List<List<string>>();
            if (rows.Count > 0)
            {
                for (int column = 2; column < rows[0].Count; column++)
                {
                    string header = rows[0][column];
                    int open = header.LastIndexOf('[');
                    int close = header.LastIndexOf(']');
                    bool hasCode = open >= 0 && close > open;
                    languages.Add(hasCode ? header.Substring(0, open).Trim() : header.Trim());
                    languageCodes.Add(hasCode ? header.Substring(open + 1, close - open - 1).Trim() : string.Empty);
                }
            }
            for (int row = 1; row < rows.Count; row++)
            {
                List<string> cells = rows[row];
                if (cells.Count == 0 || string.IsNullOrEmpty(cells[0]))
                    continue;
                string[] translations = new string[languages.Count];
                for (int i = 0; i < translations.Length; i++)
                    translations[i] = i + 2 < cells.Count ? cells[i + 2] : string.Empty;
                terms[cells[0]] = new TermData
                {
                    Description = cells.Count > 1 ? cells[1] : string.Empty,
                    Translations = translations
                };
            }

            string stored = PersistentStorage.GetSetting_String(LanguageSetting);
            if (stored != null && languages.Contains(stored))
                currentLanguage = stored;
            else if (languages.Count > 0)
                currentLanguage = languages[0];
        }

        /// <summary>Comma-separated rows; a quoted cell may hold commas, line breaks and doubled quotes.</summary>
        private static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                        cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        cell.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                }
                else if (c == '\n')
                {
                    row.Add(cell.ToString());
                    cell.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (c != '\r')
                    cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0)
            {
                row.Add(cell.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
