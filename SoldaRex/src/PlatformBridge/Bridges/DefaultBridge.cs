using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using SoldaRex.Models;
using SoldaRex.UI;

namespace SoldaRex.PlatformBridge.Bridges
{
	/// <summary>
	/// 默认平台桥接，提供部分特定平台实现之外的默认方法
	/// </summary>
	public sealed class DefaultBridge : BridgeBase
	{
		/// <summary>
		/// 微信登录授权
		/// </summary>
		public override void WeixinLogin()
		{
			
		}

		/// <summary>
		/// 将文本内容复制到系统剪贴板
		/// </summary>
		/// <param name="text"></param>
		public override void SetClipboard(string text)
		{
			// Editor and desktop builds use Unity's own clipboard buffer, so copy and paste still
			// work without native code.
			GUIUtility.systemCopyBuffer = text;
		}


		/// <summary>
		/// 获取系统剪贴板文本
		/// </summary>
		/// <returns></returns>
		public override string GetClipboard()
		{
			// This reads back whatever the system buffer holds, which on these platforms may be
			// text copied outside the game.
			return GUIUtility.systemCopyBuffer;
		}

		/// <summary>
		/// 开始定位
		/// </summary>
		public override void StartLocation()
		{
		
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
		
		}

		/// <summary>
		/// 调用支付功能
		/// </summary>
		/// <param name="channel"></param>
		/// <param name="dic"></param>
		public override void Pay(PaymentChannel channel, Dictionary<string, string> dic)
		{
		
		}
	}

}
