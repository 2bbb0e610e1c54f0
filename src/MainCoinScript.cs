/*
 * Keeps a running coin total, shows it in coinText and counts how many times coins were added;
 * show and hide toggle the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainCoinScript : MonoBehaviour {
    [SerializeField]
    private Text coinText;
    int coinValue = 0;
    int queTrueCount = 0;
    public int CoinValue
    {
        get
        {
            return coinValue;
        }
    }
    public int QueTrueCount
    {
        get
        {
            return queTrueCount;
        }
    }
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void show()
    {
        this.gameObject.SetActive(true);
    }

    public void hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each call counts as one correct answer in queTrueCount, whatever addValue is, zero or
    /// negative included.
    /// </summary>
    public void changeCoinValue(int addValue)
    {
        coinValue += addValue;
        this.coinText.text = CoinValue+"";
        queTrueCount++;
    }
}
