/*
 * Starts a Google sign-in through the current Android activity and hands the JSON result to
 * ShareScript, which runs the shared login handling. login shows ShareScript's loading overlay and
 * also starts a coroutine that hides it again after five seconds. googleCallBack takes the result
 * as a JSON string, parses it into a LoginVo and passes it to ShareScript.googleLogin. Start must
 * run first so that jo and shareScript are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShareFailedGoogleScript : MonoBehaviour
{
    /// <summary>
    /// The Unity player's current Android activity, set in Start; every Java call in this class
    /// goes through it.
    /// </summary>
    private AndroidJavaObject jo;

    [SerializeField]
    GameObject gameObject;

    ShareScript shareScript;

    private UserHelper userHelper;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        shareScript = gameObject.GetComponent<ShareScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// google登录
    /// </summary>
    public void login()
    {
        // The overlay is hidden after five seconds whether or not a result has arrived by then.
        shareScript.loadBg.SetActive(true);
        StartCoroutine(closeBg());
        jo.Call("googlesignIn", "google", "googleCallBack");
    }

    IEnumerator closeBg()
    {
        yield return new WaitForSeconds(5);
        shareScript.loadBg.SetActive(false);
    }

    /// <summary>
    ///google登录回调 
    /// </summary>
    /// <param name="content"></param>
    public void googleCallBack(string content)
    {
        // The overlay is shown again because closeBg may already have hidden it; googleLogin hides
        // it once the login is handled.
        shareScript.loadBg.SetActive(true);
        Debug.Log("unity:" + content);
        // JsonUtility fills the LoginVo fields whose names match keys in content.
        LoginVo vo = JsonUtility.FromJson<LoginVo>(content);
        shareScript.googleLogin(vo);
    }
}
