/*
 * Builds the player statistics screen. In Start, initPoints loads the per-category answer records
 * and draws a six-sided radar chart. initNums then uses those same records, so it must run after
 * initPoints. The screen shows answer totals, rounds won and lost, and a win rate. If the user is
 * logged in, a coroutine loads the name and photo, using a local cached image when one exists. A
 * second coroutine animates the background decorations for the life of the screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerInfoScript : MonoBehaviour
{
    [SerializeField]
    private GameObject bg;
    /// <summary>
    /// Marker object used only to work out chart points; initPoints destroys it.
    /// </summary>
    [SerializeField]
    private GameObject s;
    [SerializeField]
    private Text answer;
    [SerializeField]
    private Text correct;
    [SerializeField]
    private Text rounds;
    [SerializeField]
    private Text win;
    [SerializeField]
    private Text lost;
    [SerializeField]
    private Text victories;
    private UserHelper userHelper;
    private AnswerVo[] answerVos;
    [SerializeField]
    private Text userName;
    [SerializeField]
    private Image userPhoto;
    private UserInfoVo userInfo;
    /// <summary>
    /// Folder for cached photos, under the persistent data path.
    /// </summary>
    private string path;
    [SerializeField]
    private GameObject linePrefab;
    [SerializeField]
    private GameObject cloudLeft;
    [SerializeField]
    private GameObject cloudRight;
    [SerializeField]
    private GameObject treeLeft;
    [SerializeField]
    private GameObject treeRight;
    // Start is called before the first frame update
    void Start()
    {
        userHelper = new UserHelper();
        path = Application.persistentDataPath + "/ImageCache/";
        initPoints();
        initNums();
        if (userHelper.getAudioSource())
        {
            transform.GetComponent<AudioSource>().Play();
        }
        StartCoroutine(initUserInfo());
        StartCoroutine(MoveBg());
    }
    /// <summary>
    /// Same back-and-forth background loop as on the selection screen: the clouds move 123 and 115
    /// units left and the trees 20 units up, at speeds 10 and 15.
    /// </summary>
    IEnumerator MoveBg()
    {
        bool cloudLeftDirection = true;
        bool cloudRightDirection = true;
        bool treeLeftDirection = true;
        bool treeRightDirection = true;
        float speedLeft = 10;
        float speedRight = 15;
        Vector3 cloudLeftInitPostion = cloudLeft.transform.localPosition;
        Vector3 cloudRightInitPostion = cloudRight.transform.localPosition;
        Vector3 treeLeftInitPostion = treeLeft.transform.localPosition;
        Vector3 treeRightInitPostion = treeRight.transform.localPosition;
        while (true)
        {
            float time = Time.deltaTime;
            //left move
            Vector3 cloudLeftPostion = cloudLeft.transform.localPosition;

            if (cloudLeftDirection)
            {
                cloudLeft.transform.localPosition = Vector3.MoveTowards(cloudLeftPostion,
                    new Vector3(cloudLeftInitPostion.x - 123, cloudLeftInitPostion.y),
                    time * speedLeft);
                if (cloudLeft.transform.localPosition.x == cloudLeftInitPostion.x - 123)
                {
                    cloudLeftDirection = false;
                }
            }
            else
            {
                cloudLeft.transform.localPosition = Vector3.MoveTowards(cloudLeftPostion,
                    cloudLeftInitPostion,
                    time * speedLeft);
                if (cloudLeft.transform.localPosition.x == cloudLeftInitPostion.x)
                {
                    cloudLeftDirection = true;
                }
            }

            //right move
            Vector3 cloudRightPostion = cloudRight.transform.localPosition;

            if (cloudRightDirection)
            {
                cloudRight.transform.localPosition = Vector3.MoveTowards(cloudRightPostion,
                    new Vector3(cloudRightInitPostion.x - 115, cloudRightInitPostion.y),
                    time * speedRight);
                if (cloudRight.transform.localPosition.x == cloudRightInitPostion.x - 115)
                {
                    cloudRightDirection = false;
                }
            }
            else
            {
                cloudRight.transform.localPosition = Vector3.MoveTowards(cloudRightPostion,
                    cloudRightInitPostion,
                    time * speedRight);
                if (cloudRight.transform.localPosition.x == cloudRightInitPostion.x)
                {
                    cloudRightDirection = true;
                }
            }

            //left move
            Vector3 treeLeftPostion = treeLeft.transform.localPosition;

            if (treeLeftDirection)
            {
                treeLeft.transform.localPosition = Vector3.MoveTowards(treeLeftPostion,
                    new Vector3(treeLeftInitPostion.x, treeLeftInitPostion.y + 20),
                    time * speedLeft);
                if (treeLeft.transform.localPosition.y == treeLeftInitPostion.y + 20)
                {
                    treeLeftDirection = false;
                }
            }
            else
            {
                treeLeft.transform.localPosition = Vector3.MoveTowards(treeLeftPostion,
                    treeLeftInitPostion,
                    time * speedLeft);
                if (treeLeft.transform.localPosition.y == treeLeftInitPostion.y)
                {
                    treeLeftDirection = true;
                }
            }
            //right move
            Vector3 treeRightPostion = treeRight.transform.localPosition;

            if (treeRightDirection)
            {
                treeRight.transform.localPosition = Vector3.MoveTowards(treeRightPostion,
                    new Vector3(treeRightInitPostion.x, treeRightInitPostion.y + 20),
                    time * speedRight);
                if (treeRight.transform.localPosition.y == treeRightInitPostion.y + 20)
                {
                    treeRightDirection = false;
                }
            }
            else
            {
                treeRight.transform.localPosition = Vector3.MoveTowards(treeRightPostion,
                    treeRightInitPostion,
                    time * speedRight);
                if (treeRight.transform.localPosition.y == treeRightInitPostion.y)
                {
                    treeRightDirection = true;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Does nothing unless isLogin is true. The cached photo file is named by the hash code of the
    /// photo URL. If that file exists it is loaded through a file URL; otherwise the URL itself is
    /// loaded. The sprite uses the whole texture with its pivot at the bottom-left.
    /// </summary>
    private IEnumerator initUserInfo()
    {
        if (userHelper.isLogin())
        {
            userInfo = JsonUtility.FromJson<UserInfoVo>(PlayerPrefs.GetString(GameKey.userInfo));
            userName.text = userInfo.tname;
            string filePath = string.Empty;
            if (File.Exists(path + userInfo.tphoto.GetHashCode()))
            {
                filePath = "file:////" + path + userInfo.tphoto.GetHashCode();
            }
            else
            {
                filePath = userInfo.tphoto;
            }
            WWW www = new WWW(filePath);
            yield return www;
            Texture2D tex2D = www.texture;
            www.Dispose();
            userPhoto.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0, 0));
            userPhoto.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sums every answer record, not just the six charted ones. Losses are rounds minus wins.
    /// Convert.ToInt32 rounds the rate to the nearest integer, so 2 wins out of 3 rounds gives
    /// 66.67, shown as 67%. With zero rounds the rate stays 0%, avoiding a division by zero.
    /// </summary>
    private void initNums()
    {
        int answerSum = 0;
        int correctSum = 0;

        foreach (AnswerVo answerVo in answerVos)
        {
            answerSum += answerVo.winCount + answerVo.wrongCount;
            correctSum += answerVo.winCount;
        }
        answer.text = "Answer " + answerSum.ToString();
        correct.text = "Correct " + correctSum.ToString();

        int roundSum = userHelper.getAllGameCount();
        int winSum = userHelper.getWinGameCount();
        int lostSum = roundSum - winSum;

        rounds.text = roundSum.ToString();
        win.text = winSum.ToString();
        lost.text = lostSum.ToString();
        int victoryRate = 0;
        if (roundSum > 0)
        {
            victoryRate = System.Convert.ToInt32(
                System.Convert.ToDouble(winSum) / System.Convert.ToDouble(roundSum) * 100);
        }
        victories.text = victoryRate.ToString() + "%";
    }

    /// <summary>
    /// Needs at least six answer records. Each category's accuracy k maps to a height of 0.1 +
    /// 1.2k, between 0.1 and 1.3, and a category with no answers stays at 0.1. The marker is placed
    /// at (0,y) and rotated clockwise about (0,-0.3) by 60° × i, so its distance from the centre is
    /// y + 0.3. For example, 3 right and 1 wrong gives k 0.75 and y 1.0. The position is reset
    /// before each rotation, so earlier turns do not add up. The six lines join neighbouring points
    /// and close the shape.
    /// </summary>
    private void initPoints()
    {
        answerVos = userHelper.getAnswers();
        Vector3[] vectors = new Vector3[6];
        for (int i = 0; i < vectors.Length; i++)
        {
            AnswerVo answerVo = answerVos[i];
            Debug.Log(string.Format("type:{2} winCount:{0} wrongCount:{1}", answerVo.winCount, answerVo.wrongCount, answerVo.type));
            float y = 0.1f;
            if (answerVo.winCount + answerVo.wrongCount > 0)
            {
                float k = (float)answerVo.winCount / (answerVo.winCount + answerVo.wrongCount);
                y = 1.2f * k + 0.1f;
            }
            Debug.Log(y);
            s.transform.position = new Vector3(0, y);

            s.transform.RotateAround(new Vector3(0, -0.3f, 0), new Vector3(0, 0, -1), 60 * (i));
            vectors[i] = s.transform.position;
        }
        Destroy(s);
        createLine(new Vector3[2] { vectors[0], vectors[1] });
        createLine(new Vector3[2] { vectors[1], vectors[2] });
        createLine(new Vector3[2] { vectors[2], vectors[3] });
        createLine(new Vector3[2] { vectors[3], vectors[4] });
        createLine(new Vector3[2] { vectors[4], vectors[5] });
        createLine(new Vector3[2] { vectors[5], vectors[0] });
    }

    /// <summary>
    /// Each segment is a child of this object, 0.02 wide, in the colour (255,186,97).
    /// </summary>
    private void createLine(Vector3[] positions)
    {
        GameObject initLine = Instantiate(linePrefab, transform);
        LineRenderer line = initLine.GetComponent<LineRenderer>();
        line.positionCount = 2;
        line.startColor = new Color(1f, 186 / 255f, 97 / 255f);
        line.endColor = new Color(1f, 186 / 255f, 97 / 255f);
        line.startWidth = 0.02f;
        line.endWidth = 0.02f;
        line.SetPositions(positions);
    }

    public void toHome()
    {
        SceneManager.LoadScene("startScence");
    }
}
