/// <summary>
/// One question record: row id, text, numeric answer, response text and type.
/// </summary>
public class WordVo
{
    public int rowid;
    public string question;
    //1=TRUE 0=FALSE
    public int answer;
    public string response;
    public int type;
}
