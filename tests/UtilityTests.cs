/*
 * Checks the static helpers in Global and GameTools against fixed inputs and traced numbers:
 * number shortening, JSON round trips, pooled children under a transform, version comparison,
 * offline time, geometry tests, clamped list access, time strings and line reading. Two tests
 * change global state, Application.version and the saved offline timestamp, and put it back in
 * finally blocks. The assembly attribute turns off xUnit parallel runs so such tests cannot
 * overlap. Engine.Frame and Engine.Run advance the engine so deferred destruction and timed work
 * can be observed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using GameMain.Config;
using GameMain.GameObjects;
using GameMain.GameUtility;
using GameMain.Save;
using UnityEngine;
using Xunit;
using static GameMain.GameUtility.GameTools;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void SerializeNumberRoundsBelowTenThousandAndShortensAbove()
        {
            // Below 10000 there is no suffix and the second argument sets the decimals, so 12.345
            // with 2 gives 12.35.
            Assert.Equal("9999", Global.serializeNumber(9999f));
            Assert.Equal("12.35", Global.serializeNumber(12.345f, 2));
            // From 10000 up a K, M, B or T suffix is used; 12345 gives 12.3K even when 3 decimals
            // are asked for.
            Assert.Equal("12.3K", Global.serializeNumber(12345f));
            Assert.Equal("1.5T", Global.serializeNumber(1.5e12f));
            Assert.Equal("12.3K", Global.serializeNumber(12345f, 3));
            Assert.Equal("10K", Global.serializeNumber(10000f));
            // 999999 is below a million, so K is picked, and 999.999 then rounds to 1000, giving
            // 1000K rather than 1M; a trailing .0 is dropped, as in 10K.
            Assert.Equal("1000K", Global.serializeNumber(999999f));
            Assert.Equal("1M", Global.serializeNumber(1e6f));
            Assert.Equal("1B", Global.serializeNumber(1e9f));
        }

        [Fact]
        public void UtilitiesServeJsonAndHierarchies()
        {
            var json = new MyJsonHelper();
            // Round-trips a list through ToJson, then through both the generic and the Type-taking
            // ToObject overloads.
            var rows = json.ToObject<List<ContentConfig>>(json.ToJson(new[] { new ContentConfig { id = 7, customField = "a", cost = 30 } }));
            Assert.Equal(7, rows[0].id);
            Assert.Equal("a", ((List<ContentConfig>)json.ToObject(typeof(List<ContentConfig>), json.ToJson(rows)))[0].customField);

            var parent = new GameObject("parent").transform;
            var prefab = new GameObject("item");
            // Three children are made from the prefab. Shrinking to 1 only deactivates the extra
            // two, and growing to 2 reactivates the second, so childCount stays 3.
            Global.SetChildByCount(parent, 3, prefab);
            Assert.Equal(3, parent.childCount);
            Global.SetChildByCount(parent, 1, prefab);
            Assert.Equal(new[] { true, false, false }, new[] { 0, 1, 2 }.Select(i => parent.GetChild(i).gameObject.activeSelf));
            Global.SetChildByCount(parent, 2, prefab);
            Assert.True(parent.GetChild(1).gameObject.activeSelf);
            Assert.Equal(3, parent.childCount);

            var go = parent.gameObject;
            // SafeDestroy is deferred: the object still compares non-null until Engine.Frame runs.
            SafeDestroy(go);
            Assert.False(go == null);
            Engine.Frame();
            Assert.True(go == null);
        }

        [Fact]
        public void CompairVersionComparesSharedNumericSegments()
        {
            // Application.version is global, so it is saved here and restored in finally.
            var saved = Application.version;
            try
            {
                Application.version = "1.10.2";
                // True when the given version is not newer than Application.version.
                Assert.True(Global.CompairVersion("1.9.9"));
                Assert.True(Global.CompairVersion("1.10.2"));
                Assert.True(Global.CompairVersion("1.10"));
                Assert.True(Global.CompairVersion("1.10.2.7"));
                Assert.False(Global.CompairVersion("1.11"));
                Assert.False(Global.CompairVersion("2.0"));
                Assert.False(Global.CompairVersion("x.y"));
                // With a non-numeric middle segment, 1.3 still counts as reached and 1.4 does not.
                Application.version = "1.a.3";
                Assert.True(Global.CompairVersion("1.3"));
                Assert.False(Global.CompairVersion("1.4"));
            }
            finally
            {
                Application.version = saved;
            }
        }

        [Fact]
        public void OfflineTimeCountsFromFiveMinutesInTheAskedUnit()
        {
            // Booting makes MyGameEntry.Save available; the offline timestamp lives in
            // TimerSaveData.
            GameBoot.EnsureBooted();
            var timer = MyGameEntry.Save.GetSaveData<TimerSaveData>();
            var saved = timer.OfflineTime;
            // Writes a time the given number of minutes ago, as a DateTime.ToBinary string, into
            // the save data, then reads the offline time back.
            int Offline(double minutes, Global.TimeType type, bool doubleIncome = false)
            {
                timer.OfflineTime = DateTime.Now.AddMinutes(-minutes).ToBinary().ToString();
                return Global.GetOfflineTimeToInt(type, doubleIncome);
            }
            try
            {
                // Under five minutes gives 0. Just past five, the whole span is returned, about
                // 306 seconds for 5.1 minutes, not just the part over five.
                Assert.Equal(0, Offline(4.9, Global.TimeType.Second));
                Assert.InRange(Offline(5.1, Global.TimeType.Second), 306, 307);
                // Results truncate to whole units: 6.5 minutes gives 6, and 119 minutes gives 1
                // hour.
                Assert.Equal(6, Offline(6.5, Global.TimeType.Minute));
                Assert.Equal(1, Offline(119, Global.TimeType.Hour));
                // A timestamp in the future gives 0.
                Assert.Equal(0, Offline(-10, Global.TimeType.Second));
                // With doubleIncome set, two minutes still yields 120 to 121, even though it is
                // under five minutes and Hour is asked.
                Assert.InRange(Offline(2, Global.TimeType.Hour, true), 120, 121);
                // An empty timestamp gives 0 with the default arguments.
                timer.OfflineTime = "";
                Assert.Equal(0, Global.GetOfflineTimeToInt());
            }
            finally
            {
                timer.OfflineTime = saved;
            }
        }

        [Fact]
        public void GeometryChecksCountEdgesAndRejectNegativeSizes()
        {
            // Height is ignored: the flat offset is (3, 4), which gives 5.
            Assert.Equal(5f, new Vector3(0, 9, 0).GetDistanceOnYPlane(new Vector3(3, -2, 4)));
            Vector3 a = new Vector3(-2, 0, 0), b = new Vector3(2, 0, 0);
            // The first argument is the circle centre. The segment runs along the x axis, so
            // centre height 0 crosses (positive), 1 touches (about 0) and 2 misses (negative).
            Assert.True(Global.LineCircleIntersection(Vector3.zero, a, b, 1) > 0);
            Assert.Equal(0f, Global.LineCircleIntersection(new Vector3(0, 1, 0), a, b, 1), 4);
            Assert.True(Global.LineCircleIntersection(new Vector3(0, 2, 0), a, b, 1) < 0);

            var square = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };
            Assert.True(Global.IsPointInPolygon(new Vector2(1, 1), square));
            Assert.False(Global.IsPointInPolygon(new Vector2(3, 1), square));
            // An empty polygon contains nothing.
            Assert.False(Global.IsPointInPolygon(new Vector2(1, 1), new List<Vector2>()));
            // Corners may be given in either winding, and a point on an edge, (2, 1), counts as
            // inside.
            Assert.True(InRect(new Vector2(1, 1), square[0], square[1], square[2], square[3]));
            Assert.True(InRect(new Vector2(2, 1), square[3], square[2], square[1], square[0]));
            Assert.False(InRect(new Vector2(3, 1), square[0], square[1], square[2], square[3]));

            // The boundary counts as inside; a negative radius rejects even the centre.
            Assert.True(InCircle(Vector2.zero, 2, new Vector2(0, 2)));
            Assert.False(InCircle(Vector2.zero, -1, Vector2.zero));
            // The inner radius is inclusive. An inner radius larger than the outer one rejects
            // every point.
            Assert.True(InRing(Vector2.zero, 1, 2, new Vector2(1, 0)));
            Assert.False(InRing(Vector2.zero, 1, 2, new Vector2(0.5f, 0)));
            Assert.False(InRing(Vector2.zero, 2, 1, new Vector2(1.5f, 0)));
            // (1, 2, 2) has length 3, so it is on the surface of radius 3 and outside radius 2.9.
            Assert.True(InBall(Vector3.zero, 3, new Vector3(1, 2, 2)));
            Assert.False(InBall(Vector3.zero, 2.9f, new Vector3(1, 2, 2)));
            // Centres 3 apart with radii 1 and 2 touch, and touching counts as intersecting.
            Assert.True(IsTwoCirclesIntersect(Vector2.zero, 1, new Vector2(3, 0), 2));
            Assert.False(IsTwoCirclesIntersect(Vector2.zero, 1, new Vector2(3.1f, 0), 2));

            var other = new GameObject("other").transform;
            other.position = new Vector3(1, 0, 2);
            // (1, 0, 2) is about 2.24 away and about 26.6 degrees off forward. (3, 0, 1) is about
            // 71.6 degrees off and falls outside, so 90 is the sector's full width, not its
            // half-angle.
            Assert.True(InSector(Vector3.zero, Vector3.forward, 5, 90, other));
            Assert.False(InSector(Vector3.zero, Vector3.forward, 2, 90, other));
            other.position = new Vector3(3, 0, 1);
            Assert.False(InSector(Vector3.zero, Vector3.forward, 5, 90, other));
            // InSector2D ignores height: the flat offset (1, 2) is about 2.24, within 2.5,
            // although the centre is 4 lower.
            Assert.True(InSector2D(new Vector3(0, -4, 0), Vector3.forward, 2.5f, 90, new Vector3(1, 3, 2)));
            Assert.False(InSector(new Vector3(0, -4, 0), Vector3.forward, 2.5f, 90, other));

            // A point with negative x is to the left of forward; positive x is to the right.
            Assert.True(PointOnVectorLeft(Vector3.forward, new Vector3(-1, 3, 1)));
            Assert.False(PointOnVectorLeft(Vector3.forward, new Vector3(1, 0, -1)));
            // Mesh bounds of size 2 centred at x 2 and x 4 combine to a max of (5, 1, 1).
            var boxes = new[] { new Vector3(2, 0, 0), new Vector3(4, 0, 0) }.Select(c =>
            {
                var box = new GameObject("box");
                box.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(c, Vector3.one * 2) };
                return box.AddComponent<Money>();
            }).ToArray<MonoBehaviour>();
            Assert.Equal(new Vector3(5, 1, 1), Global.RecalculateBounds(boxes).max);
        }

        [Fact]
        public void SafeGetValueClampsIndexesAndReportsWhy()
        {
            // The state reports why: 0 in range, 2 below zero (clamped to the first item), 3 past
            // the end (clamped to the last), 1 empty list (the default value is returned).
            var list = new List<int> { 4, 5, 6 };
            Assert.Equal(5, Global.SafeGetValue(list, 1, out var state));
            Assert.Equal(0, state);
            Assert.Equal(4, Global.SafeGetValue(list, -3, out state));
            Assert.Equal(2, state);
            Assert.Equal(6, Global.SafeGetValue(list, 3, out state));
            Assert.Equal(3, state);
            Assert.Equal(0, Global.SafeGetValue(new List<int>(), 0, out state));
            Assert.Equal(1, state);
        }

        [Fact]
        public void GetTimeStrFormatsByTypeUnitsAndShortForm()
        {
            // 3725 seconds is 1 h 2 m 5 s. Mmss folds the hours into the minutes, giving 62:05.
            Assert.Equal("01:02:05", GetTimeStr(3725));
            // The third argument adds unit letters; the fourth drops leading units that are zero,
            // so 125 gives 02:05 and 5 gives a bare 5.
            Assert.Equal("01h 02m", GetTimeStr(3725, TimeStrType.Hhmm, true));
            Assert.Equal("01:02", GetTimeStr(3725, TimeStrType.Hhmm));
            Assert.Equal("62:05", GetTimeStr(3725, TimeStrType.Mmss));
            Assert.Equal("10h 00m 05s", GetTimeStr(36005, TimeStrType.Hhmmss, true, true));
            Assert.Equal("02:05", GetTimeStr(125, TimeStrType.Hhmmss, false, true));
            Assert.Equal("45s", GetTimeStr(45, TimeStrType.Hhmmss, true, true));
            Assert.Equal("5", GetTimeStr(5, TimeStrType.Hhmmss, false, true));
        }

        [Fact]
        public void ReadLineSplitsOnEveryBreakAndSkipsBlankLines()
        {
            // The text mixes \r\n, \n and a lone \r, with blank lines between.
            const string text = "first\r\n\r\nsecond\n\nthird\r";
            var position = 0;
            Assert.Equal("first", text.ReadLine(ref position));
            // "first\r\n" is 7 characters, so the position stops just past the first break. The
            // blank line after it is skipped by the next call.
            Assert.Equal(7, position);
            Assert.Equal("second", text.ReadLine(ref position));
            Assert.Equal("third", text.ReadLine(ref position));
            Assert.Null(text.ReadLine(ref position));
            position = 0;
            // Leading breaks are skipped too.
            Assert.Equal("d", "\n\nd".ReadLine(ref position));
            // A negative position gives null.
            position = -1;
            Assert.Null(text.ReadLine(ref position));
        }
    }
}
