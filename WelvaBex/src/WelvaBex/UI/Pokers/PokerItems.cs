/*
 * Holds image slots for a card's number, back and mask, with Visible toggling its GameObject; the
 * large variant adds a lower number image, the small a win image and a text.
 */
using UnityEngine;
using UnityEngine.UI;
using SoldaRex;

namespace WelvaBex.UI.Pokers
{
    public class PokerItem : MonoBehaviour
    {
        public Image NumberView;
        public Image BackView;
        public Image MaskView;

        public bool Visible
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }

    public sealed class PokerItemLarge : PokerItem
    {
        public Image NumberDownView;
    }

    public sealed class PokerItemSmall : PokerItem
    {
        public Image WinView;
        public Text XingView;
    }
}
