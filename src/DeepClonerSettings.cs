/// <summary>
/// Bundles DeepCloner's four flags for the settings overloads of DeepCopyTo and CreateDeepClone.
/// The parameterless constructor leaves every flag false, unlike the shortest overloads. A default
/// settings object therefore also copies fields and non-public members, and throws on a null
/// non-writable list.
/// </summary>
public class DeepClonerSettings
{
    bool _propertiesOnly;
    bool _publicOnly;
    bool _allowCopyConstructors;
    bool _nonWritableNullListsCanBeSkipped;

    public DeepClonerSettings()
    {
    }

    public DeepClonerSettings(bool propertiesOnly, bool publicOnly, bool allowCopyConstructors, bool nonWritableNullListsCanBeSkipped)
    {
        _propertiesOnly = propertiesOnly;
        _publicOnly = publicOnly;
        _allowCopyConstructors = allowCopyConstructors;
        _nonWritableNullListsCanBeSkipped = nonWritableNullListsCanBeSkipped;
    }

    public bool PropertiesOnly
    {
        get { return _propertiesOnly; }
        set { _propertiesOnly = value; }
    }

    public bool PublicOnly
    {
        get { return _publicOnly; }
        set { _publicOnly = value; }
    }

    public bool AllowCopyConstructors
    {
        get { return _allowCopyConstructors; }
        set { _allowCopyConstructors = value; }
    }

    public bool NonWritableNullListsCanBeSkipped
    {
        get { return _nonWritableNullListsCanBeSkipped; }
        set { _nonWritableNullListsCanBeSkipped = value; }
    }
}
