/// <summary>
/// Session fields: server uid and token, then five t-prefixed platform account values.
/// </summary>
public class UserInfoVo
{
    //服务器的用户id, 大于0表示已登录
    public int uid;
    public string token;
    //第三方平台的信息
    public string tuid;
    public string tname;
    public string tphoto;
    public int tplat;
    public string ttoken;
}
