// The host's view of customers and workers (the game logs little of what they do): each frame it looks at the
// shown entities and prints each step once — arrival, queueing, paying at the counter, wanting food, being served,
// paying at the table, queueing and paying at the bar, drinking, bathing and sleeping where those rooms are open,
// leaving; workers' arrival, model and what they carry; the stock of the vending machine and the towel rack, the effect
// particles played, what the player carries and each content unlocked — and a summary at the end.
using System;
using System.Collections.Generic;
using Core.Base;
using Core.Procedure;
using GameMain.Entities;
using GameMain.GameObjects;
using GameMain.Managers;
using GameMain.Save;
using MyEnum;
using Pathfinding;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Example
{
    /// <summary>
    /// Static state that lives for the whole process. Program.Boot hooks Frame onto
    /// Engine.FrameWork, so it runs once per engine frame, and PrintSummary reads the counters at
    /// the end of the run.
    /// </summary>
    public static class CustomerWatch
    {
        /// <summary>
        /// A customer's stage is an index into this array. A customer moves up at most one stage
        /// per frame, and stage 7 is the last one.
        /// </summary>
        private static readonly string[] Steps = { "arrives", "queues", "pays at the counter", "sits and wants", "is served", "eats, pays at the table and walks out", "queues at the bar", "pays at the bar and drinks" };
        /// <summary>
        /// Keyed by entity id. Food stays Default until the frame the customer leaves stage 2;
        /// after that it holds the item the customer wanted.
        /// </summary>
        private static readonly Dictionary<int, (int Stage, EnumHandObj Food)> s_Customers = new Dictionary<int, (int, EnumHandObj)>();
        /// <summary>
        /// Last description printed for each worker id, so a worker's line is printed again only
        /// when it changes.
        /// </summary>
        private static readonly Dictionary<int, string> s_Workers = new Dictionary<int, string>();
        /// <summary>
        /// One counter per stage plus a last slot, index Steps.Length, that counts customers seen
        /// leaving. Each counter goes up when a customer reaches that stage.
        /// </summary>
        private static readonly int[] s_Count = new int[Steps.Length + 1];

        /// <summary>The points of the sale room, spa and hotel room where a customer stops, and the step each shows.</summary>
        private static readonly (EnumRoom Room, string Point, string Step)[] RoomSteps =
        {
            (EnumRoom.SaleRoom, "BuyPoint", "drinks at the vending machine"), (EnumRoom.Spa, "TowelRack/Take", "takes a towel"),
            (EnumRoom.Spa, "PoolSeat", "bathes in the pool"), (EnumRoom.HotelRoom, "ToiletSpot", "uses the toilet"),
            (EnumRoom.HotelRoom, "ShowerSpot", "showers"), (EnumRoom.HotelRoom, "BedSpot", "sleeps")
        };

        /// <summary>
        /// Last room step printed for each customer. A customer who stays at one point therefore
        /// prints that step once, but prints it again after passing through a different step.
        /// </summary>
        private static readonly Dictionary<int, string> s_RoomStep = new Dictionary<int, string>();
        /// <summary>
        /// Runs parallel to RoomSteps: entry i counts how many times step i was printed.
        /// </summary>
        private static readonly int[] s_RoomCount = new int[RoomSteps.Length];
        /// <summary>
        /// Last line printed under each key by Show.
        /// </summary>
        private static readonly Dictionary<string, string> s_Shown = new Dictionary<string, string>();
        /// <summary>
        /// Null until the first pass of the unlock loop. That pass records content that is already
        /// unlocked without printing it, so only later unlocks are printed.
        /// </summary>
        private static HashSet<int> s_Unlocked;
        /// <summary>
        /// Particle systems that were playing in the previous frame. The set is replaced every
        /// frame.
        /// </summary>
        private static HashSet<ParticleSystem> s_Playing = new HashSet<ParticleSystem>();

        public static void Frame()
        {
            // Outside the game procedure, or before Procedure exists, nothing is watched and no
            // state changes.
            if (!(MyGameEntry.Procedure?.CurrentProcedure is ProcedureGame))
            {
                return;
            }

            // Only the queue of the first hall decides stages 0 and 1. Only the first bar, bar[0],
            // decides stages 5 and 6.
            Room hall = SystemManager.GetSystem<BuildSystem>().GetRoom(EnumRoom.Hall)[0];
            List<Room> bar = SystemManager.GetSystem<BuildSystem>().GetRoom(EnumRoom.Bar);
            var shown = new HashSet<int>();
            foreach (Entity e in MyGameEntry.Entity.GetEntities("Entities/Customer"))
            {
                var c = (EntityCustomer)e.Logic;
                shown.Add(e.Id);
                // A customer seen for the first time is printed as "arrives" and counted at stage
                // 0. The stage-0 test below can still move it to stage 1 in the same frame.
                if (!s_Customers.TryGetValue(e.Id, out var s))
                {
                    Print(e.Id, s = (0, EnumHandObj.Default));
                }

                // The test that advances a customer out of its current stage. For example, at
                // stage 2 the customer advances once WantHandObj is set. At stage 3 it advances
                // when WantHandObj is back to Default. Stage 6 reads bar[0] safely because a
                // customer only reaches it after the stage-5 test has found a bar.
                bool next = s.Stage switch
                {
                    0 => hall.Queue.InQueue(c),
                    1 => !hall.Queue.InQueue(c),
                    2 => c.WantHandObj != EnumHandObj.Default,
                    3 => c.WantHandObj == EnumHandObj.Default,
                    4 => c.TargetPointId == -1,
                    5 => bar.Count > 0 && bar[0].Queue.InQueue(c),
                    6 => !bar[0].Queue.InQueue(c),
                    _ => false
                };
                // When a customer advances, Print reports the new stage. The food is taken only on
                // the step from 2 to 3, while WantHandObj still holds the wanted item, so stages 3
                // and 4 can print it.
                s_Customers[e.Id] = next ? Print(e.Id, (s.Stage + 1, s.Stage == 2 ? c.WantHandObj : s.Food)) : s;
                // Room steps are checked for every shown customer, whatever its stage.
                RoomStep(e.Id, c);
            }

            // Iterates over a copy of the keys, because removing entries while enumerating the
            // dictionary itself would throw.
            foreach (int id in new List<int>(s_Customers.Keys))
            {
                // A tracked customer missing from this frame's entities is counted in the "left"
                // slot. Its stage and room step are forgotten, so if the same id appears again it
                // starts over as an arrival.
                if (!shown.Contains(id))
                {
                    s_Customers.Remove(id);
                    s_RoomStep.Remove(id);
                    s_Count[Steps.Length]++;
                    Console.WriteLine($"[{Time.time:F1} s] customer #{id} leaves (hidden)");
                }
            }

            foreach (Entity e in MyGameEntry.Entity.GetEntities("Entities/Worker"))
            {
                string state = Describe(e.transform);
                // Prints a worker on first sight and after that only when its description changes.
                if (!s_Workers.TryGetValue(e.Id, out string old) || old != state)
                {
                    s_Workers[e.Id] = state;
                    Console.WriteLine($"[{Time.time:F1} s] worker #{e.Id} {state}");
                }
            }

            var build = SystemManager.GetSystem<BuildSystem>();
            foreach (Room room in build.AllRooms)
            {
                foreach (Item item in room.GetComponentsInChildren<Item>())
                {
                    // Only items that need objects, and only in unlocked rooms, are reported.
                    // Keying by item name means items with the same name share one key.
                    if (item.IsNeedObj && room.IsUnlock)
                    {
                        Show("stock " + item.name, $"{item.name} stock {item.GetObjCount()}/{item.GetObjCapacity()}");
                    }
                }
            }

            var playing = new HashSet<ParticleSystem>();
            foreach (ParticleSystem p in SystemManager.GetSystem<EffectSystem>().GetComponentsInChildren<ParticleSystem>())
            {
                // The && order matters. Add skips duplicates within this frame, and a system
                // prints only when it was not playing in the previous frame.
                if (p.isPlaying && playing.Add(p) && !s_Playing.Contains(p))
                {
                    Console.WriteLine($"[{Time.time:F1} s] particle {p.name.Replace("(Clone)", "")} plays at {p.transform.position}");
                }
            }
            // Replacing the set means a system that stops and then plays again is printed again.
            s_Playing = playing;

            Transform hand = SystemManager.GetSystem<GameSystem>().GetPlayer().transform.Find("HandPoint");
            var carried = new List<string>();
            foreach (Transform t in hand)
            {
                carried.Add(t.name.Replace("(Clone)", ""));
            }
            Show("player", "player carrying " + (carried.Count > 0 ? string.Join(", ", carried) : "nothing"));

            var save = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            var contents = MyGameEntry.ConfigData.GetConfigData<GameMain.Config.ContentConfigData>().ContentConfigDict;
            // Taken before the ??= below, so it is true only on the first pass.
            bool first = s_Unlocked == null;
            s_Unlocked ??= new HashSet<int>();
            foreach (var row in contents.Values)
            {
                // IsUnlock is tested first, then Add records the id even on the first pass, and
                // !first only stops the print.
                if (save.IsUnlock(row.id) && s_Unlocked.Add(row.id) && !first)
                {
                    Console.WriteLine($"[{Time.time:F1} s] unlocked {row.id} ({(EnumContentType)row.type})");
                }
            }
        }

        /// <summary>Prints a customer's step in the sale room, spa or hotel room once it stands at that step's point.</summary>
        private static void RoomStep(int id, EntityCustomer c)
        {
            // A customer whose RichAI can still move is on its way somewhere, so no point is
            // matched until it has stopped.
            if (c.GetComponent<RichAI>().canMove)
            {
                return;
            }

            // Checks every point against every room of that point's room type. The step that
            // prints is the first one, in RoomSteps order, whose point lies within 0.01 of the
            // customer and differs from the last step printed.
            for (int i = 0; i < RoomSteps.Length; i++)
            {
                foreach (Room room in SystemManager.GetSystem<BuildSystem>().GetRoom(RoomSteps[i].Room))
                {
                    Transform point = room.transform.Find(RoomSteps[i].Point);
                    // The stored step is Null for a customer with no room step yet, so its first
                    // match always prints. A match on the same step as last time does not print
                    // again.
                    if ((point.position - c.transform.position).magnitude < 0.01f && s_RoomStep.GetValueOrDefault(id) != RoomSteps[i].Step)
                    {
                        s_RoomStep[id] = RoomSteps[i].Step;
                        s_RoomCount[i]++;
                        // Shows the money balance at the moment of the step, next to the step.
                        float money = MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(EnumCurrency.Money);
                        Console.WriteLine($"[{Time.time:F1} s] customer #{id} {RoomSteps[i].Step} (money {money})");
                    }
                }
            }
        }

        /// <summary>Prints a line when what it shows under its key changes.</summary>
        private static void Show(string key, string line)
        {
            // An unseen key gives null, and a line built from strings is never null, so the first
            // call for a key always prints.
            if (s_Shown.GetValueOrDefault(key) != line)
            {
                s_Shown[key] = line;
                Console.WriteLine($"[{Time.time:F1} s] {line}");
            }
        }

        /// <summary>Worker type and level model (the active children) and what it carries at its hand point.</summary>
        private static string Describe(Transform worker)
        {
            var parts = new List<string>();
            foreach (Transform t in worker.GetComponentsInChildren<Transform>())
            {
                // Direct children and grandchildren of the worker give the type and level model
                // names. The test order matters: only deeper transforms whose parent is named DJ
                // are listed as carried items.
                if (t.parent == worker || t.parent?.parent == worker)
                {
                    parts.Add(t.name);
                }
                else if (t.parent?.name == "DJ")
                {
                    parts.Add("carrying " + t.name.Replace("(Clone)", ""));
                }
            }

            // More than two collected names are taken to mean the worker carries something. With
            // two or fewer, for example only the type and model names, "empty-handed" is appended.
            return string.Join(" ", parts) + (parts.Count > 2 ? "" : " empty-handed");
        }

        /// <summary>
        /// Counts the stage and prints it with the current money. It returns the same tuple so the
        /// caller can store it in the same expression.
        /// </summary>
        private static (int, EnumHandObj) Print(int id, (int Stage, EnumHandObj Food) s)
        {
            s_Count[s.Stage]++;
            // The food is shown only for stage 3 ("sits and wants") and stage 4 ("is served").
            string food = s.Stage >= 3 && s.Stage <= 4 ? " " + s.Food : "";
            float money = MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(EnumCurrency.Money);
            Console.WriteLine($"[{Time.time:F1} s] customer #{id} {Steps[s.Stage]}{food} (money {money})");
            return s;
        }

        public static void PrintSummary()
        {
            // Prints the counters in Steps order followed by the "left" slot. For example, the
            // first number is how many customers arrived.
            Console.WriteLine("Customers: " + string.Join(", ", Array.ConvertAll(s_Count, n => n.ToString())) +
                              " (" + string.Join(", ", Steps) + ", left)");
            Console.WriteLine("Customers in the other rooms: " + string.Join(", ", Array.ConvertAll(s_RoomCount, n => n.ToString())) +
                              " (" + string.Join(", ", Array.ConvertAll(RoomSteps, r => r.Step)) + ")");
            foreach (string worker in s_Workers.Values)
            {
                Console.WriteLine("Worker: " + worker);
            }
        }
    }
}
