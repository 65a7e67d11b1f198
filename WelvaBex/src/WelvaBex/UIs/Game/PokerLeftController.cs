/*
 * Shows how many cards are left as 剩N张 and makes the panel visible on every update; Hide turns the
 * panel off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WelvaBex.UIs.Game
{
    public class PokerLeftController :MonoBehaviour
    {
        public Text LeftText;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Show(int pokerLeft)
        {
            gameObject.SetActive(true);
            LeftText.text = "剩"+ pokerLeft +"张";
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
