/*
 * Global game utilities: short text for large numbers using MoneyUnit suffixes, mesh size, bounds
 * and center helpers, a UI center calculation, line, circle and polygon tests, bounds-checked list
 * access, app version comparison, offline duration read from the save system, and a screen scale
 * for the main panel. m_fScaleCached holds the only cached state and is filled once by GetScale.
 * GetOfflineTimeToInt reads TimerSaveData through MyGameEntry.Save, and IsDebug changes its
 * minimum duration. SetChildByCount relies on the SetActiveBetter extension from GameTools.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Base;
using GameMain.Save;
using UnityEngine;
using UnityGameFramework.Runtime;
using Debug = UnityEngine.Debug;

namespace GameMain.GameUtility
{
    /// <summary>
    /// 全局工具类
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// A negative value marks "not computed yet". GetScale treats anything not above 0.1 as
        /// uncomputed, and its stored result is at least 0.2, so the value is computed once and
        /// then reused even if the screen size changes later.
        /// </summary>
        private static float m_fScaleCached = -0.1f;

        public enum Alignment
        {
            Upper,
            Middle,
            Lower,
        }

        public enum TimeType
        {
            Hour,
            Minute,
            Second,
        }


        /// <summary>
        /// 数量级大小
        /// </summary>
        public enum MoneyUnit
        {
            /// <summary>
            /// The enum position is the power of 1000 that serializeNumber has divided out: N is
            /// 1000^0, K is 1000^1, M is 1000^2, and so on up to ZZ, which also caps the scaling.
            /// </summary>
            N,
            K,
            M,
            B,
            T,
            Quad,
            Quint,
            Sext,
            Sept,
            Oct,
            Non,
            Dec,
            Und,
            Duod,
            Tred,
            Quat,
            Quind,
            Sexd,
            Septe,
            Octo,
            Nov,
            V,
            RR,
            SS,
            TT,
            UU,
            VV,
            WW,
            XX,
            YY,
            ZZ
        }

        /// <summary>
        /// 判断是否调试
        /// </summary>
        public static bool IsDebug { get; }

        /// <summary>
        /// 判断是否要调用第一次看广告的回调函数
        /// </summary>
        public static bool IsFirstSend = true;

        /// <summary>
        /// 是否登录成功
        /// </summary>
        public static bool IsLoginSuccess { get; set; }


        /// <summary>
        /// 数值序列化, 将超过1万的转换为  数值+单位 的形式
        /// </summary>
        /// <param name="num"></param>
        /// <param name="digit"></param>
        /// <returns></returns>
        public static string serializeNumber(float num, int digit = 0)
        {
            if (num < 10000)
            {
                // Values below 10000 are only rounded to digit decimals and printed with the
                // invariant culture, so 1234.567 with digit 1 gives "1234.6". digit is not used
                // past this point.
                return Math.Round(num, digit).ToString(CultureInfo.InvariantCulture);
            }

            var j = 0;
            var ws = num.ToString();
            if (ws == "Infinity")
            {
                // Positive infinity is returned as text without scaling.
                return "Infinity";
            }

            // Splitting on 'E' and '+' separates the mantissa from the exponent when the float
            // prints in exponent form. Otherwise arr holds the whole number as one element.
            var arr = ws.Split(new[] { 'E', '+' }, StringSplitOptions.RemoveEmptyEntries);
            float result;
            if (arr.Length > 1)
            {
                var f = float.Parse(arr[0]);
                var pow = int.Parse(arr[1]);
                // With mantissa m and exponent p, p / 3 groups of three digits go into the unit
                // index and the remaining p % 3 digits stay in the value. p = 10 gives j = 3 and
                // result = m × 10.
                j += pow / 3;
                result = f * (int)Math.Pow(10, pow % 3);
            }
            else
            {
                // Without an exponent, the unit index is floor(log10(n) / 3). For 12345, log10 is
                // about 4.09, so j = 1 and result = 12.345.
                j = (int)(Math.Log10((int)float.Parse(arr[0])) / 3);
                result = (num / (int)Math.Pow(1000, j));
            }

            // Moves to the next unit while the value exceeds 500, stopping at ZZ so the index
            // stays inside MoneyUnit.
            while (result > 500)
            {
                if (j >= (int)MoneyUnit.ZZ)
                {
                    break;
                }

                j++;
                result /= 1000;
            }

            // Steps back down while the value is a fraction below 1 and a smaller unit remains.
            while (result > 0 && result < 1 && j > 0)
            {
                j--;
                result *= 1000;
            }

            if (j == 0)
            {
                // At unit N the value is truncated to a whole number.
                ws = ((int)result).ToString();
            }
            else
            {
                // Prints one decimal followed by the enum name: 12.345 with j = 1 gives "12.3K".
                ws = (float)(decimal.Round((decimal)result, 1)) + ((MoneyUnit)j).ToString();
            }

            return ws;
        }

        /// <summary>
        /// 获取对象的实际大小
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        public static Vector3 GetObjectSize(GameObject go)
        {
            Vector3 worldSize = Vector3.zero;
            // go must have a MeshFilter on itself or a descendant. GetComponentInChildren returns
            // the first one found, and only that mesh is measured.
            Mesh mesh = go.GetComponentInChildren<MeshFilter>().sharedMesh;
            if (mesh == null)
            {
                return worldSize;
            }

            Vector3 meshSize = mesh.bounds.size;
            Vector3 worldScale = go.transform.lossyScale;

            // Local mesh bounds are scaled per axis by lossyScale. Rotation is not applied, so the
            // size follows the mesh's axes.
            worldSize = new Vector3(meshSize.x * worldScale.x, meshSize.y * worldScale.y,
                meshSize.z * worldScale.z);
            Log.Debug("bounds:" + mesh.bounds + " size:" + mesh.bounds.size);
            return worldSize;
        }


        /// <summary>
        /// 获取物体的中心坐标
        /// </summary>
        /// <param name="go"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static Vector3 GetCenterPos(GameObject go, Vector3 pos)
        {
            var s = pos;
            var mesh = go.GetComponentInChildren<MeshFilter>().sharedMesh;
            if (mesh == null)
            {
                return s;
            }

            // The mesh's local bounds center is added to pos as is, without the transform's scale
            // or rotation.
            s = pos + mesh.bounds.center;
            return s;
        }

        /// <summary>
        /// 获取ui中心坐标
        /// </summary>
        /// <param name="rectTransform"></param>
        /// <returns></returns>
        public static Vector2 GetCenterPos(RectTransform rectTransform)
        {
            // 得到RectTransform在世界坐标系下的位置
            Vector3 UIPos = rectTransform.position;
            var rect = rectTransform.rect;

            // 锚点比例
            var pivot = rectTransform.pivot;

            // 得到RectTransform左下角在世界坐标系下的坐标
            var x = UIPos.x - pivot.x * rect.width / 100f;
            // Rect width and height are divided by 100 before being combined with the world
            // position. Example: position (5,5), a 200×100 rect and pivot (0,0) give corner (5,5)
            // and center (6,5.5). With pivot (0.5,0.5) the corner is (4,4.5) and the center (5,5).
            var y = UIPos.y - pivot.y * rect.height / 100f;

            // 得到RectTransform中心点在世界坐标系下的坐标
            return new Vector3(x + rect.width / 200f, y + rect.height / 200f);
        }

        /// <summary>
        /// 创建一个节点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static GameObject CreateGO(string name, Transform parent)
        {
            var mGO = new GameObject(name);
            // The parent is set before the local values, so the node sits at the parent's origin
            // with identity rotation and unit scale.
            mGO.transform.parent = parent;
            mGO.transform.localPosition = Vector3.zero;
            mGO.transform.localRotation = Quaternion.identity;
            mGO.transform.localScale = Vector3.one;
            mGO.transform.parent = parent;
            return mGO;
        }

        /// <summary>
        /// 计算两点的距离
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static float GetDistanceOnYPlane(this Vector3 a, Vector3 b)
        {
            // Drops y and measures on the XZ plane, rounded to two decimals: (0,5,0) and (3,0,4)
            // give 5.
            return (float)Math.Round(Vector2.Distance(new Vector2(a.x, a.z),
                new Vector2(b.x, b.z)), 2);
        }

        /// <summary>
        /// 计算很多物体的碰撞器的中心
        /// <param name="monos"></param>
        /// </summary>
        public static Bounds RecalculateBounds(MonoBehaviour[] monos)
        {
            // A default Bounds is centered at the origin with zero size, and Encapsulate only
            // grows it, so the result always contains the origin. An empty array returns that
            // zero-size box.
            var bounds = new Bounds();

            foreach (var mono in monos)
            {
                var b = RecalculateBounds(mono.transform);
                bounds.Encapsulate(b);
            }

            return bounds;
        }

        /// <summary>
        /// 计算指定物体的碰撞器的中心
        /// <param name="transform"></param>
        /// </summary>
        public static Bounds RecalculateBounds(Transform transform)
        {
            Bounds bounds;
            var meshFilter = transform.GetComponent<MeshFilter>();

            if (meshFilter == null)
            {
                // Without a MeshFilter on the root, the box starts as a zero-size point at the
                // origin, and that point stays inside the result.
                bounds = new Bounds(Vector3.zero, Vector3.zero);
            }
            else
            {
                bounds = meshFilter.sharedMesh.bounds;
            }

            // GetComponentsInChildren also returns the transform's own MeshFilter. Each mesh's
            // local bounds are shifted only by that object's localPosition, with no rotation or
            // scale, and every MeshFilter found must have a mesh.
            var meshFilters = transform.GetComponentsInChildren<MeshFilter>();

            foreach (var f in meshFilters)
            {
                var pos = f.transform.localPosition;
                var nb = f.sharedMesh.bounds;
                nb.center += pos;
                bounds.Encapsulate(nb);
            }

            return bounds;
        }


        /// <summary>
        /// 从一段富文本中提取所有的富文本标识，只保留文本
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetExcludeRichString(string str)
        {
            // Removes every <...> tag with at least one character inside, so
            // "<color=red>Hi</color>" becomes "Hi". str must not be null.
            return Regex.Replace(str, "<(.[^>]*)>", "");
        }

        /// <summary>
        /// 求直线和圆的交点
        /// </summary>
        /// <param name="circleCenter"></param>
        /// <param name="linePoint1"></param>
        /// <param name="linePoint2"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        public static float LineCircleIntersection(Vector3 circleCenter,
            Vector3 linePoint1,
            Vector3 linePoint2,
            float radius)
        {
            // Returns the discriminant of the line-circle (or line-sphere) equation along unit
            // direction f: negative means the infinite line misses, 0 means it touches, and
            // positive means two crossings. Example: unit circle at the origin and a line through
            // (-2,0.5,0) and (2,0.5,0) give v1 = -2, v2 = 4.25 - 1 = 3.25 and result 0.75. The
            // crossings lie at -v1 ± √0.75 from linePoint1.
            var f = (linePoint2 - linePoint1).normalized;
            var v = linePoint1 - circleCenter;
            var v1 = Vector3.Dot(v, f);
            var v2 = v.sqrMagnitude - radius * radius;
            return v1 * v1 - v2;
        }

        /// <summary>
        /// 计算点是否在多边形内
        /// </summary>
        /// <param name="p"></param>
        /// <param name="polygon"></param>
        /// <returns></returns>
        public static bool IsPointInPolygon(Vector2 p, System.Collections.Generic.List<Vector2> polygon)
        {
            var crossings = 0;
            var count = polygon.Count;
            // Even-odd ray test. i trails j by one, so each edge from the previous vertex to the
            // current one is checked once, including the closing edge. Horizontal edges fail the
            // first test, so the division never sees 0.
            for (int j = 0, i = count - 1; j < count; i = j++)
            {
                // The second test computes the x where edge i–j reaches height p.y and counts the
                // edge only when that crossing lies to the right of p.
                if ((polygon[j].y > p.y != polygon[i].y > p.y)
                    && (p.x < (polygon[i].x - polygon[j].x) * (p.y - polygon[j].y) /
                        (polygon[i].y - polygon[j].y) + polygon[j].x))
                {
                    crossings++;
                }
            }

            // An even count means the rightward ray left the polygon as often as it entered, so p
            // is outside. An empty polygon gives 0 crossings and false.
            if (crossings % 2 == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 获取列表元素
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index"></param>
        /// <param name="errorState">0正常获取，1传入列表为空,2为index小于等于-1,3index大于等于array.count</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T SafeGetValue<T>(System.Collections.Generic.List<T> array, int index, out int errorState)
            where T : new()
        {
            // array must not be null. For a 3-element list: index 1 returns element 1 with state
            // 0, index -2 returns element 0 with state 2, and index 5 returns element 2 with state
            // 3. An empty list returns new T() with state 1.
            if (array.Count == 0)
            {
                Log.Warning("传入的列表为空!");
                errorState = 1;
                return new T();
            }

            if (index < 0)
            {
                errorState = 2;
                return array[0];
            }

            if (array.Count > index)
            {
                errorState = 0;
                return array[index];
            }

            Log.Warning("index的索引大于了array的长度，强制获取最后一位");
            errorState = 3;
            return array[array.Count - 1];
        }

        /// <summary>
        /// 版本号比较，当version大于等于targetVersion返回true，否则返回false
        /// </summary>
        /// <param name="targetVersion"></param>
        /// <returns></returns>
        public static bool CompairVersion(string targetVersion)
        {
            var curVersion = Application.version;
            var arr = curVersion.Split('.');
            var curVersionInts = new System.Collections.Generic.List<int>();
            foreach (var t in arr)
            {
                // Segments that are not integers are skipped rather than failing, so "1.a.3"
                // compares as 1.3.
                if (int.TryParse(t, out var value))
                {
                    curVersionInts.Add(value);
                }
            }

            if (curVersionInts.Count == 0)
            {
                Log.Error("当前版本号获取错误:" + curVersion);
                return false;
            }

            var targetArr = targetVersion.Split('.');
            var targetVersionInts = new System.Collections.Generic.List<int>();
            foreach (var t in targetArr)
            {
                if (int.TryParse(t, out var value))
                {
                    targetVersionInts.Add(value);
                }
            }

            if (targetVersionInts.Count == 0)
            {
                Log.Error("目标版本号获取错误" + targetVersion);
                return false;
            }

            // Only the shared prefix is compared, and the first differing segment decides.
            // Application.version "1.10.0" against "1.9.3" returns true at the second segment.
            // "1.2" against "1.2.5" also returns true because they agree up to the shorter length.
            var length = Math.Min(curVersionInts.Count, targetVersionInts.Count);

            for (var i = 0; i < length; i++)
            {
                if (curVersionInts[i] > targetVersionInts[i])
                {
                    return true;
                }

                if (curVersionInts[i] != targetVersionInts[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 获取离线时间
        /// </summary>
        /// <returns></returns>
        public static int GetOfflineTimeToInt(TimeType type = TimeType.Second, bool doubleIncomeUse = false)
        {
            var selfNow = DateTime.Now;

            // OfflineTime holds a DateTime.ToBinary value as text, and an empty string means
            // nothing is stored yet. Any other non-numeric text makes Convert.ToInt64 throw.
            var saveTime = MyGameEntry.Save.GetSaveData<TimerSaveData>().OfflineTime;

            if (saveTime == "")
            {
                Log.Debug("第一次登陆，没有保存离线时间");
                return 0;
            }

            var lastDateTime = DateTime.FromBinary(Convert.ToInt64(saveTime));
            var timeSpan = selfNow.Subtract(lastDateTime);

            if (doubleIncomeUse)
            {
                // This path returns raw seconds with no minimum, and the value is negative if the
                // stored moment is later than now.
                return (int)timeSpan.TotalSeconds;
            }

            // Short absences count as zero: below 60 seconds when IsDebug, below 300 otherwise. A
            // negative span also falls below these limits.
            if (IsDebug)
            {
                if (timeSpan.TotalSeconds < 60)
                {
                    Log.Debug($"(DEBUG下）离线时间少于1分钟，离线了{timeSpan.TotalSeconds}秒");
                    return 0;
                }
            }
            else
            {
                if (timeSpan.TotalSeconds < 5 * 60)
                {
                    Log.Debug($"离线时间少于5分钟，离线了{timeSpan.TotalSeconds}秒");
                    return 0;
                }
            }


            // Results are truncated toward zero in the chosen unit: 2 h 30 min away gives 2 for
            // Hour, 150 for Minute and 9000 for Second.
            switch (type)
            {
                case TimeType.Hour:
                    return (int)timeSpan.TotalHours;
                case TimeType.Minute:
                    return (int)timeSpan.TotalMinutes;
                case TimeType.Second:
                    return (int)timeSpan.TotalSeconds;
                default:
                    return (int)timeSpan.TotalMinutes;
            }
        }


        /// <summary>
        /// 获取缩放比例(保证主面板可以铺满屏幕)
        /// </summary>
        /// <returns></returns>
        public static float GetScale()
        {
            if (0.1f < m_fScaleCached)
            {
                return m_fScaleCached;
            }

            var fRealSacleX = GetRealScaleX();
            var fReoScaleY = GetRealScaleY();
            // Takes the smaller axis scale so the panel fits both dimensions, with 0.2 as a floor.
            // 1920×1080 gives min(1.43, 1.44) = 1.43.
            m_fScaleCached = Mathf.Max(0.2f, Mathf.Min(fRealSacleX, fReoScaleY));
            return m_fScaleCached;
        }

        /// <summary>
        /// 获取实际缩放x
        /// </summary>
        /// <returns></returns>
        public static float GetRealScaleX()
        {
            return UnityEngine.Screen.width / 1344.0f;
        }

        /// <summary>
        /// 获取实际缩放y
        /// </summary>
        /// <returns></returns>
        public static float GetRealScaleY()
        {
            return UnityEngine.Screen.height / 750.0f;
        }


        /// <summary>
        /// 获取List中最大数字的index
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static int GetListMaxIdx(System.Collections.Generic.List<int> list)
        {
            // Returns the first index holding the maximum; an empty list makes Max throw
            // InvalidOperationException.
            return list.IndexOf(list.Max());
        }

        /// <summary>
        /// 计算一个值在针对目标对象集合的居中索引的0.5平均值 
        /// </summary>
        /// <param name="targetTotal">目标总数</param>
        /// <param name="myTotal">我自己的对象总数</param>
        /// <param name="myIdx">我的索引</param>
        public static float GetCenterDistribution(float targetTotal, float myTotal, int myIdx)
        {
            // Splits the range 0..targetTotal-1 into myTotal equal slices and returns the middle
            // of slice myIdx. targetTotal 9 and myTotal 2 give size 2, so index 0 maps to 2 and
            // index 1 to 6.
            var size = (targetTotal - 1) / myTotal / 2;
            return myIdx * size * 2 + size;
        }

        /// <summary>
        /// 开启或关闭对象使其等于某个数量的个数
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="count"></param>
        /// <param name="prefab"></param>
        public static void SetChildByCount(Transform parent, int count, GameObject prefab)
        {
            // Children are only deactivated or created, never destroyed: 5 children with count 3
            // leave 0–2 active and 3–4 inactive.
            if (parent.childCount > count)
            {
                //子物体大于num，关闭多余的, 使其等于num
                for (var i = 0; i < parent.childCount; i++)
                {
                    parent.GetChild(i).gameObject.SetActiveBetter(i < count);
                }
            }
            else
            {
                // All existing children fall below count here, so each one is activated before any
                // missing ones are added.
                foreach (Transform t in parent)
                {
                    t.gameObject.SetActiveBetter(true);
                }

                if (parent.childCount < count)
                {
                    //子物体小于num，补足不够的, 使其等于num
                    for (var i = parent.childCount; i < count; i++)
                    {
                        // New instances keep the prefab's own active state; they are not passed
                        // through SetActiveBetter.
                        UnityEngine.Object.Instantiate(prefab, parent);
                    }
                }
            }
        }

        /// <summary>
        /// 获取设置pivot
        /// </summary>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public static float GetAlignment(this Alignment alignment)
        {
            // Undefined values cast into Alignment fall back to Middle's 0.5.
            return alignment switch
            {
                Alignment.Upper => 0f,
                Alignment.Middle => 0.5f,
                Alignment.Lower => 1f,
                _ => GetAlignment(Alignment.Middle),
            };
        }
    }
}
