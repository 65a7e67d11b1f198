/*
 * Base class for a vertical scrolling list that is fed from DataSource and asks a subclass for
 * more data when the user reaches the bottom. Subclasses build one GameObject per item in
 * OnItemBind and fetch more in OnMoreLoading. After changing DataSource they call
 * NotifyDataSourceChanged, which runs the BindItems coroutine to append only the new items, one
 * per frame. Scroll events compare the scrolled distance with the content height to show
 * LoadMoreView and start loading. While a drag is in progress, loading waits for the
 * DragListener's EndDrag.
 */
using System.Collections;
using System.Collections.Generic;
using SoldaRex;
using SoldaRex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace WelvaBex.UI
{
    public abstract class LoadMoreListView<T> : MonoBehaviourBase
    {
        #region Field

        public ScrollRect ScrollView;
        public GameObject LoadMoreView;
        public GameObject NoMoreView;

        /// <summary>
        /// Height of the viewport, measured once in Awake.
        /// </summary>
        private float mViewHeight;
        private RectTransform mContentView;
        // The height of scroll view's content
        private float mContentHeight;
        private float mLoadMoreViewHeight;
        /// <summary>
        /// Number of items already bound; BindItems starts from this index, so only appended items
        /// are created.
        /// </summary>
        private int mPreItemCount;
        /// <summary>
        /// Loading fires only when this flips from false to true, so staying at the bottom does not
        /// repeat requests; starting true means a list that opens already at the bottom loads only
        /// after leaving and returning.
        /// </summary>
        private bool mCanLoadMore = true;
        private bool mIsDragging;
        private DragListener mDragListener;

        #endregion
        #region Property
        /// <summary>
        /// Local y of the content when the list started; scroll distance is measured from it.
        /// </summary>
        public float ContentStartPosY { get; private set; }

        #endregion

        protected virtual void Awake()
        {
            if (ScrollView != null)
            {
                mContentView = ScrollView.content ;
                mViewHeight = ScrollView.GetComponent<RectTransform>().rect.height;
            }
            else
            {
                Debug.LogWarning("[" + GetType().FullName + "]未挂载 ScrollRect 组件");
            }

            if (LoadMoreView != null)
            {
                mLoadMoreViewHeight = LoadMoreView.GetComponent<RectTransform>().rect.height;
            }

            if (ScrollView != null)
            {
                ScrollView.onValueChanged.AddListener(OnScrollValueChanged);
            }

            if (NoMoreView != null && NoMoreView.activeSelf)
            {
                NoMoreView.SetActive(false);
            }

            mDragListener = ScrollView.GetComponent<DragListener>();
            if (mDragListener != null)
            {
                mDragListener.EndDrag += OnEndDrag;
                mDragListener.BeginDrag += OnBeginDrag;
            }
        }

        protected virtual void Start()
        {
            ContentStartPosY = mContentView.transform.localPosition.y;
            mContentHeight = mContentView.rect.height;
        }

        protected virtual void OnScrollValueChanged(Vector2 v)
        {
            if (!HasMore)
                return;
            // The content grew during binding, so its height is measured again on the first scroll
            // afterwards.
            if (IsHanding)
            {
                mContentHeight = mContentView.rect.height;
                IsHanding = false;
            }
            // Example: content 1000, view 400, scrolled 650 gives 1000-650=350, which is at most
            // 400, so the bottom is reached; the second test excludes content shorter than the
            // view.
            var deltaY = Mathf.Abs(mContentView.transform.localPosition.y - ContentStartPosY);
            if (mContentHeight - deltaY <= mViewHeight && mContentHeight >= mViewHeight)
            {
                if (LoadMoreView != null && !LoadMoreView.activeSelf)
                {
                    LoadMoreView.SetActive(true);
                }
                if (!mCanLoadMore)
                {
                    mCanLoadMore = true;
                    // During a drag, loading is left to OnEndDrag, which checks mCanLoadMore.
                    if (!mIsDragging)
                    {
                        OnMoreLoading();
                    }
                }
            }
            else
            {
                mCanLoadMore = false;
            }
        }

        /// <summary>
        /// Callers update DataSource first, then pass hasMore true when more pages exist. IsHanding
        /// stays true until BindItems finishes, or is cleared at once if the list is destroyed or
        /// inactive, since no coroutine is started then.
        /// </summary>
        public virtual void NotifyDataSourceChanged(bool hasMore = false)
        {
            IsHanding = true;
            HasMore = hasMore;
            if (!IsDestroy && isActiveAndEnabled)
            {
                if (LoadMoreView != null && LoadMoreView.activeSelf)
                {
                    LoadMoreView.SetActive(false);
                }
                if (NoMoreView != null && NoMoreView.activeSelf)
                {
                    NoMoreView.SetActive(false);
                }
                // A null or empty source removes the bound items and resets the count, so the next
                // binding starts from index zero.
                if (DataSource == null || DataSource.Count == 0)
                {
                    mPreItemCount = 0;
                    ClearItems();
                    if (LoadMoreView != null && LoadMoreView.activeSelf)
                    {
                        LoadMoreView.SetActive(false);
                    }
                    if (NoMoreView != null && NoMoreView.activeSelf)
                    {
                        NoMoreView.SetActive(false);
                    }
                    StartCoroutine(BindItems());
                }
                else
                {
                    StartCoroutine(BindItems());
                }
            }
            else
            {
                IsHanding = false;
            }
        }

        /// <summary>
        /// Yields one frame per item, then moves the two footer views last so they stay below the
        /// items; NoMoreView is shown only when HasMore is false.
        /// </summary>
        IEnumerator BindItems()
        {
            if (!DataSource.IsNullOrBlank())
            {
                for (var i = mPreItemCount; i < DataSource.Count; i++)
                {
                    var go = OnItemBind(DataSource[i]);
                    if (go != null)
                    {
                        go.transform.SetParent(mContentView, false);
                    }
                    yield return 1;
                }

                if (LoadMoreView != null)
                {
                    LoadMoreView.transform.SetAsLastSibling();
                }

                if (NoMoreView != null)
                {
                    NoMoreView.transform.SetAsLastSibling();
                    if (NoMoreView.activeSelf != !HasMore)
                    {
                        NoMoreView.SetActive(!HasMore);
                    }
                }

                // Entries below this index are not bound again, so edits to earlier items show
                // only after an empty notify clears the list.
                mPreItemCount = DataSource.Count;
            }
            // Waits a frame so the layout has resized the content before its height is read.
            yield return 1;
            if (gameObject.activeSelf)
            {
                mContentHeight = mContentView.rect.height;
            }
            IsHanding = false;
        }

        protected virtual void ClearItems()
        {
            // Removes every child except the load-more and no-more footer views.
            mContentView.ClearChild(
                (t) => (LoadMoreView == null || t != LoadMoreView.transform) &&
                    (NoMoreView == null || t != NoMoreView.transform
                ));
        }

        protected virtual void OnMoreLoading()
        {
        }

        protected virtual GameObject OnItemBind(T data)
        {
            return null;
        }

        public List<T> DataSource { get; set; }

        protected bool HasMore { get; private set; }
        protected bool IsHanding { get; private set; }

        /// <summary>
        /// Ending a drag at the bottom with more data available starts the next load.
        /// </summary>
        public void OnEndDrag(PointerEventData eventData)
        {
            mIsDragging = false;
            if (HasMore && mCanLoadMore)
            {
                OnMoreLoading();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            mIsDragging = true;
        }

        /// <summary>
        /// Unsubscribes so the DragListener stops calling into this list after it is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            if (mDragListener != null)
            {
                mDragListener.EndDrag -= OnEndDrag;
                mDragListener.BeginDrag -= OnBeginDrag;
            }
            base.OnDestroy();
        }
    }
}
