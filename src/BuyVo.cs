/// <summary>
/// Holds a single public string, sku, matching the JSON key that buyCallBack receives.
/// </summary>
public class BuyVo
{
    public string sku;
}
