// Stand-in for the publisher SDK's core (ByteDance.Union): Init signs this machine in and
// answers success on the next frame with ids taken from this machine.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace ByteDance.Union
{
    public class LGInitSuccessInfo
    {
        public string DeviceID;
        public string InstallID;
        public string SsID;
        public string UserUniqueID;
    }

    public static class LGSDKCore
    {
        private static readonly string SessionId = Guid.NewGuid().ToString("N");

        /// <summary>
        /// failCallback is never called in this stub, and success always arrives on the next
        /// Engine.FrameWork tick, whereas the real SDK reports a failed init through failCallback.
        /// </summary>
        public static void Init(Action<LGInitSuccessInfo> successCallback, Action<int, string> failCallback)
        {
            Action answer = null;
            answer = () =>
            {
                Engine.FrameWork -= answer;
                successCallback(CreateInfo());
            };
            Engine.FrameWork += answer;
        }

        private static LGInitSuccessInfo CreateInfo()
        {
            string machine = Environment.MachineName;
            string user = Environment.UserName;
            return new LGInitSuccessInfo
            {
                DeviceID = Hash("device:" + machine),
                InstallID = Hash("install:" + machine + ":" + Application.persistentDataPath),
                SsID = SessionId,
                UserUniqueID = machine + "/" + user,
            };
        }

        private static string Hash(string text)
        {
            byte[] bytes = SHA256.HashData(Encoding.UTF8.GetBytes(text));
            return Convert.ToHexString(bytes, 0, 16).ToLowerInvariant();
        }
    }
}
