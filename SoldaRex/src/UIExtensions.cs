/*
 * Extension helpers for GameObjects and components: destroy calls that check for null, parenting
 * with a local offset, and removal of children, optionally filtered by a predicate. ClearChild on
 * a GameObject forwards to the Transform version, which destroys each chosen child's whole
 * GameObject through the Component Destroy extension.
 */
using System;
using SoldaRex.NetworkClient;
using UnityEngine;

namespace SoldaRex
{
    /// <summary>
    /// UI扩展
    /// </summary>
    public static class UIExtensions
    {
        /// <summary>
        /// 销毁当前组件
        /// </summary>
        /// <param name="component">当前组件</param>
        public static void Destroy(this Component component)
        {
            if (component == null)
            {
                return;
            }
            // Destroys the whole GameObject the component is attached to, not just the component.
            UnityEngine.Object.Destroy(component.gameObject);
        }

        /// <summary>
        /// 销毁当前对象
        /// </summary>
        /// <param name="gameobject">当前 GameObject</param>
        public static void Destroy(this GameObject gameobject)
        {
            if (gameobject == null)
            {
                return;
            }
            UnityEngine.Object.Destroy(gameobject);
        }

        /// <summary>
        /// 添加单个子对象
        /// </summary>
        /// <param name="parent">父对象</param>
        /// <param name="child">待添加的子对象</param>
        /// <param name="worldPositionStays"></param>
        /// <param name="offsetX">X坐标偏移量</param>
        /// <param name="offsetY">Y坐标偏移量</param>
        public static void AddChild(this GameObject parent, GameObject child, bool worldPositionStays = false, int? offsetX = 0, int? offsetY = 0)
        {
            if (parent == null || child == null)
            {
                return;
            }
            // Because worldPositionStays defaults to false, the child takes the parent's space
            // before the offset is set.
            child.transform.SetParent(parent.transform, worldPositionStays);
            int x = 0;
            int y = 0;
            // A null offset counts as 0. For example, offsetX null and offsetY 5 give a
            // localPosition of (0, 5, 0), since the Vector2 converts with z = 0.
            if (offsetX.HasValue)
            {
                x = offsetX.Value;
            }
            if (offsetY.HasValue)
            {
                y = offsetY.Value;
            }
            child.transform.localPosition = new Vector2(x, y); 
        }

        /// <summary>
        /// 清理所有子对象
        /// </summary>
        /// <param name="parent">当前对象</param>
        /// <param name="predicate">可选择性清理</param>
        public static void ClearChild(this GameObject parent, Predicate<Transform> predicate = null)
        {
            if (parent == null)
            {
                return;
            }
            ClearChild(parent.transform, predicate);
        }

        /// <summary>
        /// 清理所有子对象
        /// </summary>
        /// <param name="parent">当前对象</param>
        /// <param name="predicate">可选择性清理</param>
        public static void ClearChild(this Transform parent, Predicate<Transform> predicate = null)
        {
            if (parent == null)
            {
                return;
            }
            // childCount is read once. Object.Destroy takes effect only after the current frame's
            // update, so the indices stay valid for the whole loop.
            for(int i = 0, j = parent.childCount; i < j; ++i)
            {
                var child = parent.GetChild(i);
                if (predicate == null || (predicate != null && predicate(child))) 
                {
                    // Transform is a Component, so this removes the child's whole GameObject.
                    child.Destroy();
                }
            }
        }
    }
}
