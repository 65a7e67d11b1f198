/*
 * Lists arena types and their arenas fetched from the server, and lets the player open an arena.
 * Unless opened with a back flag, SetWindowData shows the loading view and asks the server whether
 * an earlier sign-up can be resumed. If it can, the player is offered the choice to resume;
 * otherwise the configs are fetched and BindConfigs fills the type list one item per frame.
 * Picking a type restarts BindAreaItems for that type's arenas, and picking an arena hands it to
 * ArenaManager. An optional OpenArenaParamInfo preselects a type by name and an arena by id.
 */
using System;
using System.Collections;
using SoldaRex;
using WelvaBex.Arena;
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UI.Window
{
    public sealed class ArenaWindow : WindowBase
    {
        public RectTransform ArenaTypeGroup;
        public RectTransform ArenaGroup;
        public Text TitleView;

        public GameObject LoadingView;
        public GameObject TypeView;
        public GameObject ContentView;

        private ArenaTypeItemView mArenaTypePrefab;
        private ArenaItemView mArenaItemPrefab;
        /// <summary>
        /// The highlighted type item; OnArenaTypeClick compares against it to ignore repeated
        /// clicks.
        /// </summary>
        private ArenaTypeItemView mCurrentType;
        /// <summary>
        /// Handle of the last BindAreaItems coroutine started.
        /// </summary>
        private Coroutine mBindAreaItems;

        /// <summary>
        /// Set by SetWindowData; its Type and ArenaId drive automatic selection while binding, and
        /// OnDisable clears it.
        /// </summary>
        private OpenArenaParamInfo mParamInfo;

        void Awake()
        {
            mArenaTypePrefab = Resources.Load<ArenaTypeItemView>("Prefabs/Windows/ArenaTypeItem");
            mArenaItemPrefab = Resources.Load<ArenaItemView>("Prefabs/Windows/ArenaItem");
        }

        void OnDisable()
        {
            // Clearing the parameters keeps a later opening from reusing this preselection; the
            // arena position drops to None unless it is Room.
            mParamInfo = null;
            if (ArenaManager.Position != ArenaPosition.Room)
            {
                ArenaManager.Position = ArenaPosition.None;
            }
        }

        public void SetWindowData(UIWindowControllerMessage msg)
        {
            mParamInfo = null;
            if (msg != null && msg.Data != null)
            {
                mParamInfo = msg.Data as OpenArenaParamInfo;
            }
            // With IsBack set, the views are only shown again and nothing is refetched, so
            // whatever items were bound earlier stay as they were.
            if (mParamInfo == null || !mParamInfo.IsBack)
            {
                TypeView.SetActive(false);
                ContentView.SetActive(false);
                LoadingView.SetActive(true);
                CheckCanResume();
            }
            else
            {
                TypeView.SetActive(true);
                ContentView.SetActive(true);
                LoadingView.SetActive(false);
            }
        }

        private void CheckCanResume()
        {
            // The resume prompt needs both success and CanResume; a failed check falls through to
            // loading the normal list.
            new Request("hall.arenaHandler.canComeback")
                .Execute<CanResumeResult>(resume =>
                {
                    if (resume.IsSuccess && resume.CanResume)
                    {
                        InvokeOnMainThread(() =>
                        {
                            LoadingView.SetActive(false);
                            UIMessageBox.ShowMessageBox("提示", "您当前已经成功报名，是否要重回到游戏中？",
                                false, null,
                                new MessageBoxButtonData("取消", d => CloseWindow()),
                                new MessageBoxButtonData("确定", d => ResumeArena(resume.ArenaId)));
                        });
                    }
                    else
                    {
                        // This branch only starts another request; its UI work happens in that
                        // request's callback through InvokeOnMainThread.
                        FetchArenaConfigs();
                    }
                });
        }

        private void FetchArenaConfigs()
        {
            new Request("hall.arenaHandler.getArenaInfos")
                .Execute<GetArenaResult>(r =>
                {
                    InvokeOnMainThread(() =>
                    {
                        if (!r.IsSuccess)
                        {
                            // A failed fetch offers only closing the window.
                            UIMessageBox.ShowMessageBox("错误", r.ErrorMessage, new MessageBoxButtonData("确定", d => CloseWindow()));
                        }
                        else
                        {
                            StartCoroutine(BindConfigs(r));
                        }
                    });
                });
        }

        private IEnumerator BindConfigs(GetArenaResult result)
        {
            var configs = result.Configs;

            ArenaGroup.ClearChild();
            ArenaTypeGroup.ClearChild();
            TypeView.SetActive(true);
            ContentView.SetActive(true);
            LoadingView.SetActive(false);
            // Yielding any plain value makes Unity resume the coroutine on the next frame, so the
            // cleared and shown views update before items are added.
            yield return 1;
            if (DataValidator.IsNullOrBlank(configs))
            {
                yield break;
            }
            foreach (var item in configs)
            {
                var view = Instantiate(mArenaTypePrefab);
                view.transform.SetParent(ArenaTypeGroup, false);
                view.Bind(item);
                view.Click += OnArenaTypeClick;

                // A type whose Name equals the requested Type is selected while binding; if
                // several match, the last one wins, because each call moves the highlight and
                // restarts the arena list.
                if (mParamInfo != null && mParamInfo.Type == item.Name)
                {
                    OnArenaTypeClick(view);
                }
                yield return 1;
            }
            // With no match, the first type is selected. Example: parameters naming a type missing
            // from the configs leave mCurrentType null here, so child 0 is clicked.
            if (mCurrentType == null && ArenaTypeGroup.childCount > 0)
            {
                var view = ArenaTypeGroup.GetChild(0).GetComponent<ArenaTypeItemView>();
                if (view != null)
                {
                    OnArenaTypeClick(view);
                }
            }
            yield return 1;
            // The configs response can also carry a resume id; a positive one raises the same
            // prompt over the already bound list.
            if (result.ResumeArenaId > 0)
            {
                UIMessageBox.ShowMessageBox("提示", "您当前已经成功报名，是否要重回到游戏中？",
                    false, null,
                    new MessageBoxButtonData("取消", d => CloseWindow()),
                    new MessageBoxButtonData("确定", d => ResumeArena(result.ResumeArenaId)));
            }
        }

        private void ResumeArena(int arenaId)
        {
            // Only failure is handled here, with a retry that calls this method again; on success
            // nothing more is done with the response.
            new Request("hall.arenaHandler.comeback")
                .Add("arenaId", arenaId)
                .Execute<Response>(r =>
                {
                    if (!r.IsSuccess)
                    {
                        InvokeOnMainThread(() =>
                        {
                            UIMessageBox.ShowMessageBox("提示", r.ErrorMessage, false, null,
                                new MessageBoxButtonData("取消", d => CloseWindow()),
                                new MessageBoxButtonData("重试", d => ResumeArena(arenaId)));
                        });
                    }
                });
        }

        private IEnumerator BindAreaItems(ArenaInfo[] list)
        {
            ArenaGroup.ClearChild();
            yield return 1;
            if (DataValidator.IsNullOrBlank(list))
            {
                yield break;
            }
            foreach (var item in list)
            {
                var itemView = Instantiate(mArenaItemPrefab);
                itemView.transform.SetParent(ArenaGroup, false);
                itemView.Click += OnArenaItemClick;
                itemView.Bind(item);

                // An arena whose Id matches the requested ArenaId is opened during binding, before
                // the rest of the list is built.
                if (mParamInfo != null && mParamInfo.ArenaId == item.Id)
                {
                    OnArenaItemClick(itemView);
                }
                yield return 1;
            }
        }

        private void OnArenaTypeClick(ArenaTypeItemView obj)
        {
            // Clicking the current type again does nothing, so its list is not rebuilt.
            if (mCurrentType == obj)
            {
                return;
            }
            if (mCurrentType != null)
            {
                mCurrentType.IsHighlight = false;
            }
            mCurrentType = obj;
            mCurrentType.IsHighlight = true;
            // The title falls back to the config Name when Title is null.
            TitleView.text = obj.Config.Title ?? obj.Config.Name;

            // The list of an earlier type may still be filling; it stops here.
            if (mBindAreaItems != null)
                StopCoroutine(mBindAreaItems);
            mBindAreaItems = StartCoroutine(BindAreaItems(obj.Config.Arenas));
        }

        private void OnArenaItemClick(ArenaItemView obj)
        {
            ArenaManager.OpenRoom(obj.ArenaInfo);
        }
    }
}
