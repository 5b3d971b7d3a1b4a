/*
 * Unity component base for save helpers, so a helper can be created, parented and given to the
 * save manager.
 */
using System;
namespace UnityGameFramework.Runtime
{
    using UnityEngine;
    using GameFramework.Libraries.Save;

    public abstract class SaveHelperBase : MonoBehaviour, ISaveHelper
    {
        public abstract void Load(ISaveManager saveManager, Type type);
        public abstract void Save(ISaveData saveData);
    }
}
