/*
 * Controls the failure screen. It shows the failed question saved in PlayerPrefs, hides the login
 * prompt for a user who is already logged in, and plays the audio source when the audio setting is
 * on. Facebook login runs as a chain: fbLogin requests read permissions, loginCallBack reads the
 * access token from the raw result and calls userInfo, and userInfo queries the Graph API for id,
 * name and picture. userInfoCallback then passes these to loginMethod with platform 1. Google
 * login arrives from ShareFailedGoogleScript through googleLogin with platform 2 and an empty
 * token. loadBg is the loading overlay; it is shown when a login starts and hidden on the branches
 * that end it.
 */
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;

public class ShareScript : MonoBehaviour
{
    [SerializeField]
    private Text question;

    [SerializeField]
    private GameObject loginObj;

    private UserHelper userHelper;

    /// <summary>
    /// Public so that ShareFailedGoogleScript can show and hide the same overlay.
    /// </summary>
    [SerializeField]
    public GameObject loadBg;

    // Start is called before the first frame update
    void Start()
    {
        userHelper = new UserHelper();
        if (userHelper.isLogin())
        {
            loginObj.SetActive(false);
        }
        question.text = PlayerPrefs.GetString(GameKey.failedQuestion);

        if (userHelper.getAudioSource())
        {
            transform.GetComponent<AudioSource>().Play();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 返回首页
    /// </summary>
    public void toIndex()
    {
        SceneManager.LoadScene("startScence");
    }

    /// <summary>
    /// 返回游戏页面
    /// </summary>
    public void toMain()
    {
        // Each new game costs one energy. At zero, this object's tag is stored for the energy
        // screen, and EnergyScence is loaded additively on top so this scene stays loaded.
        int energy = userHelper.getEnergy();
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

    /// <summary>
    /// faceBook登录
    /// </summary>
    public void fbLogin()
    {
        loadBg.SetActive(true);

        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");

        // The SDK calls loginCallBack with the outcome.
        FB.LogInWithReadPermissions(permissions, loginCallBack);
    }

    /// <summary>
    /// faceBook的登录结果(获取AccessToken)
    /// </summary>
    /// <param name="result"></param>
    private void loginCallBack(IResult result)
    {
        // message is used only by the Debug.Log at the end; the null branch returns before that
        // log.
        string message = string.Empty;

        if (result == null)
        {
            message = "Null Response\n";
            loadBg.SetActive(false);
            return;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            message = "Error - Check log for details";
            loadBg.SetActive(false);
        }
        else if (result.Cancelled)
        {
            message = "Cancelled - Check log for details";
            message += result.RawResult;
            message += result.ToString();
            loadBg.SetActive(false);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            message = "Success Response\n";

            // LitJson maps the raw result onto FaceBookLoginVoResponse, and its access_token
            // drives the user info request.
            FaceBookLoginVoResponse response = JsonMapper.ToObject<FaceBookLoginVoResponse>(result.RawResult);
            userInfo(response.access_token);
        }
        else
        {
            message = "Empty Response\n";
            loadBg.SetActive(false);
        }
        Debug.Log(message);
    }

    /// <summary>
    /// 获取用户信息
    /// </summary>
    /// <param name="access_token"></param>
    public void userInfo(string access_token)
    {
        // This is a Graph path relative to the API root; the token and the json format travel as
        // query parameters.
        string url = string.Format("me?fields=id,name,picture&access_token={0}&format=json", access_token);

        FB.API(url, HttpMethod.GET, userInfoCallback);
    }

    /// <summary>
    /// 获取用户信息的回调
    /// </summary>
    /// <param name="result"></param>
    private void userInfoCallback(IGraphResult result)
    {
        // Each branch that ends the chain without a login hides the overlay.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log(result.Error);
            loadBg.SetActive(false);
        }
        else if (result.Cancelled)
        {
            Debug.Log("Cancelled");
            loadBg.SetActive(false);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log(result.RawResult);
            FaceBookUserInfoVo facebookUserInfo = JsonUtility.FromJson<FaceBookUserInfoVo>(result.RawResult);
            // Platform 1 marks a Facebook login for UserHelper.loginMethod.
            loginMethod(facebookUserInfo.id, facebookUserInfo.name, facebookUserInfo.picture.data.url, 1, facebookUserInfo.access_token);
            loadBg.SetActive(false);
            loginObj.SetActive(false);
        }
        else
        {
            Debug.Log("Empty");
            loadBg.SetActive(false);
        }
    }

    /// <summary>
    /// google登录
    /// </summary>
    /// <param name="vo"></param>
    public void googleLogin(LoginVo vo)
    {
        // Platform 2 marks a Google login, which sends no token.
        loginMethod(vo.uid, vo.userName, vo.photo, 2, string.Empty);
        loginObj.SetActive(false);
        loadBg.SetActive(false);
    }

    private void loginMethod(string tuid, string tname, string tphoto, int tplat, string ttoken)
    {
        LoginResponse response = userHelper.loginMethod(tuid, tname, tphoto, tplat, ttoken);
        // Only stat 10000 hides the login prompt from here; any other code leaves the prompt as it
        // is.
        if (response.stat == 10000)
        {
            loginObj.SetActive(false);
        }
    }
}
