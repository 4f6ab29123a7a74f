// Stand-in for I2 Localization's TermData: one row of the language table.
namespace I2.Loc
{
    public class TermData
    {
        /// <summary>Free note on the term; the game reads markers such as "MaxLength:12" from it.</summary>
        public string Description;

        /// <summary>One text a language, in the table's language order; empty where untranslated.</summary>
        internal string[] Translations;
    }
}
