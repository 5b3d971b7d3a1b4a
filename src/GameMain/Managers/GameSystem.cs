/*
 * Holds shared prefabs, customer models and the player, and drives the player through the system
 * lifecycle. At start it expands unlockTypeIconList into UnlockIconDict and then calls the
 * player's OnStart. Each later update and fixed update is forwarded to the player.
 */
using System.Collections.Generic;
using GameMain.Player;
using UnityEngine;
using UnityGameFramework.Runtime;
using UnityGameFramework.Runtime.Extensions;

namespace GameMain.Managers
{
    public class GameSystem : BaseSystem
    {
        public GameObject ItemPointPrefab;
        public Dictionary<MyEnum.EnumWorker, List<GameObject>> WorkerPrefabDic;
        [SerializeField] private PlayerControl player;

        [SerializeField] private Dictionary<MyEnum.EnumHandObj, GameObject> handObjDic;

        //类型和材质
        [SerializeField] private List<(string, Material)> unlockTypeIconList;

        [SerializeField] private List<GameObject> customerModels;

        /// <summary>
        /// 解锁图标
        /// 满足资源 - 材质
        /// </summary>
        [HideInInspector] public Dictionary<int, Material> UnlockIconDict;

        public PlayerControl GetPlayer()
        {
            return player;
        }

        public override void OnStart()
        {
            UnlockIconDict = new Dictionary<int, Material>();
            // Each entry pairs a range string with a material. Parts are split on '|' and each
            // part is an inclusive 'start-end', so "1-3|7-8" maps 1, 2, 3, 7 and 8 to that
            // material.
            foreach (var (ranges, mat) in unlockTypeIconList)
            {
                foreach (var s in ranges.Split('|'))
                {
                    var strings = s.Split('-');
                    // A part with no '-' or with non-numeric ends throws here.
                    var i = int.Parse(strings[0]);
                    var end = int.Parse(strings[1]);
                    for (var j = i; j < end + 1; j++)
                    {
                        // A value already claimed by an earlier range keeps its first material;
                        // the repeat is only logged.
                        if (!UnlockIconDict.ContainsKey(j))
                        {
                            UnlockIconDict.Add(j, mat);
                        }
                        else
                        {
                            Log.Error("ICON已经有了：" + j);
                        }
                    }
                }
            }

            player.OnStart();
        }

        public override void OnUpdate()
        {
            player.OnUpdate();
        }

        public override void OnLateUpdate()
        {
        }

        public override void OnFixedUpdate()
        {
            player.OnFixedUpdate();
        }

        public GameObject GetHandObjPrefab(MyEnum.EnumHandObj handObjType)
        {
            return handObjDic[handObjType];
        }

        public GameObject GetRandomModel()
        {
            return customerModels.Random();
        }
    }
}
