/*
 * Turns objects into JSON text and back through Json.NET, using one shared settings object unless
 * the caller passes its own. Any exception is logged to the Unity console and swallowed, so
 * callers get the default value or an empty string instead of an error. The private resolver lets
 * properties with non-public accessors take part in both directions.
 */
using System.Reflection;
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using UnityEngine;
using SoldaRex.NetworkClient;

namespace SoldaRex
{
    public static class JsonUtils
    {
        /// <summary>
        /// Null and default-valued members are left out when writing; when reading, members missing
        /// from the JSON get their DefaultValue attribute value.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd HH:mm:ss:fff",
            ContractResolver = new PrivateSetterResolver(),

            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore,       //忽略null
            DefaultValueHandling = DefaultValueHandling.IgnoreAndPopulate,    // 忽略默认值，反序列化时填充默认值
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,    // 忽略循环依赖
        };

        private class PrivateSetterResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var prop = base.CreateProperty(member, memberSerialization);

                if (member is PropertyInfo pi)
                {
                    // Checking non-public accessors lets properties with a private setter be
                    // filled from JSON and private getters be written out.
                    prop.Readable = pi.GetGetMethod(true) != null;
                    prop.Writable = pi.GetSetMethod(true) != null;
                }

                return prop;
            }
        }

        public static T FromJsonObject<T>(this JsonObject obj, T defaultValue = default(T), JsonSerializerSettings settings = null)
        {
            // A null JsonObject becomes a null string, which FromJson treats as blank and answers
            // with defaultValue.
            return (obj == null ? null : obj.ToString()).FromJson<T>(defaultValue, settings);
        }

        public static T FromJson<T>(this string json, T defaultValue = default, JsonSerializerSettings settings = null)
        {
            try
            {
                return json.IsNullOrBlank() ? defaultValue : JsonConvert.DeserializeObject<T>(json, settings ?? JsonSettings);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return defaultValue;
            }
        }

        public static string ToJson<T>(this T data, JsonSerializerSettings settings = null)
        {
            try
            {
                // Null data gives an empty string rather than the JSON literal null.
                return data == null ? string.Empty : JsonConvert.SerializeObject(data, settings ?? JsonSettings);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return string.Empty;
            }
        }
    }
}
