/*
 * Drives the start menu. Start gets the Android activity and spawns the chosen character prefab.
 * It applies the saved sound state, then starts three things: initUserInfo for coins, the level
 * bar and the signed-in photo; a one-second repeating enertyInfo timer; and the endless MoveBg
 * loop. Sign-in results arrive through googleLogin or facebookLogin, which show the name, download
 * the photo and pass the account to UserHelper. The photo cache under
 * persistentDataPath/ImageCache is written by loadPhoto and read by initUserInfo on later
 * launches. Buttons call toMain, toLogin, openShop, voiceSwitch and addEnergy to switch scenes or
 * add them on top.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Text;
using System.IO;
using Facebook.Unity;
using Newtonsoft.Json;

public class StarScript : MonoBehaviour
{
    [SerializeField] private Image voiceImage;
    [SerializeField] private Text coinNum;
    [SerializeField] private Text userName;
    [SerializeField] private Image userPhoto;
    /// <summary>
    /// Shows energy as "n/5"; enertyInfo rewrites it every second.
    /// </summary>
    [SerializeField] private Text oppertUnity;
    [SerializeField] private Text userLevel;
    [SerializeField] private Text userLevelPress;


    /// <summary>
    /// Cache folder for profile photos, with files named by the hash code of the photo URL, so
    /// loadPhoto and initUserInfo must build the file name the same way.
    /// </summary>
    private string path;
    private UserInfoVo userInfo;
    private UserHelper userHelper;
    /// <summary>
    /// Current Android activity, which openShop calls for prices; Start looks it up through
    /// UnityPlayer, so it exists only on an Android player.
    /// </summary>
    private AndroidJavaObject jo;

    /// <summary>
    /// Filled by openShop from the activity's JSON price list just before the shop scene is added.
    /// </summary>
    [HideInInspector] public string[] prices;

    [SerializeField] private Text playerTitle;

    /// <summary>
    /// Spawned character instance; loginMethod destroys and replaces it when its tag is not
    /// unlocked for the signed-in account.
    /// </summary>
    private GameObject player;

    [SerializeField] private Text loadTip;

    [SerializeField] private Text energyTime;

    [SerializeField] private Image levelPress;

    [SerializeField] private GameObject cloudLeft;
    [SerializeField] private GameObject cloudRight;
    [SerializeField] private GameObject treeLeft;
    [SerializeField] private GameObject treeRight;
    [SerializeField] private GameObject railing;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");

        this.path = Application.persistentDataPath + "/ImageCache/";
        this.userHelper = new UserHelper();
        this.userHelper.initUser();
        GameObject currentPlayer = this.getPlayer();
        this.playerTitle.text = currentPlayer.GetComponent<MainPlayer>().title;
        // Spawned at the prefab's own local position with no parent, then scaled to 0.7;
        // loginMethod repeats these exact steps when it swaps the character, so both places must
        // change together.
        this.player = Instantiate(currentPlayer, currentPlayer.transform.localPosition, Quaternion.identity);
        this.player.transform.localScale = new Vector3(0.7f, 0.7f);

        if (this.userHelper.getAudioSource())
        {
            // The icon is set to match the saved sound state, so the toggle is correct before
            // voiceSwitch is first pressed.
            this.voiceImage.sprite = Resources.Load<Sprite>("Pic/ON");
            this.transform.GetComponent<AudioSource>().Play();
        }
        else
        {
            this.voiceImage.sprite = Resources.Load<Sprite>("Pic/OFF");
        }

        StartCoroutine(this.initUserInfo());

        // Called by name, so renaming enertyInfo also requires changing this string; the first run
        // comes after one second, then it repeats every second.
        this.InvokeRepeating("enertyInfo", 1.0f, 1.0f);

        StartCoroutine(this.MoveBg());
    }

    /// <summary>
    /// Endless back-and-forth of five background pieces, each with its own direction flag. Clouds
    /// move sideways by -123 and -115, trees rise by 20 and the railing drops by 47, at 10 or 15
    /// units per second. Vector3.MoveTowards returns the target exactly once it is within one step,
    /// which is why exact equality is enough to flip the direction. The loop stops only when the
    /// object is disabled or destroyed.
    /// </summary>
    IEnumerator MoveBg()
    {
        bool cloudLeftDirection = true;
        bool cloudRightDirection = true;
        bool treeLeftDirection = true;
        bool treeRightDirection = true;
        bool railingDirection = true;
        float speedLeft = 10;
        float speedRight = 15;
        // Start positions are captured once, so every cycle returns to where each piece was when
        // the coroutine began.
        Vector3 cloudLeftInitPostion = this.cloudLeft.transform.localPosition;
        Vector3 cloudRightInitPostion = this.cloudRight.transform.localPosition;
        Vector3 treeLeftInitPostion = this.treeLeft.transform.localPosition;
        Vector3 treeRightInitPostion = this.treeRight.transform.localPosition;
        Vector3 railingInitPostion = this.railing.transform.localPosition;
        while (true)
        {
            // The step per frame is deltaTime times speed, so at 10 units per second a 123-unit
            // cloud swing takes about 12.3 seconds each way.
            float time = Time.deltaTime;

            Vector3 cloudLeftPostion = this.cloudLeft.transform.localPosition;
            if (cloudLeftDirection)
            {
                // The target is built from x and y only, so its z is 0 and z is also drawn toward
                // 0.
                this.cloudLeft.transform.localPosition = Vector3.MoveTowards(cloudLeftPostion, new Vector3(cloudLeftInitPostion.x - 123, cloudLeftInitPostion.y), time * speedLeft);
                if (this.cloudLeft.transform.localPosition.x == (cloudLeftInitPostion.x - 123))
                {
                    cloudLeftDirection = false;
                }
            }
            else
            {
                this.cloudLeft.transform.localPosition = Vector3.MoveTowards(cloudLeftPostion, cloudLeftInitPostion, time * speedLeft);
                if (this.cloudLeft.transform.localPosition.x == cloudLeftInitPostion.x)
                {
                    cloudLeftDirection = true;
                }
            }

            Vector3 cloudRightPostion = this.cloudRight.transform.localPosition;
            if (cloudRightDirection)
            {
                this.cloudRight.transform.localPosition = Vector3.MoveTowards(cloudRightPostion, new Vector3(cloudRightInitPostion.x - 115, cloudRightInitPostion.y), time * speedRight);
                if (this.cloudRight.transform.localPosition.x == (cloudRightInitPostion.x - 115))
                {
                    cloudRightDirection = false;
                }
            }
            else
            {
                this.cloudRight.transform.localPosition = Vector3.MoveTowards(cloudRightPostion, cloudRightInitPostion, time * speedRight);
                if (this.cloudRight.transform.localPosition.x == cloudRightInitPostion.x)
                {
                    cloudRightDirection = true;
                }
            }

            Vector3 treeLeftPostion = this.treeLeft.transform.localPosition;
            if (treeLeftDirection)
            {
                this.treeLeft.transform.localPosition = Vector3.MoveTowards(treeLeftPostion, new Vector3(treeLeftInitPostion.x, treeLeftInitPostion.y + 20), time * speedLeft);
                if (this.treeLeft.transform.localPosition.y == (treeLeftInitPostion.y + 20))
                {
                    treeLeftDirection = false;
                }
            }
            else
            {
                this.treeLeft.transform.localPosition = Vector3.MoveTowards(treeLeftPostion, treeLeftInitPostion, time * speedLeft);
                if (this.treeLeft.transform.localPosition.y == treeLeftInitPostion.y)
                {
                    treeLeftDirection = true;
                }
            }

            Vector3 treeRightPostion = this.treeRight.transform.localPosition;
            if (treeRightDirection)
            {
                this.treeRight.transform.localPosition = Vector3.MoveTowards(treeRightPostion, new Vector3(treeRightInitPostion.x, treeRightInitPostion.y + 20), time * speedRight);
                if (this.treeRight.transform.localPosition.y == (treeRightInitPostion.y + 20))
                {
                    treeRightDirection = false;
                }
            }
            else
            {
                this.treeRight.transform.localPosition = Vector3.MoveTowards(treeRightPostion, treeRightInitPostion, time * speedRight);
                if (this.treeRight.transform.localPosition.y == treeRightInitPostion.y)
                {
                    treeRightDirection = true;
                }
            }

            Vector3 railingPostion = this.railing.transform.localPosition;
            if (railingDirection)
            {
                this.railing.transform.localPosition = Vector3.MoveTowards(railingPostion, new Vector3(railingInitPostion.x, railingInitPostion.y - 47), time * speedLeft);
                if (this.railing.transform.localPosition.y == (railingInitPostion.y - 47))
                {
                    railingDirection = false;
                }
            }
            else
            {
                this.railing.transform.localPosition = Vector3.MoveTowards(railingPostion, railingInitPostion, time * speedLeft);
                if (this.railing.transform.localPosition.y == railingInitPostion.y)
                {
                    railingDirection = true;
                }
            }

            // Waiting for the end of the frame makes each piece move once per rendered frame.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Energy caps at 5, and one point returns every 300 seconds; below the cap, the time to the
    /// next point is shown. Example: getEnergyLastTimeDif returning 75 gives t = 225, minute 3,
    /// second 45, and the text "03:45+1". The leading "0" is literal, which fits the single-digit
    /// minutes that t between 0 and 300 produces.
    /// </summary>
    private void enertyInfo()
    {
        int energy = this.userHelper.getEnergy();
        this.oppertUnity.text = string.Format("{0}/5", energy.ToString());
        if (energy < 5)
        {
            int t = 300 - this.userHelper.getEnergyLastTimeDif();
            int minute = t / 60;
            int second = t - minute * 60;
            this.energyTime.text = String.Format("0{0}:{1}{2}", minute, second < 10 ? "0" + second : second.ToString(), "+1");
            this.energyTime.gameObject.SetActive(true);
        }
        else
        {
            this.energyTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the Resources prefab whose name ends in the tag UserHelper stores; it returns the
    /// prefab asset, not a scene object, and null when no prefab has that name.
    /// </summary>
    private GameObject getPlayer()
    {
        string tag = this.userHelper.getUserTag();
        return Resources.Load<GameObject>(string.Format("prefab/main_player_{0}", tag));
    }

    /// <summary>
    /// Fills coins, level and progress bar from UserHelper at once. For a signed-in user it then
    /// restores the name and photo from the JSON saved under GameKey.userInfo.
    /// </summary>
    IEnumerator initUserInfo()
    {
        this.coinNum.text = this.userHelper.getCoins().ToString();

        this.userLevel.text = string.Format("LV{0}", this.userHelper.getUserLevel());

        string press = this.userHelper.getUserLevelPress();

        this.userLevelPress.text = press;

        // Progress is stored as "current/total", so "3/10" gives a fill of 0.3; the float cast
        // keeps this from being integer division, which would give 0.
        string[] pressParts = press.Split('/');

        float amount = Convert.ToInt32(pressParts[0]) / (float)Convert.ToInt32(pressParts[1]);

        this.levelPress.fillAmount = amount;

        if (this.userHelper.isLogin())
        {
            this.userInfo = JsonConvert.DeserializeObject<UserInfoVo>(PlayerPrefs.GetString(GameKey.userInfo));

            this.userName.text = this.userInfo.tname;

            string filePath = string.Empty;
            // A photo cached by loadPhoto is read from disk through a file URL; otherwise it is
            // downloaded from its original URL, and this path does not write it back to the cache.
            if (File.Exists(this.path + this.userInfo.tphoto.GetHashCode()))
            {
                filePath = "file:////" + this.path + this.userInfo.tphoto.GetHashCode();
            }
            else
            {
                filePath = this.userInfo.tphoto;
            }

            WWW www = new WWW(filePath);

            // Resumes when the request finishes; the texture then becomes a sprite with its pivot
            // at the bottom-left corner.
            yield return www;

            Texture2D tex2D = www.texture;
            www.Dispose();

            this.userPhoto.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0, 0));
            // The photo object stays hidden until a texture has been assigned.
            this.userPhoto.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Play button: with no energy, the energy scene is added on top of this one, after the
    /// transform's tag is passed through setEnergyTag. Otherwise one point is spent before the main
    /// scene replaces this one.
    /// </summary>
    public void toMain()
    {
        int energy = this.userHelper.getEnergy();
        if (energy <= 0)
        {
            this.userHelper.setEnergyTag(this.transform.tag);
            SceneManager.LoadSceneAsync("EnergyScence", LoadSceneMode.Additive);
        }
        else
        {
            this.userHelper.useEnergy();
            SceneManager.LoadSceneAsync("mainScence");
        }
    }

    /// <summary>
    /// Signed-in users go to the profile scene; other users get the login scene added on top, after
    /// this object's tag is passed through setGoogleTag.
    /// </summary>
    public void toLogin()
    {
        if (this.userHelper.isLogin())
        {
            SceneManager.LoadScene("playerInfoScence");
        }
        else
        {
            this.userHelper.setGoogleTag(this.transform.tag);
            SceneManager.LoadScene("loginScence", LoadSceneMode.Additive);
        }
    }

    /// <summary>
    /// Toggles on the saved "on"/"off" string; any other value, including nothing saved yet, counts
    /// as off and turns sound on.
    /// </summary>
    public void voiceSwitch()
    {
        if (PlayerPrefs.GetString(GameKey.voiceState) == "on")
        {
            this.voiceImage.sprite = Resources.Load<Sprite>("Pic/OFF");
            PlayerPrefs.SetString(GameKey.voiceState, "off");
            transform.GetComponent<AudioSource>().Stop();
        }
        else
        {
            this.voiceImage.sprite = Resources.Load<Sprite>("Pic/ON");
            PlayerPrefs.SetString(GameKey.voiceState, "on");
            transform.GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Shows the name and starts the photo download at once, while loginMethod registers the
    /// account with platform code 2; facebookLogin passes 1.
    /// </summary>
    public void googleLogin(LoginVo loginVo)
    {
        this.userName.text = loginVo.userName;
        StartCoroutine(this.loadPhoto(loginVo.photo));
        this.loginMethod(loginVo.uid, loginVo.userName, loginVo.photo, 2, loginVo.token);
    }

    public void facebookLogin(FaceBookUserInfoVo vo)
    {
        this.userName.text = vo.name;
        StartCoroutine(this.loadPhoto(vo.picture.data.url));
        this.loginMethod(vo.id, vo.name, vo.picture.data.url, 1, vo.access_token);
    }

    /// <summary>
    /// Downloads the photo and shows it, then writes it as a PNG named by the URL's hash code so
    /// initUserInfo can read it from disk next time; the folder is created on first use.
    /// </summary>
    IEnumerator loadPhoto(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Texture2D tex2D = www.texture;
        www.Dispose();
        this.userPhoto.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0, 0));
        if (!Directory.Exists(this.path))
        {
            Directory.CreateDirectory(this.path);
        }

        byte[] pngData = tex2D.EncodeToPNG();
        File.WriteAllBytes(this.path + url.GetHashCode(), pngData);
        this.userPhoto.gameObject.SetActive(true);
    }

    /// <summary>
    /// Acts only when the response stat equals 10000. Coins are then refreshed, and if the spawned
    /// character's tag is not unlocked, it is replaced by the prefab UserHelper now names, using
    /// the same spawn steps as Start.
    /// </summary>
    private void loginMethod(string tuid, string tname, string tphoto, int tplat, string ttoken)
    {
        LoginResponse response = this.userHelper.loginMethod(tuid, tname, tphoto, tplat, ttoken);
        if (response.stat == 10000)
        {
            this.flushCoins();

            if (!this.userHelper.getUnlockPlayer(this.player.tag))
            {
                Destroy(this.player);
                GameObject currentPlayer = this.getPlayer();
                this.playerTitle.text = currentPlayer.GetComponent<MainPlayer>().title;
                this.player = Instantiate(currentPlayer, currentPlayer.transform.localPosition, Quaternion.identity);
                this.player.transform.localScale = new Vector3(0.7f, 0.7f);
            }
        }
    }

    /// <summary>
    /// Asks the Android activity for prices as a JSON string array and stores them in prices. It
    /// then passes this object's tag through setShopTag and adds the shop scene on top.
    /// </summary>
    public void openShop()
    {
        string priceJson = this.jo.Call<string>("getPrice");
        Debug.Log("unity:" + priceJson);
        this.prices = JsonConvert.DeserializeObject<string[]>(priceJson);
        this.userHelper.setShopTag(this.transform.tag);
        SceneManager.LoadSceneAsync("ShopScence", LoadSceneMode.Additive);
    }

    //刷新金币
    public void flushCoins()
    {
        this.coinNum.text = this.userHelper.getCoins().ToString();
    }

    public void flushEnergy()
    {
        // Writes only the bare count; the next enertyInfo tick, at most a second later, restores
        // the "n/5" form.
        this.oppertUnity.text = this.userHelper.getEnergy().ToString();
    }

    public void toChangePlayer()
    {
        SceneManager.LoadScene("playerChangeScence");
    }

    public void addEnergy()
    {
        // Unlike toMain, which uses <= 0, this opens the energy overlay only when energy is
        // exactly zero; at any other value the press does nothing.
        int energy = this.userHelper.getEnergy();
        if (energy == 0)
        {
            this.userHelper.setEnergyTag(this.transform.tag);
            SceneManager.LoadSceneAsync("EnergyScence", LoadSceneMode.Additive);
        }
    }
}
