/// <summary>
/// Wraps one public integer type field, given through the constructor.
/// </summary>
public class ProfileVo
{
    public int type;

    public ProfileVo(int type)
    {
        this.type = type;
    }
}
