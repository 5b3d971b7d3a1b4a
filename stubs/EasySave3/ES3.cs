// Stand-in for Easy Save 3's ES3 (global namespace): keys kept as JSON in one file, SaveFile.es3, under
// UnityEngine.Application.persistentDataPath. The file is read on each call (so a changed path or a restart sees
// what was written) and rewritten on every Save.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    public const string DefaultFileName = "SaveFile.es3";

    public static string FilePath => Path.Combine(Application.persistentDataPath, DefaultFileName);

    public static bool KeyExists(string key)
    {
        return Read().ContainsKey(key);
    }

    public static void Save<T>(string key, T value)
    {
        var root = Read();
        root[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
        Write(root);
    }

    /// <summary>Throws KeyNotFoundException when the key was never saved.</summary>
    public static T Load<T>(string key)
    {
        if (!Read().TryGetValue(key, out var token))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + FilePath + "\"");
        }

        return token.ToObject<T>();
    }

    private static JObject Read()
    {
        string path = FilePath;
        if (!File.Exists(path))
        {
            return new JObject();
        }

        string json = File.ReadAllText(path);
        return string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json);
    }

    private static void Write(JObject root)
    {
        string path = FilePath;
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // Written beside the file first and moved over it, so an interrupted write keeps the old keys.
        string temp = path + ".tmp";
        File.WriteAllText(temp, root.ToString(Formatting.Indented));
        File.Move(temp, path, true);
    }
}
