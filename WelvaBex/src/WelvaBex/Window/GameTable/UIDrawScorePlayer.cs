/*
 * Shows a player's drawn marks one at a time. Bind stores the player and resets the mark index.
 * Show spins the card animation, then reveals the card and score for the current mark, waits two
 * seconds and calls itself for the next mark. When every mark has been shown, the callback runs
 * once.
 */
using SoldaRex;

using System;
using System.Collections;
using DG.Tweening;
using WelvaBex.Scene.GameTable;

using WelvaBex.UI.Pokers;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.Window.GameTable
{
  public class UIDrawScorePlayer : MonoBehaviour
  {
    public Text Name;
    public Text UID;
    public Image AvatarImg;
    public ImageNum ScoreValue;
    public PokerView Poker;
    public GameObject DrawAnimation;
    private FinishPlayer _data;
    private int CurrentMark;

    public void Bind(FinishPlayer data)
    {
      Name.text = data.NickName;
      UID.text = data.Id.ToString();
      ImageLoader.Load(AvatarImg, data.Avatar);
      gameObject.SetActive(true);
      _data = data;
      CurrentMark = 0;
      ScoreValue.CurrentNum = 0;
    }

    public void Show(Action callback)
    {
      // This check also ends the chain, so a player with no marks gets the callback at once.
      if (CurrentMark >= _data.Marks.Length)
      {
        if (callback != null) callback();
        return;
      }
      Poker.gameObject.SetActive(false);
      ScoreValue.transform.parent.gameObject.SetActive(false);
      ScoreValue.CurrentNum = _data.Marks[CurrentMark].Num;
      Poker.Value = new WelvaBex.UI.Pokers.Poker(_data.Marks[CurrentMark].Code);
      // Three 0.2-second half turns, about 0.6 seconds in all, play before the card is revealed;
      // the rotation is reset afterwards.
      var tween = DrawAnimation.transform.DOLocalRotate(new Vector3(0, 180, 0), 0.2f)
        .SetLoops(3);
      tween.OnComplete(() =>
        {
          DrawAnimation.transform.localRotation = new Quaternion();
          Poker.gameObject.SetActive(true);
          ScoreValue.transform.parent.gameObject.SetActive(true);
          CurrentMark++;
          StartCoroutine(Wait(2, () =>
          {
            Show(callback);
          }));
      });
    }

    private IEnumerator Wait(float waitTime, Action callback)
    {
      yield return new WaitForSeconds(waitTime);
      if (callback != null) callback();
    }
  }
}
