/*
 * Controls the success screen. Start picks a layout for three, four or five answered questions,
 * loads the matching background, fills the labels from PlayerPrefs, plays the audio source when it
 * is enabled, and starts loading the logged-in user's name and photo. The photo comes from a local
 * cache file when one exists and from the stored photo URL otherwise. share captures a band of the
 * screen into a PNG under shareImg with the home button hidden, then passes the path to the
 * activity's sharePic. toMain uses the same energy gate as the failure screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json;

public class ShareSuccessScript : MonoBehaviour
{
    private AndroidJavaObject jo;

    [SerializeField]
    private Text question1;

    [SerializeField]
    private Text question2;

    [SerializeField]
    private Text question3;

    [SerializeField]
    private Text question4;

    [SerializeField]
    private Text question5;

    [SerializeField]
    private RectTransform shareTransform;

    [SerializeField]
    private Image bg;

    [SerializeField]
    private GameObject homeBtn;

    private UserHelper userHelper;

    [SerializeField]
    Text userName;

    [SerializeField]
    Image userPhoto;

    /// <summary>
    /// Folder of cached user photos, each file named by the hash code of the photo URL string.
    /// </summary>
    string path;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        path = Application.persistentDataPath + "/ImageCache/";

        int questionCount = userHelper.getQuestionCount();
        // A count of 4 hides the fifth label and moves the rest, and 3 hides labels four and five.
        // Any other value, 5 included, keeps the five-label layout as placed in the scene.
        switch (questionCount)
        {
            case 4:
                question5.gameObject.SetActive(false);
                bg.sprite = Resources.Load<Sprite>("Pic/share-success-BG-4");
                question1.transform.localPosition = new Vector3(-61f, 205f);
                question2.transform.localPosition = new Vector3(48f, 30f);
                question3.transform.localPosition = new Vector3(-61f, -152f);
                question4.transform.localPosition = new Vector3(67.7f, -343f);
                break;
            case 3:
                question5.gameObject.SetActive(false);
                question4.gameObject.SetActive(false);
                bg.sprite = Resources.Load<Sprite>("Pic/share-success-BG-3");
                question1.transform.localPosition = new Vector3(0f, 129f);
                question2.transform.localPosition = new Vector3(-39.6f, -84f);
                question3.transform.localPosition = new Vector3(13.75f, -311f);
                break;
            default:

                bg.sprite = Resources.Load<Sprite>("Pic/share-success-BG-5");
                break;
        }
        // All five texts are assigned, including labels hidden above.
        question1.text = PlayerPrefs.GetString(GameKey.successQuestion1);
        question2.text = PlayerPrefs.GetString(GameKey.successQuestion2);
        question3.text = PlayerPrefs.GetString(GameKey.successQuestion3);
        question4.text = PlayerPrefs.GetString(GameKey.successQuestion4);
        question5.text = PlayerPrefs.GetString(GameKey.successQuestion5);

        if (userHelper.getAudioSource())
        {
            transform.GetComponent<AudioSource>().Play();
        }

        StartCoroutine(initUserInfo());
    }

    IEnumerator initUserInfo()
    {
        if (userHelper.isLogin())
        {
            // The user info is stored as JSON under GameKey.userInfo and parsed with Newtonsoft.
            UserInfoVo userInfo = JsonConvert.DeserializeObject<UserInfoVo>(PlayerPrefs.GetString(GameKey.userInfo));

            userName.text = userInfo.tname;

            string filePath = string.Empty;
            // The cache is only read here; nothing in this method writes a downloaded photo into
            // it.
            if (System.IO.File.Exists(path + userInfo.tphoto.GetHashCode()))
            {
                filePath = "file:////" + path + userInfo.tphoto.GetHashCode();
            }
            else
            {
                filePath = userInfo.tphoto;
            }

            WWW www = new WWW(filePath);
            // The coroutine resumes once the WWW request has finished.
            yield return www;
            // The texture is taken before Dispose releases the request.
            Texture2D tex2D = www.texture;
            www.Dispose();
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            userPhoto.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0, 0));
            userPhoto.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void home()
    {
        SceneManager.LoadScene("startScence");
    }

    public void share()
    {
        StartCoroutine(shareEnumerator());
    }

    public void toMain()
    {
        int energy = userHelper.getEnergy();
        // Each new game costs one energy; at zero, this object's tag is stored and EnergyScence is
        // loaded additively over this scene.
        if (energy > 0)
        {
            userHelper.useEnergy();
            SceneManager.LoadScene("mainScence");
        }
        else
        {
            userHelper.setEnergyTag(transform.tag);
            SceneManager.LoadSceneAsync("EnergyScence", LoadSceneMode.Additive);
        }
    }

    IEnumerator shareEnumerator()
    {
        string path = Application.persistentDataPath + "/shareImg/";
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }
        int width = Screen.width;
        int height = (int)shareTransform.rect.height;

        Debug.Log(width + " " + height + " " + path);

        homeBtn.SetActive(false);
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        // The capture starts at 18% of screen height plus 25; for example, on a 1920-pixel screen
        // that is 345.6 + 25 = 370.6.
        texture.ReadPixels(new Rect(0, Screen.height * 0.18f + 25f, width, Screen.height), 0, 0);
        texture.Apply();
        byte[] pngData = texture.EncodeToPNG();
        Destroy(texture);
        path = path + System.Guid.NewGuid().ToString() + ".png";
        System.IO.File.WriteAllBytes(path, pngData);
        // The activity receives "2" and the PNG path.
        jo.Call("sharePic", "2", path);
        homeBtn.SetActive(true);
        yield return null;
    }
}
