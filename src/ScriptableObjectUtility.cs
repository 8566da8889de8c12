/*
 * Creates ScriptableObject instances in memory and finds instances that are already loaded,
 * matching by type alone.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public static class ScriptableObjectUtility
{
    public static T CreateAsset<T>() where T : ScriptableObject
    {
        return ScriptableObject.CreateInstance<T>();
    }

    public static T GetAsset<T>(string path) where T : ScriptableObject
    {
        return GetAsset<T>(path, typeof(T).ToString());
    }

    public static T GetAsset<T>(string path, string nameAsset) where T : ScriptableObject
    {
        return Object.FindObjectOfType<T>();
    }

    public static IEnumerable<T> GetAssets<T>(string path) where T : ScriptableObject
    {
        return Object.FindObjectsOfType<T>();
    }

    private static string ProcessPath(string path)
    {
        return path.Replace(Path.DirectorySeparatorChar, '/');
    }

    /// <summary>
    /// Splits only on '/' and rejoins from the named token onward with the platform separator; e.g.
    /// "Assets/Data/X.asset" with "Data" gives "Data", separator, "X.asset", and a missing token
    /// gives null.
    /// </summary>
    private static string GetRightPartOfPath(string path, string after)
    {
        string[] pathTokens = path.Split('/');
        int indexOfToken = System.Array.IndexOf(pathTokens, after);
        if (indexOfToken == -1) return null;
        return string.Join(Path.DirectorySeparatorChar.ToString(), pathTokens, indexOfToken, pathTokens.Length - indexOfToken);
    }
}
