// Stand-in for Unity's Android bridge and the game's Android activity behind it (what
// UnityPlayer.currentActivity returns): prices, billing that answers unpaid, Google sign-in with the
// account in accounts.json, the share sheet and toasts. Answers to a script go by UnitySendMessage.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private static readonly string[] prices = { "$0.99", "$4.99", "$9.99", "$49.99" };

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "getPrice":
                    return (T)(object)JsonConvert.SerializeObject(prices);
                case "buyDiamond":
                    Debug.Log("billing: " + args[2] + " not paid");
                    break;
                case "googlesignIn":
                    JObject account = Accounts.get("google");
                    if (account != null)
                    {
                        JObject loginVo = new JObject { ["uid"] = account["id"], ["userName"] = account["name"], ["photo"] = Accounts.photo(account), ["token"] = Guid.NewGuid().ToString("N") };
                        UnitySendMessage((string)args[0], (string)args[1], loginVo.ToString());
                    }
                    break;
                case "sharePic":
                    share((string)args[1]);
                    break;
                case "sharePicCallBack":
                    share((string)args[2]);
                    UnitySendMessage((string)args[0], (string)args[1], (string)args[2]);
                    break;
                case "toast":
                    Debug.Log("toast: " + args[0]);
                    break;
                default:
                    // Unity throws AndroidJavaException for a missing Java method; here a plain
                    // Exception is thrown.
                    throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            }
            return default(T);
        }

        private static void share(string path)
        {
            if (!File.Exists(path))
            {
                throw new Exception("share sheet: no PNG at " + path);
            }
            Debug.Log("share sheet: " + path);
        }

        private static void UnitySendMessage(string objectName, string methodName, string message)
        {
            GameObject.Find(objectName).SendMessage(methodName, message);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored here, unlike Unity, which looks the Java class up by name.
        /// </summary>
        public AndroidJavaClass(string className) { }

        /// <summary>
        /// The field name is ignored and a new object is returned, unlike Unity, which reads the
        /// Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject, new()
        {
            return new T();
        }
    }
}
