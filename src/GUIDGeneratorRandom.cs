using UnityEngine;

/// <summary>
/// This class generates a new GUID, using a random string.
/// </summary>
public class GUIDGeneratorRandom
{
    /// <summary>
    /// Return a newly generated random ID.
    /// </summary>
    public static string ReturnGeneratedGUID()
    {
        // Same format as GUIDGenerator: 32 uppercase hex characters drawn from UnityEngine.Random.
        var guidId = string.Empty;
        var bytes = new byte[16];

        for (int i = 0; i < 16; i++)
        {
            bytes[i] = (byte)Random.Range(0, 255);
            guidId += bytes[i].ToString("X").PadLeft(2, '0');
        }

        return guidId;
    }
}
