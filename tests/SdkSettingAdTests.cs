/*
 * Checks, after boot, that SDK start-up, the setting view, ad loading and watching, and the native
 * bridge calls behave as the game expects. Each test boots once through GameBoot.EnsureBooted,
 * directly or through ClickSettings or Subscribe. It then drives frames with Engine and reads back
 * one of three things: UI form state, the events gathered by Subscribe, or lines captured by
 * ConsoleLog.During. Calls out to Android show up in those lines tagged "[Android] " and end with
 * the called method and its answer. The failing-ad test swaps the ad manager's helper and puts
 * DefaultAdHelper back in a finally block, so later ad requests load through it again.
 */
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
        /// <summary>
        /// Reports failure at once through the manager's callbacks, with fixed messages the test
        /// can match exactly.
        /// </summary>
        private sealed class FailingAdHelper : AdHelperBase
        {
            public override void LoadAd(IAdManager adManager)
            {
                // The test expects this text back as the load failure event's ErrorMessage.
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

            // FindIndex gives -1 when the splash was never hidden through the bridge, and the
            // InRange check below rejects that.
            int splash = GameBoot.BootLog.FindIndex(l => l.Contains("[Android] ") && l.EndsWith(".hideSplashImage() -> (void)"));
            Assert.InRange(splash, 0, GameBoot.BootLog.Count - 1);
            // The very next boot log line must be this networking message, so networking starts
            // only after the splash is hidden.
            Assert.Contains("网络启动", GameBoot.BootLog[splash + 1]);
            // ConsoleLog.During returns the lines logged while the callback runs; the real-name
            // failure must show a toast through the bridge.
            var toast = ConsoleLog.During(() => LGAbsRealName.GlobalRealNameFailCallback(1, "x"));
            Assert.Contains(toast, l => l.Contains("[Android] ") && l.EndsWith(".showToast(实名认证失败) -> (void)"));
        }

        [Fact]
        public void SettingViewOpensThePrivacyWindowAndCloses()
        {
            Setting setting = ClickSettings();
            setting.OnPrivaceUiOpen();
            Assert.True(LGPersonalPrivacySettingService.Instance.IsShowing);
            // Closing only the privacy window must leave the setting view open.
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
            // The form is gone from the UI manager, but its component is still there, only hidden.
            Assert.True(setting.GetComponent<UIView>().IsHidden);

            // The next click hands back that same instance and shows it again, rather than making
            // a new one.
            Assert.Same(setting, ClickSettings());
            Assert.True(setting.GetComponent<UIView>().IsVisible);
            // Closed again so the view does not stay open after this test.
            setting.OnClickCloseBtn();
        }

        [Fact]
        public void AdsLoadAndWatchThroughTheDefaultHelper()
        {
            // Subscribed before the requests, so the load event and both watch events land in the
            // list in firing order.
            var events = Subscribe(LoadAdSuccessEventArgs.EventId, WatchAdSuccessEventArgs.EventId);
            var userdata = new object();
            MyGameEntry.AD.LoadAd();
            int id = MyGameEntry.AD.WatchAd(2, userdata);
            int next = MyGameEntry.AD.WatchAd(5, null);
            // The events are read after one frame.
            Engine.Frame();

            Assert.True(MyGameEntry.AD.IsLoaded());
            Assert.Equal(id + 1, next); // each request its own id
            // The load success is recorded by its type name, and each watch success as (type, id,
            // userdata).
            Assert.Equal(new object[] { "LoadAdSuccessEventArgs", (2, id, userdata), (5, next, (object)null) }, events);
        }

        [Fact]
        public void AFailingHelperRaisesTheFailureEventsWithItsMessage()
        {
            GameBoot.EnsureBooted();
            // The helper is swapped on the ad manager module itself.
            var manager = GameFrameworkEntry.GetModule<IAdManager>();
            var failing = new GameObject("Failing Ad Helper").AddComponent<FailingAdHelper>();
            var events = Subscribe(LoadAdFailureEventArgs.EventId, WatchAdFailureEventArgs.EventId);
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
                // Puts the default helper found under the AD component back, and loads again, so
                // IsLoaded holds once more afterwards.
                manager.SetAdHelper(MyGameEntry.AD.GetComponentInChildren<DefaultAdHelper>());
                Object.Destroy(failing.gameObject);
                MyGameEntry.AD.LoadAd();
            }

            // Only failure ids were subscribed here, so the reload's success event adds nothing to
            // this list.
            Assert.Equal(new object[] { "no fill", "closed early" }, events);
            Assert.True(MyGameEntry.AD.IsLoaded());
        }

        [Fact]
        public void NativeBridgeCallsReachTheJavaBridge()
        {
            GameBoot.EnsureBooted();
            var answers = new List<object>();
            var calls = ConsoleLog.During(() =>
            {
                // Answers are kept in call order; the last two calls return nothing, so answers
                // holds six entries.
                answers.Add(NativeBridgeManager.GetChannel());
                answers.Add(NativeBridgeManager.GetDeviceID());
                answers.Add(NativeBridgeManager.GetUid());
                answers.Add(NativeBridgeManager.GetUa());
                answers.Add(NativeBridgeManager.GetSign());
                answers.Add(NativeBridgeManager.IsDebug());
                NativeBridgeManager.getAddTips();
                NativeBridgeManager.CheckPermission();
            }).FindAll(l => l.Contains("[Android] "));

            // Each call reaches the bridge, and what the bridge answers is what the caller gets.
            var methods = new[] { "GetChannel", "GetDeviceID", "GetDeviceID", "GetUa", "GetSign", "IsDebug", "showAddictionDialog", "checkPermission" };
            // The third expected name is GetDeviceID, the method GetUid reaches, and getAddTips
            // reaches showAddictionDialog.
            Assert.Equal(methods.Length, calls.Count);
            for (int i = 0; i < methods.Length; i++)
            {
                // For the first six calls the line ends with the value the caller got; from i = 6
                // on it ends in "(void)", e.g. ".showAddictionDialog() -> (void)".
                Assert.EndsWith("." + methods[i] + "() -> " + (i < answers.Count ? answers[i] : "(void)"), calls[i]);
            }

            // These three come back equal to Unity's own Application and SystemInfo values.
            Assert.Equal((Application.version, SystemInfo.deviceModel, SystemInfo.operatingSystem),
                (NativeBridgeManager.GetVer(), NativeBridgeManager.getDev(), NativeBridgeManager.getOS()));
        }

        /// <summary>
        /// Opens the setting view the way the main UI's button click does, and gives it time to
        /// show.
        /// </summary>
        private static Setting ClickSettings()
        {
            GameBoot.EnsureBooted();
            ((MainUI)MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI)).OnSettingBtnClick();
            Engine.Run(0.1f);
            return Assert.IsType<Setting>(MyGameEntry.UI.GetUIForm(Constant.UI.UIView_Setting));
        }

        // Records what each event carries (the args go back to the pool after dispatch); a test reads it right after
        // its frame, and later events go to a list that nothing reads.
        private static List<object> Subscribe(params int[] ids)
        {
            GameBoot.EnsureBooted();
            var events = new List<object>();
            // Any other event is recorded by its type name, e.g. "LoadAdSuccessEventArgs".
            System.EventHandler<GameEventArgs> handler = (sender, e) => events.Add(e switch
            {
                WatchAdSuccessEventArgs w => (w.AdType, w.AdId, w.Userdata),
                LoadAdFailureEventArgs f => f.ErrorMessage,
                WatchAdFailureEventArgs f => f.ErrorMessage,
                _ => e.GetType().Name,
            });
            // One handler serves every id, so events of different kinds share one list in firing
            // order.
            foreach (int id in ids)
            {
                MyGameEntry.Event.Subscribe(id, handler);
            }

            return events;
        }
    }
}
