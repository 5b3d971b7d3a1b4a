/*
 * Static helpers for a Unity game: string joining through one shared StringBuilder, clock-style
 * time formatting, lenient string-to-number parsing, clock and epoch-based time queries, 2D and 3D
 * containment tests (circle, ring, ball, convex quadrilateral, sector), screen measurements, and
 * null-tolerant destroy and activation calls. Most formatting methods build their text with
 * StringBuilder, so its shared buffer is the only state the class holds. The geometry tests reject
 * a negative radius or angle by returning false before measuring any distance. The nested
 * TimeStrType enum chooses which fields GetTimeStr emits.
 */
using System.Text;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace GameMain.GameUtility
{
    /// <summary>
    /// 游戏工具类
    /// </summary>
    public static class GameTools
    {
        /// <summary>
        /// Single buffer reused by every StringBuilder call and cleared at the start of each one,
        /// so its contents are only meaningful until the next call; calls made at the same time
        /// from several threads would mix their output.
        /// </summary>
        private static readonly StringBuilder sb = new StringBuilder();

        /// <summary>
        /// 拼接字符串
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string StringBuilder(params object[] args)
        {
            // Clearing first lets one buffer serve every call. A caller may pass an earlier
            // result, as GetTimeStr passes d, because that argument is already a finished string
            // before the buffer is reset.
            sb.Remove(0, sb.Length);
            int length = args.Length;
            for (int i = 0; i < length; i++)
            {
                // Append(object) writes each argument's text form; an empty args array yields an
                // empty string.
                sb.Append(args[i]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// 获取时间字符串
        /// </summary>
        /// <param name="time">时间</param>
        /// <param name="type">时间类型</param>
        /// <param name="useUnit">单位</param>
        /// <param name="isShort"></param>
        /// <returns></returns>
        public static string GetTimeStr(int time, TimeStrType type = TimeStrType.Hhmmss, bool useUnit = false,
            bool isShort = false)
        {
            // The type decides which fields exist: Hhmmss shows all three, Hhmm shows hours and
            // minutes, and Mmss shows minutes and seconds. With Mmss no hours are split off, so
            // 3725 seconds becomes 62 minutes and 5 seconds and prints as "62:05".
            bool useHour = type == TimeStrType.Hhmmss || type == TimeStrType.Hhmm;
            bool useMin = type == TimeStrType.Hhmmss || type == TimeStrType.Hhmm || type == TimeStrType.Mmss;
            bool useSecond = type == TimeStrType.Hhmmss || type == TimeStrType.Mmss;
            string d;
            int h, m, s;
            d = "";

            // Worked example for 3725 with Hhmmss: h = 1 leaves 125, m = 2 leaves 5, and s = 5.
            // The result is "01:02:05", or "01h 02m 05s" when useUnit is true.
            h = useHour ? (time / 3600) : 0;
            time = time - h * 3600;

            m = useMin ? (time / 60) : 0;
            time = time - m * 60;

            s = useMin ? time : 0;

            // isShort drops a zero hour field, and also a zero minute field when hours are zero.
            // 65 seconds gives "01:05", and 5 seconds gives "5" because the seconds branch below
            // stops padding once minutes are hidden.
            if (isShort && h == 0)
            {
                useHour = false;
                if (m == 0)
                {
                    useMin = false;
                }
            }

            if (useHour)
            {
                // Without units the hour is followed by a colon; with units it is followed by "h "
                // so the next field is separated by a space.
                string h_unit = useUnit ? "h " : ":";

                // Values below 10 get a leading "0" so each field has at least two digits; hours
                // of 100 or more print in full.
                if (h >= 10)
                {
                    d = StringBuilder(h, h_unit);
                }
                else if (h < 10)
                {
                    d = StringBuilder("0", h, h_unit);
                }
                else
                {
                    d = StringBuilder("00", h_unit);
                }
            }

            if (useMin)
            {
                // The text after minutes depends on whether seconds follow. Hhmm without units
                // adds nothing, so 3725 gives "01:02"; with units it adds "m" with no trailing
                // space.
                string m_unit = useUnit ? (useSecond ? "m " : "m") : (useSecond ? ":" : "");
                if (m >= 10)
                {
                    d = StringBuilder(d, m, m_unit);
                }
                else if (m < 10)
                {
                    d = StringBuilder(d, "0", m, m_unit);
                }
                else
                {
                    d = StringBuilder(d, "00", m_unit);
                }
            }

            if (useSecond)
            {
                string s_unit = useUnit ? "s" : "";

                // When minutes are hidden, seconds print without padding, so the shortened form
                // starts with a bare number.
                if (s >= 10 || !useMin)
                {
                    d = StringBuilder(d, s, s_unit);
                }
                else if (s < 10)
                {
                    d = StringBuilder(d, "0", s, s_unit);
                }
                else
                {
                    d = StringBuilder(d, "00", s_unit);
                }
            }

            return d;
        }


        /// <summary>
        /// string转int
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int IntParse(string str)
        {
            // TryParse leaves ret at 0 on failure, so null, empty or non-numeric text and values
            // outside the int range all return 0 instead of throwing.
            int ret;
            int.TryParse(str, out ret);
            return ret;
        }

        /// <summary>
        /// string 转为 float
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static float FloatParse(string str)
        {
            // Parsing follows the current culture's number format; text that fails to parse yields
            // 0.
            float ret;
            float.TryParse(str, out ret);
            return ret;
        }

        /// <summary>
        /// string 转为 double
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double DoubleParse(string str)
        {
            // Same lenient rule as FloatParse: text that fails to parse gives 0.
            double ret;
            double.TryParse(str, out ret);
            return ret;
        }

        /// <summary>
        /// string 转为 long
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static long LongParse(string str)
        {
            long ret;
            // Out-of-range or malformed text makes TryParse fail, which leaves 0.
            long.TryParse(str, out ret);
            return ret;
        }

        /// <summary>
        /// obj 转为 string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string StringParse(object value)
        {
            // string.Format writes a null value as an empty string instead of throwing.
            return string.Format("{0}", value);
        }


        /// <summary>
        /// string 转为 short
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static short ShortParse(string str)
        {
            short ret;
            // The range is -32768 to 32767, so "40000" fails and returns 0.
            short.TryParse(str, out ret);
            return ret;
        }

        /// <summary>
        /// Parses the decimal digits of f as a float. With length above 0 only the last length
        /// characters are kept, so f = 123456 with length = 3 gives 456. length must not exceed the
        /// text length, including any minus sign, or Substring throws.
        /// </summary>
        public static float Long2Float(long f, int length = 0)
        {
            string fstr = f.ToString();
            if (length == 0)
            {
                return FloatParse(fstr);
            }
            else
            {
                return FloatParse(fstr.Substring(fstr.Length - length, length));
            }
        }

        /// <summary>
        /// 把3D向量转成2位小数的字符串
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static string Vector3StringF2(Vector3 v)
        {
            // "F2" rounds each component to two decimals using the current culture's decimal
            // separator, so (1.5, 2, 3.456) becomes "1.50,2.00,3.46".
            string x = v.x.ToString("F2");
            string y = v.y.ToString("F2");
            string z = v.z.ToString("F2");

            return StringBuilder(x, ",", y, ",", z);
        }

        /// <summary>
        /// 获取系统当前时间
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentTime()
        {
            // The text follows the current culture's short time pattern.
            return System.DateTime.Now.ToShortTimeString();
        }

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <param name="second">秒</param>
        /// <returns></returns>
        public static double GetTimestamp(int second)
        {
            // A divisor below 1 returns 0, which avoids dividing by zero.
            if (second < 1)
            {
                return 0;
            }

            // The seconds since 1970-1-1 are truncated to int and then divided as integers, so the
            // result is a whole count of periods. With second = 60 it is the number of whole
            // minutes elapsed.
            return (int)GetTotalSeconds() / second;
        }

        /// <summary>
        /// 获取秒数
        /// </summary>
        /// <returns></returns>
        public static double GetTotalSeconds()
        {
            // Subtracts a parsed 1970-1-1 midnight from the current local time; the double keeps
            // fractions of a second.
            return (System.DateTime.Now - System.DateTime.Parse("1970-1-1")).TotalSeconds;
        }

        /// <summary>
        /// 获取时间间隔（秒）
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static double GetTotalSeconds(long time)
        {
            // The long is read as DateTime ticks (100-nanosecond units counted from year 1), so it
            // names an absolute moment, not a duration.
            return (new System.DateTime(time) - System.DateTime.Parse("1970-1-1")).TotalSeconds;
        }

        /// <summary>
        /// 获取毫秒数
        /// </summary>
        /// <returns></returns>
        public static double GetTotalMilliseconds()
        {
            return (System.DateTime.Now - System.DateTime.Parse("1970-1-1")).TotalMilliseconds;
        }

        /// <summary>
        /// 获取时间间隔（毫秒）
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static double GetTotalMilliseconds(long time)
        {
            return (new System.DateTime(time) - System.DateTime.Parse("1970-1-1")).TotalMilliseconds;
        }

        /// <summary>
        /// 返回本地时间(格式：2000-01-01 12:00:01:231)
        /// </summary>
        /// <returns></returns>
        public static string GetTime()
        {
            return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
        }

        /// <summary>
        /// 返回本地日期(格式：2000-01-01)
        /// </summary>
        /// <returns></returns>
        public static string GetTimeDaty()
        {
            return System.DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 获取时：分：秒
        /// </summary>
        /// <returns></returns>
        public static string GetHouseTime()
        {
            return System.DateTime.Now.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 返回本地时间(格式：12:00:01)
        /// </summary>
        /// <returns></returns>
        public static string GetTime(long time)
        {
            // time is a millisecond offset from now, so 3600000 gives the clock reading one hour
            // from now. ToLocalTime leaves a Local-kind value such as Now unchanged.
            System.DateTime d = System.DateTime.Now.ToLocalTime();
            System.DateTime endDateTime = d.AddMilliseconds(time);
            return endDateTime.ToString("HH:mm:ss");
        }

        /// <summary>
        /// 获取小时
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static int GetHour(long time)
        {
            System.DateTime d = System.DateTime.Now.ToLocalTime();
            System.DateTime endDateTime = d.AddMilliseconds(time);
            // Uses the same millisecond offset from now as GetTime(long) and returns only the hour
            // of the resulting moment, 0 to 23.
            return endDateTime.Hour;
        }

        /// <summary>
        /// 获取日期
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static int GetDay(long time)
        {
            System.DateTime d = System.DateTime.Now.ToLocalTime();
            System.DateTime endDateTime = d.AddMilliseconds(time);
            // Returns the day of the month of now plus time milliseconds, which changes when the
            // offset crosses midnight.
            return endDateTime.Day;
        }

        /// <summary>
        /// 获取系统时间 自定义格式
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string GetDate(long time)
        {
            System.DateTime d = System.DateTime.Now.ToLocalTime();
            System.DateTime endDateTime = d.AddMilliseconds(time);
            // Uses the same offset rule as GetTime(long), formatted with the date first and
            // slashes between its parts.
            return endDateTime.ToString("yyyy/MM/dd HH:mm:ss");
        }

        /// <summary>
        /// 判断点是否在圆内
        /// </summary>
        /// <param name="circleCenter"></param>
        /// <param name="radius"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool InCircle(Vector2 circleCenter, float radius, Vector2 point)
        {
            // 输入参数检查
            if (radius < 0)
            {
                // A negative radius counts as not inside. A radius of 0 still matches a point
                // exactly at the center.
                return false;
            }

            return Vector2.Distance(circleCenter, point) <= radius;
        }

        /// <summary>
        /// 判断点是否在圆环内
        /// </summary>
        /// <param name="enter"></param>
        /// <param name="radius1"></param>
        /// <param name="radius2"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool InRing(Vector2 enter, float radius1, float radius2, Vector2 point)
        {
            // 输入参数检查
            if (radius1 < 0 || radius2 < 0)
            {
                return false;
            }

            float distance = Vector2.Distance(enter, point);

            // radius1 is the inner edge and radius2 the outer edge, and both edges count as
            // inside. If radius1 exceeds radius2, no distance passes both tests and the result is
            // false.
            if (distance >= radius1 && distance <= radius2)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断点P是否在以C为中心、半径为R的球内
        /// </summary>
        /// <param name="center">球心</param>
        /// <param name="radius">半径</param>
        /// <param name="point">点</param>
        /// <returns></returns>
        public static bool InBall(Vector3 center, float radius, Vector3 point)
        {
            // 输入参数检查
            if (radius < 0)
            {
                return false;
            }

            // Points exactly on the sphere's surface count as inside.
            return Vector3.Distance(center, point) <= radius;
        }

        /// <summary>
        /// 判断两个圆是否相交
        /// </summary>
        /// <param name="center1">圆心1</param>
        /// <param name="radius1">半径1</param>
        /// <param name="center2">圆心2</param>
        /// <param name="radius2">半径2</param>
        public static bool IsTwoCirclesIntersect(Vector2 center1, float radius1, Vector2 center2, float radius2)
        {
            // 输入参数检查
            if (radius1 < 0 || radius2 < 0)
            {
                return false;
            }

            // Only the center distance is compared, so touching circles and one circle lying
            // entirely inside another both return true.
            return Vector2.Distance(center1, center2) <= radius1 + radius2;
        }


        /// <summary>
        /// 计算叉积
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        private static float GetCross(Vector2 p1, Vector2 p2, Vector2 p)
        {
            // Z component of the 2D cross product (p2 - p1) × (p - p1). It is positive when p lies
            // left of the directed edge p1→p2, negative when right, and 0 on its line.
            return (p2.x - p1.x) * (p.y - p1.y) - (p.x - p1.x) * (p2.y - p1.y);
        }

        /// <summary>
        /// 判断点是否在四边形内
        /// </summary>
        /// <param name="p">点P</param>
        /// <param name="p1">横纵坐标1</param>
        /// <param name="p2">横纵坐标2</param>
        /// <param name="p3">横纵坐标3</param>
        /// <param name="p4">横纵坐标4</param>
        /// <returns></returns>
        public static bool InRect(Vector2 p, Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
        {
            // Opposite edges p1→p2 and p3→p4, and likewise p2→p3 and p4→p1, run in opposite
            // directions. For a point inside a convex quadrilateral listed in order, their crosses
            // share a sign, so both products are non-negative whatever the winding. Square
            // (0,0),(1,0),(1,1),(0,1) with p = (0.5,0.5) gives 0.5 × 0.5 for each pair. A point on
            // an edge produces 0 and counts as inside.
            return GetCross(p1, p2, p) * GetCross(p3, p4, p) >= 0 && GetCross(p2, p3, p) * GetCross(p4, p1, p) >= 0;
        }

        /// <summary>
        /// 3D前方扇形范围(球体切割)
        /// </summary>
        /// <param name="degree">圆心角度，是整个扇形的角度，不是左、右扇形的角度</param>
        public static bool InSector(Vector3 pos, Vector3 forward, float radius, float degree, Transform otherT)
        {
            // 输入参数检查
            if (radius < 0 || degree < 0)
            {
                return false;
            }

            // The full angle is halved because Vector3.Angle measures the unsigned angle from
            // forward to either side (0 to 180). A 90-degree sector accepts targets up to 45
            // degrees off forward.
            degree *= 0.5f;
            Vector3 other = otherT.position - pos; // pos->player
            // The distance check is full 3D, so together with the angle test the region is a cone
            // cut off by a sphere.
            if (Vector3.Distance(pos, otherT.position) > radius) //在圆圈以外
            {
                return false;
            }

            if (Vector3.Angle(forward, other) > degree) // 超过扇形范围
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 3D扇形范围
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="forward"></param>
        /// <param name="radius"></param>
        /// <param name="degree"></param>
        /// <param name="otherPos"></param>
        /// <returns></returns>
        public static bool InSector2D(Vector3 pos, Vector3 forward, float radius, float degree, Vector3 otherPos)
        {
            // 输入参数检查
            if (radius < 0 || degree < 0)
            {
                return false;
            }

            degree *= 0.5f;
            // Only pos is raised or lowered to the target's height, which removes vertical offset
            // from both the distance and the direction; forward is used as passed.
            pos.y = otherPos.y;
            Vector3 other = otherPos - pos; // pos->player
            if (Vector3.Distance(pos, otherPos) > radius) //在圆圈以外
            {
                return false;
            }

            if (Vector3.Angle(forward, other) > degree) // 超过扇形范围
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 3D扇形范围
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="forward"></param>
        /// <param name="radius"></param>
        /// <param name="degree"></param>
        /// <param name="otherT"></param>
        /// <returns></returns>
        public static bool InSector2D(Vector3 pos, Vector3 forward, float radius, float degree, Transform otherT)
        {
            // Reads the transform's world position, so otherT must not be null.
            return InSector2D(pos, forward, radius, degree, otherT.position);
        }

        /// <summary>
        /// 判断点point是不是在以srcVector为边界的左边
        /// </summary>
        /// <param name="srcVector">基础向量</param>
        /// <param name="point">点坐标</param>
        /// <returns>True：在左边，False：在右边</returns>
        public static bool PointOnVectorLeft(Vector3 srcVector, Vector3 point)
        {
            //转换同一平面
            point.y = srcVector.y;

            //如果叉积的y小于0，说明在左侧，反之在右侧
            float cross = Vector3.Cross(srcVector, point).y;
            // The y of the cross is src.z × point.x − src.x × point.z. For srcVector (0,0,1) and
            // point (-1,0,0) it is -1, so the result is true. Both arguments are treated as
            // directions from the world origin.
            if (cross < 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据旋转轴，旋转角度angle，返回旋转angle角后的向量
        /// </summary>
        /// <param name="vec"></param>
        /// <param name="axis"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static Vector3 RotateRound(Vector3 vec, Vector3 axis, float angle)
        {
            // Angle is in degrees and the rotation is about axis through the origin: (1,0,0)
            // rotated by 90 about up becomes (0,0,-1).
            return Quaternion.AngleAxis(angle, axis) * vec;
        }

        /// <summary>
        /// 3维向量距离
        /// </summary>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static float Distance3D(Vector3 p1, Vector3 p2)
        {
            return Vector3.Distance(p1, p2);
        }

        /// <summary>
        /// 手机屏幕绝对高度
        /// </summary>
        /// <value></value>
        public static int GetScreenHight()
        {
            return Screen.height;
        }

        /// <summary>
        /// 手机屏幕绝对宽度
        /// </summary>
        /// <returns></returns>
        public static int GetScreenWidth()
        {
            return Screen.width;
        }

        /// <summary>
        /// 获取屏幕高度和宽度差距
        /// </summary>
        /// <returns></returns>
        public static float GetScreenRate()
        {
            // Divides the height scale against a 750 reference by the width scale against a 1334
            // reference. A 1334×750 screen gives 1, and 2400×1080 gives 1.44 / 1.80 = 0.8. Adding
            // 0f forces float division.
            return (Screen.height + 0f) / 750f / ((Screen.width + 0f) / 1334f);
        }

        /// <summary>
        /// 安全删除对象(游戏对象)
        /// </summary>
        /// <param name="go"></param>
        public static void SafeDestroy(GameObject go)
        {
            // Unity's overloaded == also treats an already destroyed object as null, so repeated
            // calls return early. Object.Destroy removes the object later in the frame, not
            // immediately.
            if (go == null)
            {
                return;
            }

            Object.Destroy(go);
            go = null;
        }

        /// <summary>
        /// 安全删除对象(对象删除)
        /// </summary>
        /// <param name="go"></param>
        public static void SafeDestroy(Component go)
        {
            // Destroying a Component removes only that component and leaves its GameObject in
            // place.
            if (go == null)
            {
                return;
            }

            Object.Destroy(go);
            go = null;
        }

        /// <summary>
        /// 设置对象的显示与隐藏
        /// </summary>
        /// <param name="go"></param>
        /// <param name="status"></param>
        public static void SetActiveBetter(this GameObject go, bool status)
        {
            if (go == null)
            {
                Log.Warning("对象为空.");
                return;
            }

            // SetActive is skipped when the local state already matches. activeSelf ignores
            // parents, so a child under an inactive parent can still read as active here.
            if (go.activeSelf != status)
            {
                go.SetActive(status);
            }
        }

        public enum TimeStrType
        {
            Hhmmss,
            Hhmm,
            Mmss
        }
    }

}
