/*
 * Exercises the in-game effect service that the booted game provides: particles started at a
 * point, food icons over customers and labels that follow a target. Each test fetches the shared
 * EffectSystem through Fx, which boots the game on first use, then reads results from the children
 * of its transform or of its in-game UI canvas. Pooling is checked by an unchanged child count
 * after a start that follows a release. Placement is checked by comparing screen points, so icons
 * must be read after a frame has run.
 */
using System.Linq;
using Doozy.Engine.UI;
using GameMain.Entities.InGameUI;
using GameMain.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EffectTests
    {
        /// <summary>
        /// The offset above each target, used both to place icons and to find where they should
        /// appear.
        /// </summary>
        private static readonly Vector3 Up2 = new Vector3(0, 2, 0);

        private static EffectSystem Fx()
        {
            GameBoot.EnsureBooted();
            return SystemManager.GetSystem<EffectSystem>();
        }

        /// <summary>
        /// Only the direct children, in hierarchy order; pooled inactive ones are included.
        /// </summary>
        private static Transform[] Children(Transform t) => t.Cast<Transform>().ToArray();

        // The icon shows, through the UI camera, on the screen point where the main camera sees world.
        private static bool Over(Transform icon, Vector3 world) =>
            ((Vector2)UICanvas.GetMasterCanvas().Canvas.worldCamera.WorldToScreenPoint(icon.position) -
             (Vector2)Camera.main.WorldToScreenPoint(world)).magnitude < 0.5f;

        [Fact]
        public void StartParticlePlaysTheYanWuEffectAtThePositionUntilItFinishes()
        {
            var fx = Fx();
            var pos = new Vector3(1, 0, 3);
            fx.StartParticle(EffectSystem.ParticleName.YanWu, pos);

            // Single fails if no active child sits at the point, or if two do.
            var go = Children(fx.transform).Single(t => t.gameObject.activeSelf && t.position == pos);
            Assert.True(go.GetComponent<ParticleSystem>().isPlaying);
            Engine.Run(1f);
            Assert.False(go.gameObject.activeSelf && go.position == pos); // finished (a customer's change of clothes may reuse it)
        }

        [Fact]
        public void FinishedEffectsGoBackToThePoolAndAreReused()
        {
            var fx = Fx();
            fx.StartParticle(EffectSystem.ParticleName.YanWu, Vector3.zero);
            Engine.Run(1f); // finished, as the test above sees
            // Loops until at least one child is inactive, so the next start has a pooled effect to
            // take instead of creating one.
            while (Children(fx.transform).All(t => t.gameObject.activeSelf))
            {
                Engine.Frame(); // a customer's effect took the pooled one meanwhile
            }

            int count = fx.transform.childCount;
            fx.StartParticle(EffectSystem.ParticleName.YanWu, Vector3.right);
            // An equal child count shows the start reused a pooled object rather than adding one.
            Assert.Equal(count, fx.transform.childCount);
            Assert.Contains(Children(fx.transform), t => t.gameObject.activeSelf && t.position == Vector3.right);
            Engine.Run(1f);
        }

        [Fact]
        public void WantIconShowsTheFoodFollowsItsCustomerAndIsPooledWhenHidden()
        {
            var fx = Fx();
            Engine.Run(3f); // the follow camera settles, so icons placed in LateUpdate match it
            var ui = fx.GetInGameUICanvasRect();
            var a = new GameObject("WantA").transform;
            var b = new GameObject("WantB").transform;
            a.position = new Vector3(-3, 0, 2);
            b.position = new Vector3(3, 0, 5);
            fx.AddWantIcon(MyEnum.EnumHandObj.Pizza, a, Up2);
            fx.AddWantIcon(MyEnum.EnumHandObj.Hamburger, b, Up2);
            Engine.Frame();

            // Finds the one active icon drawn over target plus Up2 and checks that its only active
            // child is named after the food.
            Transform Icon(Transform target, string food)
            {
                var icon = Children(ui).Single(t => t.gameObject.activeSelf && Over(t, target.position + Up2));
                Assert.Equal(new[] { food }, Children(icon).Where(c => c.gameObject.activeSelf).Select(c => c.name));
                return icon;
            }

            var iconA = Icon(a, "pizza");
            var iconB = Icon(b, "hamburger");
            Assert.NotSame(iconA, iconB);
            // Three steps of (0.5, 0, 0.5) move the target to (-1.5, 0, 3.5); the icon must match
            // after each frame.
            for (int i = 1; i <= 3; i++)
            {
                a.position += new Vector3(0.5f, 0, 0.5f);
                Engine.Frame();
                Assert.True(Over(iconA, a.position + Up2));
            }

            fx.HideWantIcon(a);
            Engine.Frame();
            Assert.False(iconA.gameObject.activeSelf);
            Assert.True(Over(iconB, b.position + Up2));

            int count = ui.childCount;
            fx.AddWantIcon(MyEnum.EnumHandObj.Hamburger, a, Up2);
            // Checked before any frame runs, so the pooled icon is reused at once, not on the next
            // update.
            Assert.Equal(count, ui.childCount);
            Engine.Frame();
            Icon(a, "hamburger");
            fx.HideWantIcon(a);
            fx.HideWantIcon(b);
            Engine.Frame();
            Object.Destroy(a.gameObject);
            Object.Destroy(b.gameObject);
        }

        /// <summary>
        /// Exposes the protected lifecycle calls of InGameUIObjectBase so the test can drive one
        /// object without a pool.
        /// </summary>
        private class Label : InGameUIObjectBase
        {
            public Label(Transform t) => Initialize(t);

            public void Init() => OnInit(null);

            public void Tick() => OnUpdate(0f, 0f);

            public void Drop() => Release(false); // as its pool releases it
        }

        [Fact]
        public void InGameUIObjectFollowsItsTarget()
        {
            var fx = Fx();
            var go = new GameObject("Label");
            go.AddComponent<RectTransform>();
            go.transform.SetParent(fx.GetInGameUICanvasRect(), false);
            // Offset is read relative to the target, so the object should sit over p plus Up2
            // after each Tick.
            var label = new Label(go.transform) { TargetObj = new GameObject("LabelTarget").transform, Offset = Up2 };
            label.Init();
            foreach (var p in new[] { new Vector3(-2, 0, 3), new Vector3(2, 0, 6) })
            {
                label.TargetObj.position = p;
                label.Tick();
                Assert.True(Over(go.transform, p + Up2));
            }
            Object.Destroy(label.TargetObj.gameObject);
            label.Drop();
            Engine.Frame();
            // Unity's == reports a destroyed object as null, so this passes only if the release
            // destroyed the GameObject by the end of the frame.
            Assert.True(go == null);
        }
    }
}
