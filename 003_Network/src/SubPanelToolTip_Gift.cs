/*
 * Fills the gift tooltip for one item. The use buttons appear only when the tooltip comes from the
 * character package, and the multi-use button only when at least NeedShowNum gifts can be opened.
 * The panel then sets the icon, the quality-coloured name, the description, the sell price (hidden
 * at zero) and the sale button, which shows only for the common package subtype. The box effect is
 * hidden on each enable until PlayGiftBoxEffect runs it.
 */
using UnityEngine;


public class SubPanelToolTip_Gift : SubPanelBase
{
	/// <summary>
	/// The multi-use button appears only when GiftMaxOpenNum is at least this value.
	/// </summary>
	public const int					NeedShowNum		= 2;
	public const int					MaxUseNum		= 5;
	GameObject							m_UseOneObj;
	GameObject							m_UseMulObj;
	public GameObject					m_SellObject;
	GameObject							m_GiftBoxEffect;

	//==============================================================
	public override void Awake()
	{
		base.Awake();
		m_UseOneObj		= CoreUtility.findGameObject(this.gameObject, "OpUseOneButton");
		m_UseMulObj		= CoreUtility.findGameObject(this.gameObject, "OpUseFiveButton");
		m_SellObject	= CoreUtility.findGameObject(this.gameObject, "SaleText");
		m_GiftBoxEffect	= CoreUtility.findGameObject(this.gameObject, "GiftBoxEffect");
	}

	//==============================================================
	public override void OnEnable()
	{
		base.OnEnable();
		// Hides the effect on every enable so it shows only after PlayGiftBoxEffect is called.
		m_GiftBoxEffect.SetActive(false);
	}

	//==============================================================
	public void PlayGiftBoxEffect()
	{
		UIControlUtil.PlaySpriteAnimationAndTweener(m_GiftBoxEffect);
	}
	
	//==============================================================
	public void Show(ClientItemData item)
	{
		gameObject.SetActive(true);
		NeedTipsSourceType tipsSource = ToolTipPanel.Me.NeedTipsSourceType;
		if (tipsSource == NeedTipsSourceType.NeedTipsSourceType_CharacterPackage ) {
			uint num				= ToolTipPanel.Me.GiftMaxOpenNum(item.ItemThisID);
			// With both buttons showing, use-one is mirrored against multi-use, e.g. multi-use at
			// x=120 puts use-one at x=-120; alone, it is centred at x=0.
			if ( num >= NeedShowNum ) {
				m_UseOneObj.SetActive(true);
				m_UseMulObj.SetActive(true);
				Vector3 pos     = m_UseOneObj.transform.localPosition;
				pos.x           = -m_UseMulObj.transform.localPosition.x;
				m_UseOneObj.transform.localPosition         = pos;
				string key      = Localization.Get("ToolTips_UseMul");
				// The openable count is formatted into the localized multi-use label.
				key              = string.Format(key, num);
				UIControlUtil.SetLabelText(m_UseMulObj, "Label", key);
			} else {
				m_UseMulObj.SetActive(false);
				m_UseOneObj.SetActive(true);
				Vector3 pos     = m_UseOneObj.transform.localPosition;
				pos.x           = 0;
				m_UseOneObj.transform.localPosition         = pos;
			}
		} else {
			m_UseOneObj.SetActive(false);
			m_UseMulObj.SetActive(false);
		}

		gameObject.SetActive(true);
		CoreUtility.findGameObject(gameObject, "Icon").GetComponent<UIItemGrid>().SetGridItem((ClientItemData)item);		
		string color		 = ColorStringUtil.GetColorByPropQualityType((ItemQualityType)((ClientItemData)item).ClientData.Quality);
		// Text coloured for the white quality tier is drawn with the darker [4C4C4C] code instead.
		if ( "[FFFFFF]" == color ) {
			color = "[4C4C4C]";
		}
		CoreUtility.findGameObject(gameObject, "ItemName").GetComponent<UILabel>().text	 = color + ((ClientItemData)item).ClientData.Name;
		CoreUtility.findGameObject(gameObject, "ItemDesc").GetComponent<UILabel>().text = item.ClientData.Explain;
		// A sell price of zero hides the price text.
		if (item.ClientData.SellPrice > 0) {
            m_SellObject.SetActive(true);
            CoreUtility.findGameObject(gameObject, "SaleText").GetComponent<UILabel>().text = item.ClientData.SellPrice.ToString();
		} else  {
			m_SellObject.SetActive(false);
		}

		CoreUtility.findGameObject(gameObject, "SaleButton").SetActive( item.GetPackageSubType() == PackageSubType.PackageSubType_Common);
		
	}
}
