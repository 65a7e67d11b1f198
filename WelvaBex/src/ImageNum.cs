/*
 * Draws an integer as a row of sprite images under this object's horizontal layout group.
 * Assigning CurrentNum stores the value and calls SetNum. SetNum destroys the previous children
 * and adds one image prefab per decimal digit, using Sprites[digit] scaled from native size. A
 * negative number gets negative_sprite in front, and an optional symbol sprite goes in front of
 * everything.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageNum : MonoBehaviour {

    public Sprite[] Sprites;
    public Sprite symbol;
    public HorizontalLayoutGroup LayoutGroup;
    public float Spacing;

    public float scale;

    public bool negative;
    public Sprite negative_sprite;

    /// <summary>
    /// Holds the value last assigned through CurrentNum and stays int.MinValue until the first
    /// assignment; calling SetNum directly does not change it.
    /// </summary>
    private int _currentNum = int.MinValue;

    public int CurrentNum
    {
        get { return _currentNum; }

        set
        {
            _currentNum = value;
            SetNum(_currentNum);
        }
    }

    void Awake()
    {

    }

    /// <summary>
    /// Example: -42 becomes "42", giving images 4 and 2, then a minus image moved to the front;
    /// with a symbol set, the final order is symbol, minus, 4, 2.
    /// </summary>
    public void SetNum(int num ) {

        // The flag is cleared again once the minus image is drawn, so it applies only to this
        // call.
        if(num < 0)
        { 
            num = -num;
            negative = true;
        }

        // Removes the images from the previous call so the digits do not pile up.
        if (transform.childCount!=0)
        {
            foreach (Transform tf in transform)
            {
                Destroy(tf.gameObject);
            }
        }

        // Falls back to the layout group on this same object when none was assigned.
        if (LayoutGroup==null)
        {
            LayoutGroup = GetComponent<HorizontalLayoutGroup>();
        }
        LayoutGroup.spacing = Spacing;
        string numStr = num.ToString();
        for (int i = 0; i <numStr.Length ; i++)
        {
            if (string.IsNullOrEmpty(numStr[i].ToString()))
            {
                break;
            }
            GameObject item = Instantiate(Resources.Load("Prefabs/UI/Image") as GameObject);
            item.transform.SetParent(this.gameObject.transform, false);
            item.transform.localScale = new Vector3(1,1,1);
            // Each character of the decimal string is a digit, so it indexes Sprites directly;
            // digit '7' uses Sprites[7].
            item.GetComponent<Image>().overrideSprite = Sprites[int.Parse(numStr[i].ToString())];
            item.GetComponent<Image>().SetNativeSize();
            // Scales the native size, e.g. a 40x60 sprite with scale 0.5 becomes 20x30.
            item.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(scale*item.GetComponent<Image>().rectTransform.rect.width ,scale* item.GetComponent<Image>().rectTransform.rect.height);

        }

        if (negative)
        {
            GameObject item = Instantiate(Resources.Load("Prefabs/UI/Image") as GameObject);
            item.transform.SetParent(this.gameObject.transform, false);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.GetComponent<Image>().overrideSprite = negative_sprite;
            item.GetComponent<Image>().SetNativeSize();
            item.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(scale * item.GetComponent<Image>().rectTransform.rect.width, scale * item.GetComponent<Image>().rectTransform.rect.height);
            // The minus image is created after the digits, so it is moved to the front here.
            item.transform.SetAsFirstSibling();
            negative = false;
        }


        if (symbol != null)
        {
            GameObject item = Instantiate(Resources.Load("Prefabs/UI/Image") as GameObject);
            item.transform.SetParent(this.gameObject.transform, false);
            item.transform.localScale = new Vector3(1, 1, 1);
            item.GetComponent<Image>().overrideSprite = symbol;
            item.GetComponent<Image>().SetNativeSize();
            item.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(scale * item.GetComponent<Image>().rectTransform.rect.width, scale * item.GetComponent<Image>().rectTransform.rect.height);
            // Moved first after the minus image, so the symbol ends up leftmost.
            item.transform.SetAsFirstSibling();
        }
    }
}
