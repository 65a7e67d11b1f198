/*
 * An effect that animates an image in and out and then destroys its own GameObject. Fly mode
 * slides and fades the image across; Show mode scales and fades it. Awake swaps in KingImg when
 * the table controller reports king mode.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using WelvaBex.Scene.GameTable;

namespace WelvaBex.UIs.Effect
{
    public class UIGameEffect_Text : UIGameEffectBase
    {
        public Image Text;
        public Image KingImg;
        public GameTableTypeContorller CurrentTableTypeContorller;
        public float DefAlpha;
        public float Duration = 0.25f;
        public float DestroyDelay = 0.25f;
        public UIGameEffectTextMode Mode = UIGameEffectTextMode.Show;
        // Use this for initialization
        void Awake()
        {
            // Without a table controller, the image assigned to Text is used.
            if (CurrentTableTypeContorller == null)
            {
                return;
            }
            if (CurrentTableTypeContorller.CurrentIsKing)
            {
                Text = KingImg;
            }
        }
        public override void Play()
        {
            // The image starts at DefAlpha and fades up to 1.
            var col = Text.color;
            col.a = DefAlpha;
            Text.color = col;
            if (Mode == UIGameEffectTextMode.Fly)
            {
                // Fly mode slides in from x=100 to 0, holds for DestroyDelay, then slides out
                // to -100.
                Text.transform.localPosition = new Vector3(100, -70);
                // The image stays hidden until the fade-in starts, when OnStart shows it.
                Text.gameObject.SetActive(false);
                Text.transform.DOLocalMoveX(0, Duration);
                // With the defaults, the image arrives after 0.25 s, holds for 0.25 s and leaves
                // over 0.25 s, so it is destroyed at about 0.75 s.
                Text.DOFade(1, Duration).OnStart(() => { Text.gameObject.SetActive(true); }).OnComplete(() =>
                {
                    Text.transform.DOLocalMoveX(-100, Duration).SetDelay(DestroyDelay).SetEase(Ease.OutCubic);
                    Text.DOFade(0, Duration).SetDelay(DestroyDelay).OnComplete(() =>
                    {
                        Destroy(this.gameObject);
                    });
                });
            }
            else
            {
                Text.gameObject.SetActive(false);
                // From() makes the image grow from 0.6 to its current scale.
                Text.transform.DOScale(0.6f, Duration).From();
                // With the defaults, the fade-in takes 0.125 s, then after a 0.125 s hold it
                // scales to 1.2 and fades out over 0.0625 s before the object is destroyed.
                Text.DOFade(1, Duration / 2).OnStart(() => { Text.gameObject.SetActive(true); }).OnComplete(() =>
                {
                    Text.transform.DOScale(1.2f, Duration / 4).SetDelay(DestroyDelay / 2).SetEase(Ease.OutCubic);
                    Text.DOFade(0, Duration / 4).SetDelay(DestroyDelay / 2).OnComplete(() =>
                    {
                        Destroy(this.gameObject);
                    });
                });
            }
        }
    }
}
