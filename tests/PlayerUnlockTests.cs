using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.Base;
using Core.Definition.Constant;
using Core.UIFramework.MyUIs;
using GameFramework.Event;
using GameMain.Config;
using GameMain.GameObjects;
using GameMain.GameUtility;
using GameMain.Managers;
using GameMain.Player;
using GameMain.Save;
using Lean.Touch;
using MyEnum;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 4, 8, 9 and 10: money and the main UI, the player, unlocking, the building shortcuts.</summary>
    public class PlayerUnlockTests
    {
        private static readonly Vector3 CounterSpot = new Vector3(0, 0, 1);
        private static readonly Vector3 QuietSpot = new Vector3(5, 0, -4);

        private static BuildSystem Bs => SystemManager.GetSystem<BuildSystem>();
        private static PlayerControl Player => SystemManager.GetSystem<GameSystem>().GetPlayer();
        private static BuildingSaveData Building => MyGameEntry.Save.GetSaveData<BuildingSaveData>();
        private static FrequentSaveData Frequent => MyGameEntry.Save.GetSaveData<FrequentSaveData>();
        private static ContentConfig Row(int id) => MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().ContentConfigDict[id];
        private static float Money => Frequent.GetCurrency(EnumCurrency.Money);
        private static List<EventPoint> Markers => F<List<EventPoint>>(Bs, "_eventPoints");
        private static EventPoint Marker(int id) => Markers.Find(e => e.ID == id);
        private static Room RoomOf(int id) => Bs.AllRooms.Find(r => r.ID == id);
        private static BuildSystem.AreaObjs Area(int id) => F<Dictionary<int, BuildSystem.AreaObjs>>(Bs, "expandBuildObjDict")[id];

        private static T F<T>(object o, string name) =>
            (T) o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        private static void SetF(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);

        private static void SetMoney(float value) => Frequent.AddCurrency(EnumCurrency.Money, value - Money);

        private static void CheckMarkers()
        {
            typeof(BuildSystem).GetMethod("CheckEventPoint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Bs, null);
            Engine.Run(0.1f);
        }

        /// <summary>Booted, the player's 2 s start wait over, standing at pos (no finger down).</summary>
        private static void Stand(Vector3 pos)
        {
            GameBoot.EnsureBooted();
            Engine.Run(Mathf.Max(0.1f, 3f - Time.time));
            Player.transform.position = pos;
            Engine.Run(0.1f);
        }

        /// <summary>What the unlock tests change: unlocks, experience, paid parts, money, markers.</summary>
        private static object[] Snapshot() => new object[]
        {
            new List<int>(F<List<int>>(Building, "_unLockContentId")), F<int>(Building, "_mapExp"),
            new List<int>(F<List<int>>(Building, "_unLockWorkerId")),
            new Dictionary<int, int>(F<Dictionary<int, int>>(Building, "_hasCostMoneyById")), Money,
            Markers.Select(e => e.ID).ToList()
        };

        private static void Restore(object[] s)
        {
            SetF(Building, "_unLockContentId", new List<int>((List<int>) s[0]));
            SetF(Building, "_mapExp", s[1]);
            SetF(Building, "_unLockWorkerId", new List<int>((List<int>) s[2]));
            SetF(Building, "_hasCostMoneyById", new Dictionary<int, int>((Dictionary<int, int>) s[3]));
            SetMoney((float) s[4]);
            Bs.Unlock(0); // already unlocked: only re-runs LoadArea
            foreach (var room in Bs.AllRooms)
            {
                room.LoadRoom();
            }

            foreach (var e in Markers.Where(e => !((List<int>) s[5]).Contains(e.ID)))
            {
                e.IsUsed = true;
            }

            Engine.Run(0.1f);
            CheckMarkers();
            Player.transform.position = CounterSpot;
            Engine.Run(0.1f);
        }

        [Fact]
        public void Job4_MoneyTextRunsToTheNewAmountAndTheLevelTextsFollowTheSave()
        {
            Stand(QuietSpot);
            var ui = (MainUI) MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
            string Text(string name) => ui.transform.Find(name).GetComponent<Text>().text;
            var saved = Snapshot();
            try
            {
                Frequent.AddCurrency(EnumCurrency.Money, 250);
                Engine.Run(0.05f);
                Assert.NotEqual(Global.serializeNumber((int) Money, 0), Text("Money"));
                Engine.Run(0.3f);
                Assert.Equal(Global.serializeNumber((int) Money, 0), Text("Money"));

                Building.Unlock(1102); // +50 exp
                Engine.Run(0.25f);
                int level = Building.GetMapLevel(out float ratio);
                int need = MyGameEntry.ConfigData.GetConfigData<HotelLevelConfigData>().HotelLevelConfigDict[level].needExp;
                Assert.Equal(level.ToString(), Text("MapLevel"));
                Assert.Equal($"{(int) (need * ratio)}/{need}", Text("MapExp"));
                Assert.Equal(ratio, ui.transform.Find("MapLevelProgress").GetComponent<Doozy.Engine.Progress.Progressor>().Progress);
            }
            finally
            {
                Restore(saved);
            }
        }

        [Fact]
        public void MoneyTweenIsRetargetedWhileRunningAndRestartedWhenIdle()
        {
            Stand(QuietSpot);
            var ui = (MainUI) MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
            int Shown() => F<int>(ui, "_showMoneyNum");
            Engine.Run(0.4f);
            int m0 = (int) Money;
            Assert.Equal(m0, Shown());

            Frequent.AddCurrency(EnumCurrency.Money, 300);
            Engine.Run(0.1f);
            int v1 = Shown();
            Assert.InRange(v1, m0 + 1, m0 + 299);
            Frequent.AddCurrency(EnumCurrency.Money, 300); // while running: the end moves, the progress stays
            Engine.Run(0.05f);
            Assert.InRange(Shown(), v1 + 1, m0 + 599);
            Engine.Run(0.2f); // 0.35 s after the first change
            Assert.Equal(m0 + 600, Shown());

            Frequent.AddCurrency(EnumCurrency.Money, -600); // idle: runs again from the shown amount
            Engine.Run(0.1f);
            Assert.InRange(Shown(), m0 + 1, m0 + 599);
            Engine.Run(0.3f);
            Assert.Equal(m0, Shown());
        }

        [Fact]
        public void Job8_DragMovesThePlayerOnTheGroundFacingTheMoveAndTheCameraFollows()
        {
            Stand(CounterSpot);
            Player.transform.rotation = Quaternion.identity;
            Engine.Run(2f); // the camera settles behind
            var camera = Camera.main.transform;
            var hall = RoomOf(1100);
            int counter = hall.GetWorkerPointIDs(EnumWorkerPoint.Counter)[0];
            Assert.True(hall.IsMeUsing(counter, Player.gameObject));

            void Drag(float dx, float dy, float seconds)
            {
                var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                LeanTouch.Feed(0, centre, true);
                Engine.Frame();
                for (float t = 0; t < seconds; t += 1f / 60f)
                {
                    LeanTouch.Feed(0, centre + new Vector2(dx, dy), true);
                    Engine.Frame();
                }

                Engine.Frame();
            }

            try
            {
                Vector3 camera0 = camera.position;
                Drag(0, 100, 0.5f);
                Assert.InRange(Player.transform.position.z, 3f, 4f);
                Assert.Equal(0f, Player.transform.position.x, 3);
                Assert.True(Player.transform.forward.z > 0.99f);
                Assert.True(camera.position.z > camera0.z);
                Assert.False(hall.IsMeUsing(counter, Player.gameObject));

                Drag(100, 0, 3f); // 15 units right: stopped at the ground's edge
                Assert.Equal(6f, Player.transform.position.x, 3);
                Assert.True(Player.transform.forward.x > 0.99f);
            }
            finally
            {
                Stand(CounterSpot);
            }
        }

        [Fact]
        public void PlayerTakesThreeItemsAtMostThrowsThemAwayAndCollectsBillsAt100Each()
        {
            GameBoot.EnsureBooted();
            var dining = RoomOf(1200);
            var hand = Player.transform.Find("HandPoint");
            try
            {
                Stand(dining.GetPointById(dining.GetWorkerPointIDs(EnumWorkerPoint.DiningTable)[0]).position);
                Engine.Run(3f);
                Assert.Equal(3, hand.childCount);

                var can = Bs.GetNearestGarbageCan(Player.transform.position);
                Stand(can.PointPos);
                Engine.Run(0.7f);
                Assert.Equal(0, hand.childCount);

                Stand(QuietSpot);
                var bills = Bs.GetNearestMoneyPoint(CounterSpot);
                bills.AddMoney(300, bills.transform);
                Engine.Run(1f);
                float before = Money;
                int count = F<GameObject[]>(bills, "_moneyGoes").Count(g => g != null);
                Assert.True(count >= 3);
                Stand(bills.transform.position);
                Engine.Run(1f);
                Assert.Equal(before + 100 * count, Money);
            }
            finally
            {
                Stand(CounterSpot);
            }
        }

        [Fact]
        public void NearestEventPointGarbageCanAndMoneyPointKeepTheFirstOnTies()
        {
            Stand(CounterSpot);
            var can0 = Bs.GetNearestGarbageCan(Vector3.zero);
            var can1 = Object.Instantiate(can0.gameObject).GetComponent<GarbageCan>(); // registers itself
            var cans = F<List<GarbageCan>>(Bs, "_garbageCans");
            var moneys = F<List<Money>>(Bs, "_moneyPoints");
            var markers = Markers;
            Assert.True(moneys.Count >= 2 && markers.Count >= 2);
            var moved = new[] {markers[1].transform, moneys[1].transform};
            var back = moved.Select(t => t.position).ToArray();
            try
            {
                void Check<T>(List<T> list, Transform second, System.Func<Vector3, T> nearest) where T : Component
                {
                    var p0 = list[0].transform.position;
                    var q = p0 + new Vector3(2, 5, 0);
                    second.position = p0 + new Vector3(4, 0, 0);
                    Assert.Same(list[0], nearest(q));
                    second.position = p0 + new Vector3(3.9f, 0, 0);
                    Assert.Same(second.GetComponent<T>(), nearest(q));
                }

                Check(cans, can1.transform, Bs.GetNearestGarbageCan);
                Check(moneys, moneys[1].transform, Bs.GetNearestMoneyPoint);
                Check(markers, markers[1].transform, Bs.GetNearestEventPoint);
            }
            finally
            {
                moved[0].position = back[0];
                moved[1].position = back[1];
                can1.transform.position = new Vector3(1000, 0, 1000);
            }
        }

        [Fact]
        public void Job9_StandingAtAMarkerPaysItAndUnlocksTheContent()
        {
            Stand(QuietSpot);
            var saved = Snapshot();
            try
            {
                SetMoney(1000);
                Engine.Frame();
                int exp = F<int>(Building, "_mapExp");
                var marker = Marker(1102);
                Assert.False(Building.IsUnlock(1102));
                float paid = 0;
                EventHandler<GameEventArgs> spent = (s, e) => paid -= Math.Min(0, ((Event.CurrencyChangeEventArgs)e).Num);
                MyGameEntry.Event.Subscribe(Event.CurrencyChangeEventArgs.EventId, spent);
                Stand(marker.transform.position);
                Engine.Run(2f);
                MyGameEntry.Event.Unsubscribe(Event.CurrencyChangeEventArgs.EventId, spent);
                Assert.True(Building.IsUnlock(1102));
                Assert.Equal(300, paid);
                Assert.Equal(exp + Row(1102).exp, F<int>(Building, "_mapExp"));
                Assert.True(RoomOf(1100).transform.Find("Counters/Counter2").gameObject.activeSelf);
                Engine.Run(2.1f);
                Assert.True(marker == null);
                Assert.Null(Marker(1102));
            }
            finally
            {
                Restore(saved);
            }
        }

        [Fact]
        public void PartialPaymentIsKeptOnceAndResumed()
        {
            Stand(QuietSpot);
            var saved = Snapshot();
            try
            {
                var marker = Marker(1202);
                var spot = marker.transform.position + new Vector3(1, 0, 0.9f); // 1.35 away, bills out of reach
                SetMoney(200);
                Stand(spot);
                Engine.Run(2f); // pays all it has: 200 of 500
                Assert.Equal(200, Building.GetHasCost(1202));
                Assert.Equal(0, Money);
                SetMoney(400); // with the 200 paid, enough for the 500
                marker.Init(1202); // as a restart loads it, the player 2 away
                Stand(spot + new Vector3(0, 0, 1));
                Engine.Run(0.5f);
                Assert.Equal(400, Money);
                Assert.Equal(200, Building.GetHasCost(1202));

                Stand(spot);
                Engine.Run(2f);
                Assert.True(Building.IsUnlock(1202));
                Assert.Equal(100, Money);
                Assert.Equal(0, Building.GetHasCost(1202));
            }
            finally
            {
                Restore(saved);
            }
        }

        [Fact]
        public void MarkersFollowConditionsAndChainsAndAreNeverDoubled()
        {
            Stand(CounterSpot);
            var saved = Snapshot();
            bool Has(int id) => Marker(id) != null;
            try
            {
                Assert.True(Has(1102) && Has(1202) && Has(1301));
                Assert.False(Has(1302) || Has(2000) || Has(2100));

                Row(1302).conditionValue = 1100; // condition 2 holds, the lower worker 1301 is locked
                CheckMarkers();
                Assert.False(Has(1302));
                Row(1302).conditionValue = 1301;
                F<List<int>>(Building, "_unLockContentId").Add(1301);
                CheckMarkers();
                Assert.True(Has(1302));

                F<List<int>>(Building, "_unLockContentId").Remove(1201); // the lower facility locked
                Markers.Find(e => e.ID == 1202).IsUsed = true;
                Engine.Run(0.1f);
                Row(1202).conditionValue = 1100;
                CheckMarkers();
                Assert.False(Has(1202));

                SetF(Building, "_mapExp", 100); // condition 3: map level 2
                CheckMarkers();
                Assert.True(Has(2000));

                CheckMarkers();
                Assert.All(Markers.GroupBy(e => e.ID), g => Assert.Single(g));
            }
            finally
            {
                Row(1302).conditionValue = 1301;
                Row(1202).conditionValue = 1201;
                Restore(saved);
            }
        }

        [Fact]
        public void UnlockShowsTheContentByItsType()
        {
            Stand(CounterSpot);
            var saved = Snapshot();
            try
            {
                Bs.Unlock(2000); // area: shown, fence hidden, its room unlocked with it
                Assert.True(Area(2000).showObj.activeSelf);
                Assert.False(Area(2000).hideObjs[0].activeSelf);
                Assert.True(Building.IsUnlock(2100));

                var hall = RoomOf(1100);
                Bs.Unlock(1102); // facility: the higher level replaces the lower
                Assert.True(hall.transform.Find("Counters/Counter2").gameObject.activeSelf);
                Assert.False(hall.transform.Find("Counters/Counter1").gameObject.activeSelf);

                Bs.Unlock(1301); // worker: saved, listed for spawning
                Assert.Contains(1301, Building.UnLockWorkerId);
            }
            finally
            {
                Restore(saved);
            }

            Assert.True(Area(2000).hideObjs[0].activeSelf);
        }

        [Fact]
        public void Job10_BuildingShortcuts()
        {
            Stand(CounterSpot);
            var saved = Snapshot();
            GameObject area0 = Area(0).showObj, area2 = Area(2000).showObj, fence = Area(2000).hideObjs[0];
            try
            {
                RoomOf(1100).LvUpFacility();
                Assert.True(Building.IsUnlock(1102));
                int count = F<List<int>>(Building, "_unLockContentId").Count;
                RoomOf(1200).LvUpPoint(); // every point already unlocked
                Bs.BuildRoom(); // no level-1 room behind condition 2
                Assert.Equal(count, F<List<int>>(Building, "_unLockContentId").Count);

                Row(2100).condition = 2;
                Building.Unlock(2000);
                F<List<int>>(Building, "_unLockContentId").Remove(2100);
                Bs.BuildRoom();
                Assert.True(Building.IsUnlock(2100));
                Row(2100).condition = 1;
                Restore(saved);

                Bs.Expand();
                Assert.True(Building.IsUnlock(2000) && Building.IsUnlock(2100));
                Assert.True(area2.activeSelf);
                Assert.False(fence.activeSelf);

                Bs.ResetBuilding();
                Assert.True(area0.activeSelf); // the starting area stays
                Assert.False(area2.activeSelf);
                Assert.True(fence.activeSelf);

                Bs.ShowAllArea();
                Assert.True(area0.activeSelf && area2.activeSelf);
                Assert.False(fence.activeSelf);
                Assert.True(RoomOf(1200).transform.Find("Tables/Table2").gameObject.activeSelf);
                Assert.False(RoomOf(1200).transform.Find("Tables/Table1").gameObject.activeSelf);
            }
            finally
            {
                Row(2100).condition = 1;
                Restore(saved);
            }
        }
    }
}
