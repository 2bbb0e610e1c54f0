/*
 * Fills the four buy-button labels from the prices array of the screen that opened the shop. That
 * screen is found through the shop tag stored by UserHelper. close unloads the ShopScence scene,
 * leaving the other loaded scenes in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopScript : MonoBehaviour
{
    [SerializeField]
    private Text btn100;

    [SerializeField]
    private Text btn500;

    [SerializeField]
    private Text btn1000;

    [SerializeField]
    private Text btn5000;

    private UserHelper userHelper;

    // Start is called before the first frame update
    void Start()
    {
        userHelper = new UserHelper();
        // With an unmatched tag the four entries stay null, and each label then reads just " Buy".
        string[] prices = new string[4];
        string tag = userHelper.getShopTag();
        Debug.Log("tag:" + tag);
        if (tag == "startPlayer")
        {
            // The opener's prices array needs at least four entries, since indexes 0 to 3 are read
            // below.
            prices = GameObject.FindGameObjectWithTag(tag).GetComponent<StarScript>().prices;
        }
        else if (tag == "playerChange")
        {
            prices = GameObject.FindGameObjectWithTag(tag).GetComponent<PlayerChangeScript>().prices;
        }
        else if (tag == "revive")
        {
            prices = GameObject.FindGameObjectWithTag(tag).GetComponent<ReviveScript>().prices;
        }
        else if (tag == "energy")
        {
            prices = GameObject.FindGameObjectWithTag(tag).GetComponent<EnergyScript>().prices;
        }

        btn100.text = prices[0] + " Buy";
        btn500.text = prices[1] + " Buy";
        btn1000.text = prices[2] + " Buy";
        btn5000.text = prices[3] + " Buy";
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void close()
    {
        // Only ShopScence is unloaded, and the unload runs asynchronously.
        SceneManager.UnloadSceneAsync("ShopScence");
    }

}
