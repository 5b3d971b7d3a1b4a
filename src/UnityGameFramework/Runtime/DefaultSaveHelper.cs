/*
 * Persists each save data type as a JSON string stored in ES3 under the type's simple name. Load
 * restores an existing entry, or else creates a fresh instance, initializes it and writes it out
 * at once. In both cases the object is registered with the manager before LoadDone runs.
 */
using GameFramework.Libraries.Save;
using System;

namespace UnityGameFramework.Runtime
{
    public class DefaultSaveHelper : SaveHelperBase
    {
        public override void Load(ISaveManager saveManager, Type type)
        {

            string typeName = type.Name;
            if (ES3.KeyExists(typeName))
            {
                string json = ES3.Load<string>(typeName);
                SaveData data = (SaveData)GameFramework.Utility.Json.ToObject(type, json);

                saveManager.AddSaveData(data, type);
                data.LoadDone();
            }
            else
            {
                SaveData data = (SaveData)Activator.CreateInstance(type);
                data.InitSaveData();
                Save(data);
                saveManager.AddSaveData(data, type);
                data.LoadDone();
            }

        }

        public override void Save(ISaveData saveData)
        {
            string key = saveData.GetType().Name;
            string json = GameFramework.Utility.Json.ToJson(saveData);
            ES3.Save(key, json);
            Log.Debug(GameFramework.Utility.Text.Format("{0}  保存数据", saveData.GetType().Name));
        }
    }
}
