using System.Reflection;

/// <summary>
/// An item as the client holds it: the server's data (ServerData), its row of the item table
/// (ClientData) and its icon.
/// </summary>
public class ClientItemData
{
    public ItemData ServerData = new ItemData();
    public ItemDataEntry ClientData;
    public IconSource IconData;
    /// <summary>
    /// True for an item that arrived alone (just got), false for one of the login list.
    /// </summary>
    public bool NewFetched;

    public uint ItemThisID { get { return ServerData.item_base.thisid; } }
    public uint ItemBaseID { get { return ServerData.item_base.baseid; } }

    public void Init(ItemSerialize data)
    {
        ServerData.unSerialize(data);
        InitClientData();
    }

    /// <summary>
    /// Looks the item table row and icon up by the base id.
    /// </summary>
    public void InitClientData()
    {
        ClientData = RCD.ItemDataEntry(ItemBaseID);
        IconData = RCD.IconSouce(null != ClientData ? (uint)ClientData.IconId : 0);
    }

    /// <summary>
    /// The cell of the item in its package (x of its place).
    /// </summary>
    public ushort GetCellPosition()
    {
        return ServerData.item_base.pos.x;
    }

    /// <summary>
    /// The package the item lies in (z of its place); a temp item lies in the client's temp package.
    /// </summary>
    public PackageSubType GetPackageSubType()
    {
        return (PackageSubType)ServerData.item_base.pos.z;
    }

    public uint GetItemNum()
    {
        return ServerData.item_base.num;
    }

    public ItemSubType GetItemSubType()
    {
        return null != ClientData ? (ItemSubType)ClientData.Type : (ItemSubType)0;
    }

    public ItemGeneralType GetItemGeneralType()
    {
        return item_define.getGeneralType(GetItemSubType());
    }

    /// <summary>
    /// The highest value the named extra attribute can reach on this item: the upper end of the
    /// equipment row's range for it (a "min=max" or single number column), 0 when it has none.
    /// </summary>
    public uint GetItemAttributeMax(string attrName)
    {
        EquipDataEntry equip = RCD.EquipDataEntry(ItemBaseID);
        if (null == equip)
        {
            return 0;
        }
        FieldInfo field = typeof(EquipDataEntry).GetField(attrName);
        if (null == field || field.FieldType != typeof(string))
        {
            return 0;
        }
        uint[] range = CoreStringTools.StringToUInts((string)field.GetValue(equip), '=');
        return range.Length > 0 ? range[range.Length - 1] : 0;
    }
}
