using ProtoBuf;
using UnityEngine;

/// <summary>
/// Holds the types of the main window's panels. The same type keys the panel switch buttons, the
/// panel change events and the tooltip-helper flags kept in the save file.
/// </summary>
public class UIPanelType : MonoBehaviour
{
    /// <summary>
    /// Save files hold these values as numbers (the tooltip-helper flags), so each keeps its number;
    /// a new panel takes the next free one.
    /// </summary>
    public enum PanelType
    {
        [ProtoEnum(Name = "None", Value = 0)]
        None = 0,
        [ProtoEnum(Name = "Inventory", Value = 1)]
        Inventory = 1,
        [ProtoEnum(Name = "Skills", Value = 2)]
        Skills = 2,
        [ProtoEnum(Name = "Spells", Value = 3)]
        Spells = 3,
        [ProtoEnum(Name = "Crafting", Value = 4)]
        Crafting = 4,
        [ProtoEnum(Name = "QuestLog", Value = 5)]
        QuestLog = 5,
        [ProtoEnum(Name = "Journal", Value = 6)]
        Journal = 6,
        [ProtoEnum(Name = "Characters", Value = 7)]
        Characters = 7,
        [ProtoEnum(Name = "Bank", Value = 8)]
        Bank = 8,
        [ProtoEnum(Name = "Option", Value = 9)]
        Option = 9,
        [ProtoEnum(Name = "Stats", Value = 10)]
        Stats = 10
    }
}
