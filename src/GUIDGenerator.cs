using UnityEngine;

/// <summary>
/// This class will check if the GUID is empty and generate a new GUID, using a random string.
/// </summary>
public class GUIDGenerator : MonoBehaviour
{
    // Container for the GUID
    public string _id = string.Empty;

    /// <summary>
    /// Generate a new random ID.
    /// </summary>
    string GenerateGUID()
    {
        // Builds 16 random bytes as two-digit uppercase hex, giving 32 characters without dashes.
        // The values come from UnityEngine.Random's shared state.
        var guidId = string.Empty;
        var bytes = new byte[16];

        // Generate a 16 bytes long GUID
        for (int i = 0; i < 16; i++)
        {
            bytes[i] = (byte)Random.Range(0, 255);
            // The padding keeps small values two wide, so 0x0A becomes "0A".
            guidId += bytes[i].ToString("X").PadLeft(2, '0');
        }

        // And return this value
        return guidId;
    }

    /// <summary>
    /// Check if the active ID is empty when the gameobject is active.
    /// </summary>
    private void OnEnable()
    {
        OnEnableGenerateGUID();
    }

    /// <summary>
    /// Generate a new ID if needed
    /// </summary>
    public void OnEnableGenerateGUID()
    {
        // Only a null or empty ID is replaced, so a stored ID survives re-enabling.
        if (string.IsNullOrEmpty(_id))
        {
            _id = GenerateGUID();
        }
    }

    /// <summary>
    /// Delete the actual ID, only way to force to regenerate a new "id" value but it can also be set by the user.
    /// </summary>
    public void DeleteID()
    {
        // The next enable or OnEnableGenerateGUID call then creates a new ID.
        _id = string.Empty;
    }

    /// <summary>
    /// Force the generation of an ID.
    /// </summary>
    public string ForceGenerateID()
    {
        _id = GenerateGUID();
        return _id;
    }
}
