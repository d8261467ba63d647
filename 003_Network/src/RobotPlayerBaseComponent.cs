/*
 * Sets up a robot player entity's default properties and keeps its look and life state in step
 * with property changes and entity events. OnPreInit seeds the appearance, position, movement and
 * map properties before the map-player and main-data fill helpers run. OnInit connects handlers
 * for Role, ClothID and MainWeaponID that turn ids into model, mesh and weapon names, but only
 * while DragsoulTransId is 0. Death, relive and avatar-attach events switch the Ghost state, the
 * ES_DEAD state and the avatar's visibility.
 */
using System;
using UnityEngine;

public class RobotPlayerBaseComponent : EntityComponent
{
    public override void OnPreInit()
    {
        // Each property gets a typed default here. The change handlers unbox newValue to the same
        // types, for example (UInt32) for the uint ids.
        SetAddProperty(EntityPropertyID.ModelMeshName, string.Empty);
        SetAddProperty(EntityPropertyID.MainWeaponID, (uint)0);
        SetAddProperty(EntityPropertyID.Orgnament, (uint)0);
        SetAddProperty(EntityPropertyID.ClothID, (uint)0);

        SetAddProperty(EntityPropertyID.RolePos, new Vector3());
        SetAddProperty(EntityPropertyID.Direction, 0.0f);
        SetAddProperty(EntityPropertyID.MoveSpeed, 6f);

        SetAddProperty(EntityPropertyID.MoveFlag, (uint)0);

        MapPlayer data = new MapPlayer();
        // This runs after the properties above exist, so the helper reads seeded values.
        MapScreenPlayerData_Util._FillMapPlayer(this, data);
        this.SetAddPropertyT<UInt32>(EntityPropertyID.InstanceId, 0);
        SetAddProperty(EntityPropertyID.MapID, (uint)0);
        PlayerMainData mainData = new PlayerMainData();
        MapScreenPlayerData_Util._FillPlayerMainData(this, mainData);
    }

    /// <summary>
    /// Each handler is connected first and then called once with the current value, so names match
    /// properties that were set before the connection existed.
    /// </summary>
    public override void OnInit()
    {
        ConnectProperty(EntityPropertyID.Role, OnRoleChanged);
        ConnectProperty(EntityPropertyID.MainWeaponID, OnMainWeaponChanged);
        ConnectProperty(EntityPropertyID.ClothID, OnClothChanged);

        OnRoleChanged(EntityPropertyID.Role, null, GetPropertyValue(EntityPropertyID.Role));
        OnClothChanged(EntityPropertyID.ClothID, null, GetPropertyValue(EntityPropertyID.ClothID));
        OnMainWeaponChanged(EntityPropertyID.MainWeaponID, null, GetPropertyValue(EntityPropertyID.MainWeaponID));

        RegisterEvent((int)EntityEvent.OnPlayerDie, OnPlayerDie);
        RegisterEvent((int)EntityEvent.OnPlayerRelive, OnPlayerRelive);
        RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
    }

    void OnRoleChanged(string property, object oldValue, object newValue)
    {
        // 判断是否是变形状态
        if(this.GetValueT<uint>(EntityPropertyID.DragsoulTransId) != 0)
        {
            return;
        }
        Role role = (Role)newValue;
        String modelName = EntityUtil.GetModelName(role);
        this.SetValueT<string>(EntityPropertyID.ModelName, modelName);
    }
    void OnMainWeaponChanged(string property, object oldValue, object newValue)
    {
        // 判断是否是变形状态
        if(this.GetValueT<uint>(EntityPropertyID.DragsoulTransId) != 0)
        {
            return;
        }

        UInt32 id = (UInt32)newValue;
        // An id with no item row, such as the seeded 0 when it has no entry, leaves MainWeaponName
        // unchanged.
        ItemDataEntry rc = RCD.ItemDataEntry(id);
        if (rc == null)
            return;

        // The item's tag is resolved for the entity's sex, defaulting to male when Sex is unset.
        string weaponName = ItemUtil.GetEquipTagBySex(rc.Tag, this.GetValueT<Sex>(EntityPropertyID.Sex, Sex.Sex_Male));

        this.SetValueT<string>(EntityPropertyID.MainWeaponName, weaponName);
    }

    void OnClothChanged(string property, object oldValue, object newValue)
    {
        // 判断是否是变形状态
        if(this.GetValueT<uint>(EntityPropertyID.DragsoulTransId) != 0)
        {
            return;
        }

        UInt32 id = (UInt32)newValue;
        ItemDataEntry rc = RCD.ItemDataEntry(id);
        if (rc == null)
        {
            return;
        }

        // The sex-specific cloth tag becomes ModelMeshName, unlike the weapon handler, which
        // writes MainWeaponName.
        string clothName = ItemUtil.GetEquipTagBySex(rc.Tag, this.GetValueT<Sex>(EntityPropertyID.Sex, Sex.Sex_Male));
        this.SetValueT<string>(EntityPropertyID.ModelMeshName, clothName);
    }

    public virtual void OnPlayerDie(object arg)
    {
        // The Ghost state and the hidden avatar apply only when GameInstance.Me is null. ES_DEAD
        // is set in every case.
        if (ServerSingleInstance.GameInstance.Me == null)
        {
            this.SetValueT<SceneEntryState>(EntityPropertyID.SceneEntryState, SceneEntryState.SceneEntryState_Ghost);
            //关闭角色显示
            GameObject avatar = GetAvatar();
            if (null != avatar)
                avatar.SetActive(false);
        }
        //公共状态
        SetEntityState(EntityStateIndex.ES_DEAD, true);
        //触发相关事件
        TriggerEvent((int)EntityEvent.OnPlayerDie, null);
    }
    public virtual void OnPlayerRelive(object arg)
    {
        // The argument must be a RelivePlayerDeathReliveClientCmd, because a direct cast throws on
        // any other type.
        RelivePlayerDeathReliveClientCmd data = (RelivePlayerDeathReliveClientCmd)arg;
        //公共状态
        SetEntityState(EntityStateIndex.ES_DEAD, false);
        //恢复显示
        this.SetValueT<SceneEntryState>(EntityPropertyID.SceneEntryState, SceneEntryState.SceneEntryState_Normal);
        this.SetValueT<ulong>(EntityPropertyID.LookAtPlayerId, 0);

        GameObject avatar = GetAvatar();
        if (null != avatar)
            avatar.SetActive(true);

        // Listeners of RolePos are made to fire before the position from the command is written.
        ForceEmitPropertyValueChanged(EntityPropertyID.RolePos);

        this.SetValueT<Vector3>(EntityPropertyID.RolePos, data.pos.XYZ);

        CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));
    }
    /// <summary>
    /// An avatar attached while the entity is still a ghost would show up visible. Hiding it again
    /// and re-raising OnPlayerDie keeps the death presentation.
    /// </summary>
    public void OnAvatarAttached(object arg)
    {
        SceneEntryState state = this.GetValueT<SceneEntryState>(EntityPropertyID.SceneEntryState, SceneEntryState.SceneEntryState_Normal);
        if (SceneEntryState.SceneEntryState_Ghost == state)
        {
            GameObject avatarobj = GetAvatar();
            if (null != avatarobj)
                avatarobj.SetActive(false);
            TriggerEvent((int)EntityEvent.OnPlayerDie, null);
        }
    }
    private void CopyMainPlayerProperty()
    {
        EntityBaseComponent mePlayerComp = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
    }

    public void FroeachPropertyExec(UtilProperty property)
    {
    }
}
