/*
 * Runs the failure screen's share flow and counts one more wrong game each time the scene starts.
 * share captures a band of the screen into a PNG under persistentDataPath/shareImg and passes the
 * file path to the current Android activity. The capture runs as a coroutine so it can hide the
 * home object and wait for the end of the frame before reading pixels, which keeps home out of the
 * image. callBack receives a result string, logs it and loads the ShareBackScence scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShareFailedScript : MonoBehaviour
{
    private AndroidJavaObject jo;

    [SerializeField]
    private RectTransform shareTransform;

    [SerializeField]
    private GameObject home;

    private UserHelper userHelper;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        // Runs on every scene start, so reloading this scene adds another wrong game.
        userHelper.addUserWrongGameCount();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void share()
    {
        StartCoroutine(shareEnumerator());
    }

    IEnumerator shareEnumerator()
    {
        string path = Application.persistentDataPath + "/shareImg/";
        Debug.Log(path);
        // The directory is created only when missing, so later shares reuse it.
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        int width = Screen.width;
        // The capture width is the full screen, while the height comes from shareTransform and is
        // truncated to an int.
        int height = (int)shareTransform.rect.height;

        Debug.Log(width + " " + height + " " + path);

        home.SetActive(false);
        // ReadPixels reads the rendered frame, so it has to wait until rendering finishes, with
        // home already hidden.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Source y is Screen.height - height + rect.y / 2 + 100; for example, with a 1920 screen,
        // height 1200 and rect.y -600, that is 1920 - 1200 - 300 + 100 = 520.
        texture.ReadPixels(new Rect(0, Screen.height - height + shareTransform.rect.y / 2 + 100, width, Screen.height), 0, 0);
        texture.Apply();
        byte[] pngData = texture.EncodeToPNG();
        // The texture is freed once pngData holds the encoded bytes.
        Destroy(texture);
        // A new Guid name gives each capture its own file; nothing here removes older ones.
        path = path + System.Guid.NewGuid().ToString() + ".png";
        System.IO.File.WriteAllBytes(path, pngData);
        jo.Call("sharePicCallBack", "share", "callBack", path);
        home.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// Receives the share result as a string; content is only logged before the scene changes.
    /// </summary>
    public void callBack(string content)
    {
        Debug.Log("unity:" + content);
        SceneManager.LoadScene("ShareBackScence");
    }
}
