/// <summary>
/// Plain fields for a login reply: status, uid, token, coins, game counts, profiles, answers.
/// </summary>
public class LoginResponse
{
    //10000 成功
    public int stat;
    public int uid;
    public string token;
    public int coins;
    public int allGameCount;
    public int winGameCount;
    public ProfileVo[] profiles;
    public AnswerVo[] answers;
}
