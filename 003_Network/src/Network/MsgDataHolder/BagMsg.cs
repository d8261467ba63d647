/*
 * Registers and handles two package messages. A sort reply is read, then only a global event to
 * refresh package grids is raised. A grid message updates the item manager's opened and maximum
 * grid counts, but only for package type 3 and only when the item manager exists.
 */
namespace Network.MsgDataHolder
{
	public class BagMsg : TSingleton<BagMsg>
	{
		public void RegParseFun()
		{
			Message.RegisterCommandHandler(new NetworkMessageParseCommand(SortItemPostion), ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SORT_PACKAGE_CLIENTCMD_CS);
			Message.RegisterCommandHandler(new NetworkMessageParseCommand(ParserSetPackageGridPackage), ClientCmdFirstNumber.PACKAGE_CLIENTCMD, package_command.SET_PACKAGE_GRID_PACKAGE_CLIENTCMD_S);
		}

		private void SortItemPostion(Message msg)
		{
			SortPackageClientCmd cmd = new SortPackageClientCmd();
			msg.ReadClass(cmd);
			TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.ItemManager_RefreshPackageGrid, null);
		}

		public void ParserSetPackageGridPackage(Message msg)
		{
			SetPackageGridPackageClientCmd packageClientCmd = new SetPackageGridPackageClientCmd();
			msg.ReadStruct<SetPackageGridPackageClientCmd>(ref packageClientCmd);
			if (3 == packageClientCmd.pack_type && null != TSingleton<ItemManager>.Me)
			{
				// Fields of the default struct that are not set below stay zero.
				PackageGridInfo info = default(PackageGridInfo);
				info.OpenedGridNum = packageClientCmd.num;
				info.MaxPackageNum = packageClientCmd.max_num;
				TSingleton<ItemManager>.Me.RefreshPackageGridNum(ref info);
			}
		}
	}
}
