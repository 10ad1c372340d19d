// Stand-in for Unity's AndroidJavaObject / AndroidJavaClass (not Unity): a plain stand-in phone. Every call is printed as
// "device: <method> <args>"; the activity answers the locale, device id, hashed account and isAppExist (false); it never pays.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { Answer(methodName, args); }
        /// <summary>
        /// Unlike Unity, which calls the Java method, this answers only the listed activity methods
        /// and gives null or a zero value for everything else.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { return (T)Answer(methodName, args, typeof(T)); }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("activity");
            return default(T);
        }

        public void Dispose() { }

        object Answer(string method, object[] args, Type result = null)
        {
            Engine.Log(("device: " + method + " " + string.Join(" ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString()))).TrimEnd());
            if (className == "activity")
            {
                string lang = Engine.DeviceLanguage;
                switch (method)
                {
                    case "getLanguage": return lang;
                    case "getCountry": return lang == "ko" ? "KR" : lang == "ja" ? "JP" : lang == "zh" ? "CN" : "US";
                    case "getDispCountry": return lang == "ko" ? "대한민국" : lang == "ja" ? "日本" : lang == "zh" ? "中国" : "United States";
                    case "getDeviceId": return Hash("device:" + Engine.DeviceAccount).Substring(0, 16);
                    case "getHashedEmail": return Hash(Engine.DeviceAccount);
                    case "isAppExist": return false;
                }
            }
            return result != null && result.IsValueType ? Activator.CreateInstance(result) : null;
        }

        static string Hash(string s)
        {
            return string.Concat(SHA256.HashData(Encoding.UTF8.GetBytes(s ?? "")).Select(b => b.ToString("x2")));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
