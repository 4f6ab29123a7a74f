/// <summary>
/// The enum field type of the cloner's test class (TestClass2.EnumField).
/// </summary>
public enum TestEnum
{
    None
}
