// Stand-in for PixelCrushers.DialogueSystem.DialogueLua: the Lua tables the dialogue data lives in at run time
// (Variable, Item (the quests) and Actor), read back as Lua.Result; and PersistentDataManager, which saves those tables
// as one string of Lua assignments and restores them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace PixelCrushers.DialogueSystem
{
    public static class DialogueLua
    {
        internal static readonly Dictionary<string, object> variables = new Dictionary<string, object>();
        internal static readonly Dictionary<string, object> items = new Dictionary<string, object>();
        internal static readonly Dictionary<string, object> actors = new Dictionary<string, object>();

        /// <summary>Language code set by DialogueManager.SetLanguage; localized fields are named "Field code".</summary>
        internal static string language = string.Empty;

        public static Lua.Result GetVariable(string variable) { return new Lua.Result(Get(variables, variable)); }

        public static void SetVariable(string variable, string value) { Set(variables, variable, value); }
        public static void SetVariable(string variable, bool value) { Set(variables, variable, value); }
        public static void SetVariable(string variable, double value) { Set(variables, variable, value); }

        public static string[] GetAllVariables() { return variables.Keys.ToArray(); }

        public static Lua.Result GetQuestField(string questName, string fieldName) { return new Lua.Result(Get(Table(items, questName, false), fieldName)); }

        public static Lua.Result GetLocalizedQuestField(string questName, string fieldName)
        {
            var quest = Table(items, questName, false);
            object value = string.IsNullOrEmpty(language) ? null : Get(quest, fieldName + " " + language);
            return new Lua.Result(value ?? Get(quest, fieldName));
        }

        public static void SetQuestField(string questName, string fieldName, string value) { Set(Table(items, questName, true), fieldName, value); }
        public static void SetQuestField(string questName, string fieldName, double value) { Set(Table(items, questName, true), fieldName, value); }

        public static Lua.Result GetActorField(string actorName, string fieldName) { return new Lua.Result(Get(Table(actors, actorName, false), fieldName)); }

        internal static bool QuestExists(string questName) { return Table(items, questName, false) != null; }

        internal static Dictionary<string, object> Table(Dictionary<string, object> parent, string name, bool create)
        {
            name = name ?? string.Empty;
            if (parent.TryGetValue(name, out var value) && value is Dictionary<string, object> table) return table;
            if (!create) return null;
            table = new Dictionary<string, object>();
            parent[name] = table;
            return table;
        }

        private static object Get(Dictionary<string, object> table, string key)
        {
            return table != null && table.TryGetValue(key ?? string.Empty, out var value) ? value : null;
        }

        private static void Set(Dictionary<string, object> table, string key, object value)
        {
            if (value == null) table.Remove(key ?? string.Empty);
            else table[key ?? string.Empty] = value;
        }

        /// <summary>Empties the tables and loads the quests (items) and actors of the database with their field values.</summary>
        internal static void ResetTo(DialogueDatabase database)
        {
            variables.Clear();
            items.Clear();
            actors.Clear();
            if (database == null) return;
            foreach (var item in database.items) Load(items, item.Name, item);
            foreach (var actor in database.actors) Load(actors, actor.Name, actor);
        }

        private static void Load(Dictionary<string, object> parent, string name, Asset asset)
        {
            var table = Table(parent, name, true);
            foreach (var field in asset.fields)
            {
                table[field.title] = field.type == FieldType.Number ? double.Parse(field.value, CultureInfo.InvariantCulture)
                    : field.type == FieldType.Boolean ? bool.Parse(field.value) : field.value ?? string.Empty;
            }
        }

        /// <summary>The tables written as Lua assignments, in the form Lua.Run reads back.</summary>
        internal static string Serialize()
        {
            var sb = new StringBuilder();
            foreach (var pair in variables) sb.Append("Variable[").Append(Lua.ToLiteral(pair.Key)).Append("] = ").Append(Lua.ToLiteral(pair.Value)).Append(";\n");
            Write(sb, "Item", items);
            Write(sb, "Actor", actors);
            return sb.ToString();
        }

        private static void Write(StringBuilder sb, string tableName, Dictionary<string, object> parent)
        {
            foreach (var entry in parent)
            {
                if (!(entry.Value is Dictionary<string, object> fields)) continue;
                string prefix = tableName + "[" + Lua.ToLiteral(entry.Key) + "]";
                sb.Append(prefix).Append(" = {};\n");
                foreach (var field in fields)
                {
                    sb.Append(prefix).Append('[').Append(Lua.ToLiteral(field.Key)).Append("] = ").Append(Lua.ToLiteral(field.Value)).Append(";\n");
                }
            }
        }
    }

    public enum DatabaseResetOptions
    {
        RevertToDefault
    }

    /// <summary>The save data of the dialogue system: quest states, entries, fields, actor fields and variables in one string.</summary>
    public static class PersistentDataManager
    {
        public static string GetSaveData()
        {
            return DialogueLua.Serialize();
        }

        /// <summary>Reverts the tables to the master database, then applies the saved values over them.</summary>
        public static void ApplySaveData(string saveData, DatabaseResetOptions databaseResetOptions)
        {
            Reset();
            Lua.Run(saveData);
            DialogueManager.RefreshQuestDisplays(null);
        }

        /// <summary>Back to the start of a new game: the tables hold the master database's values and no variables.</summary>
        public static void Reset()
        {
            DialogueLua.ResetTo(DialogueManager.masterDatabase);
        }
    }
}
