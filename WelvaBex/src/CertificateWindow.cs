/*
 * A window component with four text views for a nickname, prize info, prize name and time.
 */
using UnityEngine;
using UnityEngine.UI;

public class CertificateWindow:MonoBehaviour
{
    public Text NickName;
    public Text PrizeInfo;
    public Text PrizeName;
    public Text Time;


    public void SetWindowData(UIWindowControllerMessage msg)
    {
    }

}
