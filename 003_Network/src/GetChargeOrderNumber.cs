
/// <summary>
/// Requests a charge order number for one uint product_id.
/// </summary>
public struct GetChargeOrderNumber
{
    public uint product_id;
};
