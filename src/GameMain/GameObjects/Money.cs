/*
 * Keeps a pile of money bills laid out on a grid, pooling the bill GameObjects. Init must run
 * before AddMoney or OnUpdate; it makes the first child the template and pool seed, sizes the slot
 * array to length × width × height, caches the player and registers the pile with BuildSystem.
 * AddMoney flies new bills from a source transform into the first free slots, and OnUpdate, which
 * its owner must call every frame, flies idle bills within 2 units of the player to the player.
 * Each bill that reaches the player credits its value to the wallet and returns to the pool
 * through RemoveMoney.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;
using DG.Tweening;
using GameMain.GameUtility;
using GameMain.Managers;
using GameMain.Save;
using UnityEngine;

namespace GameMain.GameObjects
{
    public class Money: MonoBehaviour
    {
        
        GameObject[] _moneyGoes;
        GameObject _moneyGoPrefab;
        
        int _length;
        int _width;
        int _height;
        int _perMoneyValue;
        
        Queue<GameObject> _moneyGoPool;
        
        private GameMain.Player.PlayerControl _player;

        public void Init(int l,int w,int h,int perValue)
        {
            _length = l;
            _width = w;
            _height = h;
            _perMoneyValue = perValue;
            // Dimensions and bill value are updated on every call, but the array, pool and
            // registration are set up only on the first call.
            if(_moneyGoes!=null)
                return;
            _moneyGoes=new GameObject[l*w*h];
            _moneyGoPrefab = transform.GetChild(0).gameObject;
            _moneyGoPool = new Queue<GameObject>();
            // The template itself is disabled and queued as the first pooled bill, so the first
            // bill reuses it instead of cloning.
            _moneyGoPrefab.SetActiveBetter(false);
            _moneyGoPool.Enqueue(_moneyGoPrefab);
            _player = SystemManager.GetSystem<GameSystem>().GetPlayer();
            SystemManager.GetSystem<BuildSystem>().RegisterMoneyPoint(this);
        }

        /// <summary>
        /// Frees the bill's slot and returns it to the pool; a bill that is no longer in any slot
        /// is ignored.
        /// </summary>
        void RemoveMoney(GameObject moneyGo)
        {
            int i=-1;
            for (int j = 0; j < _moneyGoes.Length; j++)
            {
                if (_moneyGoes[j] == moneyGo)
                {
                    i = j;
                    break;
                }
            }

            if (i != -1)
            {
                _moneyGoes[i] = null;
                _moneyGoPool.Enqueue(moneyGo);
                moneyGo.SetActiveBetter(false);
            }
        }

        public void OnUpdate()
        {
            foreach (var moneyGO in _moneyGoes)
            {
                // Bills that are still tweening, whether flying into their slot or already heading
                // to the player, are skipped so no second tween starts on them.
                if (moneyGO != null && !DOTween.IsTweening(moneyGO.transform) && Global.GetDistanceOnYPlane(_player.transform.position, moneyGO.transform.position) <= 2f)
                {
                    // The target is the player's position when the tween starts; the value is
                    // credited only once the bill arrives.
                    moneyGO.transform.DOMove(_player.transform.position, 0.3f).SetEase(Ease.Linear).onComplete += () =>
                    {
                        MyGameEntry.Save.GetSaveData<FrequentSaveData>().AddCurrency(MyEnum.EnumCurrency.Money,_perMoneyValue);
                        RemoveMoney(moneyGO);
                    };
                }
            }
        }

        public void AddMoney(int totalValue,Transform from)
        {
            // Integer division drops any remainder: 250 with bills worth 100 spawns two bills.
            var count = totalValue / _perMoneyValue;
            for (int i = 0; i < count; i++)
            {
                GameObject moneyGo;
                if (_moneyGoPool.Count > 0)
                {
                    moneyGo = _moneyGoPool.Dequeue();
                    moneyGo.SetActiveBetter(true);
                }
                else
                {
                    moneyGo = Instantiate(_moneyGoPrefab, transform);
                }

                int slot = _moneyGoes.Length;
                for (int j = 0; j < _moneyGoes.Length; j++)
                {
                    if (_moneyGoes[j] == null)
                    {
                        slot = j;
                        break;
                    }
                }

                if (slot == _moneyGoes.Length)//堆满了就往上加一层
                {
                    // With no free slot the array grows by one, and the slot math below places the
                    // bill on the next layer.
                    System.Array.Resize(ref _moneyGoes, slot + 1);
                }

                _moneyGoes[slot] = moneyGo;
                // Slot to grid cell: with length 3 and width 5, slot 17 gives x 2, z 0 and y 1,
                // the second layer.
                int x = slot % _length;
                int y = slot / (_length * _width);
                int z = slot / _length % _width;
                moneyGo.transform.position = from.position;
                var targetPos = transform.position + new Vector3(-0.5f * x, 0.1f * y, 0.3f * z);
                // When the player already stands near the target cell, the bill goes straight to
                // the player and is credited instead of settling on the pile.
                if (Global.GetDistanceOnYPlane(_player.transform.position, targetPos) <= 2f)
                {
                    moneyGo.transform.DOMove(_player.transform.position, 0.3f).onComplete += () =>
                    {
                        MyGameEntry.Save.GetSaveData<FrequentSaveData>().AddCurrency(MyEnum.EnumCurrency.Money,_perMoneyValue);
                        RemoveMoney(moneyGo);
                    };
                }
                else
                {
                    moneyGo.transform.DOMove(targetPos, 0.5f);
                }
            }
        }
    }
}
