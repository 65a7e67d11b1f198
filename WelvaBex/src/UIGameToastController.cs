/*
 * Routes notices to controllers and shows them either stacked or one at a time. Enabled
 * controllers sit in a static list shared by all instances. AddToast queues the data on each
 * controller whose Id matches the target, or on all of them when the target is -1. It then starts
 * a popup coroutine on any controller not already running one. The coroutine drains the queue. For
 * Up or Down it creates a toast and slides every child toast into a column spaced by Offset. For
 * Origin it waits frame by frame until no toast child remains before creating the next one.
 */
using DG.Tweening;
using SoldaRex;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGameToastController : MonoBehaviour
{
    public ToastOffsetType OffsetType = ToastOffsetType.Down;
    public int Id = -1;
    public int Offset = 50;
    public float Duration = 1f;
    public bool IsFadeOut = true;
    public UnityEngine.GameObject Template;
    private Queue<GameToastData> _toastDatas = new Queue<GameToastData>();
    /// <summary>
    /// Shared by all instances; OnEnable adds and OnDisable removes, so only enabled controllers
    /// receive notices.
    /// </summary>
    private static List<UIGameToastController> _toastControllers = new List<UIGameToastController>();
    public bool Test;
    private bool _isTweening;

    public UIGameToastController()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public static void AddToast(GameToastData data)
    {
        UIGameToastController[] controllerArray = _toastControllers.Where(p => p.Id == data.TargetControllerId).ToArray();
        // A target of -1 broadcasts, throwing away the filtered array.
        if (data.TargetControllerId == -1)
        {
            controllerArray = _toastControllers.ToArray();
        }
        foreach (UIGameToastController toastController in controllerArray)
        {
            toastController._toastDatas.Enqueue(data);
            // A running coroutine loops until the queue is empty, so it picks up this entry, and a
            // second coroutine is not started.
            if (!toastController._isTweening)
            {
                toastController.BeginPopupToast();
            }
        }
    }

    public void BeginPopupToast()
    {
        base.StartCoroutine(this.PopupToast());
    }

    public UIGameToast CreateToast(GameToastData data)
    {
        GameObject toastObj = UnityEngine.Object.Instantiate(this.Template);
        toastObj.gameObject.transform.SetParent(base.gameObject.transform);
        // Starts 100 units below the controller's origin; MoveToast then tweens it into its slot.
        toastObj.transform.localPosition = new Vector2(0f, -100f);
        toastObj.transform.localScale = new Vector3(1f, 1f, 1f);
        toastObj.gameObject.SetActive(true);
        UIGameToast toast = toastObj.GetComponent<UIGameToast>();
        // A non-positive lifetime is replaced with this controller's Duration before the toast
        // reads it.
        data.LifeTime = data.LifeTime <= 0f ? this.Duration : data.LifeTime;
        toast.SetData(data, this.IsFadeOut);
        // SendMessage calls OnShowToast on the new object's components, which fades in the toast
        // background.
        toast.SendMessage("OnShowToast");
        return toast;
    }

    private void MoveToast(int offset, UIGameToast toast, int i)
    {
        // Stops any move still in progress so the newest target wins.
        toast.transform.DOKill();
        // Example: offset -50 and slot 2 move the toast to y = -100.
        toast.transform.DOLocalMove(new Vector2(0f, i * offset), 0.3f, false);
    }

    public void OnDisable()
    {
        _toastControllers.Remove(this);
        // Deactivation stops the popup coroutine.
        _isTweening = false;
    }

    public void OnEnable()
    {
        _toastControllers.Add(this);
        // Notices queued before a deactivation are shown now.
        if (_toastDatas.Count > 0)
            BeginPopupToast();
    }

    private IEnumerator PopupToast()
    {
        this._isTweening = true;
        while (this._toastDatas.Count > 0)
        {
            GameToastData data = this._toastDatas.Dequeue();
            int offset = 0;
            if (this.OffsetType != ToastOffsetType.Origin)
            {
                ToastOffsetType offsetType = this.OffsetType;
                // With any type other than Origin, Up or Down, no notice is made but existing ones
                // are still moved.
                if (offsetType != ToastOffsetType.Up)
                {
                    if (offsetType == ToastOffsetType.Down)
                    {
                        offset = -this.Offset;
                        this.CreateToast(data);
                    }
                }
                else
                {
                    offset = this.Offset;
                    this.CreateToast(data);
                }
                UIGameToast[] toasts = base.GetComponentsInChildren<UIGameToast>();
                for (int i = 0; i < toasts.Length; i++)
                {
                    // Slots are reversed so the last toast in child order, the newest since
                    // SetParent appends, sits at 0. Older ones step out by Offset each. With Down,
                    // Offset 50 and three toasts, they go to -100, -50 and 0.
                    this.MoveToast(offset, toasts[i], (toasts.Length - 1) - i);
                }
                // Skips the Origin wait below.
                continue;
            }
            // Origin shows one toast at a time: each frame it checks again until the previous
            // toast has destroyed itself.
            while (base.GetComponentsInChildren<UIGameToast>().Count() > 0)
            {
                yield return 1;
            }
            this.CreateToast(data);
        }
        this._isTweening = false;
    }
}
