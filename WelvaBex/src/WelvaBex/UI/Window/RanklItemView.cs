/*
 * One row of the rank list. Bind fills in the rank and score image numbers, nickname and uid, and
 * loads the avatar. On an instance flagged IsTop3, ranks 1 to 3 also activate the matching badge,
 * so TopViews is indexed by rank minus one; for example, rank 2 uses TopViews[1].
 */
using UnityEngine;
using UnityEngine.UI;

using WelvaBex.Arena;

using SoldaRex;

namespace WelvaBex.UI.Window
{
    public sealed class RanklItemView : MonoBehaviour
    {
        public ImageNum RankNumView;
        public Image AvatarView;
        public Text NicknameView;
        public Text UIDView;
        public ImageNum NumView;

        public bool IsTop3;

        public GameObject[] TopViews;

        public void Bind(RankTopsItem info)
        {
            if (this.IsTop3 && info.Rank <= 3 && info.Rank > 0)
                this.TopViews[info.Rank - 1].SetActive(true);

            this.RankNumView.CurrentNum = info.Rank;
            ImageLoader.Load(this.AvatarView, info.Avatar);
            this.NicknameView.text = info.Nickname;
            this.UIDView.text = info.Uid.ToString();
            this.NumView.CurrentNum = info.Num;
        }
    }
}
