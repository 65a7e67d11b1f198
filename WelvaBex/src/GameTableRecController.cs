/*
 * Replays a recorded game on the game table. Awake reads a recording id from AppContext. With an
 * id, it switches the table to REC mode, removes the live controller and requests the recording.
 * Without one, it removes itself. Once the recording arrives, InitCamera rotates the seats, binds
 * the title and players, deals the hands and reveals the banker card before playback starts.
 * Update then schedules CameraPlay one step at a time with Invoke, and each step applies the next
 * message and advances CurrentRound. A player's index from GetIndexOfPlayer selects the entry in
 * Players, HandsPokerView at index 0, or OtherHandsPokerView at index minus one.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;
using SoldaRex.UI;
using WelvaBex;
using WelvaBex.Scene.GameTable;
using WelvaBex.UIs.Game;
using WelvaBex.UIs.Effect;
using WelvaBex.UI.Pokers;

public class GameTableRecController : MonoBehaviourBase {

	public GameTableTypeContorller CurrentTableTypeContorller;
	public GameTableController NormalController;

	public TitleController TitleController;
	public PlayerController[] Players;
	public HandsPokerView HandsPokerView;
	public OtherHandsPokerView[] OtherHandsPokerView;
	public PokerLeftController PokerLeftController;
	public GameObject CameraContorllerView;
	public Text VersionText;
	public GameObject PlayButton;
	public GameObject PauseButton;

	/// <summary>
	/// The setter acts only on a real change and keeps PlayButton and PauseButton in opposite
	/// states.
	/// </summary>
	private bool IsPlaying {
		get {
			return _isPlaying;
		}

		set {
			if (_isPlaying == value) {
				return;
			}
			_isPlaying = value;
			PlayButton.SetActive (!_isPlaying);
			PauseButton.SetActive (_isPlaying);
		}
	}

	public void DoPlayOrStop () {
		IsPlaying = !IsPlaying;
	}

	/// <summary>
	/// Update divides the base delay by a positive PlayMultiple and multiplies it by a negative
	/// one's size, so raising it speeds playback up.
	/// </summary>
	public void DoFastForward () {
		PlayMultiple++;
		// The setter has already clamped the value, and zero is skipped here. Starting from -1, an
		// increment gives 0 and jumps to 1, so the steps run -2, -1, 1, 2.
		if (PlayMultiple == 0) {
			PlayMultiple = 1;
		}
		UIGameToastController.AddToast(new GameToastData("X " + PlayMultiple));
	}

	public void DoSlowForward () {
		PlayMultiple--;
		if (PlayMultiple == 0) {
			PlayMultiple = -1;
		}
		UIGameToastController.AddToast(new GameToastData("X " + PlayMultiple));
	}

	/// <summary>
	/// Rewinds the replay. It stops playback, resets the draw pile and the message index, redeals
	/// the hands and shows the banker card. If the finish added the final-round CurrentScore, it
	/// is subtracted to restore the scores from before the round.
	/// </summary>
	public void RecRestStart () {
		IsPlaying = false;
		// A step that is already scheduled is dropped so it cannot fire against the rewound table.
		CancelInvoke ("CameraPlay");
		_PokerLeft = PokerLeft;
		CurrentRound = 0;
		ClearTableView ();
		InitPokerView ();
		WaitingTime = 2.0f;
		InitShowBankerPoker (() => {
			WaitingTime = 0;
			// The final message supplies each player's CurrentScore for the round.
			var message = mCameraInfo.Messages [mCameraInfo.Messages.Length - 1];
			foreach (FinishPlayer finishPlayer in message.Players) {
				var player = GameManager.FindPlayerById (mCameraInfo.Players, finishPlayer.Id);
				var playerController = Players[GetIndexOfPlayer(player.Id)];
				if (mScoresAdded)
					player.Score -= finishPlayer.CurrentScore;
				playerController.IsBanker = player.Id == mCameraInfo.BankerId;
				playerController.ScoreText.text = player.Score.ToString ();
				playerController.HuNum = 0;
			}
			mScoresAdded = false;
			// Playback resumes only after IsFinish is cleared, and it starts again from round 0.
			StartCoroutine(Wait(2, () => {
				IsFinish = false;
				IsPlaying = true;
			}));
		});
	}

	private void ClearTableView () {
		ClearCurrentPokerView ();
		foreach (PlayerController player in Players) {
			player.Clear ();
		}
	}

	private void ClearCurrentPokerView () {
		if (_currentPokerView == null) {
			return;
		}
		_currentPokerView.gameObject.SetActive (false);
	}

	private int _PokerLeft;

	/// <summary>
	/// The starting pile count that _PokerLeft is reset to on start and on rewind. Each draw lowers
	/// _PokerLeft.
	/// </summary>
	int PokerLeft = 19;
	private int _playMultiple = 1;
	private int MaxMultiple = 2;
	/// <summary>
	/// Clamped to the range [-MaxMultiple, MaxMultiple], which is [-2, 2].
	/// </summary>
	int PlayMultiple {
		get {
			return _playMultiple;
		}
		set {
			if (value < -MaxMultiple) {
				_playMultiple = -MaxMultiple;
				return;
			}
			if (value > MaxMultiple) {
				_playMultiple = MaxMultiple;
				return;
			}
			_playMultiple = value;
		}
	}

	public CameraInfo mCameraInfo;

	private int CurrentRound = 0;
	private bool _isPlaying = false;
	private bool IsFinish = false;
	// Set once GameFinish has added the round's scores, so a rewind takes them off only then.
	private bool mScoresAdded = false;
	/// <summary>
	/// Extra seconds added to the next step's base delay of 2s. CameraPlay clears it, and DrawPoker
	/// may set it again during the same step.
	/// </summary>
	private float WaitingTime;
	private PokerView _currentPokerView;
	/// <summary>
	/// The uid whose card view is on display. It starts at 0, which DrawPoker reads as no card
	/// shown.
	/// </summary>
	private int _currentPokerOwner;

	/// <summary>
	/// The viewer's index in Seats. It stays -1 until UpdatePlayerSeatIndex computes it.
	/// </summary>
	private int mMeIndex = -1;

	void Awake () {
		var recId = AppContext.GetValue<string> ("GameTableRecId");
		if (!string.IsNullOrEmpty (recId)) {
			CurrentTableTypeContorller.CurrentTableType = GameTableType.REC;
			Destroy (NormalController);
			new Request ("hall.gameHandler.getCamera")
				.Add ("id", recId)
				.Execute<Response> (info => {
				// Response handling, including every UI call, is posted to the main thread. Both
				// failure cases offer only a button that loads HallScene.
				InvokeOnMainThread (() => {
				if (!info.IsSuccess) {
				UIMessageBox.ShowMessageBox ("获取录像失败", "错误信息：" + info.ErrorMessage, false, null, new MessageBoxButtonData("回到大厅", delegate (MessageBoxButtonData data) {
				AppContext.LoadScene ("HallScene", "LoadingScene");
				}));
				return;
				}
				mCameraInfo = info.Get<CameraInfo> ("camera", null);
				if (mCameraInfo == null) {
				UIMessageBox.ShowMessageBox ("获取录像失败", "录像为空", false, null, new MessageBoxButtonData("回到大厅", delegate (MessageBoxButtonData data) {
				AppContext.LoadScene ("HallScene", "LoadingScene");
				}));
				return;
				}
				InitCamera ();
				});
			});
		} else {
			// Without a recording id, this component removes itself and the normal table
			// controller stays.
			Destroy (this);
		}
	}
	protected override void OnDestroy () {
		// Removing the id keeps a later load of the table from being treated as a replay.
		AppContext.RemoveValue ("GameTableRecId");
	}

	void Update () {
		// At most one step is ever pending, and no step is scheduled while paused or after the
		// finish message.
		if (IsInvoking ("CameraPlay")) {
			return;
		}
		if (IsPlaying == false || IsFinish) {
			return;
		}
		// For example, with WaitingTime 1.2 the base is 3.2s. At PlayMultiple 2 that gives 1.6s,
		// and at -2 it gives 6.4s.
		float waitTime = 2.0f + WaitingTime;
		Invoke ("CameraPlay", PlayMultiple < 0 ? waitTime * -PlayMultiple : waitTime / PlayMultiple);
	}

	private void InitCamera () {
		CurrentTableTypeContorller.CurrentIsKing = mCameraInfo.GameType == GameType.King;
		_PokerLeft = PokerLeft;
		HideGameObject();

		CameraContorllerView.SetActive (true);
		BindTitle ();
		// The seats must be rotated before BindPlayers and InitPokerView, because both map
		// positions in mCameraInfo.Players straight onto the seat views.
		UpdatePlayerSeatIndex ();
		BindPlayers ();
		InitPokerView ();
		// The pile count appears only after the banker card is shown, and playback begins 2s
		// later.
		InitShowBankerPoker (delegate () {
			PokerLeftController.Show (_PokerLeft);
			PokerLeftController.gameObject.SetActive (true);
			StartCoroutine (Wait (2, delegate () {
				IsPlaying = true;
			}));
		});
	}

	//不显示某些东西
	public GameObject[] HideCameraGameObject;
	private void HideGameObject () {
		for (int i = 0; i < HideCameraGameObject.Length; i++) {
			Destroy(HideCameraGameObject[i]);
		}
	}

	/// <summary>
	/// A null player, an empty hand or an id of 0 skips that seat.
	/// </summary>
	private void InitPokerView () {
		foreach (var player in mCameraInfo.Players) {
			if (player == null || DataValidator.IsNullOrBlank<Poker> (player.Pokers) || player.Id == 0) {
				continue;
			}
			var pokers = player.Pokers.ToList ();
			// The banker's hand is dealt without every card sharing the banker card's code.
			// InitShowBankerPoker deals the full hand after the reveal animation.
			if (mCameraInfo.BankerId == player.Id) {
				if (pokers.RemoveAll (x => x.Code == mCameraInfo.BankerPoker.Code) > 0) {
					pokers.TrimExcess ();
				}
			}
			if (GetIndexOfPlayer (player.Id) == 0) {
				InitMePokers (player, pokers);
			} else {
				// Other seats are offset by one, because index 0 is the viewer's own seat after
				// the rotation, or the first seat when the viewer has none.
				OtherHandsPokerView [GetIndexOfPlayer (player.Id) - 1].Init (pokers);
			}
		}
	}

	private void InitMePokers (CameraPlayerInfo player, List<Poker> pokers) {
		HandsPokerView.CanInputEnable = false;
		HandsPokerView.Init (pokers.ToArray ());
	}

	private void InitShowBankerPoker (Action callback) {
		// If the banker has no seat, the callback runs at once with no reveal.
		var bankerIndex = GetIndexOfPlayer (mCameraInfo.BankerId);
		if (bankerIndex != -1) {
			Players [bankerIndex].ShowBankerPoker (mCameraInfo.BankerPoker, () => {
				if (bankerIndex == 0) {
					//自身为庄
					var banker = GameManager.FindPlayerById (mCameraInfo.Players, mCameraInfo.BankerId);
					HandsPokerView.Init (banker.Pokers);
				} else {
					//庄家为他人
					var banker = GameManager.FindPlayerById (mCameraInfo.Players, mCameraInfo.BankerId);
					OtherHandsPokerView [bankerIndex - 1].Init (banker.Pokers);
				}
				callback ();
			}, true);
			return;
		}
		callback ();
	}

	private void BindTitle () {
		TitleController.RoomId.text = mCameraInfo.TableId;
		TitleController.Round.text = "第 " + mCameraInfo.Step + "/" + mCameraInfo.MaxStep + " 局";
		TitleController.GameInfo.text = mCameraInfo.Title;
		VersionText.text = "示例游戏-桂林字牌 v2.0.9";
	}

	private void BindPlayers () {
		// Players and mCameraInfo.Players are matched by position. A seat whose id is 0 is left
		// unbound.
		for (int i = 0, len = mCameraInfo.Players.Length; i < len; i++) {
			var playerController = Players [i];
			var player = mCameraInfo.Players [i];
			if (player.Id == 0) {
				continue;
			}
			playerController.UID = player.Id;
			playerController.NameText.text = player.NickName;
			ImageLoader.Load (playerController.AvatarImg, player.Avatar);
			playerController.AvatarImg.gameObject.SetActive (true);
			playerController.IsBanker = player.Id == mCameraInfo.BankerId;
			playerController.Gender = player.Gender;
			playerController.IsMaster = player.Id == mCameraInfo.Uid;
			playerController.ScoreText.text = player.Score.ToString ();
			playerController.HuNum = 0;
		}
	}
	private void CameraPlay () {
		WaitingTime = 0;
		Debug.Log ("－－－－－－－－－－－－－round：" + CurrentRound);
		// Once past the last message, a call does nothing and CurrentRound stops advancing.
		if (CurrentRound >= mCameraInfo.Messages.Length) {
			return;
		}
		var message = mCameraInfo.Messages [CurrentRound];
		//出牌动作
		//如果是出牌
		switch (message.Action) {
		case CameraForAction.Play:
			Debug.Log("出牌：" + message.Id + "：" + message.Poker);
			PlayPoker (message.Id, message.Poker);
			break;
		case CameraForAction.Draw:
			Debug.Log("摸牌：" + message.Id + "：" + message.Poker);
			DrawPoker (message.Id, message.Poker);
			break;
		case CameraForAction.Action:
			Debug.Log("操作牌：" + message.Id + "：" + message.Poker);
			PlayAction (message);
			break;
		case CameraForAction.Finished:
			// IsFinish stops Update from scheduling further steps until RecRestStart clears it.
			IsFinish = true;
			GameFinish (message);
			break;
		default:
			break;
		}
		// Unknown actions still use up a step.
		CurrentRound++;
	}

	/// <summary>
	/// 删除人物手里的牌
	/// </summary>
	private void RemoveHandsPoker (int uid, Poker poker) {
		if (GetIndexOfPlayer (uid) == 0) {
			HandsPokerView.Remove (poker);
			return;
		}
		OtherHandsPokerView [GetIndexOfPlayer (uid) - 1].Remove (poker);
	}

	/// <summary>
	/// The played card's view becomes the current one, so the next draw or action can reset or
	/// consume it.
	/// </summary>
	private void PlayPoker (int uid, Poker poker) {
		PlayerController player = Players [GetIndexOfPlayer (uid)];
		player.PlayPoker.Bind (poker);
		SetCurrentPokerView (uid, player.PlayPoker.PlayPokerView);
		//删除手牌
		RemoveHandsPoker (uid, poker);
		player.PlayPoker.Play(false, null);
		GameManager.PlayAudio(poker, player.Gender);
	}

	/// <summary>
	/// If another card is on display, it is animated away first, and WaitingTime extends the next
	/// delay: 2.7s for a king, 1.2s otherwise. Then the pile count is lowered and a drawn king is
	/// added to the hand.
	/// </summary>
	private void DrawPoker (int uid, Poker poker) {
		PlayerController player = Players [GetIndexOfPlayer (uid)];
		player.PlayPoker.Bind (poker);
		Action drawn = delegate() {
			// The count is lowered first and then shown.
			PokerLeftController.Show (--_PokerLeft);
			if (poker.IsKing) {
				//摸到王加手牌
				player.PlayPoker.ResetKingPoker (delegate () {
					if(GetIndexOfPlayer (uid) == 0) {
						HandsPokerView.AddBankerPoker(poker);
					} else {
						OtherHandsPokerView [GetIndexOfPlayer (uid) - 1].AddBankerPoker (poker);
					}
				});
			}
		};

		// A positive owner means an earlier card is still on display. Its view is reset first, and
		// the draw animation runs in ResetPoker's callback.
		if (_currentPokerOwner > 0) {
			WaitingTime = poker.IsKing ? 2.7f : 1.2f;
			Players[GetIndexOfPlayer(_currentPokerOwner)].PlayPoker.ResetPoker (null, delegate () {
				GameManager.PlayAudio (poker, player.Gender);
				SetCurrentPokerView (uid, player.PlayPoker.PlayPokerView);
				player.PlayPoker.Play(true, drawn);
			}, _currentPokerView);
		} else {
			SetCurrentPokerView (uid, player.PlayPoker.PlayPokerView);
			GameManager.PlayAudio (poker, player.Gender);
			player.PlayPoker.Play(true, drawn);
		}
	}

	/// <summary>
	/// Builds a FixedPoker from the message, removes the group's cards and any pose cards from the
	/// actor's hand, plays the effect and sound, and updates HuNum.
	/// </summary>
	private void PlayAction (CameraMessage message) {
		FixedPoker action = new FixedPoker () {
			Id = message.FixedPokersId,
			Type = message.Type,
			Pokers = message.Pokers,
			Poker = message.Poker,
			HuNum = message.HuNum,
			Poses = message.Pose,
			IsDoubleGang = message.DoubleGang
		};
			if (GetIndexOfPlayer (message.Id) == 0) {
				HandsPokerView.Remove (action.Pokers);
				if (!DataValidator.IsNullOrBlank<Pose> (action.Poses)) {
					foreach (var pose in action.Poses) {
						HandsPokerView.Remove (pose.Pokers);
					}
				}
			} else {
				OtherHandsPokerView [GetIndexOfPlayer (message.Id) - 1].Remove (action.Pokers);
				if (!DataValidator.IsNullOrBlank<Pose> (action.Poses)) {
					foreach (var pose in action.Poses) {
						OtherHandsPokerView [GetIndexOfPlayer (message.Id) - 1].Remove (pose.Pokers);
					}
				}
			}
		PlayerController player = Players [GetIndexOfPlayer (message.Id)];
		if (action.IsDoubleGang) {
			//冲锤
			player.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.ChongZhao);
		} else {
			// The numeric Type is cast straight to an effect key, so the two enums' values have to
			// line up.
			player.ShowEffect.Play ((WelvaBex.UIs.Effect.UIGameEffectKey)action.Type);
		}

		// With no pose, a group already shown with the same ID has its HuNum taken off before the
		// new value is added, so it is counted once. For example, an existing 3 and a new 6 give a
		// net +3.
		if (message.Pose == null || message.Pose.Count() <= 0) {
			//减胡数
			var fixedController = player.PlayPoker.FixedController.mFixedOfActionGroup.Find (x => x.ID == action.Id);
			if (fixedController != null) {
				player.HuNum -= fixedController.HuNum;
			}
		}
		//入如加胡数
		player.HuNum += action.HuNum;

		// The action animation takes over the current card view, which is cleared afterwards. Each
		// pose's HuNum is added only once the animation ends.
		player.PlayPoker.ActionPlay (action, _currentPokerView, delegate() {
			_currentPokerView = null;
			if (!DataValidator.IsNullOrBlank<Pose> (action.Poses)) {
				foreach (var pose in action.Poses) {
					player.HuNum += pose.HuNum;
				}
			}
		});
		GameManager.PlayAudio (action.Type, CurrentTableTypeContorller.CurrentIsKing, player.Gender, action.IsDoubleGang);
	}

	/// <summary>
	/// Profile fields from the recording are copied onto each finish player for the result windows.
	/// </summary>
	private void GameFinish (CameraMessage message) {
		//转换servectrl
		foreach (var finishPlayer in message.Players) {
			var player = GameManager.FindPlayerById (mCameraInfo.Players, finishPlayer.Id);
			finishPlayer.NickName = player.NickName;
			finishPlayer.Avatar = player.Avatar;
			finishPlayer.Gender = player.Gender;
			finishPlayer.IsMaster = finishPlayer.Id == mCameraInfo.Uid;
		}
		FinishInfo windowData = new FinishInfo () {
			BankerId = mCameraInfo.BankerId,
			WinnerIds = message.WinnerIds,
			LeftPokers = message.FinishLeftPokers,
			Players = message.Players
		};
		// Effects and the score window appear only when there are winners and at least one finish
		// player has marks. Otherwise the result window opens after 2s.
		if (!DataValidator.IsNullOrBlank<int> (message.WinnerIds)) {
			if (message.Players.Where (x => !DataValidator.IsNullOrBlank<MarkInfo> (x.Marks)).Count () > 0) {
				//无流局走这里
				ShowGameResultEffect (message);
				StartCoroutine (Wait (2, () => {
					UIWindowController.CreateWindow ("DrawScoreWindow", windowData, () => {
						//算分
						foreach (var finishPlayer in message.Players) {
							var player = GameManager.FindPlayerById (mCameraInfo.Players, finishPlayer.Id);
							// Scores are added when the score window's callback runs. mScoresAdded
							// lets RecRestStart take them off again.
							player.Score += finishPlayer.CurrentScore;
							var playerController = Players [GetIndexOfPlayer (player.Id)];
							playerController.ScoreText.text = player.Score.ToString ();
						}
						mScoresAdded = true;
						StartCoroutine (Wait (1, () => {
							UIWindowController.SetWindowState ("DrawScoreWindow", UIWindowState.Hide);
							UIWindowController.CreateWindow ("GameResultWindow", windowData);
						}));
					});
				}));
				return;
			}
		}
		StartCoroutine (Wait (2, () => {
			UIWindowController.CreateWindow ("GameResultWindow", windowData);
		}));
		//其他游戏，播放，2秒后，UI结果
	}

	/// <summary>
	/// Waits the given number of seconds, then runs the callback unless it is null.
	/// </summary>
	private IEnumerator Wait (float waitTime, Action callback) {
		yield return new WaitForSeconds (waitTime);
		if (callback != null) {
			callback ();
		}
	}

	/// <summary>
	/// 显示游戏大的效果
	/// </summary>
	private void ShowGameResultEffect (CameraMessage data) {
		// Only players listed in WinnerIds get an effect. The Gender value is appended to the
		// sound name, so Gender 1 gives "GameWin1".
		foreach (var player in data.Players) {
			if (Array.IndexOf (data.WinnerIds, player.Id) == -1)
				continue;
			var playerController = Players[GetIndexOfPlayer(player.Id)];
			switch (player.HuType) {
			case HuType.Hu:
				// IsTouch is checked before IsGun, so a player with both flags gets the ZiMo
				// effect.
				if (player.IsTouch) {
					//自摸
					string audioName = string.Format("GameSelfDrawnWin{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.ZiMo);
				} else if (player.IsGun) {
					//点炮
					string audioName = string.Format("GameWinLoser{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.DianPao);
				} else {
					//胡了
					string audioName = string.Format("GameWin{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.Hu);
				}
				break;
			case HuType.WangDiao:
				{
					string audioName = string.Format("WangDiao{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.WangDiao);
				}
				break;
			case HuType.WangDiaoWang:
				{
					string audioName = string.Format("WangDiaoWang{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.WangDiaoWang);
				}
				break;
			case HuType.WangChuang:
				{
					string audioName = string.Format("WangChuang{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.WangChuang);
				}
				break;
			case HuType.TianHu:
				{
					string audioName = string.Format("GameWinAtFirst{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.TianHu);
				}
				break;
			case HuType.DiHu:
				{
					string audioName = string.Format("GameWinAtSecond{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.DiHu);
				}
				break;
			case HuType.SanLongWuKan:
				{
					string audioName = string.Format("GameThreeKongOrFivePong{0}", player.Gender);
					SoldaRex.AudioManager.PlaySFX(audioName);
					playerController.ShowEffect.Play(WelvaBex.UIs.Effect.UIGameEffectKey.SanLongWuKan);
				}
				break;
			default:
				break;
			}
		}
	}

	private void SetCurrentPokerView (int uid, PokerView pokerView) {
		_currentPokerOwner = uid;
		_currentPokerView = pokerView;
	}

	/// <summary>
	/// Rotates mCameraInfo.Players so the viewer comes first. For example, with 3 players and
	/// mMeIndex 1 the order becomes 1, 2, 0. If the viewer is not among the players, the order is
	/// left unchanged. The index comes from Seats but is applied to Players, so both arrays are
	/// taken to share one order.
	/// </summary>
	private void UpdatePlayerSeatIndex () {
		if (Array.Exists<CameraPlayerInfo> (mCameraInfo.Players, (CameraPlayerInfo x) => {
			return x.Id == AppContext.CurrentPlayer.Id;
		})) {
			if (mMeIndex == -1) {
				mMeIndex = GetMeIndex ();
			}

			List<CameraPlayerInfo> temp = new List<CameraPlayerInfo> ();

			for (int i = 0, len = mCameraInfo.Players.Length; i < len; i++) {
				temp.Add (mCameraInfo.Players [(mMeIndex + i) % len]);
			}

			mCameraInfo.Players = temp.ToArray ();
		}
	}

	/// <summary>
	/// Returns the first index in Seats that holds the current player's id, or -1.
	/// </summary>
	private int GetMeIndex () {
		int index = -1;
		for (int i = 0; i < mCameraInfo.Seats.Length; i++) {
			if (mCameraInfo.Seats [i] == AppContext.CurrentPlayer.Id) {
				index = i;
				break;
			}
		}
		return index;
	}

	/// <summary>
	/// Returns the position in the rotated Players array, or -1 when the uid is absent. Callers
	/// index Players with it directly.
	/// </summary>
	private int GetIndexOfPlayer (int uid) {
		int i = 0;
		foreach (var player in mCameraInfo.Players) {
			if (player.Id == uid) {
				return i;
			}
			i++;
		}
		return -1;
	}
}
