/*
 * Shared state and helpers for a round's scripts: slot lists for each side, a swap queue, and the
 * layout, buttons and hazards set from the scene. Start creates the data helpers, reads the audio
 * setting and starts the music. The run coroutine moves every player toward its MiniPlayer target
 * on each frame while isRun is set. findPostion turns a position back into a grid index, and
 * getPlayer finds the character prefab for the user's saved tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseMain : MonoBehaviour
{
    protected int PlayerCount = 12;
    protected List<GameObject> playerList = new List<GameObject>();
    protected List<PostionVo> leftUsedList = new List<PostionVo>();
    protected List<PostionVo> rightUsedList = new List<PostionVo>();
    protected List<PostionVo> leftEmptyList = new List<PostionVo>();
    protected List<PostionVo> rightEmptyList = new List<PostionVo>();
    protected Queue<SwapQueueVo> swapQueue = new Queue<SwapQueueVo>();
    protected object locker = new object();
    protected DbHelper dbHelper;
    protected UserHelper userHelper;
    protected TagKey tagKey;
    protected bool hasAudio;
    protected bool isRun;
    protected string path;
    [SerializeField]
    protected GameObject coinGameObject;
    /** 六列: 左三列, 右三列 */
    [SerializeField]
    protected float[] initX;
    [SerializeField]
    protected float initY;
    [SerializeField]
    protected float lineHeight;
    /** 每个角色tag一个预制体 */
    [SerializeField]
    protected MiniPlayer[] aiPlayers;
    [SerializeField]
    protected GameObject leftButton;
    [SerializeField]
    protected GameObject rightButton;
    /** 四种淘汰动画 */
    [SerializeField]
    protected GameObject[] dieList;
    protected Vector3 dieObjectAniTarget;
    protected GameObject dieObjectAni;
    [SerializeField]
    protected float dieSpeed;
    public float speed;

    protected virtual void Start()
    {
        dbHelper = new DbHelper();
        userHelper = new UserHelper();
        tagKey = new TagKey();
        hasAudio = userHelper.getAudioSource();
        // Ends in a slash so a file name can be appended directly.
        path = Application.persistentDataPath + "/ImageCache/";
        userHelper.initLookVideo();
        if (hasAudio)
        {
            // Needs an AudioSource on this same object; the main scene's root has one.
            transform.GetComponent<AudioSource>().Play();
        }
    }

    protected virtual void Update()
    {

    }

    //移动玩家到目标位置
    protected IEnumerator run()
    {
        // Never ends on its own: clearing isRun only pauses movement, and yield null resumes it
        // once per frame.
        while (true)
        {
            if (isRun)
            {
                foreach (GameObject player in playerList)
                {
                    MiniPlayer miniPlayer = player.GetComponent<MiniPlayer>();
                    // MoveTowards never overshoots, so a player lands exactly on its target and
                    // the equality test holds. At speed 3 and 30 frames a second each step is 0.1
                    // units.
                    player.transform.localPosition = Vector3.MoveTowards(player.transform.localPosition, miniPlayer.TargetVector, Time.deltaTime * speed);
                    if (player.transform.localPosition == miniPlayer.TargetVector)
                    {
                        miniPlayer.IsMove = false;
                    }
                }
            }
            yield return null;
        }
    }

    //位置在网格中的序号, 与 postionList 的下标相同
    protected int findPostion(Vector3 postion)
    {
        // Needs an exact float match with an initX value, otherwise IndexOf returns -1. The row is
        // rounded, so with initY -3 and lineHeight 0.9, y -1.2 gives row 2.
        int column = System.Array.IndexOf(initX, postion.x);
        int row = (int)System.Math.Round((postion.y - initY) / lineHeight);
        return row * initX.Length + column;
    }

    //当前用户角色的预制体
    protected GameObject getPlayer()
    {
        // Matches against the prefabs' tags, which are the character names. Returns null when no
        // prefab carries the saved tag.
        string tag = userHelper.getUserTag();
        foreach (MiniPlayer aiPlayer in aiPlayers)
        {
            if (aiPlayer.tag == tag)
            {
                return aiPlayer.gameObject;
            }
        }
        return null;
    }
}
