using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Linq;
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
using static Game.Tests.GameBoot;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 4, 8, 9 and 10: money and the main UI, the player, unlocking, the building shortcuts. In file order, after
    /// CustomerWorkerTests left the receptionist at the hall's counter and the bar's area and bunny unlocked; unlocks
    /// made here stay.
    /// </summary>
    [TestCaseOrderer("Game.Tests.DeclarationOrder", "Game.Tests")]
    public class PlayerUnlockTests
    {
        private static readonly Vector3 CounterSpot = new Vector3(0, 0, 1);
        private static readonly Vector3 QuietSpot = new Vector3(5, 0, -4);

        private static BuildSystem Bs => SystemManager.GetSystem<BuildSystem>();
        private static PlayerControl Player => SystemManager.GetSystem<GameSystem>().GetPlayer();
        private static BuildingSaveData Building => MyGameEntry.Save.GetSaveData<BuildingSaveData>();
        private static FrequentSaveData Frequent => MyGameEntry.Save.GetSaveData<FrequentSaveData>();
        private static ContentConfigData Content => MyGameEntry.ConfigData.GetConfigData<ContentConfigData>();
        private static ContentConfig Row(int id) => Content.ContentConfigDict[id];
        private static float Money => Frequent.GetCurrency(EnumCurrency.Money);

        private static Transform Top(Transform t) => t.parent == null ? t : Top(t.parent);

        /// <summary>The unlock markers in the areas' parts of the scene (a used one is on its way out).</summary>
        private static List<EventPoint> Markers => Bs.AllRooms.Select(r => Top(r.transform)).Distinct()
            .SelectMany(root => root.GetComponentsInChildren<EventPoint>()).Where(e => !e.IsUsed).ToList();

        private static EventPoint Marker(int id) => Markers.Find(e => e.ID == id);
        private static Room RoomOf(int id) => Bs.AllRooms.Find(r => r.ID == id);
        private static GameObject AreaOf(int roomId) => RoomOf(roomId).transform.parent.gameObject;
        private static int Unlocked() => Content.ContentConfigDict.Keys.Count(Building.IsUnlock);

        /// <summary>Map experience as the save's level and ratio give it.</summary>
        private static int Exp()
        {
            int level = Building.GetMapLevel(out float ratio);
            var levels = MyGameEntry.ConfigData.GetConfigData<HotelLevelConfigData>().HotelLevelConfigDict;
            return levels.Values.Where(l => l.level < level).Sum(l => l.needExp) + (int) Math.Round(ratio * levels[level].needExp);
        }

        /// <summary>
        /// What customers paid since boot, from the currency events: the receptionist and the bunny keep serving (the
        /// counter pays 200, the bar 100), and bills in reach come at 100. The tests' own gifts are taken out at once and
        /// come back with their event a frame later, so a test reads it from before its own change.
        /// </summary>
        private static float s_Income;
        private static bool s_Listening;

        private static void Give(float value)
        {
            s_Income -= Math.Max(0, value);
            Frequent.AddCurrency(EnumCurrency.Money, value);
        }

        private static void SetMoney(float value) => Give(value - Money);

        /// <summary>A money point of the test's own, made as an Item makes one (3 x 3 x 3 bills of 100), away from the rooms.</summary>
        private static Money NewMoneyPoint(Vector3 pos)
        {
            var go = new GameObject("TestMoneyPoint");
            new GameObject("Bill").transform.SetParent(go.transform);
            go.transform.position = pos;
            var money = go.AddComponent<Money>();
            money.Init(3, 3, 3, 100);
            return money;
        }

        /// <summary>Booted, the player's 2 s start wait over, standing at pos (no finger down).</summary>
        private static void Stand(Vector3 pos)
        {
            GameBoot.EnsureBooted();
            if (!s_Listening)
            {
                s_Listening = true;
                MyGameEntry.Event.Subscribe(Event.CurrencyChangeEventArgs.EventId,
                    (s, e) => s_Income += Math.Max(0, ((Event.CurrencyChangeEventArgs) e).Num));
            }

            Engine.Run(Mathf.Max(0.1f, 3f - Time.time));
            Player.transform.position = pos;
            Engine.Run(0.1f);
        }

        [Fact]
        public void Job4_MoneyTextRunsToTheNewAmountAndTheLevelTextsFollowTheSave()
        {
            Stand(QuietSpot);
            var ui = (MainUI) MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
            string Text(string name) => ui.transform.Find(name).GetComponent<Text>().text;
            float income = s_Income;
            Give(250);
            Engine.Run(0.05f);
            Assert.NotEqual(Global.serializeNumber((int) Money, 0), Text("Money"));
            Engine.Run(0.3f);
            if (s_Income > income)
            {
                Engine.Run(0.3f); // a customer's payment meanwhile runs the text on
            }

            Assert.Equal(Global.serializeNumber((int) Money, 0), Text("Money"));

            // The unlocks paid in CustomerWorkerTests raised the map level since the view opened at level 1.
            Engine.Run(0.25f);
            int level = Building.GetMapLevel(out float ratio);
            int need = MyGameEntry.ConfigData.GetConfigData<HotelLevelConfigData>().HotelLevelConfigDict[level].needExp;
            Assert.True(level > 1);
            Assert.Equal(level.ToString(), Text("MapLevel"));
            Assert.Equal($"{(int) (need * ratio)}/{need}", Text("MapExp"));
            Assert.Equal(ratio, ui.transform.Find("MapLevelProgress").GetComponent<Doozy.Engine.Progress.Progressor>().Progress);
        }

        [Fact]
        public void MoneyTweenIsRetargetedWhileRunningAndRestartedWhenIdle()
        {
            Stand(QuietSpot);
            var ui = (MainUI) MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
            int Shown() => int.Parse(ui.transform.Find("Money").GetComponent<Text>().text); // plain digits below 10000
            SetMoney(1000);
            Engine.Run(0.4f);
            int m0 = (int) Money;
            Assert.Equal(m0, Shown());

            float income = s_Income; // a customer's payment meanwhile moves the end too
            int Paid() => (int) (s_Income - income);
            Give(300);
            Engine.Run(0.1f);
            int v1 = Shown();
            Assert.InRange(v1, m0 + 1, m0 + 299 + Paid());
            Give(300); // while running: it runs again from the shown amount to the new end
            Engine.Run(0.05f);
            Assert.InRange(Shown(), v1 + 1, m0 + 599 + Paid());
            Engine.Run(0.3f); // 0.35 s after the second change
            Assert.Equal(m0 + 600 + Paid(), Shown());

            income = s_Income;
            int m1 = (int) Money;
            Give(-600); // idle: runs again from the shown amount
            Engine.Run(0.1f);
            Assert.InRange(Shown(), m1 - 599, m1 - 1 + Paid());
            Engine.Run(0.3f);
            Assert.Equal(m1 - 600 + Paid(), Shown());
        }

        [Fact]
        public void Job8_DragMovesThePlayerOnTheGroundFacingTheMoveAndTheCameraFollows()
        {
            Stand(CounterSpot);
            var gone = new GameObject("PlayerOfAnEarlierScene").AddComponent<PlayerControl>();
            gone.OnStart();
            Object.Destroy(gone.gameObject);
            Player.transform.rotation = Quaternion.identity;
            Engine.Run(2f); // the camera settles behind
            var camera = Camera.main.transform;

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

                Drag(-100, 0, 3f); // 15 units left: stopped at the ground's edge
                Assert.Equal(-6f, Player.transform.position.x, 3);
                Assert.True(Player.transform.forward.x < -0.99f);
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
            var bills = NewMoneyPoint(QuietSpot + new Vector3(0, 0, -4));
            int Count() => bills.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf);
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
                bills.AddMoney(2800, bills.transform); // one more than the 27 places: a fourth layer
                Engine.Run(1f);
                float before = Money, income = s_Income;
                Assert.Equal(28, Count());
                Stand(bills.transform.position);
                Engine.Run(1f);
                Assert.Equal(0, Count());
                Assert.Equal(before + (s_Income - income), Money);
                Assert.True(Money >= before + 2800);

            }
            finally
            {
                bills.transform.position = new Vector3(1000, 0, 1000);
                Stand(CounterSpot);
            }
        }

        [Fact]
        public void NearestEventPointGarbageCanAndMoneyPointKeepTheFirstOnTies()
        {
            Stand(CounterSpot);
            var can0 = Bs.GetNearestGarbageCan(Vector3.zero);
            var can1 = Object.Instantiate(can0.gameObject).GetComponent<GarbageCan>(); // registers itself, after the scene's
            var money0 = Bs.GetNearestMoneyPoint(CounterSpot);
            var money1 = NewMoneyPoint(Vector3.zero); // registers itself, after the scene's
            EventPoint marker0 = Marker(1102), marker1 = Marker(1202); // placed at the start in the table's order
            Vector3 back = marker1.transform.position;
            try
            {
                void Check<T>(T first, T second, System.Func<Vector3, T> nearest) where T : Component
                {
                    var p0 = first.transform.position;
                    var q = p0 + new Vector3(2, 5, 0);
                    second.transform.position = p0 + new Vector3(4, 0, 0);
                    Assert.Same(first, nearest(q));
                    second.transform.position = p0 + new Vector3(3.9f, 0, 0);
                    Assert.Same(second, nearest(q));
                }

                Check(can0, can1, Bs.GetNearestGarbageCan);
                Check(money0, money1, Bs.GetNearestMoneyPoint);
                Check(marker0, marker1, Bs.GetNearestEventPoint);
            }
            finally
            {
                marker1.transform.position = back;
                can1.transform.position = new Vector3(1000, 0, 1000);
                money1.transform.position = new Vector3(1000, 0, 1000);
            }
        }

        [Fact]
        public void Job9_StandingAtAMarkerPaysItAndUnlocksTheContent()
        {
            Stand(QuietSpot);
            SetMoney(1000);
            Engine.Frame();
            int exp = Exp();
            var marker = Marker(1102);
            Assert.False(Building.IsUnlock(1102));
            float paid = 0;
            bool counting = true;
            MyGameEntry.Event.Subscribe(Event.CurrencyChangeEventArgs.EventId,
                (s, e) => paid -= counting ? Math.Min(0, ((Event.CurrencyChangeEventArgs) e).Num) : 0);
            Stand(marker.transform.position);
            Engine.Run(2f);
            counting = false;
            Assert.True(Building.IsUnlock(1102));
            Assert.Equal(300, paid);
            Assert.Equal(exp + Row(1102).exp, Exp());
            Assert.True(RoomOf(1100).transform.Find("Counters/Counter2").gameObject.activeSelf);
            Engine.Run(2.1f);
            Assert.True(marker == null);
            Assert.Null(Marker(1102));
            Stand(CounterSpot);
        }

        [Fact]
        public void PartialPaymentIsKeptOnceAndResumed()
        {
            Stand(QuietSpot);
            Engine.Run(0.4f); // bills still flying from the counter land first
            var marker = Marker(1202);
            var spot = marker.transform.position + new Vector3(1, 0, 0.9f); // 1.35 away, bills out of reach
            float income = s_Income;
            SetMoney(200);
            Stand(spot);
            Engine.Run(2f); // pays all it has: 200 of 500, with what customers paid meanwhile
            int paid = Building.GetHasCost(1202);
            Assert.Equal(200 + (int) (s_Income - income), paid);
            Assert.Equal(0, Money);
            income = s_Income;
            SetMoney(550 - paid); // less than the 500, enough with the part paid
            marker.Init(1202); // as a restart loads it, the player 2 away
            Stand(spot + new Vector3(0, 0, 1));
            Engine.Run(0.5f);
            Assert.Equal(550 - paid + (s_Income - income), Money);
            Assert.Equal(paid, Building.GetHasCost(1202));

            float before = Money;
            income = s_Income;
            Stand(spot);
            Engine.Run(2f);
            Assert.True(Building.IsUnlock(1202));
            Assert.Equal(before - (500 - paid) + (s_Income - income), Money);
            Assert.Equal(0, Building.GetHasCost(1202));
            Stand(CounterSpot);
        }

        [Fact]
        public void MarkersFollowConditionsAndChainsAndAreNeverDoubled()
        {
            // The chains' markers came as their prerequisites were paid (CustomerWorkerTests, Job9 above). Here what
            // all that left: one marker for each locked content whose condition holds (2: its prerequisite unlocked,
            // 3: the map level; a worker or facility also needs its next lower level), none for the rest. An area's
            // marker stands on its fence, outside the areas' parts.
            Stand(CounterSpot);
            int level = Building.GetMapLevel(out _);
            bool Due(ContentConfig c)
            {
                bool holds = c.condition == 2 ? Building.IsUnlock(c.conditionValue) : c.condition == 3 && level >= c.conditionValue;
                var lower = c.type == 5 ? Content.GetLowLevelWorkerIds(c.id) : c.type == 3 ? Content.GetLowLevelLvUpItemIds(c.id) : new List<int>();
                return !Building.IsUnlock(c.id) && holds && (lower.Count == 0 || Building.IsUnlock(lower[0]));
            }

            var markers = Markers;
            Assert.All(Content.ContentConfigDict.Values.Where(c => c.type != (int) EnumContentType.Area),
                c => Assert.Equal(Due(c) ? 1 : 0, markers.Count(e => e.ID == c.id)));
        }

        [Fact]
        public void UnlockShowsTheContentByItsType()
        {
            Stand(CounterSpot);
            var area2 = AreaOf(2100);
            Bs.ResetBuilding();
            Assert.False(area2.activeSelf);
            Bs.Unlock(2000); // area: shown again with its rooms
            Assert.True(area2.activeSelf);
            Assert.True(Building.IsUnlock(2100));

            var hall = RoomOf(1100);
            hall.transform.Find("Counters/Counter2").gameObject.SetActive(false);
            hall.transform.Find("Counters/Counter1").gameObject.SetActive(true);
            Bs.Unlock(1102); // facility: the higher level replaces the lower
            Assert.True(hall.transform.Find("Counters/Counter2").gameObject.activeSelf);
            Assert.False(hall.transform.Find("Counters/Counter1").gameObject.activeSelf);

            Bs.Unlock(1302); // worker: saved, listed for spawning
            Assert.Contains(1302, Building.UnLockWorkerId);
        }

        [Fact]
        public void Job9_APointAppearsWhenItsMarkerIsPaid()
        {
            Stand(CounterSpot);
            var hotel = RoomOf(1700); // paid in CustomerWorkerTests, which brought the marker of its clean point
            var spot = hotel.transform.Find("Clean/Spot").gameObject;
            Assert.False(spot.activeSelf);
            Assert.Empty(hotel.GetWorkerPointIDs(EnumWorkerPoint.CleanPoint));
            SetMoney(100);
            Stand(Marker(1711).transform.position);
            Engine.Run(2f);
            Assert.True(Building.IsUnlock(1711));
            Assert.True(spot.activeSelf);
            Assert.Single(hotel.GetWorkerPointIDs(EnumWorkerPoint.CleanPoint));
            Stand(CounterSpot);
        }

        [Fact]
        public void Job8_ThePlayerTakesDrinksAndTowelsRestocksTheMachineAndTheRackAndCleansTheHotelRoom()
        {
            Stand(CounterSpot);
            var hand = Player.transform.Find("HandPoint");
            var utility = RoomOf(1600).transform;
            Item machine = RoomOf(1400).GetItem(false, 1401), rack = RoomOf(1500).GetItem(true, 1511);
            int Carried(string kind) => hand.Cast<Transform>().Count(t => t.name.StartsWith(kind));
            Stand(utility.Find("DrinkStock/Take").position);
            Assert.True(RunUntil(() => Carried("Drink") == 1, 0.6f));
            Stand(utility.Find("TowelStock/Take").position);
            Assert.True(RunUntil(() => Carried("Towel") == 2, 1.2f));

            // Customers take from the machine and the rack; the mover fills only an empty one.
            Assert.True(RunUntil(() => machine.GetObjCount() > 0 && machine.GetObjCount() < 3, 90));
            Stand(machine.transform.parent.parent.Find("PutPoint").position);
            Assert.Equal(3, machine.GetObjCount()); // one drink fills it
            Assert.Equal(0, Carried("Drink"));
            Assert.True(RunUntil(() => rack.GetObjCount() > 0 && rack.GetObjCount() < 3, 90));
            int towels = rack.GetObjCount();
            Stand(rack.transform.Find("Put").position);
            Assert.Equal(Math.Min(3, towels + 2), rack.GetObjCount()); // one each, while there is room
            Assert.Equal(2 - (rack.GetObjCount() - towels), Carried("Towel"));

            var hotel = RoomOf(1700);
            int clean = hotel.GetWorkerPointIDs(EnumWorkerPoint.CleanPoint)[0];
            Stand(hotel.GetPointById(clean).position);
            Assert.True(hotel.IsMeUsing(clean, Player.gameObject));
            Stand(hotel.GetPointById(clean).position + new Vector3(-1, 0, 0)); // a step away, still in the room
            Assert.False(hotel.IsUsing(clean));
            Stand(CounterSpot);
        }

        [Fact]
        public void Job10_BuildingShortcuts()
        {
            Stand(CounterSpot);
            GameObject area0 = AreaOf(1100), area2 = AreaOf(2100);
            Assert.True(Building.IsUnlock(1102) && Building.IsUnlock(1202)); // paid in Job9 and PartialPayment above
            int count = Unlocked();
            RoomOf(1100).LvUpFacility(); // every level already unlocked
            RoomOf(1200).LvUpPoint();
            Bs.Expand(); // no area left locked
            Assert.Equal(count, Unlocked());

            // The first locked level-1 room behind an unlocked condition-2 prerequisite, if the table has one.
            var next = Content.ContentConfigDict.Values.FirstOrDefault(c => !Building.IsUnlock(c.id) && RoomOf(c.id) != null &&
                c.level == 1 && c.condition == 2 && Building.IsUnlock(c.conditionValue));
            Bs.BuildRoom();
            Assert.True(next == null ? Unlocked() == count : Building.IsUnlock(next.id));

            Bs.ResetBuilding();
            Assert.True(area0.activeSelf); // the starting area stays
            Assert.False(area2.activeSelf);

            Bs.ShowAllArea();
            Assert.True(area0.activeSelf && area2.activeSelf);
            Assert.True(RoomOf(1200).transform.Find("Tables/Table2").gameObject.activeSelf);
            Assert.False(RoomOf(1200).transform.Find("Tables/Table1").gameObject.activeSelf);
        }
    }
}
