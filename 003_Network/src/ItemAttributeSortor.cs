using System;

/// <summary>
/// One attribute a package sortor compares: the field name (server item data first, then the item
/// table) and whether smaller values come first.
/// </summary>
[Serializable]
public class ItemAttributeSortor
{
    public string Property = "";
    public bool LessThan;
}
