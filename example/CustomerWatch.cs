// The host's view of customers and workers (the game logs little of what they do): each frame it looks at the
// shown entities and prints each step once — arrival, queueing, paying at the counter, wanting food, being served,
// paying at the table, queueing and paying at the bar, leaving; workers' arrival, model and the food they carry — and a
// summary at the end.
using System;
using System.Collections.Generic;
using Core.Base;
using Core.Procedure;
using GameMain.Entities;
using GameMain.GameObjects;
using GameMain.Managers;
using GameMain.Save;
using MyEnum;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace Example
{
    public static class CustomerWatch
    {
        private static readonly string[] Steps = { "arrives", "queues", "pays at the counter", "sits and wants", "is served", "eats, pays at the table and walks out", "queues at the bar", "pays at the bar and drinks" };
        private static readonly Dictionary<int, (int Stage, EnumHandObj Food)> s_Customers = new Dictionary<int, (int, EnumHandObj)>();
        private static readonly Dictionary<int, string> s_Workers = new Dictionary<int, string>();
        private static readonly int[] s_Count = new int[Steps.Length + 1];

        public static void Frame()
        {
            if (!(MyGameEntry.Procedure?.CurrentProcedure is ProcedureGame))
            {
                return;
            }

            Room hall = SystemManager.GetSystem<BuildSystem>().GetRoom(EnumRoom.Hall)[0];
            List<Room> bar = SystemManager.GetSystem<BuildSystem>().GetRoom(EnumRoom.Bar);
            var shown = new HashSet<int>();
            foreach (Entity e in MyGameEntry.Entity.GetEntities("Entities/Customer"))
            {
                var c = (EntityCustomer)e.Logic;
                shown.Add(e.Id);
                if (!s_Customers.TryGetValue(e.Id, out var s))
                {
                    Print(e.Id, s = (0, EnumHandObj.Default));
                }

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
                s_Customers[e.Id] = next ? Print(e.Id, (s.Stage + 1, s.Stage == 2 ? c.WantHandObj : s.Food)) : s;
            }

            foreach (int id in new List<int>(s_Customers.Keys))
            {
                if (!shown.Contains(id))
                {
                    s_Customers.Remove(id);
                    s_Count[Steps.Length]++;
                    Console.WriteLine($"[{Time.time:F1} s] customer #{id} leaves (hidden)");
                }
            }

            foreach (Entity e in MyGameEntry.Entity.GetEntities("Entities/Worker"))
            {
                string state = Describe(e.transform);
                if (!s_Workers.TryGetValue(e.Id, out string old) || old != state)
                {
                    s_Workers[e.Id] = state;
                    Console.WriteLine($"[{Time.time:F1} s] worker #{e.Id} {state}");
                }
            }
        }

        /// <summary>Worker type and level model (the active children) and what it carries at its hand point.</summary>
        private static string Describe(Transform worker)
        {
            var parts = new List<string>();
            foreach (Transform t in worker.GetComponentsInChildren<Transform>())
            {
                if (t.parent == worker || t.parent?.parent == worker)
                {
                    parts.Add(t.name);
                }
                else if (t.parent?.name == "DJ")
                {
                    parts.Add("carrying " + t.name.Replace("(Clone)", ""));
                }
            }

            return string.Join(" ", parts) + (parts.Count > 2 ? "" : " empty-handed");
        }

        private static (int, EnumHandObj) Print(int id, (int Stage, EnumHandObj Food) s)
        {
            s_Count[s.Stage]++;
            string food = s.Stage >= 3 && s.Stage <= 4 ? " " + s.Food : "";
            float money = MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(EnumCurrency.Money);
            Console.WriteLine($"[{Time.time:F1} s] customer #{id} {Steps[s.Stage]}{food} (money {money})");
            return s;
        }

        public static void PrintSummary()
        {
            Console.WriteLine("Customers: " + string.Join(", ", Array.ConvertAll(s_Count, n => n.ToString())) +
                              " (" + string.Join(", ", Steps) + ", left)");
            foreach (string worker in s_Workers.Values)
            {
                Console.WriteLine("Worker: " + worker);
            }
        }
    }
}
