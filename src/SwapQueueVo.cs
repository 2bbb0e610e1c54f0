/// <summary>
/// Pairs a ChangeEnum value with a boolean named mineSwap.
/// </summary>
public class SwapQueueVo
{
    public ChangeEnum type;
    public bool mineSwap;
}
