/*
 * Attribute that carries, for an inspector drawer, the name of a source field, up to five enum
 * values as integers, and two flags. Each constructor sets the source name and the first one to
 * five values in order. The slots it skips keep 0, so an unused slot reads the same as a value of
 * 0.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property | System.AttributeTargets.Class | System.AttributeTargets.Struct, Inherited = true)]
public class ConditionalEnumHideAttribute : PropertyAttribute
{
    /// <summary>
    /// Holds the field name exactly as passed; nothing here checks that such a field exists.
    /// </summary>
    public string ConditionalSourceField = "";
    public int EnumValue1 = 0;
    public int EnumValue2 = 0;
    public int EnumValue3 = 0;
    public int EnumValue4 = 0;
    public int EnumValue5 = 0;

    /// <summary>
    /// No constructor takes HideInInspector or Inverse, so they are set only through named
    /// arguments, e.g. ConditionalEnumHide("mode", 1, Inverse = true).
    /// </summary>
    public bool HideInInspector = false;
    public bool Inverse = false;

    public ConditionalEnumHideAttribute( string conditionalSourceField, int enumValue1 )
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.EnumValue1 = enumValue1;
    }

    public ConditionalEnumHideAttribute(string conditionalSourceField, int enumValue1, int enumValue2)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.EnumValue1 = enumValue1;
        this.EnumValue2 = enumValue2;
    }

    public ConditionalEnumHideAttribute(string conditionalSourceField, int enumValue1, int enumValue2, int enumValue3)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.EnumValue1 = enumValue1;
        this.EnumValue2 = enumValue2;
        this.EnumValue3 = enumValue3;
    }

    public ConditionalEnumHideAttribute(string conditionalSourceField, int enumValue1, int enumValue2, int enumValue3, int enumValue4)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.EnumValue1 = enumValue1;
        this.EnumValue2 = enumValue2;
        this.EnumValue3 = enumValue3;
        this.EnumValue4 = enumValue4;
    }

    public ConditionalEnumHideAttribute(string conditionalSourceField, int enumValue1, int enumValue2, int enumValue3, int enumValue4, int enumValue5)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.EnumValue1 = enumValue1;
        this.EnumValue2 = enumValue2;
        this.EnumValue3 = enumValue3;
        this.EnumValue4 = enumValue4;
        this.EnumValue5 = enumValue5;
    }
}
