/*
 * Collects a six-digit room number from an on-screen keypad and joins that room, or rejoins a room
 * picked from the stored history list. Digits build up in mNumbers and are mirrored into
 * NumberViews. The sixth digit triggers InvokeJoinRoom, which shows a loading window and starts
 * DoJoinRoom to call the server and handle failures on the main thread. In Debuger mode the
 * history list is not built, and the finished number goes to DebugerInvoke instead of the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SoldaRex;
using WelvaBex.Scene.Hall;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// A history row that reports its own table id text when clicked.
    /// </summary>
    public sealed class JoinRoomHistoryItem : MonoBehaviour
    {
        public Text Title;
        public Text TableId;

        public event Action<string> Click;

        public void OnClick()
        {
            GameManager.PlayButtonSFX();
            if (Click != null)
            {
                Click(TableId.text);
            }
        }
    }

    /// <summary>
    /// 加入房间窗口。
    /// </summary>
    public sealed class JoinRoomWindow : WindowBase
    {
        public Transform HistoryGroup;

        public bool Debuger;

        // 键值。
        private static string[] NUMBERS = "0 1 2 3 4 5 6 7 8 9".Split(' ');

        /// <summary>
        /// Required digit count. NumberViews must hold exactly this many slots, which Awake checks.
        /// </summary>
        private const int NUMBER_LENGTH = 6;

        // 编号显示面板。
        public Text[] NumberViews;

        // 房间编号串。
        private string mNumbers;

        /// <summary>
        /// Set to false for one call so the next OnClearClick stays silent; OnClearClick sets it
        /// back to true.
        /// </summary>
        private bool mIsPlaySFX = true;

        private JoinRoomHistoryItem mHistoryItemPrefab;

        private void Awake()
        {
            if (NumberViews == null || NumberViews.Length != NUMBER_LENGTH)
            {
                Debug.LogError("视图属性 NumberViews 长度不正确");
            }
        }

        void OnEnable()
        {
            // Input is cleared each time the window is shown.
            OnClearClick();

            if (!Debuger)
            {
                StartCoroutine(BindHistoryItems());
            }
        }

        public Action<string> DebugerInvoke;

        /// <summary>
        /// 设置调用器。
        /// </summary>
        public void SetWindowData(UIWindowControllerMessage msg)
        {
            DebugerInvoke = null;
            if (msg == null || msg.Data == null)
            {
                return;
            }
            // Any data that is not an Action<string> leaves the invoker null.
            DebugerInvoke = msg.Data as Action<string>;
        }

        /// <summary>
        /// 监听键盘输入事件。
        /// </summary>
        /// <param name="number"></param>
        public void OnKeyboardInput(string number)
        {
            GameManager.PlayButtonSFX();
            // Only the strings "0" to "9" are accepted.
            if (!NUMBERS.Contains(number))
            {
                return;
            }

            int inputLength = mNumbers.Length;
            // Input stops at six digits.
            if (inputLength >= NUMBER_LENGTH)
            {
                return;
            }
            // A room number cannot start with 0. A first 0 is ignored, but a later 0, as in
            // 120456, is kept.
            if (inputLength == 0 && number == NUMBERS.First())
            {
                return;
            }

            mNumbers += number; // 累加
            // The new digit goes into the slot at its position, so the third key press fills
            // NumberViews[2].
            if (NumberViews[inputLength] != null)
            {
                NumberViews[inputLength].text = number; // 输出显示
            }

            if (mNumbers.Length == NUMBER_LENGTH)
            {
                // 满足编号要求长度， 调用加入房间
                if (!Debuger)
                {
                    // Reaching six digits sends the join request at once; in Debuger mode the
                    // number goes to DebugerInvoke if one was set.
                    InvokeJoinRoom();
                }
                else if (DebugerInvoke != null)
                {
                    DebugerInvoke(mNumbers);
                }
            }
        }

        /// <summary>
        /// 清除输入。
        /// </summary>
        public void OnClearClick()
        {
            if (mIsPlaySFX)
            {
                GameManager.PlayButtonSFX();
            }

            mIsPlaySFX = true;

            // Resets the input when it was never set or when any digit slots exist.
            if (mNumbers == null || NumberViews.Length > 0)
            {
                mNumbers = string.Empty;
            }
            for (int i = 0; i < NumberViews.Length; ++i)
            {
                if (NumberViews[i] != null)
                {
                    NumberViews[i].text = null;
                }
            }
        }

        /// <summary>
        /// 执行删除。
        /// </summary>
        public void OnDeleteClick()
        {
            GameManager.PlayButtonSFX();

            int inputLength = mNumbers.Length;
            if (inputLength == 0)
            {
                return;
            }
            // Drops the last digit and blanks its slot; an empty input is left as it is.
            mNumbers = (inputLength == 1) ? string.Empty : mNumbers.Substring(0, inputLength - 1);
            NumberViews[inputLength - 1].text = null;
        }

        /// <summary>
        /// 发送加入房间请求。
        /// </summary>
        /// <param name="tableId">指定牌桌编号。</param>
        private void InvokeJoinRoom(string tableId = null)
        {
            if (Debuger)
            {
                return;
            }
            LoadingWindow loading = LoadingWindow.Show("正在加入房间......");
            StartCoroutine(DoJoinRoom(loading, tableId));
        }

        private IEnumerator DoJoinRoom(LoadingWindow loading, string tableId)
        {
            if (Debuger)
            {
                yield break;
            }
            // Waits one second after the loading window appears before calling the server.
            yield return new WaitForSeconds(1);

            // History clicks pass their own id; keypad entry passes null, so the typed number is
            // sent.
            HallBusiness.JoinTable(tableId ?? mNumbers, (r) =>
            {
                // The reply is handled through InvokeOnMainThread before any UI is touched.
                InvokeOnMainThread(() =>
                {
                    if (!r.IsSuccess)
                    {
                        // On any failure the loading window closes and the input is cleared
                        // without a sound.
                        loading.CloseWindow();
                        mIsPlaySFX = false;
                        OnClearClick();
                        // Code 407 shows a dialog whose button opens the parent-id binding window.
                        if ((int)r.Code == 407)
                        {
                            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, new MessageBoxButtonData("确定", (d) => {
                                UIWindowController.CreateWindow("BindParentIdWindow");
                            }));
                        }
                        else if (DataConverter.ToInt(r.Code) == 201)
                        {
                            // Code 201 builds an arena detail from fields of the reply and opens
                            // the seller arena window with it.
                            var detail = new WelvaBex.Arena.SellerArenaDetail
                            {
                                ArenaId = r.Get("arenaId").ToString(),
                                ArenaName = r.Get("arenaName").ToString(),
                                State = (WelvaBex.Arena.ArenaState)DataConverter.ToInt(r.Get("state")),
                                TableId = r.Get("tableId").ToString(),
                                RoomId = r.Get("roomId").ToString(),
                            };

                            UIWindowController.CreateWindow("SellerArenaWindow", detail);
                        }
                        else
                        {
                            // When a history join fails with a code above 200, that table is
                            // removed from stored history and its row is destroyed. The row is
                            // found by the name BindHistoryItems gave it.
                            if (!DataValidator.IsNullOrBlank(tableId) && (int)r.Code > 200)
                            {
                                GameManager.RemoveHistoryTable(tableId);
                                Transform point = HistoryGroup.Find(tableId);
                                if (point != null)
                                {
                                    Destroy(point.gameObject);
                                }
                            }

                            // Shakes for 0.1 s, 13 units on x and z, looped 10 times (about one
                            // second in all), and shows the error as a toast.
                            transform.DOShakePosition(.1f, new Vector3(13, 0, 13), 10, 90).SetLoops(10);
                            UIGameToastController.AddToast(new GameToastData(r.ErrorMessage));
                        }
                    }
                });
            });
        }

        private IEnumerator BindHistoryItems()
        {
            // Rows are rebuilt from scratch each time.
            HistoryGroup.ClearChild();

            yield return 1;

            List<HistoryTableInfo> hTables = GameManager.GetHistoryTables();
            yield return 1;
            if (!DataValidator.IsNullOrBlank(hTables))
            {
                if (mHistoryItemPrefab == null)
                {
                    mHistoryItemPrefab = Resources.Load<JoinRoomHistoryItem>("Prefabs/Windows/JoinRoomHistoryItem");
                    yield return 1;
                }
                // Builds one row per frame. Each row is named after its table id so that a failed
                // join can find it.
                foreach (HistoryTableInfo item in hTables)
                {
                    JoinRoomHistoryItem ix = Instantiate<JoinRoomHistoryItem>(mHistoryItemPrefab);
                    ix.transform.SetParent(HistoryGroup, false);
                    ix.TableId.text = item.Id;
                    ix.name = item.Id;
                    ix.Title.text = item.Title;
                    // Clicking a row joins that table directly, without the keypad.
                    ix.Click += OnHistoryItemClick;
                    yield return 1;
                }
            }
        }

        private void OnHistoryItemClick(string tableId)
        {
            InvokeJoinRoom(tableId);
        }
    }
}
