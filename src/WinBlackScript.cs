/*
 * Runs the level-complete panel. showLevel reads level progress from UserHelper and starts
 * showLevelEnum, which moves the bar one step, records the win, flashes levelLight, slides the win
 * image up and calls show. show totals the coins and starts a five-second countdown whose end
 * calls tip; tip banks addCoins and goes to the share-success scene, via an interstitial if one is
 * ready. showAd stops the countdown and plays a rewarded video. The rewarded event must arrive
 * before the closed event for the coins to be doubled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinBlackScript : MonoBehaviour
{
    [SerializeField] private Text coinDoneSum;
    [SerializeField] private Text coinDoneAddSum;
    [SerializeField] private Text queDoneCount;
    /// <summary>
    /// Coins banked by tip; set in show and recomputed in RewardedVideoAdClosedEvent.
    /// </summary>
    private int addCoins;
    /// <summary>
    /// Countdown value; showAd sets it to -1 so the adTimeEnum loop condition fails.
    /// </summary>
    private int adTime = 5;
    [SerializeField] private Text time;
    [SerializeField] private GameObject adBtn;
    /// <summary>
    /// Set only by the rewarded event and read by the closed event, so closing a video without a
    /// reward leaves the coins unchanged.
    /// </summary>
    private bool videoDone;
    private Coroutine timeCoroutine;
    private UserHelper userHelper;
    private AndroidJavaObject jo;

    [SerializeField] private Text levelText;

    [SerializeField] private Text levelPressText;

    [SerializeField] private Image levelPressImg;

    /// <summary>
    /// Fill before the win; showLevelEnum raises it in place while it animates.
    /// </summary>
    private float befLevelAmount;

    [SerializeField] private GameObject levelPlan;

    [SerializeField] private GameObject winImg;

    [SerializeField] private float winImgSpeed;

    [SerializeField] private GameObject group;

    [SerializeField] private Image levelLight;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // showLevel activates this object, so it can run before Start does; both places create the
        // helper only if it is missing.
        if (this.userHelper == null)
        {
            this.userHelper = new UserHelper();
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator adTimeEnum()
    {
        // Shows 5, 4, 3, 2 and 1 one second apart; at 0 it calls tip before showing 0, so coins
        // are banked about five seconds after show starts the countdown.
        while (this.adTime >= 0)
        {
            if (this.adTime == 0)
            {
                this.tip();
            }

            this.time.text = this.adTime.ToString();
            this.adTime--;
            yield return new WaitForSeconds(1.0f);
        }
    }

    public void showLevel(int coin, int queTrueCount, int coinDoneAdd, int currentQuestionNum)
    {
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

        if (this.userHelper == null)
        {
            this.userHelper = new UserHelper();
        }

        // The interstitial is loaded only for players who have not watched the reward video; tip
        // checks the same flag before showing it.
        if (!this.userHelper.getLookVideo())
        {
            IronSource.Agent.loadInterstitial();
        }

        this.levelText.text = string.Format("LV{0}", this.userHelper.getUserLevel().ToString());

        string press = this.userHelper.getUserLevelPress();

        this.levelPressText.text = press;

        string[] pressParts = press.Split('/');

        // With "3/10", the bar starts at 0.3.
        this.befLevelAmount = Convert.ToInt32(pressParts[0]) / (float)Convert.ToInt32(pressParts[1]);

        this.levelPressImg.fillAmount = this.befLevelAmount;
        this.transform.gameObject.SetActive(true);
        if (this.userHelper.getAudioSource())
        {
            this.transform.GetComponent<AudioSource>().Play();
        }

        StartCoroutine(this.showLevelEnum(coin, queTrueCount, coinDoneAdd, currentQuestionNum));
    }

    /// <summary>
    /// After one second, the fill rises by 0.1 every 0.1 s toward (current + 1) / total, clamped at
    /// that target, so "3/10" goes from 0.3 to 0.4 in one step. addUserWinGameCount runs only after
    /// the bar reaches the new value.
    /// </summary>
    IEnumerator showLevelEnum(int coin, int queTrueCount, int coinDoneAdd, int currentQuestionNum)
    {
        yield return new WaitForSeconds(1);
        string press = this.userHelper.getUserLevelPress();
        string[] pressParts = press.Split('/');
        float amount = (Convert.ToInt32(pressParts[0]) + 1f) / Convert.ToInt32(pressParts[1]);
        if (amount > 0)
        {
            while (this.befLevelAmount < amount)
            {
                this.befLevelAmount = this.befLevelAmount + 0.1f;
                if (this.befLevelAmount > amount)
                {
                    this.befLevelAmount = amount;
                }

                this.levelPressImg.fillAmount = this.befLevelAmount;
                yield return new WaitForSeconds(0.1f);
            }
        }

        this.userHelper.addUserWinGameCount();

        // A full bar, such as one from "9/10", is reset to 0 so it shows empty next to the new
        // level text.
        if (amount == 1)
        {
            amount = 0f;
        }

        // Alpha rises by 5/255 per frame until it reaches 1, which takes 51 frames from 0, before
        // the refreshed level and progress are written.
        while (this.levelLight.color.a < 1)
        {
            Color color = this.levelLight.color;
            float a = color.a + 5 / 255f;
            if (a > 1)
            {
                a = 1;
            }

            this.levelLight.color = new Color(color.r, color.g, color.b, a);
            yield return new WaitForEndOfFrame();
        }

        // Read again after addUserWinGameCount, so the text shows the updated progress and level.
        press = this.userHelper.getUserLevelPress();

        this.levelPressImg.fillAmount = amount;

        this.levelPressText.text = press;

        this.levelText.text = string.Format("LV{0}", this.userHelper.getUserLevel().ToString());
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.2f);

        while (this.levelLight.color.a > 0)
        {
            Color color = this.levelLight.color;
            float a = color.a - 5 / 255f;
            if (a < 0)
            {
                a = 0;
            }

            this.levelLight.color = new Color(color.r, color.g, color.b, a);
            yield return new WaitForEndOfFrame();
        }

        this.levelPlan.SetActive(false);

        Vector2 postion = new Vector2(0, 648);
        // Slides the win image up to local y 648 at winImgSpeed units per second.
        while (this.winImg.transform.localPosition.y < postion.y)
        {
            this.winImg.transform.localPosition = Vector3.MoveTowards(this.winImg.transform.localPosition, postion, Time.deltaTime * this.winImgSpeed);
            yield return new WaitForEndOfFrame();
        }

        this.group.SetActive(true);
        yield return new WaitForEndOfFrame();

        this.show(coin, queTrueCount, coinDoneAdd, currentQuestionNum);
    }

    public void show(int coin, int queTrueCount, int coinDoneAdd, int currentQuestionNum)
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;

        // Example: 30 coins earned plus a bonus of 70 gives addCoins = 100.
        this.addCoins = coin + coinDoneAdd;
        this.coinDoneSum.text = coin.ToString();
        this.queDoneCount.text = queTrueCount.ToString();
        this.coinDoneAddSum.text = coinDoneAdd.ToString();
        this.userHelper.setQeustionCount(currentQuestionNum);
        // Kept so showAd can stop the countdown before the video plays.
        this.timeCoroutine = StartCoroutine(this.adTimeEnum());
    }

    /// <summary>
    /// Adds addCoins to the saved total, saves through UserHelper, and removes the banner and the
    /// rewarded handlers. It goes straight to the share-success scene if the video was watched or
    /// no interstitial is ready; otherwise it goes there when InterstitialAdClosedEvent fires.
    /// </summary>
    public void tip()
    {
        int coins = PlayerPrefs.GetInt(GameKey.usercoins);
        coins = coins + addCoins;
        this.userHelper.setCoins(coins);
        this.userHelper.updateMethod();
        IronSource.Agent.destroyBanner();
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        if (this.userHelper.getLookVideo())
        {
            SceneManager.LoadScene("shareSuccessScence");
        }
        else
        {
            if (IronSource.Agent.isInterstitialReady())
            {
                IronSource.Agent.showInterstitial();
            }
            else
            {
                SceneManager.LoadScene("shareSuccessScence");
            }
        }
    }

    void InterstitialAdClosedEvent()
    {
        SceneManager.LoadScene("shareSuccessScence");
    }

    void OnDestroy()
    {
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
    }

    public void showAd()
    {
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            this.adTime = -1;
            this.videoDone = false;
            if (this.timeCoroutine != null)
            {
                StopCoroutine(this.timeCoroutine);
            }

            IronSource.Agent.showRewardedVideo("double_coin");
        }
        else
        {
            this.jo.Call("toast", "There is no ad. Please try again later.");
        }
    }

    void RewardedVideoAdClosedEvent()
    {
        if (this.videoDone)
        {
            // Example: addCoins 100 becomes (100 - 50) × 2 = 100, and 150 becomes 200; the button
            // is hidden and videoDone is cleared so a second closed event does not apply this
            // again.
            this.addCoins = (this.addCoins - 50) * 2;
            this.coinDoneSum.text = addCoins.ToString();
            this.adBtn.SetActive(false);
            this.videoDone = false;
            this.userHelper.LookVideo();
        }
    }

    //激励视频广告方法
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        this.videoDone = true;
    }
}
