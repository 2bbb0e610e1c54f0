/*
 * Controls the character selection screen. Start reads the current character key from UserHelper,
 * spawns its preview prefab, fills the title, bonus text and coin count, wires the action button
 * and starts a looping background animation. The tile scripts drive the rest: flushPlayer clears
 * highlights, changeBtn sets the action state and changePlayer swaps the preview. useBtnClick then
 * acts on the stored state. Buying takes coins and unlocks the tile. When coins run short,
 * openShop gets a price list from the Android activity and loads the shop scene on top.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerChangeScript : MonoBehaviour
{
    private UserHelper userHelper;
    /// <summary>
    /// The preview instance; changePlayer destroys it and makes a new one.
    /// </summary>
    private GameObject usePlayer;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text coins;
    private AndroidJavaObject jo;
    [HideInInspector]
    public string[] prices;
    [SerializeField]
    private GameObject buyObj;
    /// <summary>
    /// The previewed character and its price. The price stays 0 until a tile calls changePlayer.
    /// </summary>
    private string showPlayerTag;
    private int showPlayerPrice;
    [SerializeField]
    private Text desc;
    /// <summary>
    /// Always one of "using", "use" or "buy", and also the sprite name under Pic/ that changeBtn
    /// loads.
    /// </summary>
    private string btnState = "using";
    [SerializeField]
    private GameObject cloudLeft;
    [SerializeField]
    private GameObject cloudRight;
    [SerializeField]
    private GameObject treeLeft;
    [SerializeField]
    private GameObject treeRight;
    // Start is called before the first frame update
    void Start()
    {
        // Needs the Android player's current activity; openShop calls into it later.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        string _tag = userHelper.getUserTag();
        GameObject playerPrefab = Resources.Load<GameObject>(string.Format("prefab/main_player_{0}", _tag));
        usePlayer = Instantiate(playerPrefab, new Vector3(0, 1), Quaternion.identity);
        title.text = usePlayer.GetComponent<MainPlayer>().title;
        // The bonus text comes from the third '_'-separated part of the prefab name. For example,
        // main_player_history gives "history", so the text says to answer history questions.
        // "almighty" shows "All" instead, and "normal" shows nothing.
        string[] names = playerPrefab.name.Split('_');
        string _type = names[2];
        if (_type == "normal")
        {
            desc.text = string.Empty;
        }
        else if (_type == "almighty")
        {
            desc.text = string.Format("Get 10% bonus coins when \n answer {0} questions correctly", "All");
        }
        else
        {
            desc.text = string.Format("Get 10% bonus coins when \n answer {0} questions correctly", _type);
        }
        coins.text = userHelper.getCoins().ToString();
        buyObj.GetComponent<Button>().onClick.AddListener(useBtnClick);
        showPlayerTag = userHelper.getUserTag();
        if (userHelper.getAudioSource())
        {
            transform.GetComponent<AudioSource>().Play();
        }
        StartCoroutine(MoveBg());
    }
    /// <summary>
    /// Runs for the life of the component and moves four decorations back and forth. The left cloud
    /// travels 123 units left at speed 10, the right cloud 115 units left at 15, and both trees 20
    /// units up at 10 and 15. Direction flips on exact equality, which works because MoveTowards
    /// returns the target exactly once it is within the step. At 60 fps the left cloud moves about
    /// 0.167 per frame, so one leg takes about 12.3 s.
    /// </summary>
    IEnumerator MoveBg()
    {
        bool cloudLeftDirection = true;
        bool cloudRightDirection = true;
        bool treeLeftDirection = true;
        bool treeRightDirection = true;
        float speedLeft = 10;
        float speedRight = 15;
        Vector3 cloudLeftInitPostion = cloudLeft.transform.localPosition;
        Vector3 cloudRightInitPostion = cloudRight.transform.localPosition;
        Vector3 treeLeftInitPostion = treeLeft.transform.localPosition;
        Vector3 treeRightInitPostion = treeRight.transform.localPosition;
        while (true)
        {
            float time = Time.deltaTime;
            //left move
            Vector3 cloudLeftPostion = cloudLeft.transform.localPosition;

            if (cloudLeftDirection)
            {
                cloudLeft.transform.localPosition = Vector3.MoveTowards(cloudLeftPostion,
                    new Vector3(cloudLeftInitPostion.x - 123, cloudLeftInitPostion.y),
                    time * speedLeft);
                if (cloudLeft.transform.localPosition.x == cloudLeftInitPostion.x - 123)
                {
                    cloudLeftDirection = false;
                }
            }
            else
            {
                cloudLeft.transform.localPosition = Vector3.MoveTowards(cloudLeftPostion,
                    cloudLeftInitPostion,
                    time * speedLeft);
                if (cloudLeft.transform.localPosition.x == cloudLeftInitPostion.x)
                {
                    cloudLeftDirection = true;
                }
            }

            //right move
            Vector3 cloudRightPostion = cloudRight.transform.localPosition;

            if (cloudRightDirection)
            {
                cloudRight.transform.localPosition = Vector3.MoveTowards(cloudRightPostion,
                    new Vector3(cloudRightInitPostion.x - 115, cloudRightInitPostion.y),
                    time * speedRight);
                if (cloudRight.transform.localPosition.x == cloudRightInitPostion.x - 115)
                {
                    cloudRightDirection = false;
                }
            }
            else
            {
                cloudRight.transform.localPosition = Vector3.MoveTowards(cloudRightPostion,
                    cloudRightInitPostion,
                    time * speedRight);
                if (cloudRight.transform.localPosition.x == cloudRightInitPostion.x)
                {
                    cloudRightDirection = true;
                }
            }

            //left move
            Vector3 treeLeftPostion = treeLeft.transform.localPosition;

            if (treeLeftDirection)
            {
                treeLeft.transform.localPosition = Vector3.MoveTowards(treeLeftPostion,
                    new Vector3(treeLeftInitPostion.x, treeLeftInitPostion.y + 20),
                    time * speedLeft);
                if (treeLeft.transform.localPosition.y == treeLeftInitPostion.y + 20)
                {
                    treeLeftDirection = false;
                }
            }
            else
            {
                treeLeft.transform.localPosition = Vector3.MoveTowards(treeLeftPostion,
                    treeLeftInitPostion,
                    time * speedLeft);
                if (treeLeft.transform.localPosition.y == treeLeftInitPostion.y)
                {
                    treeLeftDirection = true;
                }
            }
            //right move
            Vector3 treeRightPostion = treeRight.transform.localPosition;

            if (treeRightDirection)
            {
                treeRight.transform.localPosition = Vector3.MoveTowards(treeRightPostion,
                    new Vector3(treeRightInitPostion.x, treeRightInitPostion.y + 20),
                    time * speedRight);
                if (treeRight.transform.localPosition.y == treeRightInitPostion.y + 20)
                {
                    treeRightDirection = false;
                }
            }
            else
            {
                treeRight.transform.localPosition = Vector3.MoveTowards(treeRightPostion,
                    treeRightInitPostion,
                    time * speedRight);
                if (treeRight.transform.localPosition.y == treeRightInitPostion.y)
                {
                    treeRightDirection = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Loading the shop additively keeps this scene loaded under it. The object's tag is stored
    /// through setShopTag before the load.
    /// </summary>
    public void openShop()
    {
        string priceJson = jo.Call<string>("getPrice");
        Debug.Log("unity:" + priceJson);
        prices = JsonConvert.DeserializeObject<string[]>(priceJson);
        userHelper.setShopTag(transform.tag);
        SceneManager.LoadSceneAsync("ShopScence", LoadSceneMode.Additive);
    }

    public void flushCoins()
    {
        coins.text = userHelper.getCoins().ToString();
    }

    /// <summary>
    /// Resets every tile tagged "playerChangeChil" to the plain frame.
    /// </summary>
    public void flushPlayer()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("playerChangeChil");
        foreach (var player in players)
        {
            player.GetComponent<PlayerChangePlayerScript>().changeBg();
        }
    }

    /// <summary>
    /// The argument is both a sprite name and the state that useBtnClick tests, so it must be one
    /// of "using", "use" or "buy".
    /// </summary>
    public void changeBtn(string imgPath)
    {
        buyObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/" + imgPath);
        btnState = imgPath;
    }

    /// <summary>
    /// Does not change btnState; the calling tile sets it through changeBtn first. The old preview
    /// is destroyed before the new one is spawned at (0,1).
    /// </summary>
    public void changePlayer(string tag, int _showPlayerPrice)
    {
        Destroy(usePlayer);
        GameObject playerPrefab = Resources.Load<GameObject>(string.Format("prefab/main_player_{0}", tag));
        usePlayer = Instantiate(playerPrefab, new Vector3(0, 1), Quaternion.identity);
        title.text = usePlayer.GetComponent<MainPlayer>().title;
        string[] names = playerPrefab.name.Split('_');
        string _type = names[2];
        if (_type == "normal")
        {
            desc.text = string.Empty;
        }
        else if (_type == "almighty")
        {
            desc.text = string.Format("Get 10% bonus coins when \n answer {0} questions correctly", "All");
        }
        else
        {
            desc.text = string.Format("Get 10% bonus coins when \n answer {0} questions correctly", _type);
        }
        showPlayerTag = tag;
        showPlayerPrice = _showPlayerPrice;
    }

    /// <summary>
    /// "using" does nothing. "use" makes the preview the current character and shows the "using"
    /// sprite. "buy" with enough coins takes the price; for example, 1200 coins buying almighty at
    /// 1000 leaves 200. It then unlocks the character, switches to "using" and calls the matching
    /// tile's unLockPlayer, which also sets it as current. Without enough coins it opens the shop.
    /// Both buy outcomes then call updateMethod.
    /// </summary>
    private void useBtnClick()
    {
        Debug.Log(btnState + " " + showPlayerTag + " " + showPlayerPrice);
        if (btnState == "use")
        {
            userHelper.setUserTag(showPlayerTag);
            buyObj.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/using");
        }
        else if (btnState == "buy")
        {
            int _coins = userHelper.getCoins();
            if (_coins >= showPlayerPrice)
            {
                _coins -= showPlayerPrice;
                userHelper.setCoins(_coins);
                userHelper.addUnlockPlayer(showPlayerTag);
                changeBtn("using");
                coins.text = _coins.ToString();
                GameObject[] players = GameObject.FindGameObjectsWithTag("playerChangeChil");
                foreach (var player in players)
                {
                    if (player.name == showPlayerTag)
                    {
                        player.GetComponent<PlayerChangePlayerScript>().unLockPlayer();
                    }
                }
            }
            else
            {
                openShop();
            }
            userHelper.updateMethod();
        }
    }

    public void toHome()
    {
        SceneManager.LoadScene("startScence");
    }
}
