/*
 * Shows the player's money, map level and level progress on the main screen. OnInit caches the
 * save and config data, draws the starting values and subscribes to currency changes.
 * CurrencyChangeEvent then animates the money text toward the saved amount with one reusable
 * tween. OnUpdate redraws the map level, experience text and progress bar on a timer rather than
 * on events. The settings button opens the settings form.
 */
using Core.Base;
using Core.Definition.Constant;
using DG.Tweening;
using Doozy.Engine.Progress;
using GameFramework.Event;
using GameFramework.UI;
using GameMain.Config;
using GameMain.GameUtility;
using GameMain.Save;
using GameMain.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Core.UIFramework.MyUIs
{
    public class MainUI : UIViewBase
    {
        [SerializeField]
        private Text moneyText;

        [SerializeField]
        private Text mapLevelText;

        [SerializeField]
        private Text mapExpText;

        [SerializeField]
        private Progressor mapLevelPro;

        private int _showMoneyNum;

        private Tweener _showMoneyTween;

        private float _timer;

        private FrequentSaveData _save;
        private BuildingSaveData _buildingSave;
        private HotelLevelConfigData _hotelLevelConfig;

        public override void OnInit(int serialId, string uiFormAssetName, IUIGroup uiGroup, object userData)
        {
            base.OnInit(serialId, uiFormAssetName, uiGroup, userData);

            _save = MyGameEntry.Save.GetSaveData<FrequentSaveData>();
            _buildingSave = MyGameEntry.Save.GetSaveData<BuildingSaveData>();
            _hotelLevelConfig = MyGameEntry.ConfigData.GetConfigData<HotelLevelConfigData>();
            // The display starts at the saved money, so the first change tweens from the real
            // value and not from zero.
            _showMoneyNum = (int) _save.GetCurrency(MyEnum.EnumCurrency.Money);
            _timer = 0;
            moneyText.text = Global.serializeNumber(_showMoneyNum, 0);
            SetMapLevelUI();

            MyGameEntry.Event.Subscribe(Event.CurrencyChangeEventArgs.EventId, CurrencyChangeEvent);
        }

        private void CurrencyChangeEvent(object sender, GameEventArgs e)
        {
            var ne = (Event.CurrencyChangeEventArgs) e;
            if (ne.CurrencyType != MyEnum.EnumCurrency.Money)
            {
                return;
            }

            if (_showMoneyTween == null)
            {
                // The tween is built on the first money change and kept with SetAutoKill(false),
                // so later changes retarget or restart it instead of creating new tweens.
                _showMoneyTween = DOTween.To(() => _showMoneyNum,
                        value =>
                        {
                            _showMoneyNum = value;
                            moneyText.text = Global.serializeNumber(_showMoneyNum, 0);
                        }, (int) _save.GetCurrency(MyEnum.EnumCurrency.Money), 0.3f)
                    .OnComplete(() =>
                    {
                        // Re-reads the saved amount on completion, so the text ends on the current
                        // value.
                        _showMoneyNum = (int) _save.GetCurrency(MyEnum.EnumCurrency.Money);
                        moneyText.text = Global.serializeNumber(_showMoneyNum, 0);
                    })
                    .SetAutoKill(false);
                return;
            }

            // While running, the tween runs again from the displayed count to the new end, so the
            // count does not jump back.
            if (_showMoneyTween.IsActive() && _showMoneyTween.IsPlaying())
            {
                _showMoneyTween.ChangeEndValue((int) _save.GetCurrency(MyEnum.EnumCurrency.Money), true);
            }
            else
            {
                // A finished tween keeps its old start and end, so both are reset before it
                // replays for 0.3 seconds: the start is the displayed count and the end is the new
                // saved amount.
                _showMoneyTween.ChangeValues(_showMoneyNum, (int) _save.GetCurrency(MyEnum.EnumCurrency.Money));
                _showMoneyTween.Restart();
            }
        }

        protected override void OnPageStartShow()
        {
            base.OnPageStartShow();
        }

        public override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            _timer += elapseSeconds;
            // Time is reset to zero, not reduced by 0.2, so leftover time is dropped: with frames
            // of 0.15 seconds, the refresh runs every second frame, at 0.30.
            if (_timer >= 0.2f)
            {
                _timer = 0;
                SetMapLevelUI();
            }
        }

        private void SetMapLevelUI()
        {
            float ratio;
            var mapLevelNum = _buildingSave.GetMapLevel(out ratio);
            mapLevelText.text = mapLevelNum.ToString();

            // mapLevelNum must be a key in the config dictionary, or the indexer throws. With
            // needExp 200 and ratio 0.375 the text reads 75/200, and the cast truncates the earned
            // part toward zero.
            var levelNeed = _hotelLevelConfig.HotelLevelConfigDict[mapLevelNum].needExp;
            mapExpText.text = $"{(int) (levelNeed * ratio)}/{levelNeed}";
            mapLevelPro.SetProgress(ratio);
        }

        public void OnSettingBtnClick()
        {
            MyGameEntry.UI.OpenUIForm(Constant.UI.UIView_Setting);
        }
    }
}
