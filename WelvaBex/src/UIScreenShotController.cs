/*
 * Captures what showCamera renders, saves it as a JPEG in the app's persistent data folder and
 * returns the path. OnClickShare passes that path to the platform share call. OnScreenShot sizes
 * the capture from the screen and can shrink it to fit WidthLimit and HeightLimit. ShotThumb
 * renders the camera into an offscreen texture, reads the pixels back and writes the file.
 * RootPath is static and set in Awake, so some instance must have woken before a capture runs.
 */
using DG.Tweening;
using SoldaRex.PlatformBridge;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class UIScreenShotController : MonoBehaviour
{
    public Camera showCamera;
    public float Scale = 1;
    public bool LimitSize;
    public int WidthLimit = 960;
    public int HeightLimit = 640;

    private static string RootPath;
    public void Awake()
    {
        RootPath = Application.persistentDataPath;
    }

    public void OnClickShare(string name)
    {
        WelvaBex.GameManager.PlayButtonSFX();
        PlatformManager.Current.Share(null, null, null, this.OnScreenShot(name));
    }
    public string ShotThumb(float _multiple, string _name, int _width = 130, int _height = 200)
    {
        // The size is the given size times _multiple, truncated. The defaults 130 by 200 at
        // multiple 2 give 260 by 400.
        int width = (int)(_width * _multiple);
        int height = (int)(_height * _multiple);
        RenderTexture rt = new RenderTexture(width, height, 24);
        showCamera.targetTexture = rt;
        showCamera.Render();
        // The camera target is cleared so the camera renders to the screen again.
        showCamera.targetTexture = null;

        // ReadPixels reads from the active render texture, so rt has to be active before the read.
        RenderTexture.active = rt;

        int Width = rt.width;
        int Height = rt.height;
        Texture2D tex = new Texture2D(Width, Height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Width, Height), 0, 0);
        Color32[] colors = tex.GetPixels32();
        tex.SetPixels32(colors);
        tex.Apply();
        byte[] buf = tex.EncodeToJPG();
        // Both textures are released once the bytes are taken.
        RenderTexture.active = null;
        Destroy(rt);
        Destroy(tex);

        // The file is named after _name plus .jpg, so a second capture with the same name
        // overwrites the first.
        var path = Path.Combine(RootPath + Path.AltDirectorySeparatorChar, _name + ".jpg");
        Debug.Log(path);
        File.WriteAllBytes(path, buf);
        return path;
    }

    public string OnScreenShot(string targetKey)
    {
        int width = Screen.width;
        int height = Screen.height;
        float scale = Scale;
        if (LimitSize)
        {
            if (WidthLimit > 0 && width * scale > WidthLimit)
            {
                // The scale shrinks by the factor the scaled size is over. With Scale=1 and width
                // 1920 against limit 960, scale becomes 0.5.
                scale *= WidthLimit / (width * scale);
            }
            // The height check uses the scale already reduced for width, so both limits hold. For
            // example, 1920 by 1440 with limits 960 by 640: width gives 0.5, the height is then
            // 720, and scale becomes 0.5 × 640/720 ≈ 0.444.
            if (HeightLimit > 0 && height * scale > HeightLimit)
            {
                scale *= HeightLimit / (height * scale);
            }
        }
        // The full screen size is passed with scale as the multiple, so ShotThumb does the
        // shrinking.
        var path = this.ShotThumb(scale, targetKey, width, height);
        Debug.LogWarning("截屏：" + path);
        return path;
    }
}
