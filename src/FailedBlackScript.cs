/*
 * Shows the round's failure panel with its coins and correct answers, adds those coins to the
 * saved total, then moves on to the failure share page.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FailedBlackScript : MonoBehaviour
{
    [SerializeField]
    private Text coinDoneSum;
    [SerializeField]
    private Text queDoneCount;
    private UserHelper userHelper;

    //显示失败面板并保存本局金币
    public void show(int coin, int queTrueCount)
    {
        transform.gameObject.SetActive(true);
        coinDoneSum.text = coin.ToString();
        queDoneCount.text = queTrueCount.ToString();
        userHelper = new UserHelper();
        userHelper.setCoins(userHelper.getCoins() + coin);
        userHelper.updateMethod();
    }

    public void toShare()
    {
        // The banner is destroyed before the scene changes.
        IronSource.Agent.destroyBanner();
        SceneManager.LoadScene("shareFailedScence");
    }
}
