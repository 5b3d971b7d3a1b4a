/*
 * Tests the config tables and save data objects of the booted game, plus some config objects built
 * straight from inline JSON without booting. Fresh builds a save object the way a first run or a
 * load does, and Saved reads the raw string ES3 holds under a key, so a test can compare live
 * state with what was written. Exp and AssertLevelOf turn a save's unlocked content into
 * experience and check the save's map level against the hotel level table. Tests that run engine
 * time share one booted game, so they filter events by sender and undo a pause before returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Base;
using Event;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using GameMain.Config;
using GameMain.Data;
using GameMain.Save;
using MyEnum;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;
using Xunit;
using Json = GameFramework.Utility.Json;

namespace Game.Tests
{
    public class ConfigSaveTests
    {
        /// <summary>
        /// Reads the content table from the booted game's config module, so it is only usable after
        /// GameBoot.EnsureBooted.
        /// </summary>
        private static ContentConfigData Content => MyGameEntry.ConfigData.GetConfigData<ContentConfigData>();

        /// <summary>
        /// The save module stores each save object as a JSON string, which the tests parse with
        /// Json.ToObject.
        /// </summary>
        private static string Saved(string key) => ES3.Load<string>(key);

        private static string ResourceText(string path) => File.ReadAllText(Path.Combine(Engine.ResourcesRoot, path));

        // A save data object made as DefaultSaveHelper makes it: defaults on a first run, or read from its json.
        private static T Fresh<T>(string json = null) where T : SaveData, new()
        {
            T data = json == null ? new T() : Json.ToObject<T>(json);
            // Defaults come only on a first run; a loaded object keeps what its JSON holds.
            // LoadDone runs in both cases, so the assertions after Fresh see the same derived
            // state as a real load.
            if (json == null)
            {
                data.InitSaveData();
            }

            data.LoadDone();
            return data;
        }

        /// <summary>
        /// Sums exp over the table's rows that the save reports unlocked. An id the save holds but
        /// the table lacks adds nothing. For example, unlocked rows with exp 10 and 25 give 35.
        /// </summary>
        private static int Exp(BuildingSaveData data) => Content.ContentConfigDict.Values.Where(c => data.IsUnlock(c.id)).Sum(c => c.exp);

        /// <summary>
        /// Compares the table's level for this exp with the save's own answer. The ratio is
        /// compared as an exact float, so both must compute it the same way.
        /// </summary>
        private static void AssertLevelOf(BuildingSaveData data, int exp)
        {
            int expected = MyGameEntry.ConfigData.GetConfigData<HotelLevelConfigData>().GetMapLevel(exp, out float ratio);
            Assert.Equal(expected, data.GetMapLevel(out float actual));
            Assert.Equal(ratio, actual);
        }

        [Fact]
        public void BootLoadsTheFiveTablesFromResources()
        {
            GameBoot.EnsureBooted();
            var config = MyGameEntry.ConfigData;
            // The assertions below equal each dictionary's size to these counts, so they hold only
            // while every row in a file gets its own entry.
            int Rows(string name) => JArray.Parse(ResourceText("Configs/" + name + ".json")).Count;

            Assert.True(config.IsLoadDone());
            Assert.Equal(5, config.ConfigCount);
            Assert.Equal(Rows("ContentConfigData"), Content.ContentConfigDict.Count);
            Assert.Equal(Rows("HotelLevelConfigData"), config.GetConfigData<HotelLevelConfigData>().HotelLevelConfigDict.Count);
            Assert.Equal(Rows("GuideConfigData"), config.GetConfigData<GuideConfigData>().mGuideDic.Count);
            Assert.Equal(Rows("TaskConfigData"), config.GetConfigData<TaskConfigData>().MainTaskDict.Count);
            Assert.Equal(Rows("TextConfigData"), config.GetConfigData<TextConfigData>().TextDic.Count);
        }

        [Fact]
        public void TheRunningGameWritesEverySaveOnPauseAndItLoadsBack()
        {
            GameBoot.EnsureBooted();
            // Five save objects are registered, and each must already have a key in ES3 right
            // after booting.
            Assert.Equal(5, MyGameEntry.Save.SaveDataCount);
            foreach (var key in new[] { "BasicParaSaveData", "BuildingSaveData", "FrequentSaveData", "TaskSaveData", "TimerSaveData" })
            {
                Assert.True(ES3.KeyExists(key), key);
            }

            var timer = MyGameEntry.Save.GetSaveData<TimerSaveData>();
            var building = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            float money = MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(EnumCurrency.Money);
            // Pausing is what this test expects to write every save object. The finally block
            // unpauses, because later tests run on the same booted engine.
            Engine.Pause(true);
            try
            {
                Assert.False(string.IsNullOrEmpty(timer.OfflineTime));
                Assert.Equal(timer.OfflineTime, Json.ToObject<TimerSaveData>(Saved("TimerSaveData")).OfflineTime);
                // The money is read back through Fresh, so the loaded object passes through
                // LoadDone as a real load would.
                Assert.Equal(money, Fresh<FrequentSaveData>(Saved("FrequentSaveData")).GetCurrency(EnumCurrency.Money));
                var loaded = Fresh<BuildingSaveData>(Saved("BuildingSaveData"));
                // Every content id must have the same unlock state before and after the round
                // trip, and so the map level and its ratio must match too.
                Assert.All(Content.ContentConfigDict.Keys, id => Assert.Equal(building.IsUnlock(id), loaded.IsUnlock(id)));
                Assert.Equal(building.GetMapLevel(out float ratio), loaded.GetMapLevel(out float loadedRatio));
                Assert.Equal(ratio, loadedRatio);
            }
            finally
            {
                Engine.Pause(false);
            }
        }

        [Fact]
        public void TheAgentLoadsAssetsAndScenesForTheResourceManagerAndReportsErrors()
        {
            GameBoot.EnsureBooted();
            var results = new List<(string Name, object Result)>();
            // Successful asset loads record the asset, and successful scene loads record the word
            // "loaded". Each failure records the status it was given, keyed by the requested name.
            var assets = new LoadAssetCallbacks((n, a, d, u) => results.Add((n, a)), (n, s, m, u) => results.Add((n, s)));
            var scenes = new LoadSceneCallbacks((n, d, u) => results.Add((n, "loaded")), (n, s, m, u) => results.Add((n, s)));
            // A scene file with an empty object list is written and registered under Probe, so the
            // scene load has something to read.
            string scene = Path.Combine(GameBoot.DataPath, "Probe.scene");
            File.WriteAllText(scene, "{\"objects\":[]}");
            Engine.Scenes["Probe"] = scene;

            var resource = GameFrameworkEntry.GetModule<IResourceManager>();
            // Three requests should fail (an unknown scene, an unknown table and an empty name)
            // and three should succeed, all within one second of engine time.
            resource.LoadScene("MissingScene", scenes, null);
            resource.LoadAsset("Configs/NoSuchTable", assets, null);
            resource.LoadAsset("", assets, null);
            resource.LoadAsset("Configs/HotelLevelConfigData", typeof(TextAsset), assets, null);
            resource.LoadAsset("UIView_MainUI", typeof(GameObject), assets, null);
            resource.LoadScene("Probe", scenes, null);
            Engine.Run(1f);

            // Each reaches its caller once: an agent that failed is reset before its next load.
            Assert.Equal(6, results.Count);
            // ToDictionary throws on a repeated name, so this also checks that no request was
            // answered twice.
            var byName = results.ToDictionary(r => r.Name, r => r.Result);
            // "needExp" is a field name of the hotel level table, so the text asset must hold that
            // table's JSON.
            Assert.Contains("needExp", ((TextAsset)byName["Configs/HotelLevelConfigData"]).text);
            Assert.IsType<GameObject>(byName["UIView_MainUI"]);
            Assert.Equal("loaded", byName["Probe"]);
            Assert.IsType<LoadResourceStatus>(byName["MissingScene"]);
            Assert.IsType<LoadResourceStatus>(byName["Configs/NoSuchTable"]);
            Assert.IsType<LoadResourceStatus>(byName[""]);
        }

        [Fact]
        public void GetMapLevelInsideBetweenAndPastTheLevels()
        {
            var hotel = new HotelLevelConfigData();
            // needExp is the exp of each level, and the levels add up: level 1 spans 0–100, level
            // 2 spans 100–400 and level 3 spans 400–1000. 250 is 150 into level 2's 300, so the
            // ratio is 0.5. 1300 is past the last level, so it stays level 3 with a ratio of
            // (1300−400)/600 = 1.5.
            hotel.LoadConfig("[{\"level\":1,\"needExp\":100},{\"level\":2,\"needExp\":300},{\"level\":3,\"needExp\":600}]");
            (int, float) Level(int exp) => (hotel.GetMapLevel(exp, out float ratio), ratio);

            Assert.Equal((1, 0.5f), Level(50));
            Assert.Equal((2, 0f), Level(100));
            Assert.Equal((2, 0.5f), Level(250));
            Assert.Equal((3, 1.5f), Level(1300));
        }

        [Fact]
        public void ContentLookupsFindAreaRoomAndChains()
        {
            var content = new ContentConfigData();
            // The rows are not in id order, and the expected answers follow row order. Row 23
            // comes after area row 1 and before area row 2, so its area is 1, while 20 comes after
            // row 2. A room row is its own room, and an area row has no room, which gives 0.
            content.LoadConfig("[{\"id\":1,\"type\":1},{\"id\":10,\"type\":2},{\"id\":11,\"type\":3,\"level\":1},{\"id\":12,\"type\":3,\"level\":2}," +
                               "{\"id\":13,\"type\":3,\"level\":3},{\"id\":21,\"type\":5,\"customField\":\"1\"},{\"id\":22,\"type\":5,\"customField\":\"1\"}," +
                               "{\"id\":23,\"type\":5,\"customField\":\"1\"},{\"id\":31,\"type\":5,\"customField\":\"2\"},{\"id\":2,\"type\":1},{\"id\":20,\"type\":2}]");

            Assert.Equal(1, content.GetAreaID(23));
            Assert.Equal(2, content.GetAreaID(20));
            Assert.Equal(10, content.GetRoomID(12));
            Assert.Equal(0, content.GetRoomID(1));
            Assert.Equal(20, content.GetRoomID(20));
            // A type-5 row's chain is every type-5 row with the same customField, in row order. 31
            // is alone in chain "2".
            Assert.Equal(new[] { 21, 22, 23 }, content.GetAllWorkerId(22));
            Assert.Equal(new[] { 31 }, content.GetAllWorkerId(31));
            // Lower levels are the chain entries before the given id, nearest first: 23 gives 22
            // then 21. The first of a chain has none.
            Assert.Equal(new[] { 22, 21 }, content.GetLowLevelWorkerIds(23));
            Assert.Empty(content.GetLowLevelWorkerIds(21));
            Assert.Empty(content.GetLowLevelWorkerIds(31));
            // Level items are ordered by their level field in the same way: 13 gives 12 then 11,
            // and level 1 gives nothing.
            Assert.Equal(new[] { 12, 11 }, content.GetLowLevelLvUpItemIds(13));
            Assert.Empty(content.GetLowLevelLvUpItemIds(11));
        }

        [Fact]
        public void BuildingLoadDoneUnlocksByConditionDropsUnknownIdsAndKeepsPaidCosts()
        {
            GameBoot.EnsureBooted();
            var first = Fresh<BuildingSaveData>();
            // A row with condition 0 starts unlocked. A row with condition 1 is unlocked exactly
            // when the row named by its conditionValue is. Rows with other conditions are not
            // checked here.
            foreach (var c in Content.ContentConfigDict.Values.Where(c => c.condition <= 1))
            {
                Assert.Equal(c.condition == 0 || first.IsUnlock(c.conditionValue), first.IsUnlock(c.id));
            }

            var chained = Content.ContentConfigDict.Values.First(c => c.condition == 1 && !first.IsUnlock(c.id));
            // The saved list holds only the prerequisite and an id the test expects the table to
            // lack. LoadDone must add the chained row and drop the unknown id.
            var loaded = Fresh<BuildingSaveData>("{\"_unLockContentId\":[" + chained.conditionValue + ",424242]}");
            Assert.True(loaded.IsUnlock(chained.id));
            Assert.False(loaded.IsUnlock(424242));
            // The level is checked against the exp of what is unlocked after LoadDone, so both the
            // chained row and the dropped id count toward it.
            AssertLevelOf(loaded, Exp(loaded));

            Assert.Equal(0, loaded.GetHasCost(chained.id));
            // The changed flag is cleared first, so the assertion after it proves that SetHasCost
            // alone sets the flag.
            loaded.SetDataChangedFalse();
            loaded.SetHasCost(chained.id, 70);
            Assert.True(loaded.IsDataChanged);
            // A paid cost survives a JSON round trip through Fresh, and RemoveHasCost brings it
            // back to the default of 0.
            Assert.Equal(70, Fresh<BuildingSaveData>(Json.ToJson(loaded)).GetHasCost(chained.id));
            loaded.RemoveHasCost(chained.id);
            Assert.Equal(0, loaded.GetHasCost(chained.id));
        }

        [Fact]
        public void BuildingUnlockAddsExperienceChainsAndReplacesWorkers()
        {
            GameBoot.EnsureBooted();
            var data = Fresh<BuildingSaveData>();
            var fired = new List<int>();
            // Other save objects in the booted game can raise the same event, so only events sent
            // by this object are recorded.
            EventHandler<GameEventArgs> handler = (s, e) =>
            {
                if (s == data)
                {
                    fired.Add(((BuildAreaUpdateEventArgs)e).ContentId);
                }
            };
            MyGameEntry.Event.Subscribe(BuildAreaUpdateEventArgs.EventId, handler);
            var chained = Content.ContentConfigDict.Values.First(c => c.condition == 1 && !data.IsUnlock(c.id));
            var first = Content.ContentConfigDict[chained.conditionValue];
            int exp = Exp(data);
            data.SetDataChangedFalse();
            // Unlocking the prerequisite also unlocks the row that waits on it, and the exp of
            // both is added to the level.
            data.Unlock(first.id);
            Assert.True(data.IsUnlock(chained.id));
            Assert.True(data.IsDataChanged);
            AssertLevelOf(data, exp + first.exp + chained.exp);
            // The assertion comes after a frame, because the event is only delivered then.
            Engine.Frame();
            Assert.Contains(chained.id, fired);

            // A worker row with lower levels. Unlocking it must replace its lower level in
            // UnLockWorkerId, not sit beside it.
            var higher = Content.ContentConfigDict.Values.First(c => c.type == 5 && Content.GetLowLevelWorkerIds(c.id).Count > 0);
            int lower = Content.GetLowLevelWorkerIds(higher.id)[0];
            data.Unlock(lower);
            Assert.Contains(lower, data.UnLockWorkerId);
            data.Unlock(higher.id);
            Assert.Contains(higher.id, data.UnLockWorkerId);
            Assert.DoesNotContain(lower, data.UnLockWorkerId);
        }

        [Fact]
        public void AddCurrencyStartsFromThePatchClampsAtZeroAndFiresTheEvent()
        {
            GameBoot.EnsureBooted();
            var data = Fresh<FrequentSaveData>();
            Engine.Run(0.2f);
            // A fresh object's starting money is the value under "1" in currencyPatch of the
            // initial frequent-save file. It is checked after 0.2 seconds of engine time.
            float start = (float)JObject.Parse(ResourceText("Configs/initSave/initFrequentConfig.json"))["currencyPatch"]["1"];
            Assert.Equal(start, data.GetCurrency(EnumCurrency.Money));

            var fired = new List<float>();
            EventHandler<GameEventArgs> handler = (s, e) =>
            {
                if (s == data)
                {
                    fired.Add(((CurrencyChangeEventArgs)e).Num);
                }
            };
            MyGameEntry.Event.Subscribe(CurrencyChangeEventArgs.EventId, handler);
            // Adding 0 must raise no event. Taking more than is held clamps the money at 0, but
            // the event still carries the requested change. With a start of 100, money ends at 0
            // and the event reports −150.
            data.AddCurrency(EnumCurrency.Money, 0);
            data.AddCurrency(EnumCurrency.Money, -(start + 50));
            Engine.Frame();

            Assert.Equal(0, data.GetCurrency(EnumCurrency.Money));
            Assert.Equal(new[] { -(start + 50) }, fired);
        }

        [Fact]
        public void AutoSaveWritesOneSecondAfterTheLastChange()
        {
            GameBoot.EnsureBooted();
            var basic = MyGameEntry.Save.GetSaveData<BasicParaSaveData>();
            // Reads GuideStepId from what ES3 holds, not from the live object.
            int Stored() => Json.ToObject<BasicParaSaveData>(Saved("BasicParaSaveData")).GuideStepId;
            int step = basic.GuideStepId;
            int before = Stored();

            // Changes come at 0 s and 0.6 s. At 1.2 s only 0.6 s has passed since the last change,
            // so nothing is written yet. At 1.7 s it has been 1.1 s, so the save lands, which
            // shows that each change restarts the wait.
            basic.GuideStepId = step + 1;
            Engine.Run(0.6f);
            basic.GuideStepId = step + 2;
            Engine.Run(0.6f);
            Assert.True(basic.IsDataChanged);
            Assert.Equal(before, Stored());
            Engine.Run(0.5f);
            Assert.False(basic.IsDataChanged);
            Assert.Equal(step + 2, Stored());

            // The shared save is put back to its starting step, and the write is given time to
            // land.
            basic.GuideStepId = step;
            Engine.Run(1.1f);
            Assert.Equal(step, Stored());
        }

        [Fact]
        public void TimerCountsOneLoginOnANewDay()
        {
            GameBoot.EnsureBooted();
            var timer = Fresh<TimerSaveData>();
            // A fresh timer's next-day mark is midnight at the start of tomorrow, so within 1.1 s
            // no login is counted.
            long tomorrow = DateTime.Today.AddDays(1).Ticks;
            Assert.Equal(tomorrow, timer.NewDayTime);
            Engine.Run(1.1f);
            Assert.Equal(0, timer.LoginCount);

            // Once the mark is just past, a check counts one login, moves the mark to tomorrow
            // again and records today as the last login.
            timer.NewDayTime = DateTime.Now.Ticks - 1;
            Engine.Run(1.1f);
            Assert.Equal(1, timer.LoginCount);
            Assert.Equal(tomorrow, timer.NewDayTime);
            Assert.Equal(DateTime.Today, DateTime.FromBinary(timer.LastLoginTime));

            // A mark of 0 must not count a second login.
            timer.NewDayTime = 0;
            Engine.Run(1.1f);
            Assert.Equal(1, timer.LoginCount);
        }
    }
}
