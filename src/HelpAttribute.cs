using UnityEngine;

// Attribute holding a help text for a field in the Inspector.
[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true)]
public class HelpAttribute : PropertyAttribute
{
    /// <summary>
    /// Help text stored as given; it cannot change after construction.
    /// </summary>
    public readonly string text;

    public HelpAttribute(string text)
    {
        this.text = text;
    }
}
