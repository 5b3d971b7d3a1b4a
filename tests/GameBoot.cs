using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Base;
using Core.Definition.Constant;
using Core.Procedure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("Game.Tests.CollectionsByName", "Game.Tests")]

namespace Game.Tests
{
    /// <summary>
    /// Boots the game once per test run, as the example does: the launcher scene, the GameScene file,
    /// saves in a fresh temporary folder, a fixed random seed. Static registries live for the process, so tests share it.
    /// </summary>
    public static class GameBoot
    {
        public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        private static bool s_Booted;

        /// <summary>The console lines of the boot (also shown as they come).</summary>
        public static List<string> BootLog { get; private set; }

        public static void EnsureBooted()
        {
            if (s_Booted)
            {
                return;
            }

            s_Booted = true;
            UnityEngine.Random.InitState(1);
            Application.persistentDataPath = DataPath;
            Engine.Scenes["Launcher"] = Path.Combine(AppContext.BaseDirectory, "Launcher.scene");
            Engine.Scenes["GameScene"] = Path.Combine(AppContext.BaseDirectory, "GameScene.scene");
            BootLog = ConsoleLog.During(() =>
            {
                SceneManager.LoadScene("Launcher");
                for (int i = 0; i < 600 && !(MyGameEntry.Procedure?.CurrentProcedure is ProcedureGame &&
                                             MyGameEntry.UI.HasUIForm(Constant.UI.UIView_MainUI)); i++)
                {
                    Engine.Frame();
                }
            });
            BootLog.ForEach(Console.WriteLine);
        }

        /// <summary>Runs frames until done, at most seconds of game time; whether it came.</summary>
        public static bool RunUntil(Func<bool> done, float seconds)
        {
            for (float t = 0f; !done(); t += 1f / 60f)
            {
                if (t > seconds)
                {
                    return false;
                }

                Engine.Frame();
            }

            return true;
        }
    }

    /// <summary>
    /// The console lines written while an action runs: the stand-ins log there what no Unity member shows (the Java
    /// bridge's calls, particles emitted).
    /// </summary>
    public static class ConsoleLog
    {
        public static List<string> During(Action action)
        {
            TextWriter shown = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(shown);
            }

            return written.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToList();
        }
    }

    /// <summary>Runs the test classes in name order, so the shared game goes through the same steps each run.</summary>
    public class CollectionsByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections) =>
            testCollections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
    }

    /// <summary>
    /// Runs a class's tests in file order, for classes whose tests leave the shared game changed (unlocks stay), so each
    /// test finds what the ones before it left.
    /// </summary>
    public class DeclarationOrder : Xunit.Sdk.ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase =>
            testCases.OrderBy(t => ((IReflectionMethodInfo) t.TestMethod.Method).MethodInfo.MetadataToken);
    }
}
