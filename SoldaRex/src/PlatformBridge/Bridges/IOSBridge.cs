/*
 * Implements the platform bridge on iOS by calling native functions linked into the app binary.
 * Most members pass their arguments straight through. Pay reshapes its dictionary depending on the
 * channel. ParseHostAddress turns a host string into an address, using native code for literal IPs
 * and DNS for host names.
 */
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using Newtonsoft.Json;
using SoldaRex.Models;
using SoldaRex.UI;
using SoldaRex.GameTable;

namespace SoldaRex.PlatformBridge.Bridges
{
	/// <summary>
	/// IOS平台桥接
	/// </summary>
	public class IOSBridge : BridgeBase
	{
		#region IOS平局属性及方法
		/// <summary>
		/// "__Internal" binds each of these declarations to a function statically linked into the
		/// app, found by its EntryPoint name.
		/// </summary>
		[DllImport("__Internal", EntryPoint = "Bridge_IsWeixinInstalled")]
		private static extern bool Bridge_IsWeixinInstalled();

		[DllImport("__Internal", EntryPoint = "Bridge_WeixinLogin")]
		private static extern void Bridge_WeixinLogin();

		[DllImport("__Internal", EntryPoint = "Bridge_GetIPv6")]
		private static extern string Bridge_GetIPv6(string host);

		[DllImport("__Internal", EntryPoint = "Bridge_GetClipboard")]
		private static extern string Bridge_GetClipboard();

		[DllImport("__Internal", EntryPoint = "Bridge_SetClipboard")]
		private static extern void Bridge_SetClipboard(string text);

		[DllImport("__Internal", EntryPoint = "Bridge_StartLocation")]
		private static extern void Bridge_StartLocation();

		[DllImport("__Internal", EntryPoint = "Bridge_GetNetworkType")]
		private static extern int Bridge_GetNetworkType();

		[DllImport("__Internal", EntryPoint = "Bridge_Share")]
		private static extern void Bridge_Share(string title, string text, string url, string imageUrl);

		[DllImport("__Internal", EntryPoint = "Bridge_Pay")]
		private static extern void Bridge_Pay(int channel, string jsonData);

		#endregion

		/// <summary>
		/// 微信登录授权
		/// </summary>
		public override void WeixinLogin()
		{
			Bridge_WeixinLogin();
		}

		/// <summary>
		/// 检查是否安装微信
		/// </summary>
		public override bool IsWeixinInstalled
		{
			get { return Bridge_IsWeixinInstalled(); }
		}

		/// <summary>
		/// 获取剪贴板文本
		/// </summary>
		/// <returns></returns>
		public override string GetClipboard()
		{
			return Bridge_GetClipboard();
		}

		/// <summary>
		/// 开始定位
		/// </summary>
		public override void StartLocation()
		{
			Bridge_StartLocation();
		}

		/// <summary>
		/// 复制文本至剪贴板
		/// </summary>
		/// <param name="text"></param>
		public override void SetClipboard(string text)
		{
			Bridge_SetClipboard(text);
		}

		/// <summary>
		/// 判断当前网络类型
		/// </summary>
		/// <returns></returns>
		public override NetworkType GetNetworkType()
		{
			// The native int is cast directly to NetworkType, so both sides must use the same
			// numbering.
			return (NetworkType)Bridge_GetNetworkType();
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
			Bridge_Share(title, text, url, imageUrl);
		}

		/// <summary>
		/// 调用支付功能
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="dic"></param>
		public override void Pay(PaymentChannel channel, Dictionary<string, string> dic)
		{
			string jsonValue = string.Empty;
			// For WechatClient only dic["id"] is sent, as a raw string, or an empty string when
			// that key is missing; other channels get the whole dictionary as JSON. For example,
			// {"id":"a1","n":"2"} sends "a1" on WechatClient and the JSON of both pairs on any
			// other channel.
			if (channel == PaymentChannel.WechatClient)
			{
				if (dic.ContainsKey("id")) 
				{
					jsonValue = dic["id"];
				}
			}
			else 
			{
				jsonValue = JsonUtils.ToJson(dic);
			}
			Bridge_Pay((int)channel, jsonValue);
		}


		/// <summary>
		/// IPV6网络处理
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		public override IPAddress ParseHostAddress(string host)
		{
			IPAddress address;
			// A literal address is handed to the native side and the string it returns is parsed;
			// IPAddress.Parse throws FormatException if that string is not an address.
			if (IPAddress.TryParse(host, out address))
			{
				string ip = Bridge_GetIPv6(host);
				return IPAddress.Parse(ip);
			}
			else
			{
				// A host name is resolved by DNS, and the first IPv6 or IPv4 address in list order
				// is returned; GetHostEntry throws SocketException when resolution fails.
				IPHostEntry hostEntry = Dns.GetHostEntry(host);
				foreach (IPAddress ip in hostEntry.AddressList)
				{
					if (ip.AddressFamily == AddressFamily.InterNetworkV6 || ip.AddressFamily == AddressFamily.InterNetwork)
					{
						return ip;
					}
				}
			}
			// Reached only when the DNS list held no IPv4 or IPv6 address.
			return base.ParseHostAddress(host);
		}
	}
}
