/*
 * Shows a loading spinner with a text label. Start spins the indicator one full turn every 0.7
 * seconds at constant speed, repeating. SetActive switches the object only when its state differs,
 * and Text reads or writes the label.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadingView : MonoBehaviour
{
    [SerializeField]
    private Image Indicator;

    [SerializeField]
    private Text Label;

    public float Speed = 600;

    private void Start()
    {
        Indicator.transform.DOLocalRotate(new Vector3(0, 0, -360), 0.7f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(int.MaxValue);
    }

    public void SetActive(bool active)
    {
        if (gameObject.activeSelf != active)
        {
            gameObject.SetActive(active);
        }
    }

    public string Text
    {
        get { return Label.text; }
        set { Label.text = value; }
    }
}
