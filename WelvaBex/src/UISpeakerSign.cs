using SoldaRex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Voice-message badge that shows the clip length and hides itself when the countdown reaches zero.
/// </summary>
public class UISpeakerSign : MonoBehaviour
{
    public Text Duration;
    public Image Icon;
    public GameObject Container;

    private float _duration;

    // Use this for initialization
    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        if(_duration > 0f)
        {
            // Counts down by the frame's own delta.
            _duration -= Time.deltaTime;
        }
        else
        {
            Container.SetActive(false);
        }
    }

    public void Show(string duration)
    {
        // The duration string is both parsed as seconds and shown as is, with a seconds mark
        // appended.
        _duration =(float)DataConverter.ToDouble(duration);
        Duration.text = duration + "\"";
        Container.SetActive(true);
    }

    public void Stop()
    {
        Container.SetActive(false);
    }
}
