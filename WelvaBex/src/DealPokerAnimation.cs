/*
 * Plays a card-dealing effect: PlayAnimation clones each of the three template images twenty times
 * and starts one coroutine per clone. Each coroutine waits a staggered delay, then slides its
 * clone 150 units down, left or right while fading it in and then out, and finally destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using SoldaRex;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DealPokerAnimation : MonoBehaviour {
    public Image DownTemplate;
    public Image LeftTemplate;
    public Image RightTemplate;

    /// <summary>
    /// The 0.2s fade-in and 0.7s fade-out are chained, so each clone lasts about 0.9s after its
    /// delay, and its 0.5s move ends first.
    /// </summary>
    private float APPEAR_TIME = 0.2f;
    private float DISAPPEAR_TIME = 0.7f;
    private float MOVE_TIME = 0.5f;
    /// <summary>
    /// Clone i starts i*0.08 seconds late, so with 20 clones the last one starts at 1.52s.
    /// </summary>
    private float DELAY_TIME = 0.08f;
    private float MOVE_VALUE = 150;
    private int MAX_Num = 20;

    void Start() {
    }

    public void PlayAnimation() {
        AudioManager.PlaySFX("DealPoker");
        for (int i = 0; i < MAX_Num; i++) {
            GameObject tempDown = Instantiate(DownTemplate.gameObject, DownTemplate.transform);
            GameObject tempLeft = Instantiate(LeftTemplate.gameObject, LeftTemplate.transform);
            GameObject tempRight = Instantiate(RightTemplate.gameObject, RightTemplate.transform);

            gameObject.AddChild(tempDown);
            gameObject.AddChild(tempLeft);
            gameObject.AddChild(tempRight);

            // Each clone starts from its template's local position.
            tempDown.transform.localPosition = DownTemplate.transform.localPosition;
            tempLeft.transform.localPosition = LeftTemplate.transform.localPosition;
            tempRight.transform.localPosition = RightTemplate.transform.localPosition;

            StartCoroutine(Play(tempDown.GetComponent<Image>(), "down", i * DELAY_TIME));
            StartCoroutine(Play(tempLeft.GetComponent<Image>(), "left", i * DELAY_TIME));
            StartCoroutine(Play(tempRight.GetComponent<Image>(), "right", i * DELAY_TIME));

        }
    }

    /// <summary>
    /// A direction other than the three handled leaves v2 unchanged, so the clone fades where it
    /// stands.
    /// </summary>
    IEnumerator Play(Image poker, string direction, float delay) {
        Vector2 v2 = poker.gameObject.GetComponent<RectTransform>().anchoredPosition;
        yield return new WaitForSeconds(delay);
        if ("down".Equals(direction)) {
            v2.y -= MOVE_VALUE;
        } else if ("left".Equals(direction)) {
            v2.x -= MOVE_VALUE;
        } else if ("right".Equals(direction)) {
            v2.x += MOVE_VALUE;
        }

        DOTween.ToAlpha(
                () => poker.color,
                x => poker.color = x,
                1, APPEAR_TIME).OnComplete(() => {
                    DOTween.ToAlpha(
                            () => poker.color,
                            x => poker.color = x,
                            0, DISAPPEAR_TIME).OnComplete(() => {
                                // The clone is destroyed only after its fade-out completes.
                                UIExtensions.Destroy(poker.gameObject);
                            });
                });

        poker.gameObject.transform.DOLocalMove(v2, MOVE_TIME);
    }
}
