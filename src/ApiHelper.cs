/*
 * Posts user data to the game server as JSON through one shared HttpClient and blocks until each
 * reply arrives. The reply is read as a LoginResponse. Login and updateInfo post the same profile
 * fields to the "login" and "update" actions, and updateInfo also sends the uid and token that
 * Login saved. When stat is 10000, Login writes those into the userInfo JSON in PlayerPrefs and
 * replaces local coins, unlocked characters, answers and game counts with the server's. Any
 * exception while sending or parsing is logged and yields a fresh LoginResponse.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

/**
 * 游戏服务器接口帮助类
 */
public class ApiHelper
{
    /// <summary>
    /// Static, so every ApiHelper instance sends through this one client.
    /// </summary>
    private static readonly HttpClient client = new HttpClient();

    /**
     * 登录, 成功后保存uid和token并使用服务器的用户数据
     */
    public LoginResponse Login(UserHelper userHelper, string appId, int tplat, string tuid, string ttoken, string tphoto, string tname, int level, int allGameCount, int winGameCount, int coins, List<ProfileVo> profiles, List<AnswerVo> answers)
    {
        LoginResponse response = post("login", new { appId, tplat, tuid, ttoken, tphoto, tname, level, allGameCount, winGameCount, coins, profiles, answers });
        if (response.stat == 10000)
        {
            // Requires the userInfo key to hold JSON already. Only uid and token change, and the
            // rest is written back as it was.
            UserInfoVo userInfo = JsonConvert.DeserializeObject<UserInfoVo>(PlayerPrefs.GetString(GameKey.userInfo));
            userInfo.uid = response.uid;
            userInfo.token = response.token;
            PlayerPrefs.SetString(GameKey.userInfo, JsonConvert.SerializeObject(userInfo));
            userHelper.setCoins(response.coins);
            userHelper.setUnlockPlayers(response.profiles);
            userHelper.setAnswers(response.answers);
            userHelper.setAllGameCount(response.allGameCount);
            userHelper.setWinGameCount(response.winGameCount);
            // If the server's unlocked list lacks the current character, the user falls back to
            // "normal".
            if (!userHelper.getUnlockPlayer(userHelper.getUserTag()))
            {
                userHelper.setUserTag("normal");
            }
        }
        return response;
    }

    /**
     * 更新用户数据
     */
    public LoginResponse updateInfo(string appId, int tplat, string tuid, string ttoken, string tphoto, string tname, int uid, string token, int level, int allGameCount, int winGameCount, int coins, List<ProfileVo> profiles, List<AnswerVo> answers)
    {
        return post("update", new { appId, tplat, tuid, ttoken, tphoto, tname, uid, token, level, allGameCount, winGameCount, coins, profiles, answers });
    }

    private LoginResponse post(string action, object data)
    {
        try
        {
            StringContent content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
            // The URL is apiUrl followed by the action, so apiUrl must end in a slash. Both
            // .Result calls block the caller until the reply body is read.
            string json = client.PostAsync(GameKey.apiUrl + action, content).Result.Content.ReadAsStringAsync().Result;
            return JsonConvert.DeserializeObject<LoginResponse>(json);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            return new LoginResponse();
        }
    }
}
