/*
 * A pair of 16-bit values combined into one 32-bit key through UnionTools, with alias properties
 * renaming the two halves for skills, shops, shapes and attributes. Equality, hashing and ordering
 * all go through the combined key. The subclasses add only a private static HashKeyType.
 */
using UnityEngine;

public class HashKey
{
    public ushort level;
    public ushort id;
    /// <summary>
    /// Each alias reads and writes level or id; for example, setting shop_id changes id.
    /// </summary>
    public ushort sub_type { get { return this.level; } set { this.level = value; } }
    public ushort shop_id { get { return this.id; } set { this.id = value; } }
    public ushort index { get { return this.level; } set { this.level = value; } }
    public ushort shape_id { get { return this.id; } set { this.id = value; } }
    public ushort att_type { get { return this.level; } set { this.level = value; } }
    public ushort att_val { get { return this.id; } set { this.id = value; } }
    /// <summary>
    /// Reading merges level and id through UnionTools.merge, and writing splits the value back
    /// through UnionTools.reduce.
    /// </summary>
    public uint hash_key { get { return UnionTools.merge(this.level, this.id); } set { UnionTools.reduce(value, out this.level, out this.id); } }

    public HashKey()
    {
        this.id = 0;
        this.level = 0;
    }

    public HashKey(uint key)
    {
        this.hash_key = key;
    }

    public HashKey(ushort sid, ushort slevel)
    {
        this.id = sid;
        this.level = slevel;
    }

    /// <summary>
    /// Compares hash codes, so any object whose GetHashCode returns the same int counts as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        return this.GetHashCode() == obj.GetHashCode();
    }

    public override int GetHashCode()
    {
        return (int)this.hash_key;
    }

    /// <summary>
    /// Identical references, including two nulls, are equal. Otherwise both must be non-null and
    /// have the same combined key.
    /// </summary>
    public static bool operator == (HashKey lhs, HashKey rhs)
    {
        return object.ReferenceEquals(lhs, rhs) || (!object.ReferenceEquals(lhs, null) && !object.ReferenceEquals(rhs, null) && lhs.hash_key == rhs.hash_key);
    }

    public static bool operator != (HashKey lhs, HashKey rhs)
    {
        return !(lhs == rhs);
    }

    /// <summary>
    /// The ordering operators compare the combined key and do not check for null.
    /// </summary>
    public static bool operator > (HashKey lhs, HashKey rhs)
    {
        return lhs.hash_key > rhs.hash_key;
    }

    public static bool operator < (HashKey lhs, HashKey rhs)
    {
        return lhs.hash_key < rhs.hash_key;
    }

    public static bool operator >= (HashKey lhs, HashKey rhs)
    {
        return lhs.hash_key >= rhs.hash_key;
    }

    public static bool operator <= (HashKey lhs, HashKey rhs)
    {
        return lhs.hash_key <= rhs.hash_key;
    }

    public bool equal_to_id(ushort sid)
    {
        return this.id == sid;
    }

    public bool equal_to_level(ushort slevel)
    {
        return this.level == slevel;
    }
}

public class StatusKey : HashKey
{
    static HashKeyType type;
}

public class SkillKey : HashKey
{
    static HashKeyType type = HashKeyType.HashKeyType_Skill;
}

public class SpecialSkillKey : HashKey
{
    static HashKeyType type = HashKeyType.HashKeyType_Skill;
}
public class InstanceQueueIndex : HashKey
{
    static HashKeyType type = HashKeyType.HashKeyType_Skill;
}
public class ShopKey : HashKey
{
    static HashKeyType type = HashKeyType.HashKeyType_Shop;
}

public class ShapeKey : HashKey
{
    static HashKeyType type = HashKeyType.HashKeyType_Shape;
}

public class EquipStrengthenKey : HashKey
{
    static HashKeyType type = HashKeyType.HashKeyType_EquipStrengthen;
}
