/*
 * Holds a Vector3 position, an integer sort value and a title, all set by the constructor.
 */
using UnityEngine;

public class PostionVo
{
    public Vector3 Postion;
    public int Sort;
    public string Title;

    public PostionVo(Vector3 postion, int sort, string title)
    {
        Postion = postion;
        Sort = sort;
        Title = title;
    }
}
