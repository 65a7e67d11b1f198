/*
 * Deserialized action whose Invoke copies its text to the clipboard through the current platform
 * bridge, sending empty text for null.
 */
using Newtonsoft.Json;

namespace SoldaRex.GameActions
{
	/// <summary>
	/// 复制指定文本到系统剪贴板
	/// </summary>
	public sealed class Copy : ActionBase
	{
		/// <summary>
		/// 要复制的文本
		/// </summary>
		[JsonProperty("text")]
		public string Text { get; private set; }


		public override void Invoke()
		{
			PlatformBridge.PlatformManager.Current.SetClipboard(Text ?? string.Empty);
		}
	}
}
