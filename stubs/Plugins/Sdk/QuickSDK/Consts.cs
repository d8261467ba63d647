// Stand-in for QuickSDK: the result codes the game checks in its listener.
namespace quicksdk
{
	public static class Consts
	{
		public const int QUICK_SDK_LOGIN_CANCELED = 1;
		public const int EXIT_DIALOG_BUTTON_CONFIRM = 1;
		public const int EXIT_DIALOG_BUTTON_CANCEL = 2;
	}
}
