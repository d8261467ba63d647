/*
 * Copies the fields of network records into an entity's named properties through SetAddProperty.
 * Along the way it turns raw bytes into the client's enums, UTF-8 name bytes into strings, and
 * configured direction and speed into Unity values. Separate fillers cover the select-list entry,
 * the main player's stats, map NPCs, MapDart records, other players, robot players and MapLost
 * records. _FillMapPlayer calls _FillMapPlayerData for the appearance fields. The NPC and player
 * fillers raise OnEntityStatusChange when their record carries a non-empty status array.
 */
using UnityEngine;

public static class MapScreenPlayerData_Util
{
    //---------------------------
    public static void Entity_Add_SelectPlayerData(EntityComponent entity, SelectPlayerData data)
    {
        // Names arrive as UTF-8 bytes. The enum casts store typed values, and readers ask for the
        // same type, as GetValueT<Role>("Role") does.
        entity.SetAddProperty("EntityName", Utf8Util.String(data.name));
        entity.SetAddProperty("Race", (Race)data.race);
        entity.SetAddProperty("Role", (Role)data.role);
        entity.SetAddProperty("Sex", (Sex)data.sex);
        entity.SetAddProperty("Country", (Country)data.country);
        entity.SetAddProperty("MapID", data.sceneid);
        // Level and the equipment ids are widened to uint, the type that readers such as
        // GetValueT<uint>("Level") request.
        entity.SetAddProperty("Level", (uint)data.level);
        entity.SetAddProperty("MainWeaponQualityLevel", (uint)data.equip.mainWeapon_qualitylevel);
        entity.SetAddProperty("MainWeaponID", (uint)data.equip.mainWeapon);
        entity.SetAddProperty("Orgnament", (uint)data.equip.ornament);
        entity.SetAddProperty("ClothID", (uint)data.equip.clothes);
    }

    //---------------------------
    public static void _FillPlayerMainData(EntityComponent entity, PlayerMainData data)
    {
        entity.SetAddProperty("Country", (Country)data.country);
        entity.SetAddProperty("Race", (Race)data.race);
        entity.SetAddProperty("Role", (Role)data.role);
        entity.SetAddProperty("Sex", (Sex)data.sex);
        // The HP, rage and strength pairs are each stored as a maximum and a current value under
        // separate keys.
        entity.SetAddProperty("MaxHP", data.hp_max);
        entity.SetAddProperty("HP", data.hp);
        entity.SetAddProperty("MaxRage", data.rage_max);
        entity.SetAddProperty("Rage", data.rage);
        entity.SetAddProperty("Level", data.level);
        entity.SetAddProperty("Attack", data.attack);
        entity.SetAddProperty("CurrentExp", data.exp);
        entity.SetAddProperty("MaxStrength", data.strength_max);
        entity.SetAddProperty("Strength", data.strength);
        entity.SetAddProperty("Crit", data.crit);
        entity.SetAddProperty("Resist", data.resist);
        entity.SetAddProperty("Vampire", data.vampire);
        entity.SetAddProperty("Anti", data.anti);
        entity.SetAddProperty("Power", data.power);
        entity.SetAddProperty("VipLevel", data.vip_level);
    }

    //-----------------------------------------------
    public static void _FillMapNpc(EntityComponent entity, MapNpc npc)
    {
        // The position comes from the map entry base that is shared by all map records and is
        // stored as RolePos.
        Vector3 pos = npc.map_entry_base.pos.XYZ;

        entity.SetAddProperty("EntityName", Utf8Util.String(npc.name));
        entity.SetAddProperty("LogicID", (uint)npc.table_id);
        entity.SetAddProperty("RolePos", pos);
        // Direction and speed are kept in config units on the wire and are converted here to Euler
        // angles and Unity speed.
        entity.SetAddProperty("Direction", ConfigUtil.ConfigToEulerAngle(npc.dir));
        entity.SetAddProperty("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(npc.speed));
        entity.SetAddProperty("Level", npc.level);

        entity.SetAddProperty("Country", (Country)npc.camp);
        entity.SetAddProperty("MaxHP", npc.hp_max);
        entity.SetAddProperty("HP", npc.hp);

        // A master of 0 means no owner. Otherwise the server's player id is made into a client
        // entity id of the player kind, so Master always holds a ulong.
        if (npc.master != 0)
            entity.SetAddProperty("Master", EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, npc.master));
        else
            entity.SetAddPropertyT<ulong>("Master", 0UL);

        // Status effects go through the event, not a property, so listeners apply them; a null or
        // empty array changes nothing.
        if (npc.status != null && npc.status.Length > 0)
            entity.TriggerEvent((int)EntityEvent.OnEntityStatusChange, npc.status);

        // 特殊状态手动更新
        entity.SetAddProperty("OgranState", npc.state);
    }

    //-----------------------------------------------
    public static void _FillMapDartLike(EntityComponent entity, MapDart dart)
    {
        Vector3 pos = dart.map_entry_base.pos.XYZ;

        entity.SetAddProperty("DartType", dart.config_id);
        // The speed is cast to int before it is converted from config units.
        entity.SetAddProperty("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed((int)dart.speed));
        entity.SetAddProperty("DartLeftTime", dart.lefe_time);
        entity.SetAddProperty("RolePos", pos);
        entity.SetAddProperty("DartPath", dart.Path);
    }

    //-----------------------------------------------
    public static void _FillMapPlayerData(EntityComponent entity, MapPlayerData mapPlayerData)
    {
        entity.SetAddProperty("Role", (Role)mapPlayerData.role);
        entity.SetAddProperty("Race", (Race)mapPlayerData.race);
        entity.SetAddProperty("Sex", (Sex)mapPlayerData.sex);
        entity.SetAddProperty("Country", (Country)mapPlayerData.country);
        entity.SetAddProperty("MainWeaponQualityLevel", (uint)mapPlayerData.equip.mainWeapon_qualitylevel);
        entity.SetAddProperty("MainWeaponID", (uint)mapPlayerData.equip.mainWeapon);
        entity.SetAddProperty("Orgnament", (uint)mapPlayerData.equip.ornament);
        entity.SetAddProperty("ClothID", (uint)mapPlayerData.equip.clothes);
        entity.SetAddProperty("DragsoulTransId", (uint)mapPlayerData.dragon_soul_id);
    }

    //-----------------------------------------------
    public static void _FillMapPlayer(EntityComponent entity, MapPlayer mapPlayer)
    {
        Vector3 pos = mapPlayer.map_entry_base.pos.XYZ;
        // A map record never overwrites the main player's RolePos; only other players are placed
        // at the record's position.
        if (!entity.IsMainPlayer)
            entity.SetAddProperty("RolePos", pos);

        entity.SetAddProperty("EntityName", Utf8Util.String(mapPlayer.name));
        entity.SetAddProperty("Direction", ConfigUtil.ConfigToEulerAngle(mapPlayer.dir));
        entity.SetAddProperty("MoveSpeed", ConfigUtil.ConfigToUnity3DSpeed(mapPlayer.speed));
        entity.SetAddProperty("Level", mapPlayer.level);
        entity.SetAddProperty("Power", mapPlayer.power);

        // The appearance fields come from the nested data record, filled the same way as for any
        // map player.
        _FillMapPlayerData(entity, mapPlayer.data);

        // The state goes through int before the cast to SceneEntryState.
        entity.SetAddProperty("SceneEntryState", (SceneEntryState)(int)mapPlayer.state);
        // LookAtPlayerId is reset to 0 each time a player record is filled.
        entity.SetAddProperty("LookAtPlayerId", 0UL);
        entity.SetAddProperty("MoveFlag", (uint)mapPlayer.move_flag);
        entity.SetAddProperty("MaxHP", mapPlayer.hp_max);
        entity.SetAddProperty("HP", mapPlayer.hp);
        entity.SetAddProperty("IsVip", mapPlayer.isVIP);

        //公会
        //guildid暂时不用，直接使用字符串传给UI
        entity.SetAddProperty("Guild", mapPlayer.guild_name_str);

        //称号
        entity.SetAddPropertyT<uint>("RoleTitleId", mapPlayer.title);

        // This follows the same rule as for NPCs: the status event fires only for a non-empty
        // array.
        if (mapPlayer.status != null && mapPlayer.status.Length > 0)
            entity.TriggerEvent((int)EntityEvent.OnEntityStatusChange, mapPlayer.status);
    }

    //-----------------------------------------------
    public static void _FillRobotPlayer(EntityComponent entity, MapRobotPalyer robot)
    {
        // A robot adds rage and weapon quality to what the player fillers set.
        entity.SetAddProperty("MaxRage", robot.rage_max);
        entity.SetAddProperty("Rage", robot.rage);
        entity.SetAddProperty("MainWeaponQualityLevel", robot.MainWeaponQualityLevel);
    }

    //--------------------------------
    public static void _FillMapLost(EntityComponent entity, MapLost lost)
    {
        entity.SetAddProperty("RolePos", lost.map_entry_base.pos.XYZ);
        // Unlike the NPC filler, Master here takes owner_id as it stands, without MakeEntityID.
        entity.SetAddProperty("Master", lost.owner_id);
        entity.SetAddProperty("MapLostHost", lost.host);
        entity.SetAddProperty("MapLostQuality", lost.quality);
        // owner_type is cast to LostOwnerType, and the other fields are stored unchanged.
        entity.SetAddProperty("MapLostOwnerType", (LostOwnerType)lost.owner_type);
    }
}
