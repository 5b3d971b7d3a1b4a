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
            Engine.Frame();
            foreach (var z in new[] { 0.5f, 1.5f, 3f })
            {
                player.position = new Vector3(0, 0, z);
                Engine.Frame();
            }
            player.rotation = Quaternion.Euler(0, 90, 0);
            player.position = new Vector3(1.5f, 0, 3);
            Engine.Frame();
            steps.ShowFootsteps = false;
            player.position = new Vector3(9, 0, 9);
            Engine.Frame();

            var prints = new ParticleSystem.Particle[8];
            Assert.Equal(3, steps.system.GetParticles(prints));
            var expected = new[] { new Vector3(0.5f, 0, 1.5f), new Vector3(-0.5f, 0, 3), new Vector3(1.5f, 0, 2.5f) };
            for (var i = 0; i < 3; i++)
            {
                Assert.True(Vector3.Distance(expected[i], prints[i].position) < 1e-4f, prints[i].position.ToString());
            }
            Assert.Equal(90f, prints[2].rotation, 3);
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
            Assert.True(Vector3.Distance(wanted * (Time.deltaTime * 5f), follow.transform.position) < 1e-4f);
            Engine.Run(5f);
            Assert.True(Vector3.Distance(wanted, follow.transform.position) < 0.01f);

            follow.staticOffset = true;
            Engine.Run(5f);
            Assert.True(Vector3.Distance(new Vector3(10, 3, 13), follow.transform.position) < 0.01f);
            Object.Destroy(follow.gameObject);
        }
    }
}
