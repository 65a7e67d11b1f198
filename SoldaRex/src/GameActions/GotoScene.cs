/*
 * Deserialized action that asks AppContext to load the named scene, passing along the optional
 * loading scene and parameter dictionary as they are. A null, empty or blank scene name makes
 * Invoke return without loading.
 */
using System;
using Newtonsoft.Json;
using SoldaRex.UI;

namespace SoldaRex.GameActions
{
	/// <summary>
	/// 切换场景动作
	/// </summary>
	public sealed class GotoScene : ActionBase
	{
		/// <summary>
		/// 场景名
		/// </summary>
		[JsonProperty("scene")]
		public string SceneName { get; private set; }

		/// <summary>
		/// 加载场景类型
		/// </summary>
		[JsonProperty("loading")]
		public string LoadingScene { get; private set; }

		/// <summary>
		/// 可选附加参数
		/// </summary>
		[JsonProperty("params")]
		public System.Collections.Generic.Dictionary<string, object> Params { get; private set; }

		public override void Invoke()
		{
			if (SoldaRex.DataValidator.IsNullOrBlank(SceneName)) 
			{
				return;
			}
			AppContext.LoadScene(SceneName, LoadingScene, Params);
		}
	}
}
