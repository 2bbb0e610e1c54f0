/**
 * 角色的tag和类型: normal 0, almighty 1, 题目类型 2-7
 */
public class TagKey
{
    /// <summary>
    /// A tag's index in this array is its type number; a tag not listed gives -1.
    /// </summary>
    private string[] tags = { "normal", "almighty", "history", "science", "geography", "sports", "art", "nature" };

    public int getTypeByTag(string tag)
    {
        return System.Array.IndexOf(tags, tag);
    }

    public bool isHasType(string tag, int type)
    {
        return getTypeByTag(tag) == type;
    }

    //全能角色或者同类型的题目
    public bool isComType(string userTag, int questionType)
    {
        // "almighty" passes for any type; "art" (index 6) passes only for 6.
        return userTag == "almighty" || getTypeByTag(userTag) == questionType;
    }
}
