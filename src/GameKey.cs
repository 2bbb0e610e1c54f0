/**
 * 游戏存储的key
 */
public class GameKey
{
    /// <summary>
    /// Each value equals its constant's name. userInfo, for one, is the PlayerPrefs key that
    /// ApiHelper reads and writes as JSON, so changing a string orphans data already saved under
    /// it.
    /// </summary>
    public const string allGameCount = "allGameCount";
    public const string answerList = "answerList";
    public const string currentPlayer = "currentPlayer";
    public const string energy = "energy";
    public const string energyLastTime = "energyLastTime";
    public const string energyTag = "energyTag";
    public const string failedQuestion = "failedQuestion";
    public const string failedQuestionResponse = "failedQuestionResponse";
    public const string failedQuestionResult = "failedQuestionResult";
    public const string googleTag = "googleTag";
    public const string initOk = "initOk";
    public const string lookVideo = "lookVideo";
    public const string questionCount = "questionCount";
    public const string shopTag = "shopTag";
    public const string successQuestion1 = "successQuestion1";
    public const string successQuestion2 = "successQuestion2";
    public const string successQuestion3 = "successQuestion3";
    public const string successQuestion4 = "successQuestion4";
    public const string successQuestion5 = "successQuestion5";
    public const string unLockPlayer = "unLockPlayer";
    public const string userInfo = "userInfo";
    public const string userLevel = "userLevel";
    /// <summary>
    /// Spelled with a lowercase c, unlike its neighbours.
    /// </summary>
    public const string usercoins = "usercoins";
    public const string voiceState = "voiceState";
    public const string winGameCount = "winGameCount";

    public const string appId = "1";
    //游戏服务器地址
    public static string apiUrl = "http://127.0.0.1:8765/";
}
