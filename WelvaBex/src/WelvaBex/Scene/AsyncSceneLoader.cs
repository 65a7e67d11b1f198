/*
 * Loads a scene by name without blocking: LoadSceneAsync starts a coroutine on this component,
 * which waits one frame and then yields on Unity's asynchronous load of that scene.
 */
using SoldaRex.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace WelvaBex.Scene
{
    /// <summary>
    /// 游戏场景异步加载
    /// </summary>
    public sealed class AsyncSceneLoader : MonoBehaviour, ILoadingScene
    {
        public void LoadSceneAsync(string sceneName)
        {
            StartCoroutine(LoadTargetScene(sceneName));
        }

        IEnumerator LoadTargetScene(string name)
        {
            yield return 1;
            yield return SceneManager.LoadSceneAsync(name);
        }
    }
}
