/*
 * Runs a pay-to-unlock spot: while the player stands close, money is animated into the spot's
 * cost, and once the whole cost is covered the building with this ID is unlocked through
 * BuildSystem. Init must run first; it loads the cost from ContentConfigData and the amount
 * already paid from BuildingSaveData, and caches the player. OnUpdate is not a Unity message, so
 * its owner must call it every frame. Stop commits a partial payment to the wallet and the save
 * data when the player walks away or runs out of money.
 */
using Core;
using Core.Base;
using DG.Tweening;
using GameMain.Config;
using GameMain.Entities;
using GameMain.Managers;
using GameMain.Player;
using GameMain.Save;
using MyEnum;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

namespace GameMain.GameObjects
{
    public class EventPoint: SerializedMonoBehaviour
    {
        [SerializeField] private MeshRenderer meshRenderer;
        [SerializeField] private ParticleSystemForceField forceField;
        [SerializeField] private TextMeshPro text;
        int _id;
        PlayerControl _playerControl;

        Transform _tr;
        
        Transform _playerTr;

        [HideInInspector] public bool IsUsed;

        float _timer;
        int _myCost;
        int _tempHasCost;
        int _initHasCost;

        bool _isStartParticle;
        
        public int ID => _id;
        
        public void Init(int id)
        {
            _id = id;
            if (SystemManager.GetSystem<GameSystem>().UnlockIconDict.TryGetValue(id, out var mat))
            {
                meshRenderer.material = mat;
            }

            _myCost = MyGameEntry.ConfigData.GetConfigData<ContentConfigData>().ContentConfigDict[id].cost;
            // _initHasCost is the amount already committed to the save; _tempHasCost is the
            // running total shown during a payment, which Stop resets to 0.
            _initHasCost = _tempHasCost = MyGameEntry.Save.GetSaveData<BuildingSaveData>().GetHasCost(id);
            // The label shows what is still owed, the cost minus the saved paid amount.
            text.text = GameUtility.Global.serializeNumber(_myCost-MyGameEntry.Save.GetSaveData<BuildingSaveData>().GetHasCost(id));
            _playerControl = SystemManager.GetSystem<GameSystem>().GetPlayer();
            _tr = transform;
            _playerTr = _playerControl.transform;
            _timer=0;
        }

        public void SetInVisible()
        {
            meshRenderer.enabled = false;
            text.enabled = false;
        }

        public void OnUpdate()
        {
            if (IsUsed)
            {
                return;
            }

            // Staying within 1.4 units keeps the timer running; stepping out resets it and commits
            // whatever was paid so far.
            if ((_tr.position - _playerTr.position).magnitude <= 1.4f)
            {
                _timer += Time.deltaTime;
                if (_timer > 0.5f)
                {
                    // Most that can be paid right now: with cost 100, already paid 20 and 50 in
                    // the wallet, target is 70.
                    float target = Mathf.Min(_myCost, _initHasCost + MyGameEntry.Save.GetSaveData<FrequentSaveData>().GetCurrency(EnumCurrency.Money));

                    if (target > _initHasCost)
                    {
                        if (!_playerControl.IsThrowingMoney())
                            _playerControl.ThrowMoney(forceField,_myCost);
                        // Lerp clamps t to [0,1], so the paid amount grows by _myCost per second
                        // after the 0.5 s delay; cost 100, paid 20, target 70, timer 0.75 gives t
                        // 0.5 and 45.
                        _tempHasCost = (int)Mathf.Lerp(_initHasCost, target, (_timer-0.5f)*_myCost/(target-_initHasCost));
                        text.text = GameUtility.Global.serializeNumber(_myCost-_tempHasCost);
                        // Equality is reached once t clamps at 1; the int running total is
                        // compared with the float target.
                        if (_tempHasCost == target)
                        {
                            if (_myCost == _tempHasCost)
                            {
                                SystemManager.GetSystem<BuildSystem>().Unlock(_id);
                                IsUsed = true;
                                // The wallet is charged only here or in Stop, with the amount
                                // initHas minus tempHas, which is zero or negative.
                                MyGameEntry.Save.GetSaveData<FrequentSaveData>().AddCurrency(EnumCurrency.Money,_initHasCost-_tempHasCost);
                                MyGameEntry.Save.GetSaveData<BuildingSaveData>().RemoveHasCost(_id);
                                
                                _playerControl.StopThrowMoney();
                            }
                            else
                            {
                                // Target was capped by the wallet, so the partial payment is saved
                                // and charged.
                                Stop();
                            }
                            
                        }
                    }
                }
            }
            else
            {
                _timer = 0;
                Stop();
            }
        }


        public void Stop()
        {
            // Resetting _tempHasCost to 0 below makes the repeated calls, made every frame while
            // the player is away, do nothing.
            if (!IsUsed && _tempHasCost > 0)
            {
                MyGameEntry.Save.GetSaveData<FrequentSaveData>().AddCurrency(EnumCurrency.Money,_initHasCost-_tempHasCost);
                _initHasCost = _tempHasCost;
                MyGameEntry.Save.GetSaveData<BuildingSaveData>().SetHasCost(_id,_tempHasCost);
                _playerControl.StopThrowMoney();
                _tempHasCost = 0;
            }
        }
    }
}
