/*
 * Shows a single on-screen notice that removes itself once its lifetime has passed. SetData stamps
 * the start time and picks a fade time of at most one second. Update then waits for LifeTime to
 * pass. If fading is on, it fades text and background to transparent, and it destroys the object
 * once LifeTime plus the fade time has passed. OnShowToast fades the background in from
 * transparent.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIGameToast : MonoBehaviour
{
    public UnityEngine.UI.Text Content;
    public UnityEngine.UI.Image BG;
    private DateTime _startTime;
    private bool _isFadeOut;
    private float _fadeTime;

    public UIGameToast()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Nothing runs until SetData has supplied data.
        if (this.DataContext != null)
        {
            double totalSeconds = (DateTime.Now - this._startTime).TotalSeconds;
            if (this._isFadeOut && (totalSeconds > this.DataContext.LifeTime))
            {
                // Cleared first so the fade tweens are started once, not every frame.
                this._isFadeOut = false;
                DOTween.ToAlpha(() => this.Content.color, x => this.Content.color = x, 0f, this._fadeTime);
                DOTween.ToAlpha(() => this.BG.color, x => this.BG.color = x, 0f, this._fadeTime);
            }
            // Without fading, the object still waits the extra fade time before it is destroyed.
            if (totalSeconds > (this.DataContext.LifeTime + this._fadeTime))
            {
                UnityEngine.Object.Destroy(base.gameObject);
            }
        }
    }

    public void OnHideToast(float duration)
    {
    }

    public void OnShowToast()
    {
        // From makes the tween start at alpha 0 and run back to the current colour over 0.5 s.
        DOTween.ToAlpha(() => this.BG.color, x => this.BG.color = x, 0f, 0.5f).From<Tweener>();
    }

    public void SetData(GameToastData data, bool isFadeOut)
    {
        this._isFadeOut = isFadeOut;
        this._startTime = DateTime.Now;
        this.DataContext = data;
        // Example: LifeTime 0.4 gives a 0.4 s fade; LifeTime 3 gives a 1 s fade.
        this._fadeTime = (this.DataContext.LifeTime <= 1f) ? this.DataContext.LifeTime : 1f;
        if (this.Content != null)
        {
            this.Content.text = this.DataContext.Content;
        }
    }

    public GameToastData DataContext { get; set; }
}
