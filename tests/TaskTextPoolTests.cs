/*
 * Tests the main task service, the task locator, the text manager and the object pool once the
 * game is booted. The task tests work on the save's running task list together with the config
 * table. Running finds a type's running task, writes its progress into the save and fetches the
 * service's entry for it. EventsDuring counts TaskUpdateEventArgs over a stretch of game time, to
 * check when the update event fires. The language test builds fresh TextManager instances by
 * reflection, since the type is looked up by name and its Init is non-public, and it puts the
 * system language back afterwards. The pool test checks that the car pool hands out distinct
 * active objects, makes one more when emptied, and returns a collected object first.
 */
using System;
using System.Reflection;
using Core.Base;
using Core.Task;
using Event;
using GameFramework.Event;
using GameMain.Data;
using GameMain.GameUtility;
using GameMain.Save;
using MyEnum;
using Task;
using Task.Services;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TaskTextPoolTests
    {
        /// <summary>
        /// The type value 1 as an EnumTask; config rows hold the type as an int and are compared
        /// against it cast back.
        /// </summary>
        private static readonly EnumTask Serve = (EnumTask)1;

        private static TaskSaveData Save => MyGameEntry.Save.GetSaveData<TaskSaveData>();

        private static TaskConfigData Config => MyGameEntry.ConfigData.GetConfigData<TaskConfigData>();

        // The running task of a type, with its progress set to value.
        private static BaseTask Running(EnumTask type, int value)
        {
            // The service is fetched once before the save is searched, as
            // EachTaskTypeHasOneRunningTask also does before reading MainTaskList.
            TaskLocator.GetService("MAIN_TASK");
            // The first running entry whose config row has the given type.
            var data = Save.MainTaskList.Find(e => Config.MainTaskDict[e.Id].type == (int)type);
            // Progress is written straight into the save; the entry is then read through the
            // service, so the returned task carries it.
            Save.SetTaskValue(data, value);
            return TaskLocator.GetService("MAIN_TASK").GetEntry(data.Id);
        }

        // Counts TaskUpdateEventArgs fired while the game runs the given seconds.
        private static int EventsDuring(Action act, float seconds)
        {
            int count = 0;
            bool counting = true;
            // The handler stays subscribed after this returns; clearing counting keeps it from
            // adding to a count nobody reads any more.
            MyGameEntry.Event.Subscribe(TaskUpdateEventArgs.EventId, (s, e) => count += counting ? 1 : 0);
            act();
            Engine.Run(seconds);
            counting = false;
            return count;
        }

        [Fact]
        public void TaskProgressFromTaskUtilsReachesTheRunningTaskAndShowsItsIcon()
        {
            GameBoot.EnsureBooted();
            var task = Running(Serve, 0);

            // The update goes through TaskUtils rather than the service, yet must reach the same
            // entry object.
            TaskUtils.UpdateMainTask(Serve, 1);

            Assert.Equal(1, task.CurValue);
            // A type-1 task shows "icon_1", while a type-2 task shows "question".
            Assert.Equal("icon_1", task.GetIcon().name);
            Assert.Equal("question", Running((EnumTask)2, 0).GetIcon().name);
        }

        [Fact]
        public void LocatorMatchesNamesInAnyCaseCachesAndFallsBackToNull()
        {
            GameBoot.EnsureBooted();
            // The lookup ignores case, so all three spellings give the one cached MainTaskService.
            var main = TaskLocator.GetService("main_task");

            Assert.IsType<MainTaskService>(main);
            Assert.Same(main, TaskLocator.GetService("MAIN_TASK"));
            Assert.Same(main, TaskLocator.GetService("Main_Task"));
            // Unknown names give a NullTaskService, cached as well, so "daily" and "null" share
            // it.
            var unknown = TaskLocator.GetService("daily");
            Assert.IsType<NullTaskService>(unknown);
            Assert.Same(unknown, TaskLocator.GetService("null"));
        }

        [Fact]
        public void EachTaskTypeHasOneRunningTask()
        {
            GameBoot.EnsureBooted();
            TaskLocator.GetService("MAIN_TASK");

            // For types 1 and 2, exactly one running entry exists, and the service reports it with
            // the matching type.
            foreach (var type in new[] { 1, 2 })
            {
                var running = Save.MainTaskList.FindAll(e => Config.MainTaskDict[e.Id].type == type);
                Assert.Single(running);
                Assert.Equal((EnumTask)type, TaskLocator.GetService("MAIN_TASK").GetEntry(running[0].Id).Type);
            }
        }

        [Fact]
        public void ProgressIsClampedAndAChangeFiresOneEventAboutHalfASecondLater()
        {
            GameBoot.EnsureBooted();
            var service = TaskLocator.GetService("MAIN_TASK");
            var task = Running(Serve, 0);
            // A full second first lets any update pending from earlier tests fire before counting
            // starts.
            Engine.Run(1f);

            // Nothing fires in the first 0.3 s and one event fires in the next 0.5 s, so the event
            // comes between 0.3 s and 0.8 s after the change.
            Assert.Equal(0, EventsDuring(() => service.UpdateValue(Serve, 1), 0.3f));
            Assert.Equal(1, EventsDuring(() => { }, 0.5f));
            Assert.Equal(1, task.CurValue);

            // A value far past the target is clamped to TargetValue and still fires just one
            // event.
            Assert.Equal(1, EventsDuring(() => service.UpdateValue(Serve, 1000), 1f));
            Assert.Equal(task.TargetValue, task.CurValue);
            Assert.True(task.IsComplete());
            // Once complete, a further update neither changes the value nor fires an event.
            Assert.Equal(0, EventsDuring(() => service.UpdateValue(Serve, 5), 1f));
            Assert.Equal(task.TargetValue, task.CurValue);
        }

        [Fact]
        public void AwardCompletesTheTaskAndBringsTheNextOfItsType()
        {
            GameBoot.EnsureBooted();
            var service = TaskLocator.GetService("MAIN_TASK");
            var task = Running(Serve, 0);
            int id = task.ID;
            // -1 means no running task is complete.
            Assert.Equal(-1, service.IsHaveComplete());

            service.UpdateValue(Serve, task.TargetValue);
            Assert.NotEqual(-1, service.IsHaveComplete());
            // An entry whose id has no config row; GetAward must get past it, and RemoveAll
            // finding exactly one shows it was neither dropped nor doubled.
            Save.AddTask(999); // a running task since dropped from the table
            task.GetAward();
            Assert.Equal(1, Save.MainTaskList.RemoveAll(e => e.Id == 999));

            Assert.Contains(id, Save.MainTaskCompletedIds);
            Assert.DoesNotContain(Save.MainTaskList, e => e.Id == id);
            // The next task of the same type starts at zero, and the finished one is in the
            // completed list.
            var next = Save.MainTaskList.Find(e => Config.MainTaskDict[e.Id].type == 1);
            Assert.NotNull(next);
            Assert.Equal(0, next.Value);
            Assert.Equal(Serve, service.GetEntry(next.Id).Type);
            Assert.Equal(-1, service.IsHaveComplete());
        }

        /// <summary>
        /// The smallest possible singleton, used only to watch instanceExists against instance.
        /// </summary>
        private sealed class Probe : SingletonBase<Probe>
        {
            protected override void Init()
            {
            }

            public override void Reset()
            {
            }
        }

        private static readonly Type TextManagerType = typeof(MyGameEntry).Assembly.GetType("GameMain.GameUtility.TextManager");

        /// <summary>
        /// Invokes a public TextManager method by name and casts its result to string.
        /// </summary>
        private static string Call(object manager, string method, params object[] args) =>
            (string)TextManagerType.GetMethod(method).Invoke(manager, args);

        [Fact]
        public void LanguageFollowsTheSystemAndAMissingKeyComesBackAsItself()
        {
            GameBoot.EnsureBooted();
            Assert.False(Probe.instanceExists); // the check makes no singleton
            // Reading instance creates it, after which instanceExists turns true.
            Assert.NotNull(Probe.instance);
            Assert.True(Probe.instanceExists);
            var row = MyGameEntry.ConfigData.GetConfigData<TextConfigData>().TextDic["task_3"];
            var saved = Application.systemLanguage;
            try
            {
                // French has no column of its own and expects the English text.
                foreach (var (language, text) in new[] { (SystemLanguage.ChineseSimplified, row.cn), (SystemLanguage.English, row.en), (SystemLanguage.French, row.en) })
                {
                    Application.systemLanguage = language;
                    // A fresh instance with its own Init call for each language, so each starts
                    // from the language just set.
                    var manager = Activator.CreateInstance(TextManagerType);
                    TextManagerType.GetMethod("Init", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);
                    Assert.Equal(text, Call(manager, "GetText", "task_3"));
                    // With one argument, GetTextFormat must match string.Format on the same row
                    // text.
                    Assert.Equal(string.Format(text, 2), Call(manager, "GetTextFormat", "task_3", new object[] { 2 }));
                    // A key missing from the table comes back unchanged.
                    Assert.Equal("no_such_text", Call(manager, "GetText", "no_such_text"));
                }
            }
            finally
            {
                // Restored so later tests see the real system language.
                Application.systemLanguage = saved;
            }
        }

        [Fact]
        public void PoolHandsOutCarsTakesThemBackAndMakesOneWhenEmpty()
        {
            GameBoot.EnsureBooted();
            var pool = ObjectPoolManager.GetInstance();
            int before = pool.transform.childCount;
            // Init adds 10 children, so with N children before there are N + 10 after.
            pool.InitObjectPools();
            Assert.True(pool.IsInitDone);
            Assert.Equal(before + 10, pool.transform.childCount);

            // Eleven requests, one more than Init made, so the last one must create a car.
            var cars = new GameObject[11];
            for (int i = 0; i < cars.Length; i++)
            {
                cars[i] = pool.GetGameObjectByType(ObjectPoolType.PlacementViewPageItem);
                Assert.True(cars[i].activeSelf);
                Assert.StartsWith("CAR", cars[i].name);
            }
            // Only the eleventh request added a child, and all eleven cars are different objects.
            Assert.Equal(before + 11, pool.transform.childCount);
            Assert.Equal(11, new System.Collections.Generic.HashSet<GameObject>(cars).Count);

            // Detached first, so the check below shows that collecting puts it back under the
            // pool.
            cars[10].transform.SetParent(null);
            pool.CollectObject(ObjectPoolType.PlacementViewPageItem, cars[10]);
            Assert.False(cars[10].activeSelf);
            Assert.Same(pool.transform, cars[10].transform.parent);
            // The collected car is the first one handed out on the next request.
            Assert.Same(cars[10], pool.GetGameObjectByType(ObjectPoolType.PlacementViewPageItem));
        }
    }
}
