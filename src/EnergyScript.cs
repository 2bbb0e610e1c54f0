/*
 * Runs the energy panel that opens over another scene. It shows the coin balance and spends 100
 * coins to refill energy; with fewer coins it opens the shop over itself. Closing unloads its own
 * scene and, when the panel was opened from the start menu, refreshes that menu's energy and
 * coins.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EnergyScript : MonoBehaviour
{
    [SerializeField]
    private Text coins;
    private UserHelper userHelper;
    private AndroidJavaObject jo;
    [HideInInspector]
    public string[] prices;

    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // The current Android activity, kept so openShop can call getPrice on it.
        jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        userHelper = new UserHelper();
        flushCoins();
    }

    //用100金币填满体力
    public void useCoins()
    {
        int _coins = userHelper.getCoins();
        // Exactly 100 is enough: the balance goes from 100 to 0.
        if (_coins >= 100)
        {
            userHelper.setCoins(_coins - 100);
            userHelper.fullEnergy();
            userHelper.updateMethod();
            close();
        }
        else
        {
            openShop();
        }
    }

    private void openShop()
    {
        string priceJson = jo.Call<string>("getPrice");
        Debug.Log("unity:" + priceJson);
        prices = JsonConvert.DeserializeObject<string[]>(priceJson);
        // Tells the shop which scene opened it; in Scenes this object is tagged "energy".
        userHelper.setShopTag(transform.tag);
        SceneManager.LoadSceneAsync("ShopScence", LoadSceneMode.Additive);
    }

    public void flushCoins()
    {
        coins.text = userHelper.getCoins().ToString();
    }

    public void close()
    {
        SceneManager.UnloadSceneAsync("EnergyScence");
        // "startPlayer" is the start menu's tag, so the refresh runs only when that menu opened
        // the panel.
        if (userHelper.getEnergyTag() == "startPlayer")
        {
            GameObject.FindGameObjectWithTag("startPlayer").GetComponent<StarScript>().flushEnergy();
            GameObject.FindGameObjectWithTag("startPlayer").GetComponent<StarScript>().flushCoins();
        }
    }
}
