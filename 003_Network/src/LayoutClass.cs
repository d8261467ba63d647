/// <summary>
/// Which state's screens a panel belongs to, so PanelManager.ClosePanels can close them together.
/// </summary>
public enum LayoutClass
{
	None,
	Login,
	Loading,
}
