/*
 * Static calls for the connector's init, login and logout requests that keep local state in step
 * with their results. Init and Login cache server data in PlayerPrefs and merge it into the shared
 * Game.Settings object in AppContext, then hand their results back on the main thread. Login also
 * saves the token, sets the current player and restarts the location timer. Logout clears those
 * same pieces and then moves to the login scene.
 */
using SoldaRex;
using SoldaRex.Models;
using SoldaRex.UI;
using WelvaBex.Scene.Login;
using System;
using UnityEngine;

namespace WelvaBex
{
	public static class LoginBusiness
	{
		public static void Init(Action<GameInitResult> callback)
		{
			Request req = new Request("connector.gameHandler.init")
				.Add("client", AppContext.ClientInfo.ToJsonObject());
			// 如果本地记录了大厅配置版本号
			var hallVersion = PlayerPrefs.GetInt("Hall.Version", -1);
			// -1 means no stored version, so hallVer is sent only after an earlier init has stored
			// one.
			if (hallVersion != -1)
				req.Add("hallVer", hallVersion);
			
			req.Execute<GameInitResult>(info => {
				// Unity APIs are used inside, so the work runs on the main thread.
				MainThreadHandler.InvokeOnMainThread(() => {
					if (info.IsSuccess)
					{
						// 更新大厅配置版本号和大厅配置
						PlayerPrefs.SetInt("Hall.Version", info.HallVersion);
						if (info.HallConfig != null)
						{
							PlayerPrefs.SetString("Hall.Config", JsonUtils.ToJson(info.HallConfig));
						}

						// 更新全局配置
						var settings = AppContext.GetValue<GameSettings>("Game.Settings");
						// An existing settings object is reused, so init and login both update the
						// same instance.
						if (settings == null)
							settings = new GameSettings();
						settings.UpdateByInit(info);
						AppContext.SetValue("Game.Settings", settings);
					}

					if (callback != null)
						callback(info);

				});
			});
		}

        public static void Login(string token, bool isRelogin, Action<LoginResult> callback)
        {
			new Request("connector.gameHandler.login")
				.Add("token", token)
				.Add("relogin", isRelogin ? 1 : 0)
	            .Execute<LoginResult>(r => {
					MainThreadHandler.InvokeOnMainThread(() => {
						if (r.IsSuccess)
						{
							PlayerPrefs.SetString("Token", r.Token);

							// 更新配置
							var settings = AppContext.GetValue<GameSettings>("Game.Settings");
							if (settings == null)
								settings = new GameSettings();
							settings.UpdateByLogin(r);
							AppContext.SetValue("Game.Settings", settings);

							AppContext.CurrentPlayer = r.Player;

							// 启动定时上传自己的当前位置
							MainThreadHandler.DestroyComponent<LocationTimer>();
							MainThreadHandler.AddComponent<LocationTimer>();

							if (isRelogin)
								GameManager.OnReLoginSuccess();
						}
						else
						{
							// A failed login discards the saved token.
							PlayerPrefs.DeleteKey("Token");
						}

						if (callback != null)
							callback(r);
					});
	            });
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="callback">回调函数</param>
        public static void Logout(Action<Response> callback = null)
        {
			// Local state is cleared and the scene load starts without waiting for the logout
			// response; the callback, if given, goes only to the request.
			AppContext.CurrentPlayer = null;
            PlayerPrefs.DeleteKey("Token");
	        AppContext.RemoveValue("Game.Settings");
	        MainThreadHandler.DestroyComponent<LocationTimer>();

            new Request("connector.gameHandler.logout")
                .Execute<Response>(callback);
            AppContext.LoadScene("LoginScene", "LoadingScene", null);
        }
	}
}
