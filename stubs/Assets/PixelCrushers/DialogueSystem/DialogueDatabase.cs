// Stand-in for the Dialogue System's database asset (PixelCrushers.DialogueSystem.DialogueDatabase and its
// Asset/Field/Item/Actor/Conversation/DialogueEntry records): the quests (items), actors and conversations of the
// game's database (src/Resources/DialogueDatabase.json) or of what the code puts in it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PixelCrushers.DialogueSystem
{
    public enum FieldType
    {
        Text,
        Number,
        Boolean,
        Localization
    }

    [Serializable]
    public class Field
    {
        public string title;
        public string value;
        public FieldType type;

        public Field(string title, string value, FieldType type = FieldType.Text)
        {
            this.title = title;
            this.value = value;
            this.type = type;
        }
    }

    /// <summary>A database record: its fields.</summary>
    [Serializable]
    public class Asset
    {
        public List<Field> fields = new List<Field>();

        public string LookupValue(string title)
        {
            var field = fields.Find(f => f.title == title);
            return field == null ? null : field.value;
        }

        protected void SetValue(string title, string value)
        {
            var field = fields.Find(f => f.title == title);
            if (field == null) fields.Add(new Field(title, value));
            else field.value = value;
        }
    }

    /// <summary>A quest or item; its "Name" field is the name the quest log knows it by.</summary>
    [Serializable]
    public class Item : Asset
    {
        public string Name { get { return LookupValue("Name"); } set { SetValue("Name", value); } }
    }

    [Serializable]
    public class Actor : Asset
    {
        /// <summary>Portraits; GetPortraitSprite counts them from 1.</summary>
        public List<Sprite> portraits = new List<Sprite>();

        public string Name { get { return LookupValue("Name"); } set { SetValue("Name", value); } }

        public Sprite GetPortraitSprite(int index)
        {
            return index >= 1 && index <= portraits.Count ? portraits[index - 1] : null;
        }
    }

    /// <summary>One line of a conversation, said by the conversant or, when isPlayer, offered to the player as a
    /// response; taken only when its Lua condition holds. It runs its script and sequence, then the conversation goes on
    /// to the entries it links to (their ids). The first entry starts the conversation.</summary>
    [Serializable]
    public class DialogueEntry
    {
        public int id;
        public bool isPlayer;
        public string text;
        public string condition;
        public string script;
        public string sequence;
        public List<int> links = new List<int>();
    }

    [Serializable]
    public class Conversation : Asset
    {
        public List<DialogueEntry> dialogueEntries = new List<DialogueEntry>();

        public string Title { get { return LookupValue("Title"); } set { SetValue("Title", value); } }
    }

    public class DialogueDatabase : ScriptableObject
    {
        public List<Actor> actors = new List<Actor>();
        public List<Item> items = new List<Item>();
        public List<Conversation> conversations = new List<Conversation>();

        public Item GetItem(string itemName) { return items.Find(x => x.Name == itemName); }
        public Actor GetActor(string actorName) { return actors.Find(x => x.Name == actorName); }
        public Conversation GetConversation(string title) { return conversations.Find(x => x.Title == title); }

        /// <summary>Adds the records of another database (the master database gathers the loaded ones).</summary>
        public void Add(DialogueDatabase database)
        {
            if (database == null) return;
            actors.AddRange(database.actors);
            items.AddRange(database.items);
            conversations.AddRange(database.conversations);
        }
    }
}
