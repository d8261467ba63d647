// Stand-in for QuickSDK: the listener the game hands to QuickSDK.setListener for sign-in and payment answers.
namespace quicksdk
{
	public interface ISDKListener
	{
		void onLoginResult(bool success, int code, string sid, string message);
		void onPayResult(bool success, int code, string message);
	}
}
