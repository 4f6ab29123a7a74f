/*
 * Wraps whole-file text writes and reads in try/catch, so any IO failure is logged through
 * Debug.LogError and returned as false instead of being thrown.
 */
using System;
using System.IO;
using UnityEngine;

public static class FileManager
{
    public static bool WriteToFile(string a_FileName, string a_FileContents)
    {
        string fullPath = Path.Combine(PathsList.ReturnSaveGameFolder(), a_FileName);

        try
        {
            File.WriteAllText(fullPath, a_FileContents);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to write to {fullPath} with exception {e}");
            return false;
        }
    }

    public static bool LoadFromFile(string a_FileName, out string result)
    {
        // Reads resolve against Application.persistentDataPath, while WriteToFile uses the folder
        // from PathsList.ReturnSaveGameFolder.
        string fullPath = Path.Combine(Application.persistentDataPath, a_FileName);

        try
        {
            result = File.ReadAllText(fullPath);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError($"Failed to read from {fullPath} with exception {e}");
            // An out parameter must be assigned on every path, so failure hands back an empty
            // string.
            result = "";
            return false;
        }
    }
}
