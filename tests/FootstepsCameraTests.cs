/*
 * Checks two player components by their visible output: footprint particles, read from the console
 * lines the particle system writes, and the follow camera's position. Both make their own objects
 * with WidgetTests.Make and destroy them at the end.
 */
using System.Linq;
using GameMain.Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FootstepsCameraTests
    {
        [Fact]
        public void FootstepsEmitOneStepPerDeltaOnAlternatingSides()
        {
            var steps = WidgetTests.Make<FootstepsS>("player");
            steps.system = WidgetTests.Make<ParticleSystem>("footprints");
            var player = steps.transform;
            var lines = ConsoleLog.During(() =>
            {
                // The first frame at the origin sets the start point; the move to z = 0.5 is too
                // short for a step, and each 1.5 move makes one.
                Engine.Frame();
                foreach (var z in new[] { 0.5f, 1.5f, 3f })
                {
                    player.position = new Vector3(0, 0, z);
                    Engine.Frame();
                }
                // After the turn to yaw 90, the player's right points along -z, so the third
                // (right) print lands at z 2.5, not 3.
                player.rotation = Quaternion.Euler(0, 90, 0);
                player.position = new Vector3(1.5f, 0, 3);
                Engine.Frame();
                // With ShowFootsteps off, even the long move to (9, 0, 9) must emit nothing.
                steps.ShowFootsteps = false;
                player.position = new Vector3(9, 0, 9);
                Engine.Frame();
            }).Where(l => l.Contains("footprints emits")).ToList();

            // "... footprints emits 1 at (x, y, z), rotation r"
            var prints = lines.Select(l => l.Substring(l.IndexOf(" at (") + 5).Replace(")", "").Replace(" rotation", "").Split(',')
                .Select(n => float.Parse(n, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToList();
            Assert.Equal(3, prints.Count);
            // Steps alternate sides 0.5 from the path: +x at z 1.5, -x at z 3, then -z after the
            // turn.
            var expected = new[] { new Vector3(0.5f, 0, 1.5f), new Vector3(-0.5f, 0, 3), new Vector3(1.5f, 0, 2.5f) };
            for (var i = 0; i < 3; i++)
            {
                Assert.True(Vector3.Distance(expected[i], new Vector3(prints[i][0], prints[i][1], prints[i][2])) < 0.01f, lines[i]);
            }
            Assert.Equal(90f, prints[2][3], 2);
            Object.Destroy(steps.gameObject);
        }

        [Fact]
        public void CameraMovesTowardItsPlaceBehindTheTarget()
        {
            var target = new GameObject("target").transform;
            target.position = new Vector3(10, 0, 10);
            target.rotation = Quaternion.Euler(0, 90, 0);
            var follow = WidgetTests.Make<PlayerCameraFollow>("camera");
            follow.target = target;
            Engine.Frame();
            var wanted = new Vector3(7, 3, 10);
            // The camera starts at the origin, so after one frame it has covered Time.deltaTime *
            // 5 of the way to (7, 3, 10), 3 units behind the target along its facing and 3 up.
            Assert.True(Vector3.Distance(wanted * (Time.deltaTime * 5f), follow.transform.position) < 1e-4f);
            Engine.Run(5f);
            Assert.True(Vector3.Distance(wanted, follow.transform.position) < 0.01f);

            // With staticOffset on, the camera settles at (10, 3, 13) instead, no longer placed by
            // the target's rotation.
            follow.staticOffset = true;
            Engine.Run(5f);
            Assert.True(Vector3.Distance(new Vector3(10, 3, 13), follow.transform.position) < 0.01f);
            Object.Destroy(follow.gameObject);
        }
    }
}
