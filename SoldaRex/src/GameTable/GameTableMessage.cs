using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using UnityEngine;
using SoldaRex.Json;
using SoldaRex.NetworkClient;
using SoldaRex.Models;

namespace SoldaRex.GameTable
{
	/// <summary>
	/// GameTable消息体
	/// </summary>
	public sealed class GameTableMessage : IDisposable
	{
		/// <summary>
		/// The table subscribes here to learn when a handler has finished, so the next queued
		/// message can run.
		/// </summary>
		internal event Action<GameTableMessage, bool> Invoked;

		internal GameTableMessage(string type, JsonObject body)
		{
			this.Type = type;
			this.Body = body;
		}

		/// <summary>
		/// 消息类型
		/// </summary>
		public string Type { get; private set; }

		/// <summary>
		/// 消息内容
		/// </summary>
		public JsonObject Body { get; private set; }

		/// <summary>
		/// 获取值
		/// </summary>
		/// <param name="field"></param>
		/// <returns></returns>
		public object Get(string field)
		{
			object value;
			if (Body.TryGetValue(field, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>
		/// 通知执行器此消息已执行完毕, 这将允许执行器执行下一个消息
		/// </summary>
		public void EndInvoked(bool dispose = true)
		{
			// The delegate is copied before the null check, so an unsubscribe on another thread
			// cannot null it between the check and the call.
			var handler = Invoked;
			if (handler != null) 
			{
				// The table's handler unsubscribes itself, so only the first EndInvoked call after
				// dequeue reaches it; later calls do nothing.
				handler(this, dispose);
			}
		}

		/// <summary>
		/// 转换为Json
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return Body == null ? string.Empty : Body.ToString();
		}

		/// <summary>
		/// 转换为指定类型游戏表
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T To<T>()
		{
			string data = this.ToString();
			// An empty or disposed body yields default(T) rather than a parse error.
			if (DataValidator.IsNullOrBlank(data)) 
			{
				return default(T);
			}
			return JsonUtils.FromJson<T>(data);
		}


		/// <summary>
		/// 释放资源
		/// </summary>
		public void Dispose()
		{
			try
			{
				// Clear runs inside try because Body may already be null after an earlier Dispose.
				// The finally still nulls both fields.
				Body.Clear();
			}
			catch
			{ }
			finally
			{
				Body = null;
				Type = null;
			}
		}
	}
}
