/*
 * Shows the last failed question, read from PlayerPrefs, with an image and a prefixed line for its
 * true or false answer. It also plays music if audio is enabled. toMain starts a new game when
 * energy remains; otherwise it overlays the energy scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShareBackScript : MonoBehaviour
{
    [SerializeField]
    private Text question;
    [SerializeField]
    private Text questionDown;
    [SerializeField]
    private Image result;
    private UserHelper userHelper;
    // Start is called before the first frame update
    void Start()
    {
        userHelper = new UserHelper();
        question.text = PlayerPrefs.GetString(GameKey.failedQuestion);
        string _questionDown = PlayerPrefs.GetString(GameKey.failedQuestionResponse);
        // 1 means the answer is TRUE. Any other value, including the default 0 for a missing key,
        // shows FALSE.
        if (PlayerPrefs.GetInt(GameKey.failedQuestionResult) == 1)
        {
            result.sprite = Resources.Load<Sprite>("Pic/share-back-true");
            _questionDown = string.Format("The answer is TRUE.{0}", _questionDown);
        }
        else
        {
            result.sprite = Resources.Load<Sprite>("Pic/share-back-wrong");
            _questionDown = string.Format("The answer is FALSE.{0}", _questionDown);
        }
        questionDown.text = _questionDown;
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
    /// With energy above 0 it spends one and reloads the main scene. Otherwise it stores this
    /// object's tag through setEnergyTag and loads EnergyScence on top.
    /// </summary>
    public void toMain()
    {
        int _energy = userHelper.getEnergy();
        if (_energy > 0)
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

    public void toHome()
    {
        SceneManager.LoadScene("startScence");
    }
}
