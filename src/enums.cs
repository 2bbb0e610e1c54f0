/// <summary>
/// Declares banner positions numbered 1 and 2, plus two-value ChangeEnum.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}

public enum ChangeEnum
{
    Bit,
    single
}
