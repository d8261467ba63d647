// Stand-in for QuickSDK: the player's role as reported to QuickSDK.
namespace quicksdk
{
	public class GameRoleInfo
	{
		public string serverName;
		public string serverID;
		public string gameRoleName;
		public string gameRoleID;
		public string gameRoleBalance;
		public string vipLevel;
		public string gameRoleLevel;
		public string partyName;
	}
}
