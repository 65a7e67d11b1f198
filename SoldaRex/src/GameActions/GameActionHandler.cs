/*
 * Turns actions text from a server response into IGameAction objects and runs them on the main
 * thread. The text is parsed as JSON, each object's "type" picks a registered class, and that
 * class is deserialized from the object through JsonUtils.FromJson.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using SoldaRex.UI;
using UnityEngine;

namespace SoldaRex.GameActions
{
    /// <summary>
    /// 动作解析器：动作为 JSON 对象（或对象数组），"type" 指定已注册的动作类型
    /// </summary>
    public static class GameActionHandler
    {
        /// <summary>
        /// Built-in entries; Register can add types or replace these.
        /// </summary>
        private static readonly Dictionary<string, Type> mActions = new Dictionary<string, Type>()
        {
            { "goto", typeof(GotoScene) },
            { "copy", typeof(Copy) },
        };

        /// <summary>
        /// 注册动作类型，同名类型将被替换
        /// </summary>
        public static void Register(string type, Type actionType)
        {
            lock (mActions)
            {
                mActions[type] = actionType;
            }
        }

        /// <summary>
        /// 解析并在主线程中执行动作
        /// </summary>
        public static void Analysis(string actions)
        {
            if (actions.IsNullOrBlank())
            {
                return;
            }
            JToken token;
            try
            {
                token = JToken.Parse(actions);
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
                return;
            }
            // A single object is handled as a one-element array.
            foreach (var item in token is JArray array ? (IEnumerable<JToken>)array : new[] { token })
            {
                var typeName = item is JObject obj ? obj.Value<string>("type") : null;
                Type type;
                lock (mActions)
                {
                    // Items that aren't objects, or that lack a known type, are logged and
                    // skipped; later items still run.
                    if (typeName == null || !mActions.TryGetValue(typeName, out type))
                    {
                        Debug.LogWarning($"未知的动作：{item}");
                        continue;
                    }
                }
                // The class is known only at run time, so the generic FromJson is built through
                // reflection; the two nulls fill its remaining parameters.
                var fromJson = typeof(JsonUtils).GetMethod(nameof(JsonUtils.FromJson)).MakeGenericMethod(type);
                var action = fromJson.Invoke(null, new object[] { item.ToString(), null, null }) as IGameAction;
                // A result that isn't an IGameAction is dropped without a log.
                if (action != null)
                {
                    MainThreadHandler.InvokeOnMainThread(action.Invoke);
                }
            }
        }
    }
}
