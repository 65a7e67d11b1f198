/*
 * Collects parameters for a route into a JsonObject through chained Add calls, then hands the
 * route and parameters to AppContext when executed. Execute takes a callback for either the raw
 * JsonObject or a typed Response subclass, and ExecuteNotify sends without a callback.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices.ComTypes;
using SoldaRex.NetworkClient;
using Newtonsoft.Json;

namespace SoldaRex
{
    /// <summary>
    /// 请求
    /// </summary>
    public class Request
    {
        private JsonObject mParams;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="route">路由</param>
        public Request(string route)
        {
            Route = route;
            mParams = new JsonObject();
        }

        /// <summary>
        /// 路由
        /// </summary>
        public string Route { get; private set; }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="paramName">参数名</param>
        /// <param name="paramValue">参数值</param>
        /// <returns>当前实例</returns>
        public virtual Request Add(string paramName, object paramValue)
        {
            // Blank names and null values are dropped silently, and the fluent chain still
            // continues.
            if (paramName.IsNullOrBlank() || paramValue == null)
            {
                return this;
            }
            mParams.Add(paramName, paramValue);
            return this;
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="param">参数</param>
        /// <returns>当前实例</returns>
        public virtual Request Add(KeyValuePair<string, object> param)
        {
            // Goes through Add(string, object), so the same filtering applies.
            return Add(param.Key, param.Value);
        }

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="param">参数列表</param>
        /// <returns>当前实例</returns>
        public virtual Request Add(Dictionary<string, object> param)
        {
            // Pairs from the dictionary go straight into mParams, without the blank-name and
            // null-value filtering of the single-parameter Add.
            if (param.IsNullOrBlank())
            {
                return this;
            }
            foreach (var kv in param)
            {
                mParams.Add(kv);
            }
            return this;
        }

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <param name="callback">请求回调</param>
        public virtual void Execute(Action<JsonObject> callback = null)
        {
            AppContext.Request(Route, mParams, callback);
        }

        /// <summary>
        /// 执行请求
        /// </summary>
        /// <typeparam name="T">指定返回类型</typeparam>
        /// <param name="callback">响应回调</param>
        public virtual void Execute<T>(Action<T> callback = null) where T : Response, new()
        {
            AppContext.Request<T>(Route, mParams, callback);
        }

        /// <summary>
        /// 执行通知
        /// </summary>
        public virtual void ExecuteNotify()
        {
            AppContext.Notify(Route, mParams);
        }
    }
}
