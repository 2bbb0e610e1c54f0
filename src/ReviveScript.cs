/*
 * Revive panel offering two ways to continue: pay 100 coins, or watch a rewarded ad; both end by
 * raising playerRevie. For the ad, showAd plays the "revive" placement. The rewarded callback sets
 * videoDone, and the closed callback revives only if that flag is set, after calling LookVideo.
 * Start subscribes both IronSource callbacks and hide removes them. When no ad is ready, a toast
 * is shown through the Android activity.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ReviveScript : MonoBehaviour
{
    private UserHelper userHelper;
    [SerializeField]
    private Button closeBtn;
    public Button CloseBtn => closeBtn;
    private AndroidJavaObject jo;
    [HideInInspector]
    public string[] prices;
    /// <summary>
    /// Set only by the rewarded callback. It is cleared before each ad and after use, so closing an
    /// ad without a reward does not revive.
    /// </summary>
    private bool videoDone;

    public event Action playerRevie;
    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void hide()
    {
        transform.gameObject.SetActive(false);
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
    }

    public void show()
    {
        transform.gameObject.SetActive(true);
    }

    /// <summary>
    /// For example, 250 coins become 150 and the player revives. Under 100 opens the shop instead.
    /// updateMethod runs in both cases.
    /// </summary>
    public void useCoins()
    {
        int _coins = userHelper.getCoins();
        if (_coins >= 100)
        {
            _coins -= 100;
            userHelper.setCoins(_coins);
            
            if (playerRevie != null)
            {
                playerRevie();
            }
        }
        else
        {
            openShop();
        }
        userHelper.updateMethod();
    }

    public void showAd()
    {
        // Check whether the video is ready to show
        bool isReady = IronSource.Agent.isRewardedVideoAvailable();
        if (isReady)
        {
            videoDone = false;
            IronSource.Agent.showRewardedVideo("revive");
        }
        else
        {
            jo.Call("toast", new object[] { "There is no ad. Please try again later." });
        }
    }

    private void RewardedVideoAdClosedEvent()
    {
        Debug.Log("RewardedVideoAdClosedEvent");
        if (videoDone)
        {
            Debug.Log("videoDone:" + videoDone);
            videoDone = false;
            userHelper.LookVideo();
            playerRevie();
        }
    }
    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("RewardedVideoAdRewardedEvent");
        //用户成功观看视频
        videoDone = true;
    }

    private void openShop()
    {
        string priceJson = jo.Call<string>("getPrice");
        Debug.Log("unity:" + priceJson);
        prices = JsonConvert.DeserializeObject<string[]>(priceJson);
        userHelper.setShopTag(transform.tag);
        SceneManager.LoadSceneAsync("ShopScence", LoadSceneMode.Additive);
    }
    
    /// <summary>
    /// Calls useCoins, so it tries the 100-coin revive again rather than only refreshing a label.
    /// </summary>
    public void flushCoins()
    {
        useCoins();
    }
}
