/*
 * Implements the platform bridge on Android by calling methods by name, through JNI, on a Java
 * object read from the current Unity activity's Bridge field. Return values come back as bool,
 * string or int, and Pay first converts its string dictionary into a java.util.HashMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using SoldaRex.Models;
using SoldaRex.UI;
using SoldaRex.GameTable;
using SoldaRex.PlatformBridge;


namespace SoldaRex.PlatformBridge.Bridges
{
	/// <summary>
	/// 安卓平台桥接
	/// </summary>
	public class AndroidBridge : BridgeBase
	{
		private AndroidJavaObject mBridge;

		public AndroidBridge() : base()
		{
			// The Java object is looked up once at construction, so the activity must expose a
			// field named Bridge; every later call goes to that object.
			AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = cls.GetStatic<AndroidJavaObject>("currentActivity");
			mBridge = activity.Get<AndroidJavaObject>("Bridge");
		}

		/// <summary>
		/// 微信登录授权
		/// </summary>
		public override void WeixinLogin()
		{
			mBridge.Call("WeixinLogin");
		}

		/// <summary>
		/// 检查是否安装微信
		/// </summary>
		public override bool IsWeixinInstalled
		{
			get { return mBridge.Call<bool>("IsWeixinInstalled"); }
		}

		/// <summary>
		/// 获取系统剪贴板
		/// </summary>
		/// <returns></returns>
		public override string GetClipboard()
		{
			return mBridge.Call<string>("GetClipboard");
		}

		/// <summary>
		/// 复制内容到系统剪贴板
		/// </summary>
		/// <param name="text"></param>
		public override void SetClipboard(string text)
		{
			mBridge.Call("SetClipboard", text);
		}

		/// <summary>
		/// 开始定位
		/// </summary>
		public override void StartLocation()
		{
			mBridge.Call("StartLocation");
		}

		/// <summary>
		/// 获取本机网络类型
		/// </summary>
		/// <returns></returns>
		public override NetworkType GetNetworkType()
		{
			// The Java int is cast directly to NetworkType, so both sides must use the same
			// numbering.
			return (NetworkType)mBridge.Call<int>("GetNetworkType");
		}


		/// <summary>
		/// 调用第三方分享
		/// </summary>
		/// <param name="title"></param>
		/// <param name="text"></param>
		/// <param name="url"></param>
		/// <param name="imageUrl"></param>
		public override void Share(string title, string text, string url, string imageUrl)
		{
			mBridge.Call("Share", title, text, url, imageUrl);
		}


		/// <summary>
		/// 调用支付功能
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="dic"></param>
		public override void Pay(PaymentChannel channel, Dictionary<string, string> dic)
		{
			mBridge.Call("Pay", (int)channel, ToJavaHashMap(dic));
		}


		/// <summary>
		/// 转换为安卓Map对象
		/// </summary>
		/// <param name="dic"></param>
		/// <returns></returns>
		public static AndroidJavaObject ToJavaHashMap(Dictionary<string, string> dic)
		{
			AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap");
			// The put method ID is resolved once and reused for every entry.
			IntPtr methodID = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put", "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			var args = new object[2];

			// dic must not be null; an empty dictionary yields an empty map.
			foreach (var entry in dic)
			{
				// Each temporary Java string is disposed after put, while the map keeps its own
				// references; the returned map itself is not disposed here.
				using (var key = new AndroidJavaObject("java.lang.String", entry.Key))
				using (var value = new AndroidJavaObject("java.lang.String", entry.Value))
				{
					args[0] = key;
					args[1] = value;
					AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), methodID, AndroidJNIHelper.CreateJNIArgArray(args));
				}
			}

			return hashMap;
		}
	}
}
