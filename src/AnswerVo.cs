/// <summary>
/// Three counts for one question type, sent to the server in lists.
/// </summary>
public class AnswerVo
{
    public int type;
    public int winCount;
    public int wrongCount;

    public AnswerVo(int type, int winCount, int wrongCount)
    {
        this.type = type;
        this.winCount = winCount;
        this.wrongCount = wrongCount;
    }
}
