/*
 * Drives the login screen for two providers. The Facebook path runs facebookLogin, then
 * loginCallBack, which takes the access token from the result and passes it to userInfo; that
 * Graph request answers in userInfoCallback, which hands the profile and token to the StarScript
 * on the startPlayer-tagged object. The Google path calls a Java method on the Android activity
 * captured in Start, which answers through googleCallBack. Successful paths end by unloading the
 * login scene. loadBg is a busy overlay that is shown when a login starts and hidden by the
 * callbacks or, on the Google path, by a five-second timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook.Unity;

public class LoginScript : MonoBehaviour {
    [HideInInspector]
    public GameObject startPlayerObject;
    [SerializeField]
    public GameObject loadBg;

    /// <summary>
    /// Kept between userInfo and userInfoCallback so the token can be attached to the parsed
    /// profile, since the Graph request asks only for id, name and picture.
    /// </summary>
    string access_token;

    private AndroidJavaObject jo;

    private UserHelper userHelper;

    // Use this for initialization
    void Start () {
        // Looked up once here; the Facebook success path later calls StarScript on this object.
        startPlayerObject = GameObject.FindGameObjectWithTag("startPlayer");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The current Android activity, which googleLogin calls into, so Start must run before any
        // Google login.
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
    }

    private void initLogin()
    {

    }
	
	// Update is called once per frame
	void Update () {

    }

    public void facebookLogin()
    {
        loadBg.SetActive(true);
        var permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        // The overlay stays visible until loginCallBack sees the result; on success it stays up
        // until the profile request finishes.
        FB.LogInWithReadPermissions(permissions, loginCallBack);
    }

    public void userInfo(string access_token)
    {
        this.access_token = access_token;
        // The result is handled in userInfoCallback, which parses it into FaceBookUserInfoVo.
        string graphApiUrl = string.Format("me?fields=id,name,picture&access_token={0}&format=json", access_token);
        FB.API(graphApiUrl, HttpMethod.GET, userInfoCallback);
    }

    void OnInitComplete()
    {
        Debug.Log("OnInitComplete");
    }

    void userInfoCallback(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            loadBg.SetActive(false);
            Debug.Log(result.Error);
        }
        else if (result.Cancelled)
        {
            loadBg.SetActive(false);
            Debug.Log("Cancelled");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            loadBg.SetActive(false);
            Debug.Log(result.RawResult);
            FaceBookUserInfoVo faceBookUserInfoVo = Newtonsoft.Json.JsonConvert.DeserializeObject<FaceBookUserInfoVo>(result.RawResult);
            faceBookUserInfoVo.access_token = access_token;
            startPlayerObject.GetComponent<StarScript>().facebookLogin(faceBookUserInfoVo);
        }
        else
        {
            loadBg.SetActive(false);
            Debug.Log("Empty");
        }
        // Reached on every branch, so the login scene unloads after an error, a cancel or an empty
        // result as well.
        close();
    }

    void loginCallBack(IResult result)
    {
        string message = string.Empty;
        if (result == null)
        {
            loadBg.SetActive(false);
            message = "Null Response\n";
            return;
        }

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
            loadBg.SetActive(false);
            message = "Error - Check log for details";
        }
        else if (result.Cancelled)
        {
            loadBg.SetActive(false);
            message = "Cancelled - Check log for details";
            message += result.RawResult;
            message += result.ToString();
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            // On success the raw JSON is parsed only for its access_token, and the chain continues
            // in userInfo; loadBg is left shown for that request.
            message = result.RawResult;
            FaceBookLoginVoResponse faceBookLoginVoResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<FaceBookLoginVoResponse>(message);
            userInfo(faceBookLoginVoResponse.access_token);
            message = "Success Response\n";
        }
        else
        {
            loadBg.SetActive(false);
            message = "Empty Response\n";
        }

        Debug.Log(message);
    }

    /// <summary>
    /// google登录
    /// </summary>
    public void googleLogin()
    {
        loadBg.SetActive(true);
        // Hides the overlay after five seconds whatever the Java side does, since no Google branch
        // here hides it.
        StartCoroutine(closeBg());
        // Passes this GameObject's name and the callback method name so the Java side can address
        // googleCallBack.
        jo.Call("googlesignIn", name, "googleCallBack");
    }

    IEnumerator closeBg()
    {
        yield return new WaitForSeconds(5);
        loadBg.SetActive(false);
    }

    /// <summary>
    ///google登录回调
    /// </summary>
    public void googleCallBack(string content)
    {
        Debug.Log("unity:" + content);
        LoginVo vo = JsonUtility.FromJson<LoginVo>(content);
        // The receiver is found by the tag saved through UserHelper.setGoogleTag, not through
        // startPlayerObject; FindGameObjectWithTag returns null when no active object has that
        // tag.
        GameObject.FindGameObjectWithTag(userHelper.getGoogleTag()).GetComponent<StarScript>().googleLogin(vo);
        close();
    }

    public void close()
    {
        // The unload is asynchronous and finishes in a later frame.
        SceneManager.UnloadSceneAsync("loginScence");
    }
}
