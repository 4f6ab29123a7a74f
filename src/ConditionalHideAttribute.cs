using System;
using UnityEngine;

/// <summary>
/// Inspector attribute: shows (or, with HideInInspector, hides) a field only while the named bool
/// source fields are true, or false when Inverse is set. It only describes the condition; the
/// inspector reads it.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    public string ConditionalSourceField = "";
    public string ConditionalSourceField2 = "";
    public string[] ConditionalSourceFields = new string[] { };
    public bool HideInInspector = false;
    public bool Inverse = false;
    public bool Inverse2 = false;

    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector, bool inverse = false)
    {
        ConditionalSourceField = conditionalSourceField;
        HideInInspector = hideInInspector;
        Inverse = inverse;
    }

    public ConditionalHideAttribute(string[] conditionalSourceFields, bool hideInInspector, bool inverse = false)
    {
        ConditionalSourceFields = conditionalSourceFields;
        HideInInspector = hideInInspector;
        Inverse = inverse;
    }

    public ConditionalHideAttribute(string conditionalSourceField, bool inverse, string conditionalSourceField2, bool inverse2, bool hideInInspector)
    {
        ConditionalSourceField = conditionalSourceField;
        Inverse = inverse;
        ConditionalSourceField2 = conditionalSourceField2;
        Inverse2 = inverse2;
        HideInInspector = hideInInspector;
    }
}
