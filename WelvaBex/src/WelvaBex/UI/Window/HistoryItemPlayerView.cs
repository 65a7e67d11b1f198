/*
 * Fills one player row of a history entry with name, id and scores, then attaches the row under a
 * given parent.
 */
using UnityEngine;
using UnityEngine.UI;
using WelvaBex.Scene.Hall;

namespace WelvaBex.UI.Window
{
    /// <summary>
    /// 历史牌局中的玩家信息视图
    /// </summary>
    public class HistoryItemPlayerView : MonoBehaviour
    {
        public Text NickNameView;
        public Text PlayerIdView;
        public Text ScoreView;
        public Text TotalScoreView;

        public void AppendTo(Transform parent, GameRecordInfo.PlayerInfo info)
        {
            // Without a parent nothing changes. With null info the texts are cleared, but the row
            // is not reparented.
            if (parent == null)
            {
                return;
            }
            if (info == null)
            {
                NickNameView.text = null;
                PlayerIdView.text = null;
                ScoreView.text = null;
                TotalScoreView.text = null;
                return;
            }
            NickNameView.text = info.NickName;
            PlayerIdView.text = string.Format("UID:{0}", info.Id);
            ScoreView.text = string.Format("本局:{0}", info.Score);
            TotalScoreView.text = string.Format("累计:{0}", info.Total);
            // worldPositionStays false keeps the row's local layout under the new parent.
            transform.SetParent(parent, false);
        }
    }
}
