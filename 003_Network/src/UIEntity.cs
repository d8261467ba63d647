/*
 * Builds item tooltip rows. ItemShowManager lazily loads the displayable-property table from RCD
 * and keeps only entries with a nonzero weight, keyed by id. GetPropertyDataLine turns one such
 * property of the currently selected item into a PropertyDataLine holding either coloured text or
 * an icon. Callers set CurrentClientItemData first. Every lookup passes through IsReady, which
 * reruns Init until at least one property has been kept. Reset clears the selection, both flags
 * and the cached table, so the next access loads it again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One tooltip row. Type says whether IconData (image rows) or StringData (text rows) is the
/// payload, and ItemShowPropertyData is the config that produced the row.
/// </summary>
public class PropertyDataLine
{
	private	PropertyLineType	type;
	private	IconSource			iconData;
	private string				stringData;
	private	ItemShowProperty	itemShowPropertyData;
	public PropertyLineType Type
	{
		get{ return type; }
		set{ type = value; }
	}
	public IconSource IconData
	{
		get{ return iconData; }
		set{ iconData = value; }
	}
	public string StringData
	{
		get{ return stringData; }
		set{ stringData = value; }
	}
	public ItemShowProperty ItemShowPropertyData
	{
		get
		{ 
			return itemShowPropertyData;
		}
		set
		{
			itemShowPropertyData = value;
		}
	}
	public PropertyDataLine(PropertyLineType type,IconSource iconData,string strinData,ItemShowProperty itemShowPropertyData)
	{
		this.type = type;
		this.iconData = iconData;
		this.stringData = strinData;
		this.itemShowPropertyData = itemShowPropertyData;
	}
}	
	
/// <summary>
/// Acts both as a config record and as its own comparer, so a fresh instance can be passed to
/// List.Sort to order entries by ascending weight. Compare dereferences both arguments without null
/// checks.
/// </summary>
public class ItemShowProperty : IComparer<ItemShowProperty>
{	
	public	int Compare(ItemShowProperty left,ItemShowProperty right)
	{
		if ( left.weight < right.weight )
			return -1;
		else if( left.weight > right.weight)
			return 1;
		else
			return 0;	
	}
	public	string	id = "";
	public	string	name = "";
	public 	string	keyColor = "";
	public	string	valueColor = "";
	public 	byte 	weight = 0;
	/// <summary>
	/// A positive value makes GetPropertyDataLine prefix the value with the coloured property name;
	/// for descriptions it also adds a line break.
	/// </summary>
	public 	sbyte 	visibleTag = 0;
}

public class ItemShowManager : TSingleton<ItemShowManager>
{
    public static string TOOLTIPS_NAME_VALUE_LINK_MARK = ":   ";
	private const string CLASS_NAME = "ItemShowManager";
	
	private	bool	isReady = false;
	/// <summary>
	/// Each read runs Init again while not ready, so a property table that stays empty causes a
	/// reload attempt on every check.
	/// </summary>
	public bool IsReady
	{
		get
		{
			if (isReady == false)
			{
				Init();	
			}
			return isReady;
		}
	}
		
	private	ClientItemData currentClientItemData = null;
	public ClientItemData CurrentClientItemData 
	{
		get{ return currentClientItemData; }
		set{ currentClientItemData = value; }
	}
	
	private bool							initFunctionBtns = false;
	public	bool	InitFunctionBtns
	{
		get{ return initFunctionBtns; }
		set{ initFunctionBtns = value; }
	}

	private	Dictionary<string,ItemShowProperty>	itemShowPropertyDic = null;

	private void Init()
	{	
		if (itemShowPropertyDic == null)
		{
			itemShowPropertyDic = new Dictionary<string, ItemShowProperty>();	
		}
		// If the source table is missing or empty, the method returns with the dictionary created
		// but still empty and isReady false.
		if (RCD.GetItemShowPropertyDic() == null || RCD.GetItemShowPropertyDic().Count == 0 )
		{
			return;
		}
		
		List<ItemShowProperty> list = new List<ItemShowProperty>();
		foreach (KeyValuePair<string,ItemShowProperty> kp in RCD.GetItemShowPropertyDic())
		{
			list.Add(kp.Value);	
		}
		
		// Entries are sorted by weight, so if ids repeat, the first one in sorted order is kept
		// and later ones are skipped.
		list.Sort(new ItemShowProperty());
		
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append("***** ItemShowData *****\n");
		foreach (ItemShowProperty v in list)
		{
			if (itemShowPropertyDic.ContainsKey(v.id) == false && v.weight > 0)
			{	
				itemShowPropertyDic.Add(v.id,v);
				stringBuilder.Append(	"Property Key:"	+	v.id 
										+" Name:"		+	v.name 
										+ " Weight:"	+	v.weight 
										+" kColor:"		+ 	v.keyColor
										+ " vColor:"	+ 	v.valueColor
										+ "\n");
			}
		}
		// Ready only if at least one entry survived filtering. If all weights are zero, Init
		// reruns on every IsReady read.
		if (itemShowPropertyDic.Count > 0)
		{
			isReady = true;
		}
	}
	
	//道具提示
	public	void	Reset()
	{
		isReady = false;
		initFunctionBtns = false;
		currentClientItemData = null;
		if (itemShowPropertyDic != null)
		{	
			itemShowPropertyDic.Clear();
		}
	}
	
	public Dictionary<string,ItemShowProperty>	GetItemShowPropertyDic()
	{
		return itemShowPropertyDic;	
	}
	
	public	bool	IsItemPropertyEnable(string key)
	{
		if (IsReady == false )
		{
			return false;
		}
		// Returns false both when the table is not loaded and when the key was filtered out or
		// never existed.
		return itemShowPropertyDic.ContainsKey(key);
	}
	
	public	ItemShowProperty	GetItemShowProperty(string key)
	{
		if (IsReady == false)
		{
			return null;	
		}
		// The indexer throws KeyNotFoundException for an unknown key, so check
		// IsItemPropertyEnable first.
		return itemShowPropertyDic[key];
	}


	public string CreatALinkStringWithNameAndValue(string name,string value)
	{
		return name + TOOLTIPS_NAME_VALUE_LINK_MARK + value;
	}

	/// <summary>
	/// Returns the first equipped item of the same general type that sits in a different slot
	/// (pos.z), or null if there is none. The slot test excludes the compared item itself when it
	/// is already equipped.
	/// </summary>
	public	ClientItemData	GetCharacterEquipSimilarItem(ClientItemData itemData)
	{
		ItemGeneralType	curItemType = item_define.getGeneralType((ItemSubType)itemData.ClientData.Type);
		ushort	pos	=	itemData.ServerData.item_base.pos.z;
		foreach (KeyValuePair<uint, ClientItemData> it in TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip))
		{
			ItemGeneralType	equipGenerType = item_define.getGeneralType((ItemSubType)it.Value.ClientData.Type);
			ushort 	equipPos = it.Value.ServerData.item_base.pos.z;
			if (curItemType == equipGenerType && pos != equipPos)
			{
				return it.Value;
			}
		}
		return null;
	}

	public	bool	IsEquipOrWeapon(ClientItemData data)
	{
		ItemGeneralType	GenerType = item_define.getGeneralType((ItemSubType)data.ClientData.Type);
		if ( GenerType.Equals(ItemGeneralType.ItemGeneType_Weapon) || GenerType.Equals(ItemGeneralType.ItemGeneType_Equip) )
		{
			return true;
		}
		return false;
	}

	private	string	GetUnitString(ItemShowPropertyType type)
	{
		return GetUnitString(type,0);
	}
	
	/// <summary>
	/// The localization key is "ToolTips", then a per-type word, then typeValue when it is
	/// positive. For example, ISP_RequestSex with 2 gives "ToolTipsSex2", and ISP_SellPrice with 0
	/// gives "ToolTipsGold". Types not listed return "".
	/// </summary>
	private	string	GetUnitString(ItemShowPropertyType type,int typeValue)
	{
		string key = "ToolTips";
		string append = "";
		string str ="";
		if ( typeValue > 0 )
		{
			append = typeValue.ToString();
		}
		switch(type)
		{
		case ItemShowPropertyType.ISP_SellPrice:	
			str =	Localization.Get(key + "Gold" + append);
			break;
		case ItemShowPropertyType.ISP_RequestLevel:
			str =	Localization.Get(key + "Level" + append);
			break;
		case ItemShowPropertyType.ISP_RequestSex:
			str =	Localization.Get(key + "Sex" + append);
			break;
		case ItemShowPropertyType.ISP_EquipDurable:
			str =	Localization.Get(key + "Broken" + append);
			break;
		case ItemShowPropertyType.ISP_EquipMaterial:
			str =	Localization.Get(key + "Material" + append);
			break;
		case ItemShowPropertyType.ISP_EquipPosition:
			str =	Localization.Get(key + "EquipPosition" + append);
			break;
		case ItemShowPropertyType.ISP_RequestProfession:
			str =	Localization.Get(key + "Profession" + append);
			break;
		case ItemShowPropertyType.ISP_PropBind:
			str =	Localization.Get(key + "Bind" + append);
			break;
		}
		if (string.IsNullOrEmpty(str) == false )
		{
			return str;
		}
		return "";
	}
	
	public	int	GetItemQuality(ClientItemData data)
	{
		int quality = 0;
		if (data == null)
		{
			return quality;
		}
			
		quality = data.ClientData.Quality;
		return quality;
	}
	
	public	PropertyDataLine	GetPropertyDataLine(ItemShowProperty itemShowProperty)
	{
		// Returns null when no item is selected or the table is not ready. Several cases below
		// also leave ret null when there is nothing to show.
		if (null == currentClientItemData || IsReady == false)
		{
			return null;	
		}
		PropertyDataLine	ret = null;
		// The property id must name an ItemShowPropertyType member (case-insensitive); otherwise
		// Enum.Parse throws ArgumentException.
		ItemShowPropertyType type = (ItemShowPropertyType)Enum.Parse(typeof(ItemShowPropertyType),itemShowProperty.id,true);
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		string kColor = ColorStringUtil.GetColorByColorType(itemShowProperty.keyColor);
		string vColor = ColorStringUtil.GetColorByColorType(itemShowProperty.valueColor);
		string name = "";
		string nameAndValue = "";
		if(itemShowProperty.visibleTag > 0)
		{
			// The name part closes its own colour with ColorEndMark; the value colour opened by
			// vColor is not closed in these strings.
			name = kColor + itemShowProperty.name	+ TOOLTIPS_NAME_VALUE_LINK_MARK + ColorStringUtil.ColorEndMark;
		}
		
		switch( type )
		{
			case ItemShowPropertyType.ISP_PropName:
				ItemQualityType nameQType = (ItemQualityType)currentClientItemData.ClientData.Quality;
				if (string.IsNullOrEmpty(currentClientItemData.ClientData.Name) == false)
				{
					stringBuilder.Append(ColorStringUtil.GetColorByPropQualityType(nameQType) + currentClientItemData.ClientData.Name);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}
				break;
			case ItemShowPropertyType.ISP_PropIcon:
				if (currentClientItemData.IconData != null)
				{
					ret = new PropertyDataLine(PropertyLineType.PL_Image,currentClientItemData.IconData,string.Empty,itemShowProperty);	
				}
				break;
			case ItemShowPropertyType.ISP_SellPrice:
					// The price covers the whole stack. Example: SellPrice 15 with 4 items shows
					// "60" followed by the localized gold unit.
					nameAndValue = 	vColor 
									+ (currentClientItemData.ClientData.SellPrice * currentClientItemData.GetItemNum()).ToString()
									+ GetUnitString(ItemShowPropertyType.ISP_SellPrice);
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				break;
			case ItemShowPropertyType.ISP_PropBind:
				// A binding of 0 still yields a text row, just with empty text.
				if (currentClientItemData.ClientData.Binding > 0)
				{
					string str = vColor + GetUnitString(ItemShowPropertyType.ISP_PropBind,(int)currentClientItemData.ClientData.Binding);
					stringBuilder.Append(str);
				}
				else
				{
					stringBuilder.Append("");
				}
				ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				break;
			case ItemShowPropertyType.ISP_RequestLevel:
				if (currentClientItemData.ClientData.Level > 0)
				{
					nameAndValue = vColor	+ currentClientItemData.ClientData.Level.ToString() 
											+ GetUnitString(ItemShowPropertyType.ISP_RequestLevel);
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}
				break;
			case ItemShowPropertyType.ISP_RequestProfession:
				if (currentClientItemData.ClientData.Profession > 0)
				{
					nameAndValue = vColor	
										+ GetUnitString(ItemShowPropertyType.ISP_RequestProfession,(int)currentClientItemData.ClientData.Profession);
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}
				break;
			case ItemShowPropertyType.ISP_RequestSex:	
				//需要解析 显示男 还是女 1男 2女
				if (currentClientItemData.ClientData.Sex > 0)
				{
					nameAndValue = vColor + GetUnitString(ItemShowPropertyType.ISP_RequestSex,(int)currentClientItemData.ClientData.Sex);
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}
				break;
			case ItemShowPropertyType.ISP_StackNum:
				// Stack size is shown only for items that can stack beyond one.
				if (currentClientItemData.ClientData.MaxNumber > 1)
				{
					nameAndValue = vColor	+ currentClientItemData.ClientData.MaxNumber.ToString();
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}
				break;
			case ItemShowPropertyType.ISP_PropDescription:		
				if (currentClientItemData.ClientData.Explain.Equals(string.Empty) == false)
				{
					// With visibleTag set, the description starts on the line below its name.
					nameAndValue =	vColor	+ ((itemShowProperty.visibleTag > 0) ? "\n" : "" ) + currentClientItemData.ClientData.Explain;
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}	
				break;
			case ItemShowPropertyType.ISP_EquipPosition:
				if (IsEquipOrWeapon(currentClientItemData)  && currentClientItemData.ClientData.EquipPosition >= 0 )
				{
					uint _pos = currentClientItemData.ClientData.EquipPosition;
					// EquipPosition is read as a single bit flag: log2 gives the bit index, and +1
					// becomes the key suffix. Example: 8 gives index 3 and the key
					// "ToolTipsEquipPosition4".
					int iPos = (int)System.Math.Log(_pos,2); 
					nameAndValue =	vColor	+ GetUnitString(ItemShowPropertyType.ISP_EquipPosition,iPos + 1);
					stringBuilder.Append(name + nameAndValue);
					// When the material property is enabled, the material text is added on the
					// same row: the position colour is closed, two spaces follow, then the
					// material's own colour and text.
					if (itemShowPropertyDic.ContainsKey(ItemShowPropertyType.ISP_EquipMaterial.ToString()) )
					{
						ItemShowProperty pMaterial = itemShowPropertyDic[ItemShowPropertyType.ISP_EquipMaterial.ToString()];
						if ( pMaterial != null )
						{
							if (currentClientItemData.ClientData.Material >= 0)
							{
								nameAndValue =	ColorStringUtil.ColorEndMark + "  " + ColorStringUtil.GetColorByColorType(pMaterial.valueColor)
												+ GetUnitString(ItemShowPropertyType.ISP_EquipMaterial,(int)currentClientItemData.ClientData.Material);
							}
						}
					}
					stringBuilder.Append(nameAndValue);			
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}					
				break;	
			case ItemShowPropertyType.ISP_Endurance:
				if (IsEquipOrWeapon(currentClientItemData) == false)
				{	
					break;
				}
				break;
			case ItemShowPropertyType.ISP_HP:
				// Max HP comes from the server-side data and is shown only for weapons or
				// equipment with a positive value.
				if (IsEquipOrWeapon(currentClientItemData)  && currentClientItemData.ServerData.HpMax > 0)
				{
					nameAndValue =	vColor	+ currentClientItemData.ServerData.HpMax.ToString();
					stringBuilder.Append(name + nameAndValue);
					ret = new PropertyDataLine(PropertyLineType.PL_Text,null,stringBuilder.ToString(),itemShowProperty);
				}
				break;
			case ItemShowPropertyType.ISP_Toughness:
				if (IsEquipOrWeapon(currentClientItemData) == false)
				{	
					break;
				}
				break;
			case ItemShowPropertyType.ISP_RepairPrice:	
				if (IsEquipOrWeapon(currentClientItemData) == false)
				{	
					break;
				}
				break;
		}
		return ret;
	}
}
