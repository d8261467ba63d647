/*
 * The struct holds one field only, the ushort shop_id.
 */
namespace Protocol
{
    public struct OpenShopClientCmd
    {
        public ushort shop_id;
    }
}
