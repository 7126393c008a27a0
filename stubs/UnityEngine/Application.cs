// 此文件是 Unity 引擎的替身（stand-in）：只提供本项目脚本与宿主调用到的成员，不是 Unity 本身。
using System;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// 应用信息：数据目录由宿主设置
    /// </summary>
    public static class Application
    {
        public static string dataPath = ".";
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// JSON 序列化：公开字段，枚举为数字
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Public properties are serialized here too, unlike Unity's JsonUtility, which writes only
        /// fields.
        /// </summary>
        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), _options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, _options);
        }
    }

    public class Font : Object
    {
    }
}
