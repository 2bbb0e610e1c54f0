/// <summary>
/// Holds the access_token field of a login reply's JSON.
/// </summary>
public class FaceBookLoginVoResponse
{
    public string access_token;
}
