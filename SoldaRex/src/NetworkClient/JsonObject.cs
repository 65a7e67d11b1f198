/*
 * A string-to-object map used for message bodies. SocketClient builds one from raw text when a
 * body is an array, and ToString then returns that text instead of serializing the empty map;
 * otherwise ToString serializes the entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace SoldaRex.NetworkClient
{
    /// <summary>
    /// JSON 对象：嵌套对象与数组保留为 JSON 节点，ToString 返回 JSON 文本
    /// </summary>
    public class JsonObject : Dictionary<string, object>
    {
        /// <summary>
        /// 消息体不是对象（如数组）时的原始 JSON
        /// </summary>
        private readonly string mJson;

        public JsonObject()
        {
        }

        internal JsonObject(string json)
        {
            mJson = json;
        }

        public void Add(KeyValuePair<string, object> item)
        {
            Add(item.Key, item.Value);
        }

        public override string ToString()
        {
            return mJson ?? JsonConvert.SerializeObject(this);
        }
    }
}
