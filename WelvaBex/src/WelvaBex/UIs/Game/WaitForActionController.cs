/*
 * Shows the actions offered to the player (chi, peng, hu, guo) and lets a chi be narrowed through
 * up to three nested levels of card choices. Bind stores the candidate actions. OnClickCreateChi
 * lists them, pressing one lists its Poses, and pressing one of those lists that pose's own Poses.
 * When a choice has no deeper Poses, actionEvent is raised with the action and the chosen indices,
 * using -1 for levels not reached. The enabled flags swap each button between its normal and
 * hidden object. Enabling releases the hand, and disabling restores hand input and hides every
 * selection row.
 */
using System;
using SoldaRex;
using WelvaBex.Scene.GameTable;
using WelvaBex.UI.Pokers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Carries the action, the first-level index and the second-level index; it is serializable so
/// listeners can be assigned in the Inspector.
/// </summary>
[Serializable]
public class WaitActionEvent : UnityEvent<WaitforAction, int, int>
{
}

namespace WelvaBex.UIs.Game
{
    public class WaitForActionController : MonoBehaviour
    {
        #region Public Member

        public GameObject CHI_Normal;
        public GameObject CHI_Hide;

        public GameObject PENG_Normal;
        public GameObject PENG_Hide;

        public GameObject HU_Normal;
        public GameObject HU_Hide;

        public GameObject GUO_Normal;
        public GameObject GUO_Hide;

        public GameObject SelectPokerGroupLayout;
        public GameObject SelectPokerPose1GroupLayout;
        public GameObject SelectPokerPose2GroupLayout;

        #endregion

        #region Private Member

        /// <summary>
        /// Candidates from the last Bind, read by OnClickCreateChi, so Bind must come first.
        /// </summary>
        private WaitforAction[] WaitforActions;
        private WaitforActionView _selectActionChi;
        private WaitforActionView _selectActionPose1;

        #endregion

        #region Property

        /// <summary>
        /// Each flag setter returns early on an unchanged value, so the objects are toggled only on
        /// a real change.
        /// </summary>
        public bool ChiEnabled
        {
            get { return Can_Chi; }
            set
            {
                if (Can_Chi == value)
                    return;
                Can_Chi = value;
                OnChiViewChanged();
            }
        }

        public bool PengEnabled
        {
            get { return Can_Peng; }
            set
            {
                if (Can_Peng == value)
                    return;
                Can_Peng = value;
                OnPengViewChanged();
            }
        }

        public bool HuEnabled
        {
            get { return Can_Hu; }
            set
            {
                if (Can_Hu == value)
                    return;
                Can_Hu = value;
                OnHuViewChanged();
            }
        }

        public bool GuoEnabled
        {
            get { return Can_Guo; }
            set
            {
                if (Can_Guo == value)
                    return;
                Can_Guo = value;
                OnGuoViewChanged();
            }
        }

        /// <summary>
        /// Notifies both the old and the new view so each redraws its selected state; the new value
        /// must not be null.
        /// </summary>
        public WaitforActionView CurrentSelectActionChi
        {
            get { return _selectActionChi; }
            set
            {
                if (_selectActionChi == value)
                    return;
                if (_selectActionChi != null)
                    _selectActionChi.OnViewTypeChanged();
                _selectActionChi = value;
                _selectActionChi.OnViewTypeChanged();
            }
        }

        public WaitforActionView CurrentSelectActionPose1
        {
            get { return _selectActionPose1; }
            set
            {
                if (_selectActionPose1 == value)
                    return;
                if (_selectActionPose1 != null)
                    _selectActionPose1.OnViewTypeChanged();
                _selectActionPose1 = value;
                _selectActionPose1.OnViewTypeChanged();
            }
        }
        public WaitActionEvent actionEvent;

        public GameObject Row1;
        public GameObject Row2;
        public GameObject Close;
        public GameObject WaitLayout;
        public Text HuNameText;

        private bool Can_Chi;
        private bool Can_Peng;
        private bool Can_Hu;
        private bool Can_Guo;

        public HandsPokerView Hands;

        /// <summary>
        /// A non-empty name shows the parent object; an empty one does not hide it.
        /// </summary>
        public string HuName
        {
            get { return HuNameText.text; }
            set
            {
                HuNameText.text = value;
                if (!string.IsNullOrEmpty(HuNameText.text))
                {
                    HuNameText.gameObject.transform.parent.gameObject.SetActive(true);
                }
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Leaves only guo available.
        /// </summary>
        public void Release()
        {
            ChiEnabled = false;
            PengEnabled = false;
            HuEnabled = false;
            GuoEnabled = true;

        }

        #endregion

        #region Private Method

        private void OnChiViewChanged()
        {
            CHI_Normal.SetActive(Can_Chi);
            CHI_Hide.SetActive(!Can_Chi);
        }

        private void OnPengViewChanged()
        {
            PENG_Normal.SetActive(Can_Peng);
            PENG_Hide.SetActive(!Can_Peng);
        }

        private void OnHuViewChanged()
        {
            HU_Normal.SetActive(Can_Hu);
            HU_Hide.SetActive(!Can_Hu);
        }

        private void OnGuoViewChanged()
        {
            GUO_Normal.SetActive(Can_Guo);
            GUO_Hide.SetActive(!Can_Guo);
        }

        public void Bind(WaitforAction[] waitforActions)
        {
            WaitforActions = waitforActions;
        }

        /// <summary>
        /// An empty candidate list does nothing; Row1 is shown when any candidate has further
        /// Poses.
        /// </summary>
        public void OnClickCreateChi()
        {
            if(WaitforActions.Length <= 0)
                return;
            // Removes views from an earlier click so they are not duplicated.
            SelectPokerGroupLayout.ClearChild();
            foreach (var action in WaitforActions)
            {
                var v = WaitforActionView.Create(SelectPokerGroupLayout);
                v.BindWaitforAction(action);
                v.Bind(action.Pokers, action.Poker);
                if(!v.mWaitforAction.Poses.IsNullOrBlank())
                {
                    ShowLayout(Row1);
                }
                v.Pressed += OnClickCreatePose1;
            }
            // The deeper levels are hidden because a new top-level list replaces their context.
            ShowLayout(Close);
            ShowLayout(SelectPokerGroupLayout);
            HideLayout(SelectPokerPose1GroupLayout);
            HideLayout(Row2);
            HideLayout(SelectPokerPose2GroupLayout);
        }

        public void OnClickCreatePose1(WaitforActionView actionView)
        {
            CurrentSelectActionChi = actionView;
            // The deeper rows may still show an earlier candidate's options.
            HideLayout(SelectPokerPose1GroupLayout);
            HideLayout(Row2);
            HideLayout(SelectPokerPose2GroupLayout);
            var action = actionView.mWaitforAction;
            var childs = action.Poses;
            // With no Poses the candidate is complete and is sent with both indices at -1.
            if (childs.IsNullOrBlank())
            {
                SendAction(action);
            }
            else
            {
                SelectPokerPose1GroupLayout.ClearChild();
                for (var i = 0; i < childs.Length; i++)
                {
                    var v = WaitforActionView.Create(SelectPokerPose1GroupLayout);
                    // Passes i so the pressed view can report which first-level pose it
                    // represents.
                    v.BindWaitforAction(action, i);
                    v.Bind(childs[i].Pokers, childs[i].Poker);
                    v.Pressed += OnClickCreatePose2;
                    if(!v.mWaitforAction.Poses[i].Poses.IsNullOrBlank())
                    {
                        ShowLayout(Row2);
                    }
                }
                ShowLayout(SelectPokerPose1GroupLayout);
            }
        }

        public void OnClickCreatePose2(WaitforActionView actionView)
        {
            CurrentSelectActionPose1 = actionView;
            HideLayout(SelectPokerPose2GroupLayout);
            var action = actionView.mWaitforAction;
            var pose1 = actionView.Pose1;
            // Looks up the next-level options under the chosen pose; if there are none, the action
            // is sent with only the first index set.
            var childs = action.Poses[pose1].Poses;
            if (childs.IsNullOrBlank())
            {
                SendAction(action, actionView.Pose1);
            }
            else
            {
                SelectPokerPose2GroupLayout.ClearChild();
                for (var i = 0; i < childs.Length; i++)
                {
                    var v = WaitforActionView.Create(SelectPokerPose2GroupLayout);
                    // Passes both indices so the final view can return the full path when pressed.
                    v.BindWaitforAction(action, pose1, i);
                    v.Bind(childs[i].Pokers, childs[i].Poker);
                    v.Pressed += OnClickSendPose2;
                }
                ShowLayout(SelectPokerPose2GroupLayout);
            }
        }

        private void OnClickSendPose2(WaitforActionView actionView)
        {
            // Both indices are read back from the pressed view.
            SendAction(actionView.mWaitforAction, actionView.Pose1, actionView.Pose2);
        }

        private void SendAction(WaitforAction action, int pose1 = -1, int pose2 = -1)
        {
            // Example: picking the second first-level pose when it has no deeper level sends
            // (action, 1, -1).
            actionEvent.Invoke(action, pose1, pose2);
        }

        /// <summary>
        /// Hides every direct child of WaitLayout.
        /// </summary>
        public void OnCloseWaitLayout()
        {
            foreach (Transform t in WaitLayout.transform)
            {
                HideLayout(t.gameObject);
            }
        }


        /// <summary>
        /// Checks activeSelf first so an already active object gets no redundant SetActive call.
        /// </summary>
        public void ShowLayout(GameObject gameObject)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public void HideLayout(GameObject gameObject)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// Restores hand input and hides the selection rows so the next opening starts clean.
        /// </summary>
        private void OnDisable()
        {
            Hands.CanInputEnable = true;
            HideLayout(SelectPokerGroupLayout);
            HideLayout(SelectPokerPose1GroupLayout);
            HideLayout(SelectPokerPose2GroupLayout);
            HideLayout(Close);
            HideLayout(Row1);
            HideLayout(Row2);
        }

        /// <summary>
        /// Runs on each activation, paired with OnDisable, which restores hand input.
        /// </summary>
        private void OnEnable()
        {
            Hands.Release();
        }
    }
}
