/*
 * End-to-end tests that run the shared booted game frame by frame with RunUntil and Engine.Run.
 * They watch customers, workers and rooms in the scene until the expected thing happens or time
 * runs out. Customers and workers are found by their entity asset path, and unlock markers are
 * found by content id. Money is set through the save so a change event fires. A test that moves
 * the player to pay a marker or to keep customers coming puts the player back at the end. Room
 * state, money and unlocks carry over from test to test, so the counts each test reads are taken
 * relative to what it finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using GameMain.Entities;
using GameMain.GameObjects;
using GameMain.Managers;
using GameMain.Save;
using MyEnum;
using UnityEngine;
using Xunit;
using static Game.Tests.GameBoot;

namespace Game.Tests
{
    /// <summary>
    /// Jobs 6 and 7. In file order: the last two unlock the receptionist and the bar's area and bunny as a player pays
    /// their markers, and those unlocks stay for the tests after them.
    /// </summary>
    [TestCaseOrderer("Game.Tests.DeclarationOrder", "Game.Tests")]
    public class CustomerWorkerTests
    {
        /// <summary>
        /// Hall and Dining use the first room of each kind that the build system returns.
        /// </summary>
        private static BuildSystem Build => SystemManager.GetSystem<BuildSystem>();
        private static Room Hall => Build.GetRoom(EnumRoom.Hall)[0];
        private static Room Dining => Build.GetRoom(EnumRoom.Dining)[0];

        /// <summary>
        /// A customer that has left is no longer listed, as the first Job6 test checks.
        /// </summary>
        private static List<EntityCustomer> Customers() =>
            MyGameEntry.Entity.GetEntities("Entities/Customer").Select(e => (EntityCustomer)e.Logic).ToList();

        /// <summary>
        /// One worker entity can answer to several ids of its chain; the receptionist is found by
        /// both 1301 and 1302.
        /// </summary>
        private static List<EntityWorker> Workers(int contentId) => MyGameEntry.Entity.GetEntities("Entities/Worker")
            .Select(e => (EntityWorker)e.Logic).Where(w => w.Contains(contentId)).ToList();

        private static float Money() => MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(EnumCurrency.Money);

        /// <summary>
        /// Adds the difference instead of setting the value, so money can also be lowered and a
        /// currency event still fires.
        /// </summary>
        private static void SetMoney(float value) =>
            MyGameEntry.Save.GetSaveData<FrequentSaveData>().AddCurrency(EnumCurrency.Money, value - Money());

        private static Transform Top(Transform t) => t.parent == null ? t : Top(t.parent);

        /// <summary>The unlock markers for id in the scene part that holds room (a used one is on its way out).</summary>
        private static List<EventPoint> Markers(Room room, int id) => Top(room.transform).GetComponentsInChildren<EventPoint>()
            .Where(e => e.ID == id && !e.IsUsed).ToList();

        /// <summary>
        /// Distance on the ground plane, with height ignored: (0,5,0) and (3,0,4) are 5 apart.
        /// </summary>
        private static float Flat(Vector3 a, Vector3 b) => new Vector2(a.x - b.x, a.z - b.z).magnitude;

        /// <summary>
        /// Counts the active bills under MoneyPoint; each payment tested below adds two.
        /// </summary>
        private static int Bills(Room room) => room.transform.Find("MoneyPoint").Cast<Transform>().Count(t => t.gameObject.activeSelf);

        /// <summary>A customer standing at the room's point (path from the room), within seconds; before is called each frame until then.</summary>
        private static EntityCustomer CustomerAt(Room room, string point, float seconds, Action before = null)
        {
            EntityCustomer c = null;
            Transform t = room.transform.Find(point);
            // The customer must stand within 0.01 of the point on the ground. Do always returns
            // false, so before runs on each failed check without ending the wait.
            Assert.True(RunUntil(() => (c = Customers().FirstOrDefault(x => Flat(x.transform.position, t.position) < 0.01f)) != null || Do(before), seconds));
            return c;
        }

        private static bool Do(Action action)
        {
            action?.Invoke();
            return false;
        }

        /// <summary>
        /// Includes inactive children and looks up the child with that fixed name; whether it is
        /// active tells the two customer models apart.
        /// </summary>
        private static bool InShowerModel(EntityCustomer c) =>
            c.GetComponentsInChildren<Transform>(true).First(t => t.name == "洗澡状态").gameObject.activeSelf;

        /// <summary>Boots and puts the player at the hall's counter (as the scene has it), so customers get through.</summary>
        private static Transform PlayerAtCounter(out Vector3 old)
        {
            GameBoot.EnsureBooted();
            var player = SystemManager.GetSystem<GameSystem>().GetPlayer().transform;
            old = player.position;
            // The player stands on the hall's first counter point. The old position is handed back
            // so the test can restore it.
            player.position = Hall.GetPointById(Hall.GetWorkerPointIDs(EnumWorkerPoint.Counter)[0]).position;
            return player;
        }

        [Fact]
        public void Job6_ACustomerQueuesPaysAtTheCounterWantsFoodIsServedPaysAndLeaves()
        {
            var player = PlayerAtCounter(out var old);
            // Ids already present are skipped, so the test follows a customer spawned after it
            // starts. That customer has 70 s to appear and half a second to join the hall queue.
            var known = Customers().Select(c => c.Entity.Id).ToList();
            EntityCustomer c = null;
            Assert.True(RunUntil(() => (c = Customers().FirstOrDefault(x => !known.Contains(x.Entity.Id))) != null, 70));
            Assert.True(RunUntil(() => Hall.Queue.InQueue(c), 0.5f));

            // Leaving the queue means the counter served it, so within a second money must rise by
            // at least 200.
            Assert.True(RunUntil(() => !Hall.Queue.InQueue(c), 80));
            float money = Money();
            Assert.True(RunUntil(() => Money() >= money + 200, 1));

            // It then wants a dish that the dining room offers, waits in waitingFoodCustomer, and
            // stands exactly on its seat (Vector3 == allows 1e-5).
            Assert.True(RunUntil(() => c.WantHandObj != EnumHandObj.Default, 10));
            var want = c.WantHandObj;
            int seat = c.TargetPointId;
            Assert.Contains(want, Dining.GetFoodMenu());
            Assert.Contains(c, EntityUtils.waitingFoodCustomer);
            Assert.Equal(Dining.GetPointById(seat).position, c.transform.position);

            // Once its want is cleared, the object at the seat's wait-for point must be the served
            // dish, named after the wanted value.
            Assert.True(RunUntil(() => c.WantHandObj == EnumHandObj.Default, 20));
            Assert.StartsWith(want.ToString(), Dining.GetWaitForPointUsingObject(seat).name);
            Assert.DoesNotContain(c, EntityUtils.waitingFoodCustomer);

            var tableMoney = Dining.transform.Find("TableMoney");
            // Finishing clears the target to −1, adds two table bills and frees the seat.
            Func<int> bills = () => tableMoney.Cast<Transform>().Count(t => t.gameObject.activeSelf);
            int before = bills();
            Assert.True(RunUntil(() => c.TargetPointId == -1, 6));
            Assert.Equal(before + 2, bills());
            Assert.False(Dining.IsMeUsing(seat, c.gameObject));

            // then the vending machine and the spa, open from the start (the tests below follow those steps)
            Assert.True(RunUntil(() => !c.gameObject.activeSelf, 90));
            // The customer that left is deactivated, dropped from the entity list and within 0.2
            // of the origin.
            Assert.DoesNotContain(c, Customers());
            Assert.True(Flat(c.transform.position, Vector3.zero) <= 0.2f);
            player.position = old;
        }

        [Fact]
        public void Job7_TheWaiterIsSpawnedOnceWithItsModelAndCarriesTheWantedFoodToTheSeat()
        {
            var player = PlayerAtCounter(out var old);
            EntityWorker waiter = null;
            // Waiter 1311 must exist within a second, and only once.
            Assert.True(RunUntil(() => (waiter = EntityUtils.GetWorkerEntity(1311)) != null, 1));
            Assert.Same(waiter, Assert.Single(Workers(1311)));
            // One worker object holds both the waiter and receptionist models, and only the
            // waiter's level 1 model shows.
            Assert.True(waiter.transform.Find("Waiter/Worker_Lv1").gameObject.activeInHierarchy);
            Assert.False(waiter.transform.Find("Receptionist").gameObject.activeSelf);

            // The test reads what the waiter carries from the children of its DJ transform.
            var hand = waiter.GetComponentsInChildren<Transform>().First(t => t.name == "DJ");
            Assert.True(RunUntil(() => hand.childCount == 0 && EntityUtils.waitingFoodCustomer.Count > 0, 90));
            var customer = EntityUtils.waitingFoodCustomer[0];
            var want = customer.WantHandObj;
            Assert.True(RunUntil(() => hand.childCount > 0, 10));
            Assert.StartsWith(want.ToString(), hand.GetChild(0).name);
            // It picks up the dish at the dining-table point for that dish, within 0.7 of it.
            var take = Dining.GetPointById(Dining.GetWorkerPointIDs(EnumWorkerPoint.DiningTable, want));
            Assert.True(Flat(waiter.transform.position, take.position) <= 0.7f);

            Assert.True(RunUntil(() => hand.childCount == 0, 10));
            Assert.StartsWith(want.ToString(), Dining.GetWaitForPointUsingObject(customer.TargetPointId).name);
            // After serving, it returns to its worker position for area 0 and is still the only
            // waiter.
            Assert.True(RunUntil(() => Flat(waiter.transform.position, Build.GetWorkerPos(0, EnumWorker.Waiter)) <= 0.3f, 10));
            Assert.Single(Workers(1311));
            player.position = old;
        }

        [Fact]
        public void TheWaiterGoesOnServingAfterThePlayerServesTheCustomerItSetOffFor()
        {
            var player = PlayerAtCounter(out var old);
            var waiter = EntityUtils.GetWorkerEntity(1311);
            Assert.True(RunUntil(() => EntityUtils.waitingFoodCustomer.Count > 0, 90));
            var first = EntityUtils.waitingFoodCustomer[0];
            // One frame lets the waiter choose this customer before the player steps in.
            Engine.Frame(); // the waiter sets off for it
            var take = Dining.GetPointById(Dining.GetWorkerPointIDs(EnumWorkerPoint.DiningTable, first.WantHandObj));
            var put = Dining.GetPointById(Dining.GetWorkerPointIDs(EnumWorkerPoint.PutFood)[0]);
            var hand = player.Find("HandPoint");
            // The player picks up at the dish's table point and drops it at the put point. The
            // waiter is still over a unit away, so the player served first.
            player.position = take.position;
            Assert.True(RunUntil(() => hand.childCount > 0, 1));
            player.position = put.position;
            Assert.True(RunUntil(() => first.WantHandObj == EnumHandObj.Default, 1)); // the player served it first
            Assert.True(Flat(waiter.transform.position, put.position) > 1f);
            // Back at the counter, so new customers keep arriving.
            PlayerAtCounter(out _);

            Assert.True(RunUntil(() => EntityUtils.waitingFoodCustomer.Count > 0, 90));
            var next = EntityUtils.waitingFoodCustomer[0];
            Assert.NotSame(first, next);
            // The player's hand stays empty, so the next customer was served by the waiter, which
            // did not stop after losing the first.
            Assert.True(RunUntil(() => next.WantHandObj == EnumHandObj.Default, 20)); // the waiter brought it
            Assert.Equal(0, hand.childCount);
            player.position = old;
        }

        [Fact]
        public void SpawningStopsWhileTheHallQueueIsFullAndQueuedCustomersFaceAlongTheLine()
        {
            GameBoot.EnsureBooted();
            var queue = Hall.Queue;
            // Counts 60 frames per second. Once the queue is full, no new customer id may appear,
            // and it must stay full for over 2.1 s of the up to 5 s checked.
            Assert.True(RunUntil(queue.IsQueueFull, 90));
            Engine.Frame();
            var ids = Customers().Select(c => c.Entity.Id).ToList();
            float full = 0f;
            while (queue.IsQueueFull() && full < 5f)
            {
                Engine.Frame();
                full += 1f / 60f;
                Assert.All(Customers(), c => Assert.Contains(c.Entity.Id, ids));
            }

            Assert.True(full > 2.1f);
            // Only customers standing on their place behind the first are checked; each must face
            // along its line within one degree.
            var waiting = Customers().Where(c => queue.InQueue(c) && !queue.IsFirstCustomer(c) &&
                                                 Flat(c.transform.position, queue.GetQueuePos(c)) < 0.1f).ToList();
            Assert.NotEmpty(waiting);
            Assert.All(waiting, c => Assert.True(Vector3.Angle(c.transform.forward, queue.GetQueueForward(c)) < 1f));
        }

        [Fact]
        public void QueuePointSpacesItsLineFillsItInOrderAndGivesEachPlaceItsFacing()
        {
            GameBoot.EnsureBooted();
            var root = new GameObject("TestQueue");
            // The line runs 2 units from (0,0,0) to (0,0,−2), then 2 units to (2,0,−2). Places are
            // 1 apart along it, which gives the five expected points, with (0,0,−1) and (1,0,−2)
            // between the corners.
            foreach (var p in new[] { new Vector3(0, 0, 0), new Vector3(0, 0, -2), new Vector3(2, 0, -2) })
            {
                new GameObject("Q").transform.SetParent(root.transform);
                root.transform.GetChild(root.transform.childCount - 1).position = p;
            }

            var queue = root.AddComponent<QueuePoint>();
            var customers = Enumerable.Range(0, 5).Select(i => new GameObject("C" + i).AddComponent<EntityCustomer>()).ToList();
            var expected = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector3(0, 0, -2), new Vector3(1, 0, -2), new Vector3(2, 0, -2) };
            for (int i = 0; i < 5; i++)
            {
                Assert.False(queue.IsQueueFull());
                Assert.Equal(expected[i], queue.JoinQueue(customers[i]));
            }

            Assert.True(queue.IsQueueFull());
            Assert.True(queue.IsFirstCustomer(customers[0]));
            // Each place faces the place ahead of it. The first takes its facing from the second
            // place to itself: (0,0,0)−(0,0,−1) gives (0,0,1). From (1,0,−2) and from (2,0,−2) the
            // place ahead is in the −x direction.
            Assert.Equal(new Vector3(0, 0, 1), queue.GetQueueForward(customers[0]));
            Assert.Equal(new Vector3(-1, 0, 0), queue.GetQueueForward(customers[3]));
            Assert.Equal(new Vector3(-1, 0, 0), queue.GetQueueForward(customers[4]));

            // Removing the first moves everyone up, so customer 1 takes the front place and four
            // remain.
            queue.RemoveFromQueue(customers[0]);
            Assert.False(queue.InQueue(customers[0]));
            Assert.True(queue.IsFirstCustomer(customers[1]));
            Assert.Equal(expected[0], queue.GetQueuePos(customers[1]));
            Assert.Equal(4, queue.GetQueueCount());
            // The test objects are destroyed, and one frame lets that take effect before later
            // tests.
            UnityEngine.Object.Destroy(root);
            customers.ForEach(c => UnityEngine.Object.Destroy(c.gameObject));
            Engine.Frame();
        }

        [Fact]
        public void DiningRoomIdlePointsUseAndUnuseWaitForPairsAndFoodMenuByFacilityLevel()
        {
            GameBoot.EnsureBooted();
            var room = Dining;
            // A put-food point paired with a seat. Customers from earlier tests may be using them,
            // so the test waits up to 60 s for both to be free.
            int put = room.GetWorkerPointIDs(EnumWorkerPoint.PutFood)[0];
            int seat = room.GetWaitForPointId(put);
            Assert.True(RunUntil(() => room.GetIdleRandomCustomerPoint(EnumCustomerPoint.FoodTable) != -1 && !room.IsUsing(put), 60));

            // The seat is the only idle food-table point. No running customer has one, and the
            // dining room has no beds.
            Assert.Equal(seat, room.GetIdleRandomCustomerPoint(EnumCustomerPoint.FoodTable));
            Assert.Equal(-1, room.GetIdleRandomRunningCustomerPoint(EnumCustomerPoint.FoodTable));
            Assert.Equal(-1, room.GetIdleRandomCustomerPoint(EnumCustomerPoint.Bed));
            var user = new GameObject("User");
            // Use marks the seat as held by that object until UnUse.
            room.Use(seat, user);
            Assert.True(room.IsUsing(seat) && room.IsMeUsing(seat, user));
            Assert.Equal(-1, room.GetIdleRandomCustomerPoint(EnumCustomerPoint.FoodTable));
            room.UnUse(seat);
            Assert.False(room.IsUsing(seat));
            Assert.Equal(seat, room.GetIdleRandomCustomerPoint(EnumCustomerPoint.FoodTable));

            // The pairing works both ways. Using the put point makes its user the seat's wait-for
            // object, and UnUseWaitForPoint returns that user.
            Assert.Equal(put, room.GetWaitForPointId(seat));
            Assert.Same(room.GetPointById(put), room.GetWaitForPoint(seat));
            room.Use(put, user);
            Assert.Same(user, room.GetWaitForPointUsingObject(seat));
            Assert.Same(user, room.UnUseWaitForPoint(seat));
            room.UnUse(put);
            Assert.Null(room.GetWaitForPointUsingObject(seat));
            UnityEngine.Object.Destroy(user);

            var save = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            // With n of the two ids unlocked, the menu is EnumHandObj values 1 to n in order. The
            // hall has no menu.
            int level = new[] { 1201, 1202 }.Count(save.IsUnlock);
            Assert.Equal(Enumerable.Range(1, level).Select(i => (EnumHandObj)i), room.GetFoodMenu());
            Assert.Empty(Hall.GetFoodMenu());
        }

        [Fact]
        public void AnUnlockedWorkerIsSpawnedOnceFoundByItsChainWorksTheCounterAndShowsItsLevelModel()
        {
            var player = PlayerAtCounter(out var old);
            // No receptionist yet, and the level 2 marker is absent until level 1 is bought.
            // Standing on the marker with 200 money pays for level 1.
            Assert.Empty(Workers(1301));
            var spot = Build.GetWorkerPos(0, EnumWorker.Receptionist); // its markers stand on its worker point
            Assert.Empty(Markers(Hall, 1302)); // the higher level waits for the lower
            SetMoney(200);
            player.position = spot;
            Assert.True(RunUntil(() => Workers(1301).Count == 1, 5));
            // Half a second more before checking that a single worker answers to 1301.
            Engine.Run(0.5f);
            var receptionist = Assert.Single(Workers(1301));
            // Both ids of the chain give this entity, and the waiter is a separate one.
            Assert.Same(receptionist, EntityUtils.GetWorkerEntity(1301));
            Assert.Same(receptionist, EntityUtils.GetWorkerEntity(1302));
            Assert.NotSame(receptionist, EntityUtils.GetWorkerEntity(1311));
            var model = receptionist.transform.Find("Receptionist");
            Assert.True(model.Find("Worker_Lv1").gameObject.activeSelf);
            Assert.False(receptionist.transform.Find("Waiter").gameObject.activeSelf);

            // The new receptionist takes the hall counter, and the next level's marker then
            // appears once.
            int counter = Hall.GetWorkerPointIDs(EnumWorkerPoint.Counter)[0];
            Assert.True(RunUntil(() => Hall.IsMeUsing(counter, receptionist.gameObject), 3));
            Assert.True(RunUntil(() => Markers(Hall, 1302).Count == 1, 1)); // its chain's next marker, once

            // Level 2 upgrades the same entity: it shows the Lv2 model, hides Lv1 and uses up the
            // marker.
            SetMoney(800);
            Assert.True(RunUntil(() => Workers(1302).Count == 1, 5));
            Engine.Run(0.5f);
            Assert.Same(receptionist, Assert.Single(Workers(1302)));
            Assert.True(model.Find("Worker_Lv2").gameObject.activeSelf);
            Assert.False(model.Find("Worker_Lv1").gameObject.activeSelf);
            Assert.Empty(Markers(Hall, 1302));
            player.position = old;
        }

        [Fact]
        public void Job7_TheBunnyWorksTheBarWhereCustomersWhoAteQueuePayAndDrink()
        {
            var player = PlayerAtCounter(out var old);
            var bar = Build.AllRooms.Find(r => r.roomId == EnumRoom.Bar);
            // The receptionist's two levels brought map level 2, which the area's marker waits for.
            var area = Build.GetNearestEventPoint(bar.transform.position);
            // While locked, the bar is hidden. Standing on its ground for half a second must log
            // no exception.
            Assert.Equal(2000, area.ID);
            Assert.False(bar.gameObject.activeInHierarchy); // locked: hidden, and standing on its ground is no fault
            Assert.DoesNotContain(ConsoleLog.During(() => { player.position = bar.transform.position; Engine.Run(0.5f); }),
                l => l.Contains("Exception"));
            // Paying 2000 at the area marker unlocks the bar, and the bunny's marker 2301 then
            // appears once.
            SetMoney(2000);
            player.position = area.transform.position;
            Assert.True(RunUntil(() => bar.IsUnlock, 5)); // its room 2100 and bar 2101 come with it
            Assert.True(RunUntil(() => Markers(bar, 2301).Count == 1, 3));
            SetMoney(500);
            // 500 money on the bunny's worker point buys it, and it must take the bar counter
            // within 5 s.
            player.position = Build.GetWorkerPos(2000, EnumWorker.Bunny);
            int counter = bar.GetWorkerPointIDs(EnumWorkerPoint.BarCounter)[0];
            EntityWorker bunny = null;
            Assert.True(RunUntil(() => (bunny = EntityUtils.GetWorkerEntity(2301)) != null && bar.IsMeUsing(counter, bunny.gameObject), 5));
            player.position = old;

            EntityCustomer c = null;
            // A customer who joins the bar queue pays at least 100 on leaving it, then adds two
            // bills and clears its target.
            Assert.True(RunUntil(() => (c = Customers().FirstOrDefault(bar.Queue.InQueue)) != null, 90));
            float money = Money();
            Assert.True(RunUntil(() => !bar.Queue.InQueue(c), 60));
            Assert.True(Money() >= money + 100);
            var bills = bar.transform.Find("MoneyPoint");
            int before = bills.Cast<Transform>().Count(t => t.gameObject.activeSelf);
            Assert.True(RunUntil(() => c.TargetPointId == -1, 20));
            Assert.Equal(before + 2, bills.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        }

        [Fact]
        public void Job6_ACustomerWhoAteDrinksAtTheVendingMachineTakingADrinkAndPaysThere()
        {
            GameBoot.EnsureBooted();
            var sale = Build.GetRoom(EnumRoom.SaleRoom)[0];
            var machine = sale.GetItem(false, 1401);
            // The customer has 120 s to reach the machine's buy point. Buying takes one item from
            // the machine's stock and adds two bills.
            var c = CustomerAt(sale, "BuyPoint", 120);
            int stock = machine.GetObjCount(), before = Bills(sale);
            Assert.True(stock > 0);
            Assert.True(RunUntil(() => c.TargetPointId == -1, 6));
            Assert.Equal(stock - 1, machine.GetObjCount());
            Assert.Equal(before + 2, Bills(sale));
        }

        [Fact]
        public void Job6_ACustomerTakesATowelChangesForThePoolWithTheEffectBathesPaysAndChangesBack()
        {
            GameBoot.EnsureBooted();
            var spa = Build.GetRoom(EnumRoom.Spa)[0];
            var rack = spa.GetItem(true, 1511);
            int towels = 0, before = Bills(spa);
            // The towel count is read on each frame until the customer arrives, so it holds the
            // stock from before the towel was taken.
            var c = CustomerAt(spa, "TowelRack/Take", 150, () => towels = rack.GetObjCount()); // takes it as it arrives
            Vector3 at = c.transform.position;
            // Within a second the customer switches to the shower model, takes one towel, and a
            // playing particle system sits where it stood.
            Assert.True(RunUntil(() => InShowerModel(c), 1));
            Assert.Equal(towels - 1, rack.GetObjCount());
            Assert.Contains(SystemManager.GetSystem<EffectSystem>().GetComponentsInChildren<ParticleSystem>(), p => p.isPlaying && p.transform.position == at);

            // The same customer reaches the pool seat. Finishing within 11 s adds two bills and
            // restores its normal model.
            Assert.Same(c, CustomerAt(spa, "PoolSeat", 10));
            Assert.True(RunUntil(() => c.TargetPointId == -1, 11));
            Assert.Equal(before + 2, Bills(spa));
            Assert.False(InShowerModel(c));
        }

        [Fact]
        public void Job6_OnceTheHotelRoomIsPaidACustomerUsesTheToiletShowersSleepsAndPaysThere()
        {
            var player = PlayerAtCounter(out var old);
            var hotel = Build.AllRooms.Find(r => r.roomId == EnumRoom.HotelRoom);
            var walls = hotel.transform.Find("Walls").gameObject;
            // Until paid, the hotel room is locked and its walls are hidden. Paying 300 at its one
            // marker shows the walls and beds.
            Assert.False(hotel.IsUnlock || walls.activeSelf);
            SetMoney(300);
            player.position = Assert.Single(Markers(hotel, 1700)).transform.position;
            Assert.True(RunUntil(() => hotel.IsUnlock, 5)); // the room appears with its beds
            Assert.True(walls.activeSelf && hotel.transform.Find("Beds/Bed1").gameObject.activeSelf);
            player.position = old;

            // One customer visits the toilet, shower and bed spots in order, wearing the shower
            // model only at the shower. It pays two bills and leaves no customer counted in the
            // room.
            var c = CustomerAt(hotel, "ToiletSpot", 150);
            int before = Bills(hotel);
            Assert.Same(c, CustomerAt(hotel, "ShowerSpot", 10));
            Assert.True(InShowerModel(c));
            Assert.Same(c, CustomerAt(hotel, "BedSpot", 10));
            Assert.False(InShowerModel(c));
            Assert.True(RunUntil(() => c.TargetPointId == -1, 11));
            Assert.Equal(before + 2, Bills(hotel));
            Assert.Equal(0, hotel.UsedCustomerCount);
        }

        [Fact]
        public void Job7_TheMoverBringsDrinksAndTowelsFromTheUtilityRoomWhenTheMachineOrRackIsEmpty()
        {
            GameBoot.EnsureBooted();
            var mover = EntityUtils.GetWorkerEntity(1621);
            var hand = mover.GetComponentsInChildren<Transform>().First(t => t.name == "DJ");
            var utility = Build.GetRoom(EnumRoom.UtilityRoom)[0];
            // The machine is checked first, then the rack. Each time, once its stock reaches 0,
            // mover 1621 must carry the matching kind. It must stand within 0.7 of that kind's
            // utility-room stock point and then refill the item.
            foreach (var (item, kind, stock) in new[]
                     {
                         (Build.GetRoom(EnumRoom.SaleRoom)[0].GetItem(false, 1401), EnumHandObj.Drink, "DrinkStock/Take"),
                         (Build.GetRoom(EnumRoom.Spa)[0].GetItem(true, 1511), EnumHandObj.Towel, "TowelStock/Take")
                     })
            {
                Assert.True(RunUntil(() => item.GetObjCount() == 0, 150));
                Assert.True(RunUntil(() => hand.Cast<Transform>().Any(t => t.name.StartsWith(kind.ToString())), 20));
                Assert.True(Flat(mover.transform.position, utility.transform.Find(stock).position) <= 0.7f);
                Assert.True(RunUntil(() => item.GetObjCount() > 0, 20));
            }
        }

        [Fact]
        public void TheMoverCarryingTowelsPastAnEmptyMachineFirstOnItsListTakesThemToTheRack()
        {
            GameBoot.EnsureBooted();
            var hand = EntityUtils.GetWorkerEntity(1621).GetComponentsInChildren<Transform>().First(t => t.name == "DJ");
            Item machine = Build.GetRoom(EnumRoom.SaleRoom)[0].GetItem(false, 1401), rack = Build.GetRoom(EnumRoom.Spa)[0].GetItem(true, 1511);
            // Adds or removes items one at a time until the count matches.
            void Stock(Item item, int count)
            {
                while (item.GetObjCount() < count) item.AddObj();
                while (item.GetObjCount() > count) item.ReduceObj();
            }

            int Towels() => hand.Cast<Transform>().Count(t => t.name.StartsWith("Towel"));
            // Each failed check keeps the machine stocked and the rack empty, until the mover
            // holds three towels.
            Assert.True(RunUntil(() => Towels() == 3 || Do(() => { Stock(machine, Math.Max(1, machine.GetObjCount())); Stock(rack, 0); }), 60));
            // After the rack is refilled, the machine is emptied. After one frame the rack is
            // emptied too, so the machine is empty with the mover still holding towels.
            Stock(rack, 3); // the player restocks the rack, then customers drink the machine and take the towels
            Stock(machine, 0);
            Engine.Frame();
            Stock(rack, 0);
            // The mover must put all three towels on the rack, not go to the empty machine first,
            // which leaves the rack at 3.
            Assert.True(RunUntil(() => Towels() == 0, 20));
            Assert.Equal(3, rack.GetObjCount());
        }
    }
}
