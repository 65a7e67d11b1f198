/*
 * Gives window scripts a CloseWindow that hides their UIWindow and swallows any exception.
 */
using UnityEngine;

namespace WelvaBex.UI.Window
{
	public class WindowBase : SoldaRex.UI.MonoBehaviourBase
	{




		public virtual void CloseWindow()
		{
			try
			{
				var uiWindow = GetComponent<UIWindow>();
				if (uiWindow != null)
				{
					uiWindow.HideWindow();
				}
			}
			catch
			{

			}
		}
	}
}
