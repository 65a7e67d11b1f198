/*
 * Holds a server response. The status code, error message and actions map to the JSON fields code,
 * errMsg and actions, and JsonData keeps the raw object so Get can read any other field. A new
 * instance starts with Code set to Ok, so IsSuccess stays true until a different code is assigned.
 */
using SoldaRex.NetworkClient;
using Newtonsoft.Json;
using UnityEngine;

namespace SoldaRex
{
    /// <summary>
    /// 响应数据
    /// </summary>
    public class Response
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Response()
        {
            Code = StatusCodes.Ok;
        }

        /// <summary>
        /// 响应原始数据
        /// </summary>
        /// <value></value>
        internal JsonObject JsonData { get; set; }

        /// <summary>
        /// 响应状态码
        /// </summary>
        /// <value></value>
        [JsonProperty("code")]
        public StatusCodes Code { get; internal set; }

        /// <summary>
        /// 返回的消息
        /// </summary>
        /// <value></value>
        [JsonProperty("errMsg")]
        public string ErrorMessage { get; internal set; }

        /// <summary>
        /// 请求是否成功
        /// </summary>
        /// <value></value>
        [JsonIgnore]
        public bool IsSuccess
        {
            get { return Code == StatusCodes.Ok; }
        }

        /// <summary>
        /// 本次响应需要执行的操作
        /// </summary>
        [JsonProperty("actions")]
        public string Actions { get; internal set; }

        /// <summary>
        /// 获取指定数据
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="fieldName">字段名</param>
        /// <param name="defaultValue">获取失败的默认值</param>
        /// <returns>转换失败返回 null</returns>
        public T Get<T>(string fieldName, T defaultValue = null) where T : class, new()
        {
            // A missing JsonData, a missing field and a null value all return defaultValue.
            // Otherwise the field's string form is parsed as T by JsonUtils.FromJson, with the
            // same default.
            if (JsonData == null)
            {
                return defaultValue;
            }
            object val = null;
            if (!JsonData.TryGetValue(fieldName, out val))
            {
                return defaultValue;
            }
            if (val == null)
            {
                return defaultValue;
            }
            return JsonUtils.FromJson<T>(val.ToString(), defaultValue);
        }

        /// <summary>
        /// 获取指定数据
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public object Get(string fieldName)
        {
            if (JsonData == null)
            {
                return null;
            }
            object val = null;
            // Returns the stored value without conversion, or null when the field is absent.
            if (JsonData.TryGetValue(fieldName, out val))
            {
                return val;
            }
            return null;
        }
    }
}
