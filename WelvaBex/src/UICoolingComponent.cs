/*
 * Gives a button a cooldown. StartCD fills the Image vertically from empty to full over CD
 * seconds. While that runs, presses turn off the Events trigger and may show a toast with Text.
 * When the fill completes, the trigger is turned back on and IsPlaying is cleared. OnEnable also
 * clears IsPlaying.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using System;
public class UICoolingComponent : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public Image ButtonView;
    public float CD;
    public string Text;
    public EventTrigger Events;
    private Tweener _tw;
    public bool IsPlaying { get; set; }

    private void Start()
    {
        ButtonView.type = Image.Type.Filled;
        ButtonView.fillMethod = Image.FillMethod.Vertical;
    }

    public void StartCD()
    {
        // A call while a cooldown is running is ignored; it does not restart the cooldown.
        if (_tw != null && _tw.IsPlaying())
        {
            return;
        }
        IsPlaying = true;
        // The fill always begins at 0 because the getter returns a constant.
        _tw = DOTween.To(() => 0f, value =>
        {
            ButtonView.fillAmount = value;
        }, 1, CD).SetEase(Ease.Linear)
        .OnComplete(() =>
        {
            Events.enabled = true;
            IsPlaying = false;
        });
    }

    public void OnEnable()
    {
        IsPlaying = false;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (!IsPlaying)
        {
        }
        else
        {
            Events.enabled = false;
        }
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        // A press during a cooldown turns off Events, which stays off until the fill completes.
        // The toast appears only when Text is not empty.
        if (!IsPlaying)
        {
        }
        else
        {
            Events.enabled = false;
            if (!string.IsNullOrEmpty(Text))
            {
                UIGameToastController.AddToast(new GameToastData(Text));
            }
        }
    }

    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        if (!IsPlaying)
        {
        }
    }

    public void StartCooling(int cd)
    {
        // The whole-number seconds become CD, and the cooldown starts at once.
        CD = cd;
        StartCD();
    }

}
