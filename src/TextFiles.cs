/*
 * Builds a file path inside Unity's persistent data folder.
 */
using UnityEngine;
using Drakkar;

public class TextFiles : D_TextFiles
{
    public static string GetSandbox(string filename)
    {
        return Application.persistentDataPath + "/" + filename;
    }

}
