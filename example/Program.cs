// The host example: does Unity's part for the game and no more. It loads the launcher scene (the
// framework components and MyGameEntry), names the GameScene file that ProcedureChangeScene loads,
// runs frames, ends as a player leaving the app would (pause, then quit) and prints the main UI's texts.
using System;
using System.Globalization;
using System.IO;
using Core.Base;
using Core.Definition.Constant;
using Core.UIFramework.MyUIs;
using ByteDance.Union.PersonalPrivacySetting;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        private const string Usage = "usage: dotnet run --project example -- [seconds] [--data DIR] [--click-settings SECONDS] [--drag DX,DY,SECONDS[,AT]]";

        public static int Main(string[] args)
        {
            float seconds = 10f, clickAt = -1f;
            var drags = new System.Collections.Generic.List<float[]>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    Application.persistentDataPath = args[++i];
                }
                else if (args[i] == "--click-settings" && i + 1 < args.Length)
                {
                    clickAt = float.Parse(args[++i], CultureInfo.InvariantCulture);
                }
                else if (args[i] == "--drag" && i + 1 < args.Length)
                {
                    drags.Add(Array.ConvertAll(args[++i].Split(','), v => float.Parse(v, CultureInfo.InvariantCulture)));
                }
                else if (!float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            Boot();
            if (clickAt >= 0f)
            {
                Engine.Run(clickAt);
                ClickSettings();
            }
            if (drags.Count > 0)
            {
                Drag(drags, seconds);
            }
            Engine.Run(Math.Max(0f, seconds - Time.time));
            PrintMainUI();
            CustomerWatch.PrintSummary();
            Engine.Pause(true);
            Engine.Quit();
            return 0;
        }

        /// <summary>Names the scene files and loads the launcher scene, as Unity starts the game.</summary>
        public static void Boot()
        {
            Engine.Scenes["Launcher"] = Path.Combine(AppContext.BaseDirectory, "Launcher.scene");
            Engine.Scenes["GameScene"] = Path.Combine(AppContext.BaseDirectory, "GameScene.scene");
            SceneManager.LoadScene("Launcher");
            Engine.FrameWork += CustomerWatch.Frame;
        }

        /// <summary>Clicks the settings, privacy and close buttons as their buttons would, a few frames apart.</summary>
        public static void ClickSettings()
        {
            Click("settings", () => ((MainUI)MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI)).OnSettingBtnClick());
            Click("privacy", () => SettingView().OnPrivaceUiOpen());
            Click("privacy window close", LGPersonalPrivacySettingService.Instance.ClosePersonalPrivacySettingsWindow);
            Click("close", () => SettingView().OnClickCloseBtn());
        }

        private static Setting SettingView() => (Setting)MyGameEntry.UI.GetUIForm(Constant.UI.UIView_Setting);

        private static void Click(string button, Action click)
        {
            Console.WriteLine("[click] " + button);
            click();
            Engine.Run(0.1f);
            Console.WriteLine("[click] " + button + " done: UIView_Setting open = " + MyGameEntry.UI.HasUIForm(Constant.UI.UIView_Setting));
        }

        /// <summary>
        /// Each drag (DX, DY, SECONDS[, AT]) in turn, once the main UI is open and not before second AT: a finger goes down at
        /// the screen centre, moves by (DX, DY) pixels, is held SECONDS and lifts. Until the run's end the main UI's texts
        /// are printed when they change (at most every 0.1 s).
        /// </summary>
        public static void Drag(System.Collections.Generic.List<float[]> drags, float seconds)
        {
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            float down = -1f, printed = -1f;
            float[] d = null;
            string shown = null;
            while (Time.time < seconds)
            {
                var mainUI = MyGameEntry.UI == null ? null : MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
                if (d == null && drags.Count > 0 && mainUI != null && Time.time >= (drags[0].Length > 3 ? drags[0][3] : 0f))
                {
                    d = drags[0];
                    drags.RemoveAt(0);
                    down = Time.time;
                    Console.WriteLine($"[drag] {d[0]},{d[1]} px for {d[2]} s, player at {Player()}");
                    Lean.Touch.LeanTouch.Feed(0, centre, true);
                }
                else if (d != null && Time.time - down < d[2])
                {
                    Lean.Touch.LeanTouch.Feed(0, new Vector2(centre.x + d[0], centre.y + d[1]), true);
                }
                else if (d != null)
                {
                    d = null;
                    Console.WriteLine($"[drag] lifted, player at {Player()}, camera at {Camera.main.transform.position}");
                }

                Engine.Frame();
                var texts = mainUI == null ? null : string.Join(", ", Array.ConvertAll(mainUI.GetComponentsInChildren<Text>(true), t => t.name + " " + t.text));
                if (texts != shown && Time.time - printed >= 0.1f)
                {
                    Console.WriteLine($"[{Time.time:F1} s] {texts}");
                    shown = texts;
                    printed = Time.time;
                }
            }
        }

        private static Vector3 Player() => GameMain.Managers.SystemManager.GetSystem<GameMain.Managers.GameSystem>().GetPlayer().transform.position;

        public static void PrintMainUI()
        {
            var mainUI = MyGameEntry.UI == null ? null : MyGameEntry.UI.GetUIForm(Constant.UI.UIView_MainUI);
            if (mainUI == null)
            {
                Console.WriteLine("Main UI: not open");
                return;
            }

            foreach (var text in mainUI.GetComponentsInChildren<Text>(true))
            {
                Console.WriteLine("Main UI " + text.name + ": " + text.text);
            }
        }
    }
}
