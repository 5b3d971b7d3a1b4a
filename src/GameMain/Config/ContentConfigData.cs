/*
 * Loads content entries from a JSON array and answers questions that depend on where an entry sits
 * in that array. LoadConfig keeps the entries both in a list in JSON order and in a dictionary
 * keyed by id. The other methods look an id up in the dictionary, find its position in the list,
 * and scan its neighbours. They therefore rely on the JSON listing related entries next to each
 * other.
 */
using GameFramework.Config;
using GameFramework.Utility;
using System.Collections.Generic;

namespace GameMain.Config
{
    public class ContentConfigData : ConfigData
    {
        public readonly Dictionary<int, ContentConfig> ContentConfigDict = new Dictionary<int, ContentConfig>();

        /// <summary>
        /// Kept in JSON order, because every lookup below reads an entry's neighbours in this list.
        /// </summary>
        private List<ContentConfig> _configs;
        
        public override void LoadConfig(string json)
        {
            _configs = Json.ToObject<List<ContentConfig>>(json);
            foreach (ContentConfig config in _configs)
            {
                // Dictionary.Add throws on a duplicate id, so each id must appear once in the
                // JSON.
                ContentConfigDict.Add(config.id, config);
            }
        }

        public override void Clear()
        {
            // Only the dictionary is emptied; _configs keeps the old list until the next
            // LoadConfig replaces it.
            ContentConfigDict.Clear();
        }

        public int GetAreaID(int id)
        {
           
            // The scan starts at the entry itself, so an Area id returns its own id; an id missing
            // from the dictionary throws KeyNotFoundException.
            for (var i = _configs.IndexOf(ContentConfigDict[id]); i >= 0; i--)
            {
                var config = _configs[i];
                if (config.type == (int)MyEnum.EnumContentType.Area)
                {
                    return config.id;
                }
            }

            return 0;
        }

        public int GetRoomID(int id)
        {
            for (var i = _configs.IndexOf(ContentConfigDict[id]); i >= 0; i--)
            {
                var config = _configs[i];
                if (config.type == (int)MyEnum.EnumContentType.Room)
                {
                    return config.id;
                }
            }

            return 0;
        }

        public List<int> GetAllWorkerId(int id)
        {
            List<int>ids = new List<int>();
            var index = _configs.IndexOf(ContentConfigDict[id]);

            // With entries [Room, W(a), W(a), W(a), W(b)] and id at index 2: index moves to 1,
            // then Room stops the scan; the forward pass adds indices 1 to 3 and stops at W(b).
            for (var i =index - 1; i >= 0; i--)
            {
                var config = _configs[i];
                if (config.type != (int)MyEnum.EnumContentType.Worker||config.customField!=ContentConfigDict[id].customField)
                {
                    break;
                }
                index = i;
                
            }
            // If the id itself is not a Worker, this loop breaks at once and the list is empty.
            for (var i = index; i < _configs.Count; i++)
            {
                var config = _configs[i];
                if (config.type != (int)MyEnum.EnumContentType.Worker||config.customField!=ContentConfigDict[id].customField)
                {
                    break;
                }
                ids.Add(config.id);
            }
            
            
            return ids;
        }
        
        //获取低级的物品升级id
        public List<int> GetLowLevelLvUpItemIds(int id)
        {
            List<int> ids = new List<int>();
            var index = _configs.IndexOf(ContentConfigDict[id]);

            if (_configs[index].level ==1)
            {
                return ids;
            }
            
            // With LvUpItem levels [1,2,3] and id at level 3, this adds level 2 then level 1 and
            // stops, nearest first.
            for (var i =index - 1; i >= 0; i--)
            {
                var config = _configs[i];
                if (config.type != (int)MyEnum.EnumContentType.LvUpItem||config.level<1)
                {
                    break;
                }
                ids.Add(config.id);
                if (config.level == 1)
                {
                    break;
                }
                
            }
            return ids;
        }
        
        //获取低级的工人升级id
        public List<int> GetLowLevelWorkerIds(int id)
        {
            List<int> ids = new List<int>();
            var index = _configs.IndexOf(ContentConfigDict[id]);
            // Unlike GetAllWorkerId, this leaves out the id itself and any later workers, and
            // lists ids nearest first.
            for (var i =index - 1; i >= 0; i--)
            {
                var config = _configs[i];
                if (config.type != (int)MyEnum.EnumContentType.Worker||config.customField!=ContentConfigDict[id].customField)
                {
                    break;
                }
                ids.Add(config.id);
            }
            return ids;
        }



    }
}
