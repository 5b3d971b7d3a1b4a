// Stand-in for Easy Save 3's ES3 (global namespace): keys kept as JSON in one file, SaveFile.es3, under
// UnityEngine.Application.persistentDataPath. The file is read on each call (so a changed path or a restart sees
// what was written) and rewritten on every Save.
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    private static string FilePath => Path.Combine(Application.persistentDataPath, "SaveFile.es3");

    public static bool KeyExists(string key)
    {
        return Read().ContainsKey(key);
    }

    public static void Save<T>(string key, T value)
    {
        var root = Read();
        root[key] = JToken.FromObject(value);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, root.ToString());
    }

    public static T Load<T>(string key)
    {
        return Read()[key].ToObject<T>();
    }

    private static JObject Read()
    {
        return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
    }
}
