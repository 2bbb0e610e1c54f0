/*
 * Wraps PlayerPrefs as the local store for one player's progress: avatars, coins, energy, win and
 * game counts, per-type answer tallies, settings and saved login data. Lists such as unlocked
 * profiles and answers are stored as Newtonsoft JSON strings, and edits to them read the whole
 * value, change it and write it back. initUser should run before the getters so that defaults
 * exist. Energy regenerates lazily when getEnergy is read, not on a timer. loginMethod and
 * updateMethod collect the stored values and hand them to ApiHelper, the latter on a background
 * thread.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using Newtonsoft.Json;

/**
 * 用户帮助类
 */
public class UserHelper
{
    /// <summary>
    /// Used to turn a tag into the type stored in ProfileVo (getTypeByTag) and to test a tag
    /// against a stored type (isHasType).
    /// </summary>
    TagKey tagKey = new TagKey();//tagkey 类
    /// <summary>
    /// Server client used by loginMethod and updateMethod.
    /// </summary>
    ApiHelper apiHelper = new ApiHelper();

    public UserHelper()
    {
    }

    /**
     * 初始化用户
     */
    public void initUser()
    {
        // The presence of initOk, not its value, marks setup as done; initGameData also checks
        // each key, so values that already exist are kept.
        if (!PlayerPrefs.HasKey(GameKey.initOk))
        {
            initGameData();
        }
    }

    public bool isLogin()
    {
        if (PlayerPrefs.HasKey(GameKey.userInfo))
        {
            string json = PlayerPrefs.GetString(GameKey.userInfo);
            UserInfoVo userInfo = JsonConvert.DeserializeObject<UserInfoVo>(json);
            // loginMethod stores the record without assigning uid, so it counts as logged in only
            // once a positive uid has been stored.
            if(userInfo.uid > 0)
            {
                return true;
            }
        }
        return false;
    }

    private void initGameData()
    {
        if (!PlayerPrefs.HasKey(GameKey.currentPlayer))
        {
            // The default avatar tag returned by getUserTag.
            PlayerPrefs.SetString(GameKey.currentPlayer, "normal");//当前用户配置
        }

        if (!PlayerPrefs.HasKey(GameKey.unLockPlayer))
        {
            // The starting unlock list holds one profile built from type 0.
            ProfileVo[] profileVos = new ProfileVo[1] { new ProfileVo(0)};//解锁用户配置
            PlayerPrefs.SetString(GameKey.unLockPlayer, Newtonsoft.Json.JsonConvert.SerializeObject(profileVos));
        }

        if (!PlayerPrefs.HasKey(GameKey.voiceState))
        {
            PlayerPrefs.SetString(GameKey.voiceState, "on");//全局音乐/音效
        }

        if (!PlayerPrefs.HasKey(GameKey.usercoins))
        {
            PlayerPrefs.SetInt(GameKey.usercoins, 0);//用户的金币
        }

        if (!PlayerPrefs.HasKey(GameKey.energy))
        {
            // Energy starts at its cap of 5, the same cap used by getEnergy, useEnergy and
            // fullEnergy.
            PlayerPrefs.SetInt(GameKey.energy, 5);//用户的体力
        }

        if (!PlayerPrefs.HasKey(GameKey.energyLastTime))
        {
            // This timestamp is the base from which getEnergy counts regeneration.
            PlayerPrefs.SetInt(GameKey.energyLastTime, getTimeSpan());//用户体力时间戳
        }

        if (!PlayerPrefs.HasKey(GameKey.userLevel))
        {
            PlayerPrefs.SetInt(GameKey.userLevel, 0);//用户等级id
        }

        if (!PlayerPrefs.HasKey(GameKey.winGameCount))
        {
            PlayerPrefs.SetInt(GameKey.winGameCount, 0);//用户等级成绩
        }

        if (!PlayerPrefs.HasKey(GameKey.allGameCount))
        {
            PlayerPrefs.SetInt(GameKey.allGameCount, 0);//用户等级成绩
        }

        if (!PlayerPrefs.HasKey(GameKey.answerList))
        {
            // Six tallies built with i + 2, so types 2 through 7, and zeros for the other
            // arguments; addAnswer finds entries by this type.
            AnswerVo[] answerVos = new AnswerVo[6];
            for (int i = 0; i < answerVos.Length; i++)
            {
                answerVos[i] = new AnswerVo(i + 2, 0, 0);
            }
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(answerVos);
            PlayerPrefs.SetString(GameKey.answerList, json);//用户回答的列表
        }

        PlayerPrefs.SetInt(GameKey.initOk, 0);
    }

    //获取用户的体力
    public int getEnergy()
    {
        int user_enery = PlayerPrefs.GetInt(GameKey.energy);
        // At the cap the timestamp is left alone; useEnergy resets it when the first point is
        // spent from full.
        if (user_enery == 5)
        {
            return user_enery;
        }
        int lastTime = PlayerPrefs.GetInt(GameKey.energyLastTime);
        int dif = getTimeSpan() - lastTime;
        // One point per full 300 seconds. Example: energy 2, last time T, now T + 700: dif is 700,
        // add is 2, energy becomes 4 and last time T + 600, so the 100 leftover seconds count
        // toward the next point.
        int add = dif / (5 * 60);
        // A negative difference, such as after the clock is set back, adds nothing.
        if (add < 0)
        {
            add = 0;
        }
        user_enery += add;
        if (user_enery >= 5)
        {
            user_enery = 5;
        }
        else
        {
            // Only whole intervals are consumed; once the cap is reached the timestamp is not
            // moved, and it matters again only after useEnergy restarts it.
            lastTime += add * (5 * 60);
        }
        PlayerPrefs.SetInt(GameKey.energy, user_enery);
        PlayerPrefs.SetInt(GameKey.energyLastTime, lastTime);
        return user_enery;
    }

    //获取时间补偿差
    public int getEnergyLastTimeDif()
    {
        int lastTime = PlayerPrefs.GetInt(GameKey.energyLastTime);
        // Raw seconds since the stored timestamp; unlike getEnergy this applies no regeneration
        // and does not advance the timestamp.
        return getTimeSpan() - lastTime;
    }

    //消耗体力
    public void useEnergy()
    {
        int user_enery = PlayerPrefs.GetInt(GameKey.energy);
        // At zero energy the call changes nothing.
        if (user_enery > 0)
        {
            if (user_enery == 5)
            {
                // Spending from full starts the regeneration clock now, because the timestamp was
                // frozen while at the cap.
                PlayerPrefs.SetInt(GameKey.energyLastTime, getTimeSpan());
            }
            user_enery -= 1;
            PlayerPrefs.SetInt(GameKey.energy, user_enery);
        }
    }

    //填满体力
    public void fullEnergy() {
        PlayerPrefs.SetInt(GameKey.energy, 5);
        PlayerPrefs.SetInt(GameKey.energyLastTime, getTimeSpan());
    }

    //获取用户等级
    public int getUserLevel()
    {
        // Level bands by wins: 0 gives level 1, 1 gives 2, 2 or 3 give 3.
        int winCount = PlayerPrefs.GetInt(GameKey.winGameCount);
        if(winCount == 0)
        {
            return 1;
        }
        if (winCount == 1)
        {
            return 2;
        }
        if (winCount>1&&winCount < 4)
        {
            return 3;
        }
        // From four wins on, every three wins add a level: 4 to 6 give 4, 7 to 9 give 5.
        return (winCount - 4)/3+4;
    }

    //获取用户等级进度
    public string getUserLevelPress()
    {
        // Progress follows the same bands as getUserLevel: 2 wins give 0/2, 3 give 1/2, 8 give (8
        // - 4) % 3 = 1, so 1/3.
        int winCount = PlayerPrefs.GetInt(GameKey.winGameCount);
        if (winCount == 0 || winCount == 1)
        {
            return "0/1";
        }
        if (winCount > 1 && winCount < 4)
        {
            return (winCount - 2) + "/2";
        }
        return ((winCount - 4) % 3) + "/3";
    }

    //自动增加用户的胜利次数
    public void addUserWinGameCount()
    {
        // A win counts toward both totals; addUserWrongGameCount raises only the total.
        int winCount = PlayerPrefs.GetInt(GameKey.winGameCount);
        int allCount = PlayerPrefs.GetInt(GameKey.allGameCount);
        winCount++;
        allCount++;
        PlayerPrefs.SetInt(GameKey.winGameCount, winCount);
        PlayerPrefs.SetInt(GameKey.allGameCount, allCount);
    }

    //自动增加用户的失败次数
    public void addUserWrongGameCount()
    {
        int allCount = PlayerPrefs.GetInt(GameKey.allGameCount);
        allCount++;
        PlayerPrefs.SetInt(GameKey.allGameCount, allCount);
    }

    //获取当前时间戳
    private int getTimeSpan()
    {
        // Whole seconds since the Unix epoch, cast to int.
        return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds;
    }

    /**
     * 添加答题的记录
     */
    public void addAnswer(int type,bool success)
    {
        Debug.Log("addAnswer type:"+type+" success:"+success);
        string answerText = PlayerPrefs.GetString(GameKey.answerList);
        AnswerVo[] answerVos = Newtonsoft.Json.JsonConvert.DeserializeObject<AnswerVo[]>(answerText);
        // Only the first entry with a matching type is changed; with no match the tallies stay the
        // same but the list is still written back.
        for(int i = 0; i < answerVos.Length; i++)
        {
            if(answerVos[i].type == type)
            {
                if (success)
                {
                    answerVos[i].winCount++;
                }
                else
                {
                    answerVos[i].wrongCount++;
                }
                break;
            }
        }
        PlayerPrefs.SetString(GameKey.answerList, Newtonsoft.Json.JsonConvert.SerializeObject(answerVos));
    }

    // <用户玩家配置>===============================
    public string getUserTag()
    {
        return PlayerPrefs.GetString(GameKey.currentPlayer);
    }
    public void setUserTag(string tag)
    {
        PlayerPrefs.SetString(GameKey.currentPlayer,tag);
    }
    public int getCoins()
    {
        return PlayerPrefs.GetInt(GameKey.usercoins);
    }
    public void setCoins(int coins)
    {
        PlayerPrefs.SetInt(GameKey.usercoins, coins);
    }

    //通过金币的sku增加玩家的金币
    public void setCoinsBySku(string sku)
    {
        int addCoin = 0;
        // Amounts differ from the sku names: 500coins adds 700, 1000coins 1500, 5000coins 8000; an
        // unknown sku adds 0 but still rewrites the balance.
        switch (sku)
        {
            case "100coins":
                addCoin = 100;
                break;
            case "500coins":
                addCoin = 700;
                break;
            case "1000coins":
                addCoin = 1500;
                break;
            case "5000coins":
                addCoin = 8000;
                break;
            default:
                break;
        }
        int coin = PlayerPrefs.GetInt(GameKey.usercoins);
        coin += addCoin;
        PlayerPrefs.SetInt(GameKey.usercoins, coin);
    }

    /**
     * 判断玩家是否购买了
     */
    public bool getUnlockPlayer(string tag)
    {
        string unLockPlayerText = PlayerPrefs.GetString(GameKey.unLockPlayer);
        Debug.Log(unLockPlayerText);
        ProfileVo[] profileVos = Newtonsoft.Json.JsonConvert.DeserializeObject<ProfileVo[]>(unLockPlayerText);
        foreach(ProfileVo vo in profileVos){
            // Null entries in the stored array are skipped, and the first profile whose type
            // matches the tag returns true.
            if(vo == null)
            {
                continue;
            }
            if (tagKey.isHasType(tag, vo.type))
            {
                return true;
            }
        }
        return false;
    }

    /**
     * 获取解锁用户配置
     */
    public ProfileVo[] getUnlockPlayers()
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<ProfileVo[]>(PlayerPrefs.GetString(GameKey.unLockPlayer));
    }

    /**
     * 设置解锁用户配置
     */
    public void setUnlockPlayers(ProfileVo[] vos)
    {
        PlayerPrefs.SetString(GameKey.unLockPlayer, Newtonsoft.Json.JsonConvert.SerializeObject(vos));
    }

    /**
     * 增加解锁用户
     */
    public void addUnlockPlayer(string tag)
    {
        string unLockPlayerText = PlayerPrefs.GetString(GameKey.unLockPlayer);
        ProfileVo[] profileVos = Newtonsoft.Json.JsonConvert.DeserializeObject<ProfileVo[]>(unLockPlayerText);
        // Arrays have a fixed size, so the list is copied into one a slot longer and the new
        // profile goes in the last slot; a tag that is already unlocked is appended again.
        ProfileVo[] newVos = new ProfileVo[profileVos.Length+1];
        for(int i = 0; i < profileVos.Length; i++)
        {
            newVos[i] = profileVos[i];
        }
        newVos[newVos.Length-1] = new ProfileVo(tagKey.getTypeByTag(tag));
        PlayerPrefs.SetString(GameKey.unLockPlayer, Newtonsoft.Json.JsonConvert.SerializeObject(newVos));
    }

    /**
     * 获取/设置用户答题的总结
     */
    public AnswerVo[] getAnswers()
    {
        return Newtonsoft.Json.JsonConvert.DeserializeObject<AnswerVo[]>( PlayerPrefs.GetString(GameKey.answerList));
    }
    public void setAnswers(AnswerVo[] vos)
    {
        PlayerPrefs.SetString(GameKey.answerList, Newtonsoft.Json.JsonConvert.SerializeObject(vos));
    }

    /**
     *  获取玩游戏次数
     */
    public int getAllGameCount()
    {
        return PlayerPrefs.GetInt(GameKey.allGameCount);
    }
    public void setAllGameCount(int count)
    {
        PlayerPrefs.SetInt(GameKey.allGameCount,count);
    }

    /**
     * 获取玩家赢的次数
     */
    public int getWinGameCount()
    {
        return PlayerPrefs.GetInt(GameKey.winGameCount);
    }
    public void setWinGameCount(int count)
    {
        PlayerPrefs.SetInt(GameKey.winGameCount,count);
    }
    //    <用户玩家配置>===============================

    /**
     * 当前游戏的声音是否打开了
     */
    public bool getAudioSource()
    {
        string state = PlayerPrefs.GetString(GameKey.voiceState);
        // Only the exact string on turns sound on; a missing key reads as an empty string and
        // gives false.
        if(state == "on")
        {
            return true;
        }
        return false;
    }

    /**
     * 设置商店的tag
     */
    public void setShopTag(string tag)
    {
        PlayerPrefs.SetString(GameKey.shopTag, tag);
    }
    public string getShopTag()
    {
        // Tag getters return an empty string while the key has never been set.
        return PlayerPrefs.GetString(GameKey.shopTag);
    }

    /**
     * 设置体力获取的tag
     */
    public void setEnergyTag(string tag)
    {
        PlayerPrefs.SetString(GameKey.energyTag, tag);
    }
    public string getEnergyTag()
    {
        return PlayerPrefs.GetString(GameKey.energyTag);
    }
    public void setGoogleTag(string tag)
    {
        PlayerPrefs.SetString(GameKey.googleTag,tag);
    }

    public string getGoogleTag()
    {
        return PlayerPrefs.GetString(GameKey.googleTag);
    }

    public void setQeustionCount(int count)
    {
        PlayerPrefs.SetInt(GameKey.questionCount,count);
    }

    public int getQuestionCount()
    {
        // Reads 0 if the count was never set.
        return PlayerPrefs.GetInt(GameKey.questionCount);
    }

    /**
     * 登录的方法 
     */
    public LoginResponse loginMethod(string tuid, string tname, string tphoto, int tplat,string ttoken)
    {
        // The saved record holds only the third-party identity; uid and token are not assigned
        // here, and the JSON is written before the server call.
        UserInfoVo userInfoVo = new UserInfoVo();
        userInfoVo.tuid = tuid;
        userInfoVo.tname = tname;
        userInfoVo.tphoto = tphoto;
        userInfoVo.tplat = tplat;
        userInfoVo.ttoken = ttoken;
        int userLevel = getUserLevel();
        int userCoins = getCoins();
        int allGameCount = getAllGameCount();
        int winGameCount = getWinGameCount();
        ProfileVo[] profileVos = getUnlockPlayers();
        AnswerVo[] answerVos = getAnswers();
        PlayerPrefs.SetString(GameKey.userInfo, Newtonsoft.Json.JsonConvert.SerializeObject(userInfoVo));
        // Passes this helper and lists copied from the stored arrays to ApiHelper.Login, and
        // returns its result.
        return apiHelper.Login(this,GameKey.appId, tplat, tuid, ttoken, tphoto, tname,userLevel, allGameCount,winGameCount,userCoins,new List<ProfileVo>(profileVos), new List<AnswerVo>(answerVos));
    }
    public void updateMethod()
    {
        if (isLogin())
        {
            string userInfoText = PlayerPrefs.GetString(GameKey.userInfo);
            UserInfoVo userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<UserInfoVo>(userInfoText);
            // All PlayerPrefs reads happen here on the calling thread, since PlayerPrefs is a
            // main-thread Unity API; only the collected values go into the worker.
            int userLevel = getUserLevel();
            int userCoins = getCoins();
            int allGameCount = getAllGameCount();
            int winGameCount = getWinGameCount();
            ProfileVo[] profileVos = getUnlockPlayers();
            AnswerVo[] answerVos = getAnswers();
            System.Threading.Thread t = new System.Threading.Thread(delegate () {
                apiHelper.updateInfo(GameKey.appId, userInfo.tplat, userInfo.tuid, userInfo.ttoken, userInfo.tphoto, userInfo.tname, userInfo.uid, userInfo.token, userLevel, allGameCount, winGameCount, userCoins, new List<ProfileVo>(profileVos), new List<AnswerVo>(answerVos));
            });
            // The thread is started and not waited on, so updateMethod returns at once and any
            // value updateInfo returns is not used.
            t.Start();
        }
    }
    public void LookVideo()
    {
        PlayerPrefs.SetInt(GameKey.lookVideo, 1);
    }

    public bool getLookVideo()
    {
        // A missing key reads as not watched; otherwise only a stored 1 counts, and initLookVideo
        // clears the flag by writing 0.
        if (!PlayerPrefs.HasKey(GameKey.lookVideo))
        {
            return false;
        }
        int look = PlayerPrefs.GetInt(GameKey.lookVideo);
        return look==1;
    }

    public void initLookVideo()
    {
        PlayerPrefs.SetInt(GameKey.lookVideo,0);
    }
}
