/// <summary>
/// Mirrors user JSON: id, name, access token and nested picture.data.url.
/// </summary>
public class FaceBookUserInfoVo
{
    public string id;
    public string name;
    public Picture picture;
    public string access_token;

    public class Picture
    {
        public PictureData data;
    }

    public class PictureData
    {
        public string url;
    }
}
