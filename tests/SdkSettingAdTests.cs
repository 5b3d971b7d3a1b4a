using System.Collections.Generic;
using ByteDance.Union;
using ByteDance.Union.PersonalPrivacySetting;
using Core.Base;
using Core.Definition.Constant;
using Core.UIFramework;
using Core.UIFramework.MyUIs;
using Doozy.Engine.UI;
using GameFramework;
using IAdManager = GameFramework.AD.IAdManager;
using GameFramework.Event;
using Managers;
using UnityEngine;
using UnityGameFramework.Runtime;
using Xunit;

namespace Game.Tests
{
    public class SdkSettingAdTests
    {
        private const string Bridge = "com.ralrilor.NativeBridge.";

        private sealed class FailingAdHelper : AdHelperBase
        {
            public override void LoadAd(IAdManager adManager)
            {
                adManager.LoadCallback(false, "no fill");
            }

            public override void WatchAd(IAdManager adManager, int adType, int adId, object userdata)
            {
                adManager.WatchCallback(false, adType, adId, userdata, "closed early");
            }
        }

        [Fact]
        public void SdkInitSuccessHidesTheSplashAndStartsNetworking()
        {
            GameBoot.EnsureBooted();

            Assert.True(LGSDKCore.IsInitialized);
            Assert.Contains(Bridge + "hideSplashImage()", AndroidDevice.Calls);
            Assert.True(MonoSingleton<NetworkManager>.GetInstance().IsNetworkStarted);
            LGAbsRealName.GlobalRealNameFailCallback(1, "x");
            Assert.EndsWith("(实名认证失败)", AndroidDevice.Calls[AndroidDevice.Calls.Count - 1]);
        }

        [Fact]
        public void SettingViewOpensThePrivacyWindowAndCloses()
        {
            Setting setting = ClickSettings();
            setting.OnPrivaceUiOpen();
            Assert.True(LGPersonalPrivacySettingService.Instance.IsShowing);
            LGPersonalPrivacySettingService.Instance.ClosePersonalPrivacySettingsWindow();
            Assert.True(MyGameEntry.UI.HasUIForm(Constant.UI.UIView_Setting));

            setting.OnClickCloseBtn();
            Assert.False(MyGameEntry.UI.HasUIForm(Constant.UI.UIView_Setting));
        }

        [Fact]
        public void AClosedSettingViewIsOpenedAgainOnTheNextClick()
        {
            Setting setting = ClickSettings();
            setting.OnClickCloseBtn();
            Engine.Run(0.1f);
            Assert.False(MyGameEntry.UI.HasUIForm(Constant.UI.UIView_Setting));
            Assert.True(setting.GetComponent<UIView>().IsHidden);

            Assert.Same(setting, ClickSettings());
            Assert.True(setting.GetComponent<UIView>().IsVisible);
            setting.OnClickCloseBtn();
        }

        [Fact]
        public void AdsLoadAndWatchThroughTheDefaultHelper()
        {
            var (events, handler) = Subscribe(LoadAdSuccessEventArgs.EventId, WatchAdSuccessEventArgs.EventId);
            MyGameEntry.AD.LoadAd();
            int id = MyGameEntry.AD.WatchAd(2, "coins");
            Engine.Frame();
            Unsubscribe(handler, LoadAdSuccessEventArgs.EventId, WatchAdSuccessEventArgs.EventId);

            Assert.True(MyGameEntry.AD.IsLoaded());
            Assert.Equal(new object[] { "LoadAdSuccessEventArgs", (2, id, (object)"coins") }, events);
        }

        [Fact]
        public void EachWatchGetsTheNextIdAndKeepsItsUserdata()
        {
            var (events, handler) = Subscribe(WatchAdSuccessEventArgs.EventId);
            var first = new object();
            int id1 = MyGameEntry.AD.WatchAd(1, first);
            int id2 = MyGameEntry.AD.WatchAd(5, null);
            Engine.Frame();
            Unsubscribe(handler, WatchAdSuccessEventArgs.EventId);

            Assert.Equal(id1 + 1, id2);
            Assert.Equal(new object[] { (1, id1, first), (5, id2, (object)null) }, events);
            Assert.Same(first, (((int, int, object))events[0]).Item3);
        }

        [Fact]
        public void AFailingHelperRaisesTheFailureEventsWithItsMessage()
        {
            GameBoot.EnsureBooted();
            var manager = GameFrameworkEntry.GetModule<IAdManager>();
            var failing = new GameObject("Failing Ad Helper").AddComponent<FailingAdHelper>();
            var (events, handler) = Subscribe(LoadAdFailureEventArgs.EventId, WatchAdFailureEventArgs.EventId);
            manager.SetAdHelper(failing);
            try
            {
                MyGameEntry.AD.LoadAd();
                MyGameEntry.AD.WatchAd(1, "x");
                Engine.Frame();
                Assert.False(MyGameEntry.AD.IsLoaded());
            }
            finally
            {
                Unsubscribe(handler, LoadAdFailureEventArgs.EventId, WatchAdFailureEventArgs.EventId);
                manager.SetAdHelper(MyGameEntry.AD.GetComponentInChildren<DefaultAdHelper>());
                Object.Destroy(failing.gameObject);
                MyGameEntry.AD.LoadAd();
            }

            Assert.Equal(new object[] { "no fill", "closed early" }, events);
            Assert.True(MyGameEntry.AD.IsLoaded());
        }

        [Fact]
        public void NativeBridgeCallsReachTheJavaBridge()
        {
            Assert.Equal("local", NativeBridgeManager.GetChannel());
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, NativeBridgeManager.GetDeviceID());
            Assert.Equal(NativeBridgeManager.GetDeviceID(), NativeBridgeManager.GetUid());
            Assert.NotEmpty(NativeBridgeManager.GetUa());
            Assert.NotEmpty(NativeBridgeManager.GetSign());
            NativeBridgeManager.IsDebug();
            NativeBridgeManager.getAddTips();
            NativeBridgeManager.CheckPermission();
            Assert.Equal(new[] { "GetSign()", "IsDebug()", "showAddictionDialog()", "checkPermission()" },
                AndroidDevice.Calls.GetRange(AndroidDevice.Calls.Count - 4, 4).ConvertAll(c => c.Substring(Bridge.Length)));
            Assert.Equal((Application.version, SystemInfo.deviceModel, SystemInfo.operatingSystem),
                (NativeBridgeManager.GetVer(), NativeBridgeManager.getDev(), NativeBridgeManager.getOS()));
        }

        private static Setting ClickSettings()
        {
            GameBoot.EnsureBooted();
            ((MainUI)MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI)).OnSettingBtnClick();
            Engine.Run(0.1f);
            return Assert.IsType<Setting>(MyGameEntry.UI.GetUIForm(Constant.UI.UIView_Setting));
        }

        // Records what each event carries (the args go back to the pool after dispatch).
        private static (List<object>, System.EventHandler<GameEventArgs>) Subscribe(params int[] ids)
        {
            GameBoot.EnsureBooted();
            var events = new List<object>();
            System.EventHandler<GameEventArgs> handler = (sender, e) => events.Add(e switch
            {
                WatchAdSuccessEventArgs w => (w.AdType, w.AdId, w.Userdata),
                LoadAdFailureEventArgs f => f.ErrorMessage,
                WatchAdFailureEventArgs f => f.ErrorMessage,
                _ => e.GetType().Name,
            });
            foreach (int id in ids)
            {
                MyGameEntry.Event.Subscribe(id, handler);
            }

            return (events, handler);
        }

        private static void Unsubscribe(System.EventHandler<GameEventArgs> handler, params int[] ids)
        {
            foreach (int id in ids)
            {
                MyGameEntry.Event.Unsubscribe(id, handler);
            }
        }
    }
}
