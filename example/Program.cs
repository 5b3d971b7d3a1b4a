// The host example: does Unity's part for the game and no more. It loads the launcher scene (the
// framework components and MyGameEntry), names the GameScene file that ProcedureChangeScene loads,
// runs frames, ends as a player leaving the app would (pause, then quit) and prints the main UI's texts.
using System;
using System.Globalization;
using System.IO;
using Core.Base;
using Core.Definition.Constant;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        private const string Usage = "usage: dotnet run --project example -- [seconds] [--data DIR]";

        public static int Main(string[] args)
        {
            float seconds = 10f;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    Application.persistentDataPath = args[++i];
                }
                else if (!float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    Console.Error.WriteLine(Usage);
                    return 2;
                }
            }

            Boot();
            Engine.Run(seconds);
            PrintMainUI();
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
        }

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
