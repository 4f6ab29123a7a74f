/*
 * Sample types for exercising DeepCloner. TestClass mixes public and private fields, a readonly
 * field, properties with no setter or a non-public setter, nested objects, arrays, lists and a
 * struct. Its ToString prints every member through Formatter, so a source and its clone can be
 * compared as text. TestStructure and TestClass2 supply struct and enum members.
 */
using System.Collections.Generic;

public class TestClass
{
    public string StringField;

    private int _intField;

    /// <summary>
    /// Readonly means IsInitOnly, so when fields are copied the cloner treats this as non-writable
    /// and records it in SkippedMembers instead of copying it.
    /// </summary>
    public readonly string ReadOnlyStringField;

    private double _doubleField;

    // for testing two properties refering to the same list does not throw an exc.
    public TestClass2 ObjectField;

    public TestClass2 NullObjectField;

    // for testing two properties refering to the same list does not throw an exc.
    public List<TestClass2> ObjectListField;

    public string[] StringArrayField;

    public TestClass2[] ObjectArrayField;

    /// <summary>
    /// Starts as an empty list despite its name, so the getter-only property over it gives the
    /// cloner a non-null target list to fill.
    /// </summary>
    private List<string> _nullStringListFieldWithoutSetter = new List<string>();

    private List<string> _stringListField1 = new List<string>();

    private List<string> _stringListField2 = new List<string>();

    private char _charField;

    public TestStructure StructField;



    #region // - construction -

    public TestClass()
    {
    }

    /// <summary>
    /// Each item array is enumerated, so passing null for either one throws. The readonly field can
    /// be set only here.
    /// </summary>
    public TestClass(string[] itemsForStringListProperty1, string[] itemsForStringListProperty2,
        string readOnlyStringField, double doubleField, char charProperty)
    {
        foreach (string item in itemsForStringListProperty1)
        {
            _stringListField1.Add(item);
        }

        foreach (string item in itemsForStringListProperty2)
        {
            _stringListField2.Add(item);
        }

        ReadOnlyStringField = readOnlyStringField;
        _doubleField = doubleField;
        _charField = charProperty;
    }
    #endregion

    public int IntProperty
    {
        get { return _intField; }
        set { _intField = value; }
    }

    /// <summary>
    /// With no setter, the cloner skips this property and the target keeps its own value.
    /// </summary>
    public double DoublePropertyWithoutSetter
    {
        get { return _doubleField; }
    }

    // NOTE: OK that the setter is private
    public char CharPropertyWithPrivateSetter
    {
        get { return _charField; }
        // GetSetMethod does not return a private setter, so the cloner treats this property as
        // non-writable and leaves it uncopied.
        private set { _charField = value; }
    }

    // can be cloned even with no setter provided
    public List<string> NullStringListPropertyWithoutSetter
    {
        get { return _nullStringListFieldWithoutSetter; }
    }

    // can be cloned even with no setter provided
    public List<string> StringListPropertyWithoutSetter
    {
        // The cloner copies this list's items into the target's own list, which the target's field
        // initializer creates.
        get { return _stringListField1; }
    }

    // can be cloned even when protected
    public List<string> StringListPropertyWithProtectedSetter
    {
        get { return _stringListField2; }
        // A protected setter also counts as non-writable, so this list is filled item by item like
        // the one above.
        protected set { _stringListField2 = value; }
    }

    public override string ToString()
    {
        // Indices 0 to 14 follow the trailing numbers. The final Replace indents every line after
        // the first by two spaces.
        return string.Format(
            "StringField = \"{0}\"\n" +
            "_intField = {1}\n" +
            "IntProperty = {2}\n" +
            "ObjectField = {3}\n" +
            "StringListPropertyWithoutSetter = {4}\n" +
            "StringListPropertyWithProtectedSetter = {5}\n" +
            "ObjectListField = {6}\n" +
            "NullObjectField = {7}\n" +
            "StringArrayField = {8}\n" +
            "ObjectArrayField = {9}\n" +
            "ReadOnlyStringField = \"{10}\"\n" +
            "DoublePropertyWithoutSetter = {11}\n" +
            "CharPropertyWithPrivateSetter = {12}\n" +
            "NullStringListPropertyWithoutSetter = {13}\n" +
            "StructField = {14}\n",

            StringField, //0
            _intField, //1
            IntProperty, //2
            ObjectField, //3
            Formatter.ListAsString(StringListPropertyWithoutSetter), //4
            Formatter.ListAsString(StringListPropertyWithProtectedSetter), //5
            Formatter.ListAsString(ObjectListField), //6
            Formatter.ObjectAsString(NullObjectField), //7
            Formatter.ArrayAsString(StringArrayField), //8
            Formatter.ArrayAsString(ObjectArrayField), //9
            ReadOnlyStringField, //10
            DoublePropertyWithoutSetter, //11
            Formatter.CharAsString(CharPropertyWithPrivateSetter), //12
            Formatter.ListAsString(NullStringListPropertyWithoutSetter), //13
            StructField //14
            ).Replace("\n", "\n  ");
    }
}

public struct TestStructure
{
    public int ID;
    public string Code;

    public override string ToString()
    {
        // ID 7 and Code "ab", for example, print as {7;ab}.
        return "{" + ID.ToString() + ";" + Code + "}";
    }
}

public class TestClass2
{
    public bool BoolField;
    public TestEnum EnumField;

    public override string ToString()
    {
        return string.Format("[{0};{1}]", BoolField, EnumField);
    }
}
