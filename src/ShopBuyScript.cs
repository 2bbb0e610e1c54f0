/*
 * Drives one purchase button for its serialized sku. Start finds the screen that opened the shop
 * by reading the shop tag from UserHelper, which names both a GameObject tag and the component to
 * fetch. buy asks the current Android activity to run buyDiamond with this object's name,
 * "buyCallBack" and the sku. buyCallBack parses the result, credits coins for the returned sku,
 * refreshes the coin display on the screen found in Start, and then calls updateMethod.
 */
using UnityEngine;

public class ShopBuyScript : MonoBehaviour
{
    private AndroidJavaObject jo;

    [SerializeField]
    private string sku;

    private StarScript starScript;
    private PlayerChangeScript playerChangeScript;
    private ReviveScript reviveScript;
    private EnergyScript energyScript;
    private UserHelper userHelper;
    private ShopScript shopScript;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        shopScript = GameObject.FindGameObjectWithTag("shop").GetComponent<ShopScript>();
        // For a tag that matches none of the four, all the screen references stay null, and
        // buyCallBack only credits coins.
        string tag = userHelper.getShopTag();
        if (tag == "startPlayer")
        {
            starScript = GameObject.FindGameObjectWithTag(tag).GetComponent<StarScript>();
        }
        else if (tag == "playerChange")
        {
            playerChangeScript = GameObject.FindGameObjectWithTag(tag).GetComponent<PlayerChangeScript>();
        }
        else if (tag == "revive")
        {
            reviveScript = GameObject.FindGameObjectWithTag(tag).GetComponent<ReviveScript>();
        }
        else if (tag == "energy")
        {

            energyScript = GameObject.FindGameObjectWithTag(tag).GetComponent<EnergyScript>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void buy()
    {
        // name is this GameObject's name, passed together with the name of the callback method.
        jo.Call("buyDiamond", name, "buyCallBack", sku);
    }

    public void buyCallBack(string content)
    {
        Debug.Log("unity:" + content);
        BuyVo vo = JsonUtility.FromJson<BuyVo>(content);
        // Coins are credited for the sku in the response, not for the serialized field.
        userHelper.setCoinsBySku(vo.sku);
        // At most one of these references is set in Start, so this chain refreshes only that
        // screen.
        if (starScript != null)
        {
            starScript.flushCoins();
        }
        else if (playerChangeScript != null)
        {
            playerChangeScript.flushCoins();
        }
        else if (reviveScript != null)
        {
            reviveScript.flushCoins();
        }
        else if (energyScript != null)
        {
            energyScript.flushCoins();
        }
        userHelper.updateMethod();
    }

}
