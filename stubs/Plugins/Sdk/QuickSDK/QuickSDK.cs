// Stand-in for QuickSDK: calls are recorded (SdkCalls). login answers the listener only when a test has set
// LoginSid; pay always answers the listener, unpaid (success false, code -1) unless a test has set PayPaid.
namespace quicksdk
{
	public class QuickSDK
	{
		private static QuickSDK s_Instance;

		/// <summary>Set by a test: the sid the next login signs in with (null: login gets no answer).</summary>
		public string LoginSid;

		/// <summary>Set by a test: payments answer paid.</summary>
		public bool PayPaid;

		private ISDKListener m_Listener;
		private string m_UserId = "";

		public static QuickSDK getInstance()
		{
			return s_Instance ?? (s_Instance = new QuickSDK());
		}

		public void setListener(ISDKListener listener)
		{
			m_Listener = listener;
		}

		public void init() { SdkCalls.Record("QuickSDK", "init"); }
		public void exit() { SdkCalls.Record("QuickSDK", "exit"); }

		public void login()
		{
			SdkCalls.Record("QuickSDK", "login");
			if (LoginSid != null)
			{
				m_UserId = LoginSid;
				if (m_Listener != null) m_Listener.onLoginResult(true, 0, LoginSid, "");
			}
		}

		public void logout()
		{
			SdkCalls.Record("QuickSDK", "logout");
			m_UserId = "";
		}

		public void pay(OrderInfo order, GameRoleInfo role)
		{
			SdkCalls.Record("QuickSDK", "pay", order.cpOrderID, order.goodsID, order.amount, role.gameRoleID);
			if (m_Listener != null)
			{
				m_Listener.onPayResult(PayPaid, PayPaid ? 0 : -1, PayPaid ? "paid" : "unpaid");
			}
		}

		public void updateRoleInfoWith(GameRoleInfo role, bool isCreate)
		{
			SdkCalls.Record("QuickSDK", "updateRoleInfoWith", role.gameRoleID, role.gameRoleName, isCreate);
		}

		public string userId()
		{
			return m_UserId;
		}
	}
}
