/*
 * One selectable character tile; its GameObject name is the character key passed to UserHelper and
 * PlayerChangeScript. Start shows either the title or the lock overlay, depending on whether that
 * key is unlocked, and highlights the tile if it is the current character. A click clears every
 * tile's highlight through the parent, highlights this tile, sets the parent's action button and
 * sends the key and price so the preview changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerChangePlayerScript : MonoBehaviour
{
    [SerializeField]
    private Text text;
    [SerializeField]
    private string title;
    [SerializeField]
    private GameObject unlockObj;
    private UserHelper userHelper;
    private bool isLock;
    private PlayerChangeScript playerChangeScript;
    // Start is called before the first frame update
    void Start()
    {
        userHelper = new UserHelper();
        playerChangeScript = GameObject.FindGameObjectWithTag("playerChange").GetComponent<PlayerChangeScript>();
        transform.GetComponent<Button>().onClick.AddListener(check);
        text.text = title;
        if (!userHelper.getUnlockPlayer(transform.name))
        {
            text.gameObject.SetActive(false);
            unlockObj.SetActive(true);
            isLock = true;
        }
        else
        {
            text.gameObject.SetActive(true);
            unlockObj.SetActive(false);
            isLock = false;
        }
        if (userHelper.getUserTag() == transform.name)
        {
            transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/kuang-check");
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void check()
    {
        // flushPlayer resets every tile, this one included, to the plain frame, so the highlight
        // has to be set after it.
        playerChangeScript.flushPlayer();
        transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/kuang-check");
        if (userHelper.getUserTag() == transform.name)
        {
            playerChangeScript.changeBtn("using");
        }
        else if (userHelper.getUnlockPlayer(transform.name))
        {
            playerChangeScript.changeBtn("use");
        }
        else
        {
            playerChangeScript.changeBtn("buy");
        }
        // The price depends only on the name: "normal" costs 0, "almighty" 1000, and any other key
        // 500.
        int price = 0;
        if (transform.name == "normal"){
            price = 0;
        }else if(transform.name == "almighty"){
            price = 1000;
        }else{
            price = 500;
        }
        playerChangeScript.changePlayer(transform.name, price);
    }

    public void changeBg(){
        transform.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/kuang");
    }

    /// <summary>
    /// Called by the parent after a purchase. Besides showing the title and hiding the lock, it
    /// makes this character the current one through setUserTag.
    /// </summary>
    public void unLockPlayer(){
        isLock = true;
        text.gameObject.SetActive(true);
        unlockObj.SetActive(false);
        userHelper.setUserTag(transform.name);
    }
}
