/*
 * Loads images from URLs into UI Image components. Downloaded textures are kept in an in-memory
 * dictionary keyed by URL and also as PNG files in a cache directory. Load sets the sprite
 * straight from memory when it can. Otherwise it starts LoadRemoteImage as a coroutine, which
 * reads the disk file if one exists for the URL or else downloads it, then assigns the sprite,
 * writes downloads to disk and stores the texture in memory. Release destroys every texture held
 * in memory.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using SoldaRex.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace SoldaRex
{
    /// <summary>
    /// 图片加载
    /// </summary>
    public static class ImageLoader
    {
        /// <summary>
        /// 本地缓存图片
        /// </summary>
        private static Dictionary<string, Texture2D> mCache;
        /// <summary>
        /// 图片缓存目录
        /// </summary>
        private static string mImageCacheDir;

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static ImageLoader()
        {
            mImageCacheDir = string.Empty;
            mCache = new Dictionary<string, Texture2D>();

            // 初始化图片缓存目录
            if (mImageCacheDir.IsNullOrBlank())
            {
                lock (mImageCacheDir)
                {
                    if (mImageCacheDir.IsNullOrBlank())
                    {
                        // The temporary cache folder is preferred, with persistentDataPath as the
                        // fallback if it can't be created. Creation errors are swallowed, so the
                        // directory may still be missing, and a later PNG write then fails and is
                        // logged.
                        mImageCacheDir = $"{Application.temporaryCachePath}/ImageCache/";
                        if (!Directory.Exists(mImageCacheDir))
                        {
                            try
                            {
                                Directory.CreateDirectory(mImageCacheDir);
                            }
                            catch
                            {

                            }
                        }
                        if (!Directory.Exists(mImageCacheDir))
                        {
                            mImageCacheDir = $"{Application.persistentDataPath}/ImageCache/";
                            try
                            {
                                Directory.CreateDirectory(mImageCacheDir);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 释放资源（立即销毁缓存的图片）
        /// </summary>
        public static void Release()
        {
            lock (mCache)
            {
                foreach (var kv in mCache)
                {
                    if (kv.Value != null)
                    {
                        // Textures are destroyed at once rather than at the end of the frame, and
                        // then a fresh dictionary is started.
                        GameObject.DestroyImmediate(kv.Value);
                    }
                }
                mCache.Clear();
                mCache = new Dictionary<string, Texture2D>();
            }
        }

        /// <summary>
        /// 加载远程图片
        /// </summary>
        /// <param name="image"></param>
        /// <param name="url"></param>
        /// <param name="callback"></param>
        public static void Load(this Image image, string url, Action callback = null)
        {
            // Null or destroyed images and blank URLs return at once, after calling the callback.
            if (image == null || image.IsDestroyed() || url.IsNullOrBlank())
            {
                callback?.Invoke();
                return;
            }
            Texture2D texture = null;
            // A cached texture that has since been destroyed compares equal to null and falls
            // through to reloading. Each hit builds a new Sprite over the whole texture with its
            // pivot at the bottom left.
            if (mCache.TryGetValue(url, out texture) && texture != null)
            {
                // 本地已经有缓存了
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                callback?.Invoke();
                return;
            }

            // 启动协程下载图片
            MainThreadHandler.StartNewCoroutine(LoadRemoteImage(image, url, callback));
        }

        /// <summary>
        /// 加载远程服务器图片
        /// </summary>
        /// <param name="image">图片组件</param>
        /// <param name="url">图片地址</param>
        /// <returns>协程结果</returns>
        private static IEnumerator LoadRemoteImage(Image image, string url, Action callback = null)
        {
            // The disk path is derived from the URL alone, so the same URL reuses the same file.
            string name = GetCacheFileName(url);
            string path = $"{mImageCacheDir}{name}";
            bool isLocal = false;
            WWW www;
            if (File.Exists(path))
            {
                try
                {
                    www = new WWW($"file:///{path}");
                    isLocal = true;
                }
                catch
                {
                    try
                    {
                        www = new WWW(url);
                        isLocal = false;
                    }
                    catch
                    {
                        Debug.LogWarning($"加载图片失败[{url}]：请求失败");
                        yield break;
                    }
                }
            }
            else
            {
                try
                {
                    www = new WWW(url);
                }
                catch
                {
                    Debug.LogWarning($"加载图片失败[{url}]：请求失败");
                    yield break;
                }
            }

            // Yielding a WWW suspends the coroutine until the transfer finishes.
            yield return www;
            if (www.error.IsNullOrBlank())
            {
                Texture2D texture = www.texture;
                if (texture != null)
                {
                    // The image may have been destroyed during the download, and the texture is
                    // cached anyway.
                    if (image != null && !image.IsDestroyed())
                    {
                        image.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), Vector2.zero);
                    }
                    yield return www;
                    //如果是网络图片，则保存到本地
                    if (!isLocal)
                    {
                        // Only downloaded images are written to disk, as PNG whatever their source
                        // format. A write failure is logged and the image is still kept in memory.
                        try
                        {
                            byte[] bytes = texture.EncodeToPNG();
                            File.WriteAllBytes(path, bytes);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogWarning($"缓存图片失败[{url}]：{ex.Message}");
                        }
                    }
                    yield return www;
                    // The cache is keyed by URL, and this replaces any texture loaded earlier for
                    // the same URL.
                    lock (mCache)
                    {
                        if (mCache.ContainsKey(url))
                        {
                            mCache[url] = texture;
                        }
                        else
                        {
                            mCache.Add(url, texture);
                        }
                    }
                    yield return www;
                }
            }
            else
            {
                Debug.LogWarning($"加载图片失败[{url}]：{www.error}");
            }
            www?.Dispose();
            // Reached after both a successful and a failed download.
            callback?.Invoke();
        }

        /// <summary>
        /// 获取缓存文件名
        /// </summary>
        /// <param name="url">远程图片地址</param>
        /// <returns>缓存文件名</returns>
        private static string GetCacheFileName(string url)
        {
            // Splits the URL at half its length and joins the hash codes of the two halves. A
            // 21-character URL, for example, hashes characters 0–9 and 10–20. Hash codes can be
            // negative, so the name may contain minus signs.
            int halfLen = url.Length / 2;
            return $"{url.Substring(0, halfLen).GetHashCode()}{url.Substring(halfLen).GetHashCode()}.welvabex";
        }
    }
}
