/*
 * Holds static shortcuts to the framework components, so any code can reach them as
 * MyGameEntry.Event, MyGameEntry.UI and so on. Unity calls Awake first, which starts the platform
 * SDK and registers its callbacks. Only a successful SDK init hides the splash view and starts the
 * network manager. Start then fills every static property by looking each component up through
 * GameEntry, and after that runs the empty custom-component hook. Until Start has run, every
 * property is still unassigned, so code that runs earlier must not read them.
 */
using Core.Definition.Constant;
using GameFramework;
using GameFramework.Procedure;
using Managers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityGameFramework.Runtime;
using ByteDance.Union;
using Core.UIFramework;
using GameFramework.Event;
using GameMain.Config;
using GameMain.Entities;
using GameMain.GameObjects;
using GameMain.Save;

namespace Core.Base
{
	/// <summary>
	/// 游戏入口。
	/// </summary>
	public class MyGameEntry : MonoBehaviour
	{
		/// <summary>
		/// 获取基础组件。
		/// </summary>
	    public static BaseComponent Base
		{
		    get;
		    private set;
		}
       
        /// <summary>
        /// 获取调试组件。
        /// </summary>
        public static DebuggerComponent Debugger
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取实体组件。
        /// </summary>
        public static EntityComponent Entity
        {
            get;
            private set;
        }

  
        /// <summary>
        /// 获取事件组件。
        /// </summary>
        public static EventComponent Event
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取有限状态机组件。
        /// </summary>
        public static FsmComponent Fsm
        {
            get;
            private set;
        }


        /// <summary>
        /// 获取对象池组件。
        /// </summary>
        public static ObjectPoolComponent ObjectPool
        {
            get;
            private set;
        }

       
        /// <summary>
        /// 获取流程组件。
        /// </summary>
        public static ProcedureComponent Procedure
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取资源组件。
        /// </summary>
        public static ResourceComponent Resource
        {
            get;
            private set;
        }


        /// <summary>
        /// 获取场景组件。
        /// </summary>
        public static SceneComponent Scene
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取配置组件。
        /// </summary>
        public static SettingComponent Setting
        {
            get;
            private set;
        }

        /// <summary>
        /// 获取声音组件。
        /// </summary>
        public static SoundComponent Sound
        {
            get;
            private set;
        }

        /// <summary>
        /// Ad front end; its load and watch results reach listeners as events fired through Event,
        /// not as return values.
        /// </summary>
        public static AdComponent AD { get; private set; }

        /// <summary>
        /// 获取数据表组件。
        /// </summary>
        public static ConfigDataComponent ConfigData
        {
            get;
            private set;
        }

        public static UIComponent UI
        {
            get;
            private set;
        }

        /// <summary>
        /// Read by ProcedurePreload, which waits on its IsLoaded flag, and by ProcedureGame for the
        /// building save data.
        /// </summary>
        public static SaveComponent Save { get; private set; }


        /// <summary>
        /// Assigns each static property whatever GameEntry.GetComponent returns for that type; the
        /// lookups are independent, so adding a component takes one property plus one line here.
        /// </summary>
        private static void InitBuiltinComponents()
        {
            Base = GameEntry.GetComponent<BaseComponent>();
           
            Debugger = GameEntry.GetComponent<DebuggerComponent>();
            Entity = GameEntry.GetComponent<EntityComponent>();
            Event = GameEntry.GetComponent<EventComponent>();
            Fsm = GameEntry.GetComponent<FsmComponent>();
            ObjectPool = GameEntry.GetComponent<ObjectPoolComponent>();
            Procedure = GameEntry.GetComponent<ProcedureComponent>();
            Resource = GameEntry.GetComponent<ResourceComponent>();
            Scene = GameEntry.GetComponent<SceneComponent>();
            Setting = GameEntry.GetComponent<SettingComponent>();
            Sound = GameEntry.GetComponent<SoundComponent>();
            UI = GameEntry.GetComponent<UIComponent>();
            AD = GameEntry.GetComponent<AdComponent>();
            ConfigData = GameEntry.GetComponent<ConfigDataComponent>();

            Save = GameEntry.GetComponent<SaveComponent>();
        }

        /// <summary>
        /// Runs right after the built-in lookups in Start, so anything placed here can already read
        /// those properties.
        /// </summary>
        private static void InitCustomComponents()
        {
        }

        private void Awake()
        {
            // The first delegate runs when SDK init succeeds; the second runs on failure and
            // receives the SDK's error code and message.
            LGSDKCore.Init(delegate(LGInitSuccessInfo info)
            {
                Debug.Log("deviceID = " + info.DeviceID + "--installID =  " + info.InstallID + "--ssID = " + info.SsID +
                          "--userUniqueID=" + info.UserUniqueID);
                NativeBridgeManager.HideSplashView();
                // Networking starts only from this success path; if init fails, InitNetwork is
                // never called from here.
                Core.UIFramework.MonoSingleton<Managers.NetworkManager>.GetInstance().InitNetwork();
            }, delegate (int errorCode, string errorMessage) {
                   Debug.Log(string.Format("Init Fail errCode = {0}, errMessage = {1}", errorCode, errorMessage));
                   // Only code -1 gets a toast, asking the player to check the connection and
                   // reopen the game; other codes are only logged.
                   if (errorCode == -1)
                   {
                       NativeBridgeManager.ShowToast("当前无网络，请检测联网状态后重新打开游戏");
                   }
               });
            // The real-name and anti-addiction hooks are plain assignments, so each one replaces
            // any callback set before it.
            LGAbsRealName.AntiAddictionCallback = () =>
            {
                Debug.Log("Ohayoo SDK : AntiAddictionCallback");
            };
            LGAbsRealName.GlobalRealNameSuccessCallback = (isAdult, rewardInfo) =>
            {
                Debug.Log("Ohayoo SDK : GlobalRealNameSuccessCallback -- isAdult=" + isAdult);
            };
            // Failure is the only real-name outcome shown to the player, as a toast; success only
            // logs the adult flag.
            LGAbsRealName.GlobalRealNameFailCallback = (i, s) =>
            {
                Debug.Log("Ohayoo SDK : GlobalRealNameFailCallback -- errorCode=" + i + " -- errorMsg=" + s);
                NativeBridgeManager.ShowToast("实名认证失败");
            };
            // The privacy-window hooks use += on a shared singleton, adding to any handlers
            // already attached; both only write log lines.
            Singeton<ByteDance.Union.PersonalPrivacySetting.LGPersonalPrivacySettingService>.Instance.OnShow += () =>
            {
                var text = "Personal Privacy Setting window did open";
                Debug.Log("Ohayoo SDK : " + text);
            };
            Singeton<ByteDance.Union.PersonalPrivacySetting.LGPersonalPrivacySettingService>.Instance.OnClose += () =>
            {
                var text = "Personal Privacy Setting window did close";
                Debug.Log("Ohayoo SDK : " + text);
            };
        }

        /// <summary>
        /// Runs after Awake on this object, so the SDK callbacks above are already registered
        /// before any component property is set.
        /// </summary>
        private void Start()
        {
            InitBuiltinComponents();
            InitCustomComponents();
        }

        void HiddenSplash()
        {
           
        }

        void CloseGame()
        {
            // Uses exit code 0; Unity ignores Application.Quit in the editor, so this only closes
            // a built player.
            UnityEngine.Application.Quit(0);
        }
    }
}
