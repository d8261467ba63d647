// Stand-in for QuickSDK: an order handed to QuickSDK.pay.
namespace quicksdk
{
	public class OrderInfo
	{
		public string goodsID;
		public string goodsName;
		public string goodsDesc;
		public string quantifier;
		public string cpOrderID;
		public string callbackUrl;
		public string extrasParams;
		public double amount;
		public double price;
		public int count;
	}
}
