/*
 * Holds currency balances keyed by the int value of EnumCurrency. InitSaveData starts an empty
 * dictionary and requests a JSON patch of starting values. LoadDone adds a zero entry for every
 * currency, except None, that has none, and in the editor adds test money. AddCurrency is the only
 * shown way to change a balance: it clamps at zero, marks the save dirty and fires a change event.
 */
using System;
using System.Collections.Generic;
using Core.Base;
using Event;
using GameFramework.Resource;
using MyEnum;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameMain.Save
{
    public class FrequentSaveData : UnityGameFramework.Runtime.SaveData
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft serialize this private property.
        /// </summary>
        [JsonProperty] private Dictionary<int, float> CurrencyDict { get; set; }

        public override void InitSaveData()
        {
            CurrencyDict = new Dictionary<int, float>();
            // The asset loads through a callback, so patch values are written when it fires, not
            // necessarily before this method returns.
            InitPatchValue();
        }

        public override void LoadDone()
        {
            // Every currency except None ends up with an entry, so GetCurrency finds its key.
            foreach (EnumCurrency item in Enum.GetValues(typeof(EnumCurrency)))
            {
                if (item == EnumCurrency.None)
                {
                    continue;
                }

                var key = (int) item;
                if (!CurrencyDict.ContainsKey(key))
                {
                    CurrencyDict.Add(key, 0);
                }
            }

            if (Application.isEditor)
            {
                CurrencyDict[(int) EnumCurrency.Money] += 100000; //测试用,只在编辑器里加
            }
        }

        /// <summary>
        /// 返回货币数量
        /// </summary>
        /// <param name="currencyType"></param>
        /// <returns></returns>
        public float GetCurrency(EnumCurrency currencyType)
        {
            // The dictionary indexer throws KeyNotFoundException for a currency that has no entry.
            return CurrencyDict[(int) currencyType];
        }

        /// <summary>
        /// 添加货币数量（Num小于0时为减少）
        /// </summary>
        /// <param name="currencyType"></param>
        /// <param name="num"></param>
        public void AddCurrency(EnumCurrency currencyType, float num)
        {
            // A zero or NaN change does nothing and fires no event.
            if (num == 0 || float.IsNaN(num))
            {
                return;
            }

            var currencyID = (int) currencyType;
            // Balances never go below 0. A balance of 30 plus -50 becomes 0, yet the event still
            // reports -50.
            CurrencyDict[currencyID] = Mathf.Clamp(CurrencyDict[currencyID] + num, 0, float.MaxValue);
            SetDataChange();
            MyGameEntry.Event.Fire(this, CurrencyChangeEventArgs.Create(currencyType, num));
        }

        /// <summary>
        /// 初始化补丁数据
        /// </summary>
        void InitPatchValue()
        {
            MyGameEntry.Resource.LoadAsset("Configs/initSave/initFrequentConfig", typeof(TextAsset), 0,
                new LoadAssetCallbacks((name, asset, duration, data) =>
                {
                    var text = ((TextAsset) asset).text;
                    // An empty asset leaves the balances untouched.
                    if (string.IsNullOrEmpty(text))
                    {
                        return;
                    }

                    SavePatch savePatch = JsonConvert.DeserializeObject<SavePatch>(text);
                    foreach (var currencyPatch in savePatch.currencyPatch)
                    {
                        if (CurrencyDict.ContainsKey(currencyPatch.Key))
                        {
                            // Patch values overwrite existing balances, with int converted to
                            // float.
                            CurrencyDict[currencyPatch.Key] = currencyPatch.Value;
                        }
                        else
                        {
                            CurrencyDict.Add(currencyPatch.Key, currencyPatch.Value);
                        }
                    }
                }));
        }

        /// <summary>
        /// JSON shape of the patch file: currency ID mapped to a starting amount.
        /// </summary>
        public struct SavePatch
        {
            //<id,value>
            public Dictionary<int, int> currencyPatch;
        }
    }
}
