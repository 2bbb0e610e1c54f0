/// <summary>
/// Four string fields for a signed-in platform user: uid, name, photo, token.
/// </summary>
public class LoginVo
{
    public string uid;
    public string userName;
    public string photo;
    public string token;
}
