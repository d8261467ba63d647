/*
 * Holds references to the sprites and labels of one item grid cell so other code can reach them
 * through this single component.
 */
using UnityEngine;

public class UIItemGridAgent : MonoBehaviour {
	public UISprite Icon;
	public UILabel Count;
	public UISprite CombatIconUp;
	public UISprite CombatIconDown;
	public UILabel Intensify;
	public UISprite ItemIconMask;
	public UISprite QualityFrame;
	public UISprite NewFlag;
	public UISprite EquipedFlag;
	public UISprite LevelTips;
	public UILabel RoleLimit;
	//当前能否装备的显示特效
	public UISprite CanEquipSprite;

}
