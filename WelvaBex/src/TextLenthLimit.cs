/*
 * Cuts the text of this object's Text component to TextLength characters and adds "..." when it is
 * longer, at Start or whenever SetLength is called.
 */
using WelvaBex;
using WelvaBex.Scene;
using WelvaBex.Scene.GameTable;
using UnityEngine;
using UnityEngine.UI;
public class TextLenthLimit : MonoBehaviour {
    public int TextLength;
	// Use this for initialization
	void Start () {
        SetLength(TextLength);
	}
	
	public void SetLength(int i)
    {
        string text = this.gameObject.GetComponent<Text>().text;
        // With i = 5, "abcdefgh" becomes "abcde...". Text whose length is exactly i is left as it
        // is.
        if (this.gameObject.GetComponent<Text>().text.Length > i)
        {
            this.gameObject.GetComponent<Text>().text = text.Substring(0, i) + "...";
        }
        else
        { 
        return;
        }
    }
}
