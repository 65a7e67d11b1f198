/*
 * Vertical advert carousel. Start reads the hall config JSON from PlayerPrefs, creates one
 * AdvertImageView per advert under ScrollView, and starts a timer that moves the scroll content to
 * the next advert every SlideTime seconds. Dragging pauses the automatic step. When a drag ends,
 * the view snaps to an advert chosen from the content position and the drag direction.
 * CurrentIndex is shared by both paths, so automatic sliding resumes from wherever a drag left it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SoldaRex;
using WelvaBex;
using SoldaRex.GameActions;
using Newtonsoft.Json;
using System.IO;
using WelvaBex.UI;
using DG.Tweening;
using System.Collections.Generic;
namespace WelvaBex.UI
{
    public sealed class AdvertView : MonoBehaviour
    {
        public GameObject LoadingView;
        public GameObject ScrollView;
        public ScrollRect AdvertScroll;
        public DragListener DragListener;
        private int CurrentIndex = 0;
        public float SlideTime;
        /// <summary>
        /// Set while a move tween runs; only drag snaps check it.
        /// </summary>
        private bool IsTweening;
        private List<AdvertImageView> AdvertImageViews = new List<AdvertImageView>();
        private Vector3 BeginDrag;
        private bool IsDragging = false;
        private void Awake()
        {
            // Subscribed in Awake, before Start builds the list.
            DragListener.BeginDrag += OnBeginDrag;
            DragListener.EndDrag += OnEndDrag;
        }
        private void Start()
        {
            // A missing config or advert list only logs and returns, leaving no adverts and no
            // timer.
            var json = PlayerPrefs.GetString("Hall.Config");
            if (DataValidator.IsNullOrBlank(json))
            {
                Debug.LogWarning("不存在大厅配置");
                return;
            }

            var config = JsonUtils.FromJson<HallConfig>(json);

            if (DataValidator.IsNullOrBlank(config.Adverts))
            {
                Debug.LogWarning("不存在大厅广告配置");
                return;
            }
            this.LoadingView.SetActive(true);
            BindAdverts(config.Adverts);
            this.LoadingView.SetActive(false);
            AutoStartSlide();
        }
        private void BindAdverts(IList<AdertInfo> list)
        {
            var index = -1;
            foreach (var item in list)
            {
                index++;
                var view = AdvertImageView.Create(ScrollView);
                view.Bind(item, index);
                AdvertImageViews.Add(view);
            }
        }
        private void AutoStartSlide()
        {
            if (AdvertImageViews != null)
            {
                Invoke("AutoSlide", SlideTime);
            }
        }
        private void AutoSlide()
        {
            // The next step is scheduled first, so the cycle keeps running even on steps skipped
            // during a drag.
            Invoke("AutoSlide", SlideTime);
            if (IsDragging)
            {
                return;
            }
            var startCenter = AdvertScroll.content.localPosition;
            // The index wraps around: with 3 adverts, index 2 steps to 0.
            CurrentIndex = CurrentIndex + 1;
            if (CurrentIndex >= AdvertImageViews.Count)
            {
                CurrentIndex = 0;
            }
            // The content's target y is the negated local y of the chosen item; x and z keep their
            // current values.
            startCenter.y = -AdvertImageViews[CurrentIndex].gameObject.transform.localPosition.y;
            IsTweening = true;
            DOTween.To(() => AdvertScroll.content.localPosition, x => AdvertScroll.content.localPosition = x, startCenter, 0.5f)
                .OnComplete(() =>
                {
                    IsTweening = false;
                });
        }
        public void SlideDrag(bool isUpDrag)
        {
            if (IsTweening)
            {
                return;
            }
            var startCenter = AdvertScroll.content.localPosition;
            // A true argument adds -110 and false adds 110, then the sum is divided by 360 and
            // truncated toward zero. Content y 700 gives 590/360 = 1 or 810/360 = 2.
            var y = isUpDrag ? -110 : 110;
            var index = (int)((startCenter.y + y) / 360);
            index = GetIndex(index);
            CurrentIndex = index;
            startCenter.y = -AdvertImageViews[index].gameObject.transform.localPosition.y;
            IsTweening = true;
            DOTween.To(() => AdvertScroll.content.localPosition, x => AdvertScroll.content.localPosition = x, startCenter, 0.5f)
                .OnComplete(() =>
                {
                    IsTweening = false;
                });
        }
        private int GetIndex(int index)
        {
            // Clamps instead of wrapping: with 3 adverts, 5 becomes 2 and -1 becomes 0.
            if (index >= AdvertImageViews.Count)
            {
                index = AdvertImageViews.Count - 1;
            }
            else if (index < 0)
            {
                index = 0;
            }
            return index;
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            // True when the pointer ended lower on screen than where the drag began.
            var IsDownDrag = eventData.position.y < BeginDrag.y;
            // Cleared before snapping so the next timer step can move the view again.
            IsDragging = false;
            SlideDrag(IsDownDrag);
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            IsDragging = true;
            BeginDrag = eventData.position;
        }
    }
}
