/*
 * Stores any serializable object in Unity PlayerPrefs as Base64 text. Save binary-serializes the
 * object through the one shared BinaryFormatter and writes the encoded string under a key, and
 * both Load overloads reverse that path, so a key written by Save can be read by either.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

#pragma warning disable CS0618

public class PlayerPrefsSerializer
{
    public static BinaryFormatter bf = new BinaryFormatter();

    public static void Save(string prefKey, object serializableObject)
    {
        MemoryStream memoryStream = new MemoryStream();
        bf.Serialize(memoryStream, serializableObject);

        string tmp = Convert.ToBase64String(memoryStream.ToArray());

        PlayerPrefs.SetString(prefKey, tmp);
    }

    public static object Load(string prefKey)
    {
        string data = PlayerPrefs.GetString(prefKey, string.Empty);
        // An empty stored string counts as absent, so this overload returns null both for a
        // missing key and for a key holding an empty string.
        if (data == string.Empty)
        {
            return null;
        }
        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(data));


        return bf.Deserialize(memoryStream);
    }

    /// <summary>
    /// Tests HasKey rather than comparing with an empty string; a missing key yields default(T),
    /// e.g. null for reference types and 0 for int.
    /// </summary>
    public static object Load<T>(string prefKey)
    {
        if (!PlayerPrefs.HasKey(prefKey))
        {
            return default(T);
        }
        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(PlayerPrefs.GetString(prefKey)));

        return (T)bf.Deserialize(memoryStream);
    }
}
