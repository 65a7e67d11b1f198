/*
 * Drives one seat's player panel: identity text and avatar from a TablePlayer, status badges, the
 * meld total, the chat bubble, and the seat's card animations through PlayPokerController. Bind
 * stores the player and refreshes name, score, UID and avatar. Most badge properties write only on
 * change, so each badge follows its backing field. Clear resets round state, while SetNull empties
 * the seat. _bubbleTweener tracks the last bubble tween so a new message or HideBubble can cut it
 * short.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WelvaBex.UI.Pokers;
using WelvaBex.Scene.GameTable;
using SoldaRex;
using WelvaBex.UIs.Effect;

namespace WelvaBex.UIs.Game
{
	public class PlayerController : MonoBehaviour
	{
		public PlayPokerController PlayPoker;
		public PlayEffectController ShowEffect;
        public TimeLeftController TimeLeft;
        /// <summary>
        /// Fetched in Start from this GameObject; it may stay null, which Speaker allows for.
        /// </summary>
        private UISpeakerSign SpeakerSign;

        public Text UIDText;
        public Text NameText;
        public Text ScoreText;
        public Text HuNumText;
        public Image AvatarImg;

        public GameObject Highlighting;

        public GameObject Banker;
        public GameObject Master;
        public GameObject Ready;
        public GameObject Offline;
        public GameObject Winer;
        public GameObject Ting;

        public GameObject Bubble;
        public Text BubbleText;

        public TablePlayer PlayerInfo { get; private set; }

        private int _uid;
        private bool _isBanker;
        private bool _isMaster;
        private bool _isTurningPlayer;
        private bool _isReady;
        private bool _isOffline;
        private bool _isWinner;
        private bool _isTing;
        private int _huNum;
        public Genders Gender;

        /// <summary>
        /// The last bubble tween started; a new bubble or HideBubble kills it first when it is
        /// still playing.
        /// </summary>
        private Tweener _bubbleTweener;

        private GameChatController ChatController = new GameChatController();

        void Start()
        {
            SpeakerSign = gameObject.GetComponent<UISpeakerSign>();
        }

        public void Bind(TablePlayer info)
		{
            PlayerInfo = info;
            UpdatePlayerView();
        }

        private void UpdatePlayerView()
        {
            // The avatar image is turned on only in the load callback, so it stays hidden until
            // ImageLoader reports back; SetNull hides it again.
            ImageLoader.Load(AvatarImg, PlayerInfo.Avatar, () => {
                if (!AvatarImg.gameObject.activeSelf)
                    AvatarImg.gameObject.SetActive(true);
            });
            UID = PlayerInfo.Id;
            NameText.text = PlayerInfo.NickName;
            ScoreText.text = PlayerInfo.Score.ToString();
        }

        /// <summary>
        /// Sums HuNum over the player's fixed groups, and a null list gives 0. Example: groups
        /// worth 3 and 6 show 9胡.
        /// </summary>
        private void UpdatePlayerState()
        {
            var number = 0;
            //判断不为空时
            var fixedPokers = PlayerInfo.FixedPokers;
            if(fixedPokers != null)
            {
                foreach (var poker in fixedPokers)
                {
                    number += poker.HuNum;
                }
            }

            HuNum = number;
        }

        /// <summary>
        /// Zero shows an empty label, and any other value shows with a UID: prefix. Because the
        /// field starts at 0, assigning 0 on a fresh controller leaves the label as set in the
        /// scene.
        /// </summary>
        public int UID
        {
            get
            {
                return _uid;
            }
            set
            {
                if (_uid == value)
                    return;
                _uid = value;
                if (_uid == 0)
                {
                    UIDText.text = string.Empty;
                }
                else
                {
                    UIDText.text = "UID:" + _uid;
                }
            }
        }

        /// <summary>
        /// Writes the badge only on change; since the field starts false, an initial false never
        /// touches the GameObject.
        /// </summary>
        public bool IsBanker
        {
            get
            {
                return _isBanker;
            }
            set
            {
                if (_isBanker == value)
                    return;
                _isBanker = value;
                Banker.SetActive(_isBanker);
            }
        }

        public bool IsReady
        {
            get
            {
                return _isReady;
            }
            set {
                if (_isReady == value)
                    return;
                _isReady = value;
                Ready.SetActive(_isReady);
            }
        }

        /// <summary>
        /// Unlike the other badges, this setter writes every time, so assigning the same value
        /// still sets the GameObject.
        /// </summary>
        public bool IsTing
        {
            get
            {
                return _isTing;
            }
            set
            {
                _isTing = value;
                Ting.SetActive(_isTing);
            }
        }

        public bool IsOffline
        {
            get
            {
                return _isOffline;
            }
            set
            {
                if (_isOffline == value)
                    return;
                _isOffline = value;
                Offline.SetActive(_isOffline);
            }
        }

        public bool IsMaster
        {
            get
            {
                return _isMaster;
            }
            set {
                if (_isMaster == value)
                    return;
                _isMaster = value;

                Master.SetActive(_isMaster);
            }
        }

        public bool IsTurningPlayer
        {
            get
            {
                return _isTurningPlayer;
            }
            set
            {
                if (_isTurningPlayer == value)
                    return;
                _isTurningPlayer = value;
                Highlighting.SetActive(_isTurningPlayer);
            }
        }

        public bool IsWinner
        {
            get
            {
                return _isWinner;
            }
            set {
                if (_isWinner == value)
                    return;
                _isWinner = value;
                Winer.SetActive(_isWinner);
            }
        }

        /// <summary>
        /// Also writes on every set, showing the number followed by 胡.
        /// </summary>
        public int HuNum
        {
            get
            {
                return _huNum;
            }
            set
            {
                _huNum = value;
                HuNumText.text = _huNum + "胡";
            }
        }

        #region 庄家牌
        /// <summary>
        /// Only the initial deal animates the banker card. Otherwise the callback runs at once, so
        /// it must not be null on that path.
        /// </summary>
        public void ShowBankerPoker(Poker bankerPoker, Action callback, bool isInit = false)
        {
            if (isInit)
            {
                PlayPoker.ShowBanker(bankerPoker, callback);
            }
            else
            {
                callback();
            }
        }
        #endregion
        #region 聊天显示
        /// <summary>
        /// Chat messages stay up 3 s after the 0.2 s pop-in.
        /// </summary>
        public void Chat(string chatText)
        {
            PopBubble(chatText, 3);
        }

        public void Speaker(string duration)
        {
            if (SpeakerSign == null)
                return;

            SpeakerSign.Show(duration);
        }

        public void PopBubble(string content, float duration)
        {
            StartCoroutine(BeginPopBubble(content, duration));
        }

        /// <summary>
        /// A bubble still animating is killed and snapped shut, and a fully shown one shrinks over
        /// 0.2 s, polled each frame until done. Then the text is swapped and the bubble grows over
        /// 0.2 s. A non-negative duration schedules the shrink that many seconds later, and a
        /// negative one leaves it open.
        /// </summary>
        private IEnumerator BeginPopBubble(string content, float duration)
        {
            if (_bubbleTweener != null && _bubbleTweener.IsPlaying())
            {
                _bubbleTweener.Kill();
                Bubble.transform.localScale = Vector3.zero;
            }
            if (Bubble.transform.localScale != Vector3.zero)
            {
                _bubbleTweener = Bubble.transform.DOScale(0, 0.2f);
                while (_bubbleTweener.IsPlaying())
                {
                    yield return 1;
                }
            }
            BubbleText.text = content;
            _bubbleTweener = Bubble.transform.DOScale(1, 0.2f).OnComplete(() =>
            {
                if (duration >= 0)
                {
                    _bubbleTweener = Bubble.transform.DOScale(0, 0.2f).SetDelay(duration);
                }
            });
        }

        /// <summary>
        /// With the default 0 the shrink is immediate; a running bubble tween is killed and snapped
        /// shut first.
        /// </summary>
        public void HideBubble(float duration = 0)
        {
            if (_bubbleTweener != null && _bubbleTweener.IsPlaying())
            {
                _bubbleTweener.Kill();
                Bubble.transform.localScale = Vector3.zero;
            }
            if (Bubble.transform.localScale != Vector3.zero)
            {
                _bubbleTweener = Bubble.transform.DOScale(0, duration);
            }
        }

        /// <summary>
        /// Shows the master badge directly, without setting _isMaster.
        /// </summary>
        public void SetMaster()
        {
            Master.SetActive(true);
        }

        /// <summary>
        /// Round reset: master badge, offline badge and identity text are kept, unlike SetNull.
        /// </summary>
        public void Clear()
        {
            PlayPoker.Clear();
            IsBanker = false;
            IsReady = false;
            IsWinner = false;
            IsTing = false;
            IsTurningPlayer = false;
            HideBubble();
            
        }

        /// <summary>
        /// Empties the seat. It hides the avatar, clears every badge except offline, clears the
        /// card rows and blanks name and score. Assigning UID 0 blanks the UID label when a UID was
        /// set.
        /// </summary>
        public void SetNull()
        {
            AvatarImg.gameObject.SetActive(false);
            IsReady = false;
            IsBanker = false;
            IsWinner = false;
            IsMaster = false;
            IsTing = false;
            IsTurningPlayer = false;
            PlayPoker.Clear();
            UID = 0;
            NameText.text = string.Empty;
            ScoreText.text = string.Empty;
        }
        #endregion
    }
}
