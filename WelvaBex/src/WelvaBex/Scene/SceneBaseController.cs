/*
 * Base for the scene controllers here. Its Awake skips the SceneController setup until the player
 * is logged in, and its Start treats a network state other than Normal as a disconnect and starts
 * reconnecting. The network callbacks forward to NetworkHandler, and a failed reconnect passes
 * ReconnectNetwork as the retry action.
 */
using SoldaRex;
using SoldaRex.Models;
using SoldaRex.UI;
using System;
using UnityEngine;

namespace WelvaBex.Scene
{
    public class SceneBaseController : SceneController
    {
        protected override void Awake()
        {
            if (!GameManager.IsLogin) return;
            base.Awake();
        }

        protected virtual void Start()
        {
            if (AppContext.NetworkState != SoldaRex.NetworkClient.NetworkState.Normal)
            {
                OnNetworkDisconnected();
                ReconnectNetwork();
            }
        }

        protected override void OnNetworkDisconnected()
        {
            NetworkHandler.OnNetworkDisconnected();
        }

        protected override void OnNetworkReconnected()
        {
            NetworkHandler.OnNetworkReconnected();
        }

        protected override void OnNetworkReconnectFail()
        {
            NetworkHandler.OnNetworkReconnectFail(() => ReconnectNetwork());
        }
    }
}
