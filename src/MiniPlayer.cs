/*
 * Plays a short animation on this object when it enters a 2D trigger. The collider's tag picks the
 * animation: "keng" shrinks the object toward zero scale and plays a sound through MainScript,
 * while "elephant", "stone" and "waves" slide it up to local y 6.1. Any other tag is ignored.
 * MainScript is found by the "main" tag in Start, and its speed sets the per-frame step of both
 * animations, so no trigger may fire before Start has run. The public properties only store values
 * for other scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniPlayer : MonoBehaviour
{
    private bool isMove;
    public bool IsMove {
        get { return isMove; }
        set { isMove = value; }
    }
    private bool result;
    public bool Result
    {
        get { return result; }
        set { result = value; }
    }
    private int sort;
    public int Sort
    {
        get { return sort; }
        set { sort = value; }
    }
    private Vector3 targetVector;
    public Vector3 TargetVector
    {
        get { return targetVector; }
        set { targetVector = value; }
    }
    private string title;
    public string Title
    {
        get { return title; }
        set { title = value; }
    }
    [SerializeField]
    private SpriteRenderer headSprite;
    [SerializeField]
    private SpriteRenderer imgSprite;
    public SpriteRenderer HeadSprite { get => headSprite; set => headSprite = value; }
    public SpriteRenderer ImgSprite { get => imgSprite; set => imgSprite = value; }

    private MainScript mainScript;
    // Start is called before the first frame update
    void Start()
    {
        mainScript = GameObject.FindGameObjectWithTag("main").GetComponent<MainScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Each matching hit starts a new coroutine, so several can run at once on the same transform.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collidedObject)
    {
        switch (collidedObject.tag)
        {
            case "elephant":
                StartCoroutine(other());
                break;
            case "keng":
                StartCoroutine(keng());
                mainScript.playAAudio();
                break;
            case "stone":
                StartCoroutine(other());
                break;
            case "waves":
                StartCoroutine(other());
                break;
        }
    }


    /// <summary>
    /// Each frame moves localScale toward (0,0,1) by speed × deltaTime. The loop test reads the x
    /// scale from before that frame's step.
    /// </summary>
    IEnumerator keng()
    {
        float y = transform.localScale.x;
        while (y < 6.1f)
        {
            Vector3 pos = transform.localScale;
            transform.localScale = Vector3.MoveTowards(pos, new Vector3(0, 0, 1), Time.deltaTime * mainScript.speed);
            y = pos.x;
            yield return null;
        }
    }

    /// <summary>
    /// Moves toward y 6.1 while keeping x and z. y holds the position from before the step, so the
    /// loop runs one more frame after reaching 6.1. It never starts if the object is already at or
    /// above 6.1.
    /// </summary>
    IEnumerator other()
    {
        float y = transform.localPosition.y;
        while (y < 6.1f)
        {
            Vector3 pos = transform.localPosition;
            transform.localPosition = Vector3.MoveTowards(pos, new Vector3(pos.x, 6.1f, pos.z), Time.deltaTime * mainScript.speed);
            y = pos.y;
            yield return null;
        }
    }
}
