/*
 * Runs a timed true-or-false quiz round in which the user's character and AI characters stand on a
 * left ("true") or right ("false") side, and the wrong side is swept off after each question.
 * Start builds the slot grid, spawns the characters and loads the questions, and updateAll then
 * launches playerCom once per second. playerCom is a state machine whose boolean flags hand off
 * from the opening countdown to the question tip, the five-second answer window and the reveal;
 * several playerCom instances overlap and all share these fields. During the answer window
 * swapPlayEnumer moves AI characters between sides through swapMethod, and the answer buttons move
 * the user's character the same way. At the reveal dieAnimation and diePlayerMove remove the
 * losing side, after which the round repeats, the game is won, or gameEnd shows the loss, revive
 * or failure screens.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each character is tracked twice: as a GameObject in playerList and as a PostionVo entry (slot,
/// sort order, title) in leftUsedList or rightUsedList, matched by title through findPlayer. The
/// moves here update both the MiniPlayer and the side lists together.
/// </summary>
public class MainScript : BaseMain {

    private Vector3 toTarget;

    /// <summary>
    /// Slot grid filled by initAiPlayer in rows of six: slots whose index i % 6 is 0-2 are
    /// left-side slots and 3-5 are right-side slots, with each row lineHeight from the previous.
    /// Start sizes it to twice PlayerCount, so when that length is a multiple of six each side has
    /// PlayerCount slots.
    /// </summary>
    private Vector3[] postionList;

    [SerializeField]
    private Image questionNum;

    [SerializeField]
    private SpriteRenderer befQuestionNum;

    [SerializeField]
    private GameObject questionTip;

    [SerializeField]
    private Text questionContent;

    [SerializeField]
    private GameObject btn_group;

    [SerializeField]
    private GameObject questionTitle;

    [SerializeField]
    private GameObject failedBlack;

    [SerializeField]
    private GameObject winBlack;

    [SerializeField]
    private GameObject reviveGameObj;
    /** 游戏时间 */
    private int countTime;

    /// <summary>
    /// Holds a deadline in Time.time seconds rather than a duration: each phase assigns a length
    /// and then adds Time.time, and playerCom reads the seconds left as (int)(allTime - Time.time).
    /// Start turns the initial 10 into the end of the opening countdown.
    /// </summary>
    private float allTime = 10;
    /** 开始检测 */
    private bool startCom = true;
    /** player检测 */
    private bool befStartCom = false;

    /// <summary>
    /// Set while the "Question N" tip is shown; when its two-second deadline reads 0, playerCom
    /// hides the tip and sets initQuestion.
    /// </summary>
    private bool startTip = false;

    /// <summary>
    /// One-shot flag that is consumed in the same playerCom call that sets it, so the question
    /// loads in the tick where the tip ends.
    /// </summary>
    private bool initQuestion = false;
    /** 游戏开始 */
    private bool gameStart = true;
    /** 题目 */
    private int currentQuestionNum = 0;
    /** 当前问题 */
    private WordVo currentWord;
    /** 答题时间判读 */
    private bool playQueEndTime = false;
    /** 数据库数据 */
    private WordVo[] vos;
    /** 可以使用按钮 */
    private bool canUseBtn = true;
    /** 等待答案 */
    private bool waiteAns = false;

    /// <summary>
    /// Set together with waiteAns when a question loads; the playerCom instance that sees it starts
    /// the AI swap loop and later runs the reveal itself.
    /// </summary>
    private bool startSwap = false;

    /// <summary>
    /// Side of the user's character: true for the left list, false for the right. The left side is
    /// swept when the answer is 0, the right side otherwise.
    /// </summary>
    private bool mineResult = false;

    /// <summary>
    /// Index of the user's character within its side's list. It stays correct only while that list
    /// keeps its order, so findPlayerIndexByTitle recomputes it after sorting and swapPlayerBit
    /// shifts it after removals.
    /// </summary>
    private int mineIndex = 0;

    /// <summary>
    /// Title of the user's character, the stable key used to find mineIndex again.
    /// </summary>
    private string minePlayerTitle;

    /// <summary>
    /// Guard that makes swapMethod drop a call while another swap is still running.
    /// </summary>
    private bool canChange = true;

    /// <summary>
    /// Chooses in gameEnd between the win panel and the loss path.
    /// </summary>
    private bool isWin = false;

    /// <summary>
    /// Number of revives used; gameEnd offers the revive panel only while this is 0.
    /// </summary>
    private int revieCount = 0;

    /// <summary>
    /// Handle to the updateAll loop so gameOver can stop it. gameOver sets it to null, which tells
    /// a revive to start a new loop.
    /// </summary>
    private Coroutine startEnum;

    /// <summary>
    /// Counts swap-loop ticks that saw exactly two characters left; after the fifth such tick
    /// swapPlayEnumer stops moving AI characters.
    /// </summary>
    private int aiWinCount = 0;

    /// <summary>
    /// Lets playAAudio play the sweep sound at most once per sweep; diePlayerMove clears it.
    /// </summary>
    private bool playAAudios = false;

    /// <summary>
    /// Loop condition of swapPlayEnumer. Clearing it, either when the answer countdown ends or when
    /// the five-second swap window closes, is what ends the loop.
    /// </summary>
    private bool swapPlayEnumController = false;

    /// <summary>
    /// Order matters here: the grid array is allocated before initAiPlayer fills it, and allTime
    /// becomes the end of a ten-second opening countdown before updateAll starts ticking.
    /// initAiPlayer spaces its spawns 0.2 s apart, so the countdown runs while characters are still
    /// arriving.
    /// </summary>
    protected override void Start() {
        base.Start();
        postionList = new Vector3[PlayerCount * 2];
        StartCoroutine(initAiPlayer());
        allTime = allTime + Time.time;
        initDb();
        StartCoroutine(run());
        startEnum=StartCoroutine(updateAll());
    }

    protected override void Update() {
        base.Update();
    }

    /// <summary>
    /// Starts a fresh playerCom every second without waiting for it to finish, so an instance
    /// suspended in a WaitForSeconds keeps running alongside later ones. The loop exits at the
    /// first check after gameStart turns false.
    /// </summary>
    private IEnumerator updateAll() {
        while (gameStart) {
            StartCoroutine(playerCom());
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Needs at least five rows from executeQuery, because the first five questions are written to
    /// PlayerPrefs under the success keys; with fewer rows the indexing throws.
    /// </summary>
    private void initDb() {
        vos = dbHelper.executeQuery();
        PlayerPrefs.SetString(GameKey.successQuestion1, vos[0].question);
        PlayerPrefs.SetString(GameKey.successQuestion2, vos[1].question);
        PlayerPrefs.SetString(GameKey.successQuestion3, vos[2].question);
        PlayerPrefs.SetString(GameKey.successQuestion4, vos[3].question);
        PlayerPrefs.SetString(GameKey.successQuestion5, vos[4].question);
    }

    /// <summary>
    /// Linear search of playerList by MiniPlayer.Title; it returns null when no character has that
    /// title.
    /// </summary>
    private GameObject findPlayer(string title) {
        foreach (GameObject gameObject in playerList) {
            MiniPlayer mainPlayer = gameObject.GetComponent<MiniPlayer>();
            if (mainPlayer.Title == title) {
                return gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Maps the n-th character of a side to its slot in the six-wide grid. Left: index 4 gives row
    /// 1 and slot 3 + 4 = 7, the second left slot of row 1. Right: index 4 gives row (4 + 3) / 3 =
    /// 2 and slot 6 + 4 = 10, the second right slot of row 1, while index 0 gives slot 3.
    /// </summary>
    private Vector3 getNewTargetPostion(bool result, int index) {
        if (result) {
            //left
            var row = index / 3;
            var slot = row * 3 + index;
            return postionList[slot];
        } else {
            //right
            var row = (index + 3) / 3;
            var slot = row * 3 + index;
            return postionList[slot];
        }
    }

    /// <summary>
    /// Returns the first slot of the requested side, in grid order, that no entry in that side's
    /// used list occupies. It throws if every slot on that side is taken.
    /// </summary>
    private Vector3 getNewTargetPostionBak(bool result) {
        List<Vector3> tempList = new List<Vector3>();
        if (result) {
            //left
            for (int i = 0; i < postionList.Length; i++) {
                // Left columns are those with i % 6 below 3; the i < 3 test only covers part of
                // that set.
                if (i < 3 || i % 6 < 3) {
                    tempList.Add(postionList[i]);
                }
            }
            foreach (PostionVo item in leftUsedList) {
                // Matching is by Vector3 equality, which Unity treats as approximate equality.
                tempList.Remove(item.Postion);
            }
        } else {
            //right
            for (int i = 0; i < postionList.Length; i++) {
                // Right columns are those with i % 6 from 3 to 5.
                if (i > 2 && i < 6 || i % 6 > 2) {
                    tempList.Add(postionList[i]);
                }
            }
            foreach (PostionVo item in rightUsedList) {
                tempList.Remove(item.Postion);
            }
        }
        return tempList[0];
    }

    /// <summary>
    /// Picks up to count distinct random indexes in [0, length) from one side's list, and never
    /// picks the user's character when this is the user's side. The result is in descending order,
    /// so callers can RemoveAt each index without shifting the indexes still to be removed.
    /// </summary>
    private int[] getAiList(bool result, int count, int length) {

        List<int> list = new List<int>();
        if (count == 0 || length == 0) {
            return list.ToArray();
        }

        // A side with a single member: if it is the user's side, that member is the user, so
        // nothing can be picked.
        if (count == 1 && length == 1) {
            if (result == mineResult) {
                return new int[0];
            } else {
                list.Add(0);
                return list.ToArray();
            }
        }

        bool picking = true;
        int tries = 0;
        //随机
        do {
            // Stops after 100 draws, so the result can hold fewer than count indexes. For example,
            // the user's side with two members and count 2 can only ever yield one index.
            if (tries == 100) {
                break;
            }
            tries++;
            int index = UnityEngine.Random.Range(0, length);
            // continue jumps to the while test, which is still true, so this draw is simply
            // retried.
            if (result == mineResult && index == mineIndex) {
                continue;
            }
            if (!list.Contains(index)) {
                list.Add(index);
            }
            if (list.Count == count) {
                picking = false;
            }
        } while (picking);
        list.Sort();
        //反向排序
        list.Reverse();
        //去重
        list = list.Distinct().ToList();
        if (result == mineResult && list.Contains(mineIndex)) {
            list.RemoveAt(mineIndex);
        }
        return list.ToArray();
    }

    /// <summary>
    /// One tick of the round state machine, launched every second by updateAll. Each block tests
    /// one flag, and a block that finishes its phase often sets the next flag so that the following
    /// block runs in the same call. A block that yields suspends only this instance, while later
    /// ticks keep running the earlier blocks on the shared fields.
    /// </summary>
    private IEnumerator playerCom() {
        if (startCom) {
            // (int) truncates toward zero, so any remaining time between -1 and 1 second reads as
            // 0. This two-second-wide window keeps a one-second tick from skipping the end of a
            // phase.
            countTime = (int)(allTime - Time.time);
            if (countTime == 0) {
                //这里使用小的题目播放开始游戏计时
                startCom = false;
                befStartCom = true;
                questionTitle.SetActive(true);
            }
            int tempValue = countTime == 10 ? 9 : countTime;
            questionNum.sprite = Resources.Load<Sprite>(string.Format("Pic/smallNum/_s-{0}", tempValue));
            // Only the last three seconds (3, 2, 1) also show the big number and play its sound.
            if (tempValue <= 3 && tempValue > 0) {
                befQuestionNum.gameObject.SetActive(true);
                befQuestionNum.sprite = Resources.Load<Sprite>(string.Format("Pic/bigNum/b{0}", countTime));

                if (hasAudio) {
                    befQuestionNum.GetComponent<AudioSource>().Play();
                }
                yield return null;
            }

            if (tempValue == 0) {
                befQuestionNum.gameObject.SetActive(false);
            }
        }
        //开始倒计时
        if (befStartCom) {
            // Runs after the opening countdown and again after each reveal. When its deadline
            // reads 0 it shows "Question" with the 1-based question number and gives the tip two
            // seconds.
            countTime = (int)(allTime - Time.time);
            if (countTime == 0) {
                befStartCom = false;
                questionTitle.SetActive(true);
                questionTip.transform.GetChild(0).gameObject.GetComponent<Text>().text = string.Format("Question{0}", 1 + currentQuestionNum);
                questionTip.SetActive(true);
                allTime = 2;
                allTime = allTime + Time.time;
                startTip = true;
            }
        }
        //起始提示题目
        if (startTip) {
            // Once the tip's two seconds are up, the tip is hidden and the question loads further
            // down in this same call.
            countTime = (int)(allTime - Time.time);
            if (countTime == 0) {
                startTip = false;
                questionTip.SetActive(false);
                initQuestion = true;
            }
        }
        //初始化题目
        if (initQuestion) {
            // Loads vos[currentQuestionNum] and arms two phases at once: waiteAns for the
            // on-screen countdown and startSwap for the swap window. From here countTime is reused
            // as a plain tick counter starting at 5, not as a deadline.
            coinGameObject.GetComponent<MainCoinScript>().show();
            initQuestion = false;
            WordVo vo = vos[currentQuestionNum];
            btn_group.SetActive(true);
            questionContent.text = vo.question;
            questionTitle.SetActive(true);
            currentWord = vo;
            countTime = 5;
            waiteAns = true;
            startSwap = true;

        }
        //等待用户答题倒计时
        if (waiteAns) {
            // Counts ticks. The loading call shows 5, later ticks show 4, 3, 2 and 1, and the tick
            // that reads 0 closes the buttons, advances the question index, marks the word used in
            // the database and arms a five-second deadline. After showing 0 the sprite is reset to
            // 5 for the next question.
            if (countTime == 0) {
                btn_group.SetActive(false);
                currentQuestionNum++;
                waiteAns = false;
                dbHelper.updateIsUse(currentWord.rowid);
                allTime = 5;
                allTime = allTime + Time.time;
                swapPlayEnumController = false;
                befQuestionNum.sprite = Resources.Load<Sprite>(string.Format("Pic/bigNum/b{0}", 3));
            }
            questionNum.sprite = Resources.Load<Sprite>(string.Format("Pic/smallNum/_s-{0}", countTime));
            countTime--;
            if (countTime < 0) {
                questionNum.sprite = Resources.Load<Sprite>("Pic/smallNum/_s-5");
            }
        }

        //是否开始切换
        if (startSwap) {
            // This instance starts swapPlayEnumer and then sleeps five seconds, matching the
            // answer window. When it wakes it clears the swap flag and falls through into the
            // reveal block itself.
            startSwap = false;
            swapPlayEnumController = true;
            //开始切换用户循环
            StartCoroutine(swapPlayEnumer());
            yield return new WaitForSeconds(5);
            playQueEndTime = true;
            swapPlayEnumController = false;
        }

        //答题结束
        if (playQueEndTime) {
            // Reveal: two seconds after the buttons close, the losing side is swept. When answer
            // is 0 the left side loses and the user is correct when on the right (mineResult
            // false); otherwise the right side loses. A correct answer adds 11 coins when
            // tagKey.isComType matches the user's tag with the question type, and 10 otherwise.
            coinGameObject.GetComponent<MainCoinScript>().hide();
            playQueEndTime = false;
            StopCoroutine(swapPlayEnumer());
            questionTitle.SetActive(false);
            //隐藏按钮
            btn_group.SetActive(false);
            //停顿两秒展示答案
            yield return new WaitForSeconds(2);
            WordVo vo = vos[currentQuestionNum];
            questionContent.text = vo.question;
            isRun = false;
            if (currentWord.answer == 0) {
                StartCoroutine(dieAnimation(true));
                userHelper.addAnswer(currentWord.type, !mineResult);
                if (!mineResult) {
                    var isRed = tagKey.isComType(userHelper.getUserTag(), currentWord.type);
                    coinGameObject.GetComponent<MainCoinScript>().changeCoinValue(isRed ? 11 : 10);
                }
            } else {
                StartCoroutine(dieAnimation(false));
                userHelper.addAnswer(currentWord.type, mineResult);
                if (mineResult) {
                    var isRed = tagKey.isComType(userHelper.getUserTag(), currentWord.type);
                    coinGameObject.GetComponent<MainCoinScript>().changeCoinValue(isRed ? 11 : 10);
                }
            }
            // The four-second wait outlasts the three-second delay in diePlayerMove, so by the
            // check below gameOver may already have cleared gameStart, and then the round is not
            // restarted.
            yield return new WaitForSeconds(4);

            if (gameStart) {
                // With two or more characters left the cycle restarts through befStartCom one
                // second later. Otherwise only the surviving user remains and the game is won.
                if (leftUsedList.Count + rightUsedList.Count > 1) {
                    isRun = true;
                    befStartCom = true;
                    allTime = 1;
                    allTime = allTime + Time.time;
                } else {
                    isWin = true;
                    gameEnd();
                }
            }
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Moves AI characters between sides at intervals until swapPlayEnumController is cleared.
    /// allPCount is read once, so the interval (1.5 s above six characters, 2 s for four to six, 3
    /// s for three or fewer) and the "more than six" tests use the count from the start of the
    /// window.
    /// </summary>
    private IEnumerator swapPlayEnumer() {
        int allPCount = leftUsedList.Count + rightUsedList.Count;
        while (swapPlayEnumController) {
            // With one side empty and more than six characters, one bulk move is made and the loop
            // ends. With a single character on a side, a bulk move is made on every interval
            // instead.
            if ((leftUsedList.Count == 0 || rightUsedList.Count == 0) && allPCount > 6) {
                swapPlayEnumController = false;
                swapMethod(false, ChangeEnum.Bit);
            } else if ((leftUsedList.Count == 1 || rightUsedList.Count == 1) && allPCount > 6) {
                swapMethod(false, ChangeEnum.Bit);
            } else {
                // Once only two characters remain, single AI moves stop after the fifth such tick.
                if (leftUsedList.Count + rightUsedList.Count == 2) {
                    aiWinCount++;
                }

                if (aiWinCount <= 5) {
                    swapMethod(false, ChangeEnum.single);
                }
            }
            if (allPCount > 6) {
                yield return new WaitForSeconds(1.5f);
            } else if (allPCount <= 6 && allPCount > 3) {
                yield return new WaitForSeconds(2);
            } else {
                yield return new WaitForSeconds(3);
            }
        }
    }

    /// <summary>
    /// Entry point for every move, from both the AI loop and the answer buttons. Bit runs
    /// swapPlayerBit only when more than six characters remain and one side has zero or one member;
    /// otherwise it falls back to a single swap. While canChange is false, a call does nothing.
    /// </summary>
    private void swapMethod(bool mineSwap, ChangeEnum type) {
        if (canChange) {
            canChange = false;
            lock (locker) {
                int count = leftUsedList.Count + rightUsedList.Count;
                switch (type) {
                    case ChangeEnum.Bit:

                        if (((leftUsedList.Count == 0 || rightUsedList.Count == 0) && count > 6) || ((leftUsedList.Count == 1 || rightUsedList.Count == 1) && count > 6)) {
                            swapPlayerBit();
                        } else {
                            swapPlayer(mineSwap);
                        }

                        break;
                    case ChangeEnum.single:

                        swapPlayer(mineSwap);

                        break;
                }
            }
            canChange = true;
        }
    }

    /// <summary>
    /// Drains swapQueue in arrival order: Bit entries run a bulk move and single entries run a swap
    /// with the entry's mineSwap flag.
    /// </summary>
    private void runQueue() {
        while (swapQueue.Count > 0) {
            SwapQueueVo vo = swapQueue.Dequeue();
            switch (vo.type) {
                case ChangeEnum.Bit:
                    //实现大数方法
                    swapPlayerBit();

                    break;
                case ChangeEnum.single:
                    swapPlayer(vo.mineSwap);
                    break;
            }
        }
    }

    //交换玩家
    private void swapPlayer(bool mineSwap) {
        //计算出左右两侧玩家数 (必须要有一个但不能全有)
        int leftMoveCount = leftUsedList.Count == 0 ? 0 : 1;
        // swapPlayer exchanges at most one character from each side. With mineSwap set, the user's
        // character is the mover from its own side; the mover from the other side is a random AI,
        // or nobody if that side is empty. A left mover takes the slot the right mover vacated and
        // the other way round, and a mover without a partner takes the first free slot on the
        // other side.
        int[] leftIndex;
        if (mineSwap && mineResult) {
            //根据左右玩家数得出下标
            leftIndex = new int[] { mineIndex };
        } else {
            leftIndex = getAiList(true, leftMoveCount, leftUsedList.Count);
        }

        //计算出左右两侧玩家数 (必须要有一个但不能全有)
        int rightMoveCount = rightUsedList.Count == 0 ? 0 : 1;
        int[] rightIndex;
        if (mineSwap && !mineResult) {
            //根据左右玩家数得出下标
            rightIndex = new int[] { mineIndex };
        } else {
            rightIndex = getAiList(false, rightMoveCount, rightUsedList.Count);
        }

        // After a user move, mineIndex is set to the partner's index (0 when there is no partner)
        // and mineResult flips. findPlayerIndexByTitle at the end recomputes the index from the
        // re-sorted list.
        if (mineSwap && mineResult) {
            //重制我的位置
            if (rightIndex.Length > 0) {
                mineIndex = rightIndex[0];
            } else {
                mineIndex = 0;
            }

            mineResult = false;
        } else if (mineSwap && !mineResult) {
            if (leftIndex.Length > 0) {
                mineIndex = leftIndex[0];
            } else {
                mineIndex = 0;
            }
            mineResult = true;
        }

        foreach (var item in leftIndex) {
            var title = leftUsedList[item].Title;
            MiniPlayer itermPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            itermPlayer.IsMove = true;
            //空出的位置
            leftEmptyList.Add(new PostionVo(itermPlayer.TargetVector, itermPlayer.Sort, itermPlayer.Title));
        }

        // Removal happens only after every title has been read, and the indexes from getAiList are
        // in descending order, so earlier removals do not shift later ones.
        foreach (var item in leftIndex) {
            leftUsedList.RemoveAt(item);
        }

        foreach (var item in rightIndex) {
            var title = rightUsedList[item].Title;
            MiniPlayer itermPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            itermPlayer.IsMove = true;
            //空出的位置
            rightEmptyList.Add(new PostionVo(itermPlayer.TargetVector, itermPlayer.Sort, itermPlayer.Title));
        }

        foreach (var item in rightIndex) {
            rightUsedList.RemoveAt(item);
        }

        // leftCollisinCount pairs the k-th left mover with the k-th vacated right slot; the inner
        // loop takes at most one element.
        int leftCollisinCount = 0;

        foreach (var item in leftEmptyList) {
            var title = item.Title;
            MiniPlayer mainPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            PostionVo tempVo = null;
            for (int i = leftCollisinCount; i < rightEmptyList.Count; i++) {
                tempVo = rightEmptyList[i];
                leftCollisinCount++;
                break;
            }
            if (tempVo != null) {
                mainPlayer.TargetVector = tempVo.Postion;
                mainPlayer.Sort = tempVo.Sort;
                mainPlayer.Result = false;
                // The body, head and picture renderers are layered at sort, sort + 1 and sort + 2,
                // so the head and picture draw over the body.
                mainPlayer.GetComponent<SpriteRenderer>().sortingOrder = tempVo.Sort;
                mainPlayer.HeadSprite.sortingOrder = tempVo.Sort + 1;
                mainPlayer.ImgSprite.sortingOrder = tempVo.Sort + 2;
                mainPlayer.IsMove = true;
                rightUsedList.Add(new PostionVo(mainPlayer.TargetVector, mainPlayer.Sort, mainPlayer.Title));
            } else {
                // No partner slot: the mover takes the first free right slot and a sort order that
                // drops by 5 for every three members already on that side. For example, 4 members
                // give 10 - 1 * 5 = 5.
                var target = getNewTargetPostionBak(false);
                mainPlayer.TargetVector = target;
                var sort = 10 - rightUsedList.Count / 3 * 5;
                mainPlayer.Sort = sort;
                mainPlayer.Result = false;
                mainPlayer.GetComponent<SpriteRenderer>().sortingOrder = sort;
                mainPlayer.HeadSprite.sortingOrder = sort + 1;
                mainPlayer.ImgSprite.sortingOrder = sort + 2;
                mainPlayer.IsMove = true;
                rightUsedList.Add(new PostionVo(target, sort, mainPlayer.Title));
            }
        }

        // Mirror of the loop above, for right movers going to the left side.
        int rightCollisinCount = 0;

        foreach (var item in rightEmptyList) {
            var title = item.Title;
            MiniPlayer mainPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            PostionVo tempVo = null;
            for (int i = rightCollisinCount; i < leftEmptyList.Count; i++) {
                tempVo = leftEmptyList[i];
                rightCollisinCount++;
                break;
            }
            if (tempVo != null) {
                mainPlayer.TargetVector = tempVo.Postion;
                mainPlayer.Sort = tempVo.Sort;
                mainPlayer.Result = true;
                mainPlayer.GetComponent<SpriteRenderer>().sortingOrder = tempVo.Sort;
                mainPlayer.HeadSprite.sortingOrder = tempVo.Sort + 1;
                mainPlayer.ImgSprite.sortingOrder = tempVo.Sort + 2;
                mainPlayer.IsMove = true;
                leftUsedList.Add(new PostionVo(mainPlayer.TargetVector, mainPlayer.Sort, mainPlayer.Title));
            } else {
                var target = getNewTargetPostionBak(true);
                mainPlayer.TargetVector = target;
                var sort = 10 - leftUsedList.Count / 3 * 5;
                mainPlayer.Sort = sort;
                mainPlayer.Result = true;
                mainPlayer.GetComponent<SpriteRenderer>().sortingOrder = sort;
                mainPlayer.HeadSprite.sortingOrder = sort + 1;
                mainPlayer.ImgSprite.sortingOrder = sort + 2;
                mainPlayer.IsMove = true;
                leftUsedList.Add(new PostionVo(target, sort, mainPlayer.Title));
            }
        }

        //交换完成之后重制数据
        rightEmptyList.Clear();
        // The empty lists are shared fields and must be emptied before the next swap. The user's
        // side is then re-sorted by position and mineIndex is found again by title.
        leftEmptyList.Clear();
        findPlayerIndexByTitle(mineResult ? leftUsedList : rightUsedList, minePlayerTitle);
    }

    /// <summary>
    /// Moves about a half or a third of each side at once, because Random.Range(2, 4) returns 2 or
    /// 3; for example, 9 left members with divisor 3 give 3 movers. The user's character is never
    /// picked. Each mover takes the grid slot that follows the other side's current count, so
    /// consecutive movers fill consecutive slots.
    /// </summary>
    private void swapPlayerBit() {
        //计算出左右两侧玩家数 (必须要有一个但不能全有)
        int leftMoveCount = leftUsedList.Count / UnityEngine.Random.Range(2, 4);
        //根据左右玩家数得出下标
        int[] leftIndex = getAiList(true, leftMoveCount, leftUsedList.Count);

        //计算出左右两侧玩家数 (必须要有一个但不能全有)
        int rightMoveCount = rightUsedList.Count / UnityEngine.Random.Range(2, 4);
        int[] rightIndex = getAiList(false, rightMoveCount, rightUsedList.Count);

        // len counts removed indexes below mineIndex on the user's side, and subtracting it keeps
        // mineIndex on the same character. Example: mineIndex 5 with removed indexes 7, 3 and 1
        // gives len 2 and a new mineIndex of 3.
        int len = 0;

        foreach (var item in leftIndex) {
            var title = leftUsedList[item].Title;
            MiniPlayer itermPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            itermPlayer.IsMove = true;
            //空出的位置
            leftEmptyList.Add(new PostionVo(itermPlayer.TargetVector, itermPlayer.Sort, itermPlayer.Title));
        }

        foreach (var item in leftIndex) {
            leftUsedList.RemoveAt(item);
            if (mineResult) {
                if (item < mineIndex) {
                    len++;
                }
            }
        }

        foreach (var item in rightIndex) {
            var title = rightUsedList[item].Title;
            MiniPlayer itermPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            itermPlayer.IsMove = true;
            //空出的位置
            rightEmptyList.Add(new PostionVo(itermPlayer.TargetVector, itermPlayer.Sort, itermPlayer.Title));
        }

        foreach (var item in rightIndex) {
            rightUsedList.RemoveAt(item);
            if (!mineResult) {
                if (item < mineIndex) {
                    len++;
                }
            }
        }

        mineIndex = mineIndex - len;

        // Left movers are placed first, so the right-side counts here already exclude the right
        // movers, which go to the left afterwards.
        foreach (var item in leftEmptyList) {
            var title = item.Title;
            MiniPlayer mainPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            var target = getNewTargetPostion(false, rightUsedList.Count);
            mainPlayer.TargetVector = target;
            var sort = 10 - rightUsedList.Count / 3 * 5;
            mainPlayer.Sort = sort;
            mainPlayer.Result = false;
            mainPlayer.GetComponent<SpriteRenderer>().sortingOrder = sort;
            mainPlayer.HeadSprite.sortingOrder = sort + 1;
            mainPlayer.ImgSprite.sortingOrder = sort + 2;
            mainPlayer.IsMove = true;
            rightUsedList.Add(new PostionVo(target, sort, title));
        }

        foreach (var item in rightEmptyList) {
            var title = item.Title;
            MiniPlayer mainPlayer = findPlayer(title).GetComponent<MiniPlayer>();
            var target = getNewTargetPostion(true, leftUsedList.Count);
            mainPlayer.TargetVector = target;
            var sort = 10 - leftUsedList.Count / 3 * 5;
            mainPlayer.Sort = sort;
            mainPlayer.Result = true;
            mainPlayer.GetComponent<SpriteRenderer>().sortingOrder = sort;
            mainPlayer.HeadSprite.sortingOrder = sort + 1;
            mainPlayer.ImgSprite.sortingOrder = sort + 2;
            mainPlayer.IsMove = true;
            leftUsedList.Add(new PostionVo(target, sort, title));
        }
        //交换完成之后重制数据
        rightEmptyList.Clear();
        leftEmptyList.Clear();
    }

    /// <summary>
    /// Left ("true") button: acts only while the user is on the right. It shows the pressed sprite
    /// and moves the user's character to the left through a single swap, and canUseBtn blocks
    /// repeat presses during the call.
    /// </summary>
    public void successBtn() {
        if (canUseBtn && !mineResult) {
            canUseBtn = false;
            leftButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/ture_pre");
            rightButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/wrong");
            swapMethod(true, ChangeEnum.single);
            canUseBtn = true;
        }
    }

    /// <summary>
    /// Right ("false") button: the mirror of successBtn, acting only while the user is on the left.
    /// </summary>
    public void wrongBtn() {
        if (canUseBtn && mineResult) {
            canUseBtn = false;
            leftButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/true");
            rightButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/wrong_pre");
            swapMethod(true, ChangeEnum.single);
            canUseBtn = true;
        }
    }

    /// <summary>
    /// Called when the user's character is swept. It stops the per-second tick loop and nulls
    /// startEnum so that a revive starts a new one, then runs the loss path.
    /// </summary>
    private void gameOver() {
        gameStart = false;
        StopCoroutine(startEnum);
        startEnum = null;
        isRun = false;
        isWin = false;
        gameEnd();
    }

    /// <summary>
    /// Win: passes the coin total, the correct-answer count, 50 and the number of questions reached
    /// to the win panel. Loss: saves the failed question, its response and its answer to
    /// PlayerPrefs, then offers one revive if any characters remain. Otherwise it shows the failed
    /// panel when there are coins, or destroys the IronSource banner and loads the share-failed
    /// scene.
    /// </summary>
    private void gameEnd() {
        MainCoinScript mainCoinScript = coinGameObject.GetComponent<MainCoinScript>();
        if (isWin) {
            winBlack.GetComponent<WinBlackScript>().showLevel(mainCoinScript.CoinValue, mainCoinScript.QueTrueCount, 50, currentQuestionNum);
        } else {
            PlayerPrefs.SetString(GameKey.failedQuestion, currentWord.question);
            PlayerPrefs.SetString(GameKey.failedQuestionResponse, currentWord.response);
            PlayerPrefs.SetInt(GameKey.failedQuestionResult, currentWord.answer);
            if (revieCount == 0 && (leftUsedList.Count + rightUsedList.Count > 0)) {
                var reviveScript = reviveGameObj.GetComponent<ReviveScript>();
                reviveScript.show();
                // Closing the revive panel shows the failed panel only when both correct answers
                // and coins are above 0. These handlers are attached only while revieCount is 0,
                // which limits this to the first loss.
                reviveScript.CloseBtn.onClick.AddListener(() => {
                    reviveScript.hide();
                    if (mainCoinScript.QueTrueCount > 0 && mainCoinScript.CoinValue > 0) {
                        failedBlack.GetComponent<FailedBlackScript>().show(mainCoinScript.CoinValue, mainCoinScript.QueTrueCount);
                    } else {
                        IronSource.Agent.destroyBanner();
                        SceneManager.LoadScene("shareFailedScence");
                    }
                });
                reviveScript.playerRevie += ReviveScript_playerRevie;
            } else {
                if (mainCoinScript.CoinValue > 0) {
                    failedBlack.GetComponent<FailedBlackScript>().show(mainCoinScript.CoinValue, mainCoinScript.QueTrueCount);
                } else {
                    IronSource.Agent.destroyBanner();
                    SceneManager.LoadScene("shareFailedScence");
                }
            }
        }
    }

    /// <summary>
    /// Brings the user back by spawning a new character in the first row-0 slot of the side it was
    /// swept from. diePlayerMove emptied that side, so the new character is its only member and
    /// index 0 matches it. The titles "left_0" and "right_0" differ from the AI titles "left{n}"
    /// and "right{n}". The round restarts one second later, and updateAll starts again if gameOver
    /// stopped it.
    /// </summary>
    private void ReviveScript_playerRevie() {

        revieCount++;
        mineIndex = 0;
        if (mineResult) {
            var sort = 100;
            var target = new Vector3(initX[0], initY);
            var title = "left_0";
            GameObject tempObj = Instantiate(getPlayer(), new Vector3(-2.23f, 4.45f), Quaternion.identity);
            tempObj.GetComponent<SpriteRenderer>().sortingOrder = sort;
            var mainPlayer = tempObj.GetComponent<MiniPlayer>();
            mainPlayer.TargetVector = target;
            mainPlayer.Sort = sort;
            mainPlayer.IsMove = false;
            mainPlayer.Title = title;
            mainPlayer.Result = true;
            mainPlayer.HeadSprite.gameObject.SetActive(true);
            mainPlayer.HeadSprite.sortingOrder = sort + 1;
            mainPlayer.ImgSprite.sortingOrder = sort + 2;
            minePlayerTitle = title;
            leftUsedList.Add(new PostionVo(target, sort, title));
            playerList.Add(tempObj);
            StartCoroutine(loadHead(mainPlayer.ImgSprite));
        } else {
            var sort = 100;
            var target = new Vector3(initX[3], initY);
            var title = "right_0";
            GameObject tempObj = Instantiate(getPlayer(), new Vector3(-2.23f, 4.45f), Quaternion.identity);
            tempObj.GetComponent<SpriteRenderer>().sortingOrder = sort;
            var mainPlayer = tempObj.GetComponent<MiniPlayer>();
            mainPlayer.TargetVector = target;
            mainPlayer.Sort = sort;
            mainPlayer.IsMove = false;
            mainPlayer.Title = title;
            mainPlayer.Result = false;
            mainPlayer.HeadSprite.gameObject.SetActive(true);
            mainPlayer.HeadSprite.sortingOrder = sort + 1;
            mainPlayer.ImgSprite.sortingOrder = sort + 2;
            minePlayerTitle = title;
            rightUsedList.Add(new PostionVo(target, sort, title));
            playerList.Add(tempObj);
            StartCoroutine(loadHead(mainPlayer.ImgSprite));
        }
        var reviveScript = reviveGameObj.GetComponent<ReviveScript>();
        reviveScript.hide();
        isRun = true;
        befStartCom = true;
        gameStart = true;
        allTime = 1;
        allTime = allTime + Time.time;
        if (startEnum == null) {
            startEnum = StartCoroutine(updateAll());
        }
    }

    /// <summary>
    /// Fills postionList row by row using ceil(Length / 6) rows; for example, 16 slots give 3 rows,
    /// and the last row stops at slot 16. It then spawns PlayerCount AI characters 0.2 s apart into
    /// slots 0 to PlayerCount - 1. The sort order starts at 100 and drops by 5 every six spawns,
    /// which is once per grid row.
    /// </summary>
    private IEnumerator initAiPlayer() {
        int mineValue = -1;
        var tag = userHelper.getUserTag();
        int t = 0;
        int row = 0;
        if (postionList.Length % 6 == 0) {
            row = postionList.Length / 6;
        } else {
            row = postionList.Length / 6 + 1;
        }
        for (int j = 0; j < row; j++) {
            for (int i = 0; i < 6; i++) {
                if (t == postionList.Length) {
                    break;
                }
                postionList[t] = new Vector3(initX[i], initY + j * lineHeight);
                t++;
            }
        }

        int count = 0;
        int sort = 100;
        isRun = true;
        for (int i = 0; i < PlayerCount; i++) {
            if (count == 6) {
                sort = sort - 5;
                count = 0;
            }
            Vector3 tempVector;
            // Spawn points alternate between left and right, and each character's TargetVector is
            // its own grid slot.
            if (i % 2 == 0) {
                tempVector = new Vector3(-2.23f, 2f);
            } else {
                tempVector = new Vector3(2.23f, 2f);
            }
            var ai = Instantiate(aiPlayers[(i % aiPlayers.Length)].gameObject, tempVector, Quaternion.identity);
            ai.GetComponent<SpriteRenderer>().sortingOrder = sort;
            var mainPlayer = ai.GetComponent<MiniPlayer>();
            mainPlayer.TargetVector = postionList[i];
            mainPlayer.Sort = sort;
            mainPlayer.IsMove = false;

            // (i + 6) % 6 equals i % 6 here, so columns 0-2 go to the left list.
            if ((i + 6) % 6 < 3) {

                var title = string.Format("left{0}", leftUsedList.Count);
                mainPlayer.Title = title;
                // Only the first character whose tag equals the user's tag becomes the user's. If
                // none matches, mineResult keeps its initial false and mineIndex stays 0.
                if (mineValue == -1 && tag == ai.tag) {
                    mineResult = true;
                    mineValue = i;
                    mineIndex = leftUsedList.Count;
                    mainPlayer.HeadSprite.gameObject.SetActive(true);
                    mainPlayer.HeadSprite.sortingOrder = sort + 1;
                    mainPlayer.ImgSprite.sortingOrder = sort + 2;
                    minePlayerTitle = title;
                    StartCoroutine(loadHead(mainPlayer.ImgSprite));
                }

                mainPlayer.Result = true;
                leftUsedList.Add(new PostionVo(postionList[i], sort, title));
            } else {
                var title = string.Format("right{0}", rightUsedList.Count);
                mainPlayer.Title = title;
                if (mineValue == -1 && tag == ai.tag) {
                    mineResult = false;
                    mineValue = i;
                    mineIndex = rightUsedList.Count;
                    mainPlayer.HeadSprite.gameObject.SetActive(true);
                    mainPlayer.HeadSprite.sortingOrder = sort + 1;
                    mainPlayer.ImgSprite.sortingOrder = sort + 2;
                    minePlayerTitle = title;
                    StartCoroutine(loadHead(mainPlayer.ImgSprite));
                }

                mainPlayer.Result = false;
                rightUsedList.Add(new PostionVo(postionList[i], sort, title));
            }
            count++;
            playerList.Add(ai);
            yield return new WaitForSeconds(0.2f);
        }

        // Gives the button for the side the user is not on its unpressed sprite.
        if (mineResult) {
            rightButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/wrong");
        } else {
            leftButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Pic/true");
        }
    }

    /// <summary>
    /// When logged in, loads the user's photo from the cached file under path named by tphoto's
    /// hash code if that file exists, otherwise from the tphoto address itself, and wraps the
    /// texture in a centred sprite. Otherwise the bundled default head is used, scaled to 0.2.
    /// </summary>
    private IEnumerator loadHead(SpriteRenderer spriteRenderer) {
        if (userHelper.isLogin()) {
            UserInfoVo userInfo = JsonConvert.DeserializeObject<UserInfoVo>(PlayerPrefs.GetString(GameKey.userInfo));
            string filePath = string.Empty;

            if (File.Exists(path + userInfo.tphoto.GetHashCode())) {
                filePath = "file:////" + path + userInfo.tphoto.GetHashCode();
            } else {
                filePath = userInfo.tphoto;
            }
            WWW www = new WWW(filePath);
            yield return www;
            Texture2D tex2D = www.texture;
            www.Dispose();
            spriteRenderer.sprite = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
        } else {
            spriteRenderer.sprite = Resources.Load<Sprite>("Pic/head");
            spriteRenderer.transform.localScale = new Vector3(0.2f, 0.2f);
        }
    }

    /// <summary>
    /// Sorts the given side list in place by the value findPostion returns for each slot, then sets
    /// mineIndex to the position of title. If the title is absent, mineIndex is left unchanged.
    /// Index-based code such as getAiList and the sweep check depends on this order.
    /// </summary>
    private void findPlayerIndexByTitle(List<PostionVo> list, string title) {
        list.Sort(delegate (PostionVo x, PostionVo y) {
            int t1 = findPostion(x.Postion);
            int t2 = findPostion(y.Postion);
            if (t1 < t2) {
                return -1;
            } else if (t1 > t2) {
                return 1;
            }
            return 0;
        });
        for (int i = 0; i < list.Count; i++) {
            if (title == list[i].Title) {
                this.mineIndex = i;
                break;
            }
        }
    }

    /// <summary>
    /// Tells whether the grid x-coordinate x belongs to a left column: it finds the first matching
    /// initX entry and returns true for columns 0-2. An x that is not in initX also yields true,
    /// because len stays 0. Example: initX[4] gives false.
    /// </summary>
    private bool initAiPlayerResult(float x) {
        int len = 0;
        for (int i = 0; i < initX.Length; i++) {
            if (initX[i] == x) {
                len = i;
                break;
            }
        }
        if (len < 3) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Picks one of the first four dieList objects and spawns a copy at that object's own height,
    /// at x -1.33 for the left side or 1.33 for the right, then starts it rising. mineIndex is
    /// recomputed before diePlayerMove starts, because diePlayerMove identifies the user by index
    /// in the same list. After 0.3 s the sound plays for the three listed tags.
    /// </summary>
    private IEnumerator dieAnimation(bool result) {
        var dieIndex = UnityEngine.Random.Range(0, 4);
        GameObject dieObject = dieList[dieIndex];
        dieObjectAniTarget = dieObject.transform.localPosition;
        if (result) {
            dieObjectAniTarget = new Vector3(-1.33f, dieObjectAniTarget.y, dieObjectAniTarget.z);
        } else {
            dieObjectAniTarget = new Vector3(1.33f, dieObjectAniTarget.y, dieObjectAniTarget.z);
        }
        yield return new WaitForEndOfFrame();
        dieObjectAni = Instantiate(dieObject, dieObjectAniTarget, Quaternion.identity);
        StartCoroutine(dieToolsMove(dieObjectAni.transform.tag));
        findPlayerIndexByTitle(mineResult ? leftUsedList : rightUsedList, minePlayerTitle);
        StartCoroutine(diePlayerMove(result));
        yield return new WaitForSeconds(0.3f);
        //播放三中动物的声音
        if (hasAudio) {
            if (dieObjectAni.tag == "elephant" || dieObjectAni.tag == "waves" || dieObjectAni.tag == "stone") {
                dieObjectAni.GetComponent<AudioSource>().Play();
            }
        }
        yield return null;
    }

    /// <summary>
    /// After three seconds, destroys every character in the swept side's list and clears that list.
    /// If the user's index on that side is among them, the game is lost through gameOver.
    /// playAAudios is reset for the next sweep.
    /// </summary>
    private IEnumerator diePlayerMove(bool result) {
        yield return new WaitForSeconds(3);
        bool isOver = false;
        if (result) {
            for (int i = 0; i < leftUsedList.Count; i++) {
                PostionVo vo = leftUsedList[i];
                var title = vo.Title;
                GameObject obj = findPlayer(title);
                playerList.Remove(obj);
                Destroy(obj);
                if (mineResult) {
                    if (mineIndex == i) {
                        isOver = true;
                    }
                }
            }
            leftUsedList.Clear();
        } else {
            for (int i = 0; i < rightUsedList.Count; i++) {
                PostionVo vo = rightUsedList[i];
                var title = vo.Title;
                GameObject obj = findPlayer(title);
                playerList.Remove(obj);
                Destroy(obj);
                if (!mineResult) {
                    if (mineIndex == i) {
                        isOver = true;
                    }
                }
            }
            rightUsedList.Clear();
        }

        if (isOver) {
            gameOver();
        }
        playAAudios = false;
        yield return null;
    }

    /// <summary>
    /// Moves the spawned object toward y 8.1 at dieSpeed units per second. The target lies beyond
    /// the y 8 exit test, so the loop ends, and the object is destroyed once it is at or above 8.
    /// </summary>
    private IEnumerator dieToolsMove(string tag) {
        while (dieObjectAni.transform.localPosition.y < 8) {
            dieObjectAni.transform.localPosition = Vector3.MoveTowards(dieObjectAni.transform.localPosition, new Vector3(dieObjectAniTarget.x, 8.1f, dieObjectAniTarget.z), Time.deltaTime * dieSpeed);
            yield return null;
        }

        if (dieObjectAni.transform.localPosition.y >= 8) {
            Destroy(dieObjectAni);
        }
    }

    /// <summary>
    /// Public hook that plays the current sweep object's sound at most once per sweep, when audio
    /// is enabled; playAAudios is set here and cleared in diePlayerMove.
    /// </summary>
    public void playAAudio() {
        lock (this) {
            if (hasAudio) {
                if (!playAAudios) {
                    playAAudios = true;
                    dieObjectAni.GetComponent<AudioSource>().Play();
                }
            }
        }
    }
}
