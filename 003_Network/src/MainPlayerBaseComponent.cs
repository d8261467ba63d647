/*
 * Component for the main player. OnPreInit declares the player's properties with defaults, and
 * OnInit makes this entity EntityManager's main player and keeps ModelName, ModelMeshName and
 * MainWeaponName in step with Role, ClothID and MainWeaponID. OnInit reads properties that
 * OnPreInit adds, so OnPreInit must run first. The three change handlers leave these names
 * untouched while DragsoulTransId is nonzero. Death, relive and avatar-attach events switch entity
 * state 1, SceneEntryState and the avatar's visibility.
 */
using UnityEngine;

public class MainPlayerBaseComponent : EntityComponent
{
    /// <summary>
    /// Cleared on every OnInit; in this class it is read and written only through IsDataFilled.
    /// </summary>
    private bool isPlayerDataFilled = false;
    public bool IsDataFilled
    {
        get { return isPlayerDataFilled; }
        set { isPlayerDataFilled = value; }
    }

    public override void OnPreInit()
    {
        SetAddProperty("ModelMeshName", "");
        SetAddProperty("MainWeaponID", 0u);
        SetAddProperty("Orgnament", 0u);
        SetAddProperty("ClothID", 0u);
        SetAddProperty("RolePos", Vector3.zero);
        SetAddProperty("Direction", 0.0f);
        SetAddProperty("MoveSpeed", 6f);

        // Starts at 0, so EntityUtil's move-flag helpers find the property with no bits set.
        SetAddProperty("MoveFlag", 0u);

        SetAddProperty("IsVip", false);
        MapScreenPlayerData_Util._FillMapPlayer(this, new MapPlayer());

        SetAddPropertyT<uint>("InstanceId", 0u);

        //attr
        SetAddProperty("MapID", 0u);
        SetAddProperty("VipLevel", 0u);
        SetAddProperty("VipExp", 0u);
        SetAddProperty("VipTime", 0ul);
        SetAddProperty("VipTime_record", 0ul);
        SetAddProperty("VipReliveCount", 0u);
        SetAddProperty("VipReliveCount_Dup", 0u);
        SetAddProperty("VipHookOnTimes", 0u);

        // The casts make these defaults a ulong and a byte rather than an int.
        SetAddProperty("SelectedEntity", (ulong)0);
        SetAddProperty("OperaId", 0u);

        SetAddProperty("DaityHonor", 0u);
        SetAddProperty("MaxDaityHonor", 0u);
        SetAddProperty("IsMailDataRequested", false);
        SetAddProperty("DeadTimes", (byte)0);
        SetAddProperty("SkillPoint", 0u);

        SetAddPropertyT<uint>("RoleTitleId", 0u);

        MapScreenPlayerData_Util._FillPlayerMainData(this, new PlayerMainData());
    }

    public override void OnInit()
    {
        isPlayerDataFilled = false;
        // Registers the main player before the handlers below derive any model names.
        EntityManager.Me.SetMainPlayer(EntityID);

        ConnectProperty("Role", OnRoleChanged);
        ConnectProperty("MainWeaponID", OnMainWeaponChanged);
        ConnectProperty("ClothID", OnClothChanged);

        // Each handler is called once with the current value, so the derived names are set at init
        // and not only on the next change.
        OnRoleChanged("Role", null, GetPropertyValue("Role"));
        OnClothChanged("ClothID", null, GetPropertyValue("ClothID"));
        OnMainWeaponChanged("MainWeaponID", null, GetPropertyValue("MainWeaponID"));

        RegisterEvent((int)EntityEvent.OnPlayerDie, OnPlayerDie);
        RegisterEvent((int)EntityEvent.OnPlayerRelive, OnPlayerRelive);
        RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
    }

    void OnRoleChanged(string property, object oldValue, object newValue)
    {
        if (0 != GetValueT<uint>("DragsoulTransId"))
        {
            return;
        }
        // newValue must be a boxed Role; an out-of-range role gives an empty ModelName through
        // GetModelName.
        Role role = (Role)newValue;
        string model = EntityUtil.GetModelName(role);
        SetValueT<string>("ModelName", model);
    }

    void OnMainWeaponChanged(string property, object oldValue, object newValue)
    {
        if (0 != GetValueT<uint>("DragsoulTransId"))
        {
            return;
        }

        uint weaponId = (uint)newValue;
        ItemDataEntry weaponItem = RCD.ItemDataEntry(weaponId);
        if (null == weaponItem)
        {
            return;
        }
        // Sex falls back to Sex_Male when unset, and it selects which variant of the item tag is
        // used as the mesh name.
        string meshName = ItemUtil.GetEquipTagBySex(weaponItem.Tag, GetValueT<Sex>("Sex", Sex.Sex_Male));
        SetValueT<string>("MainWeaponName", meshName);
    }

    void OnClothChanged(string property, object oldValue, object newValue)
    {
        if (0 != GetValueT<uint>("DragsoulTransId"))
        {
            return;
        }
        uint clothId = (uint)newValue;
        ItemDataEntry clothItem = RCD.ItemDataEntry(clothId);
        if (null == clothItem)
        {
            return;
        }

        string meshName = ItemUtil.GetEquipTagBySex(clothItem.Tag, GetValueT<Sex>("Sex", Sex.Sex_Male));
        SetValueT<string>("ModelMeshName", meshName);
    }

    /// <summary>
    /// Only when ServerSingleInstance.GameInstance.Me is null does the player become a ghost with
    /// its avatar hidden. Entity state 1 is set and the death animation event fires in either case.
    /// </summary>
    public virtual void OnPlayerDie(object arg)
    {
        if (null == ServerSingleInstance.GameInstance.Me)
        {
            SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Ghost);

            GameObject avatar = GetAvatar();
            if (null != avatar)
            {
                avatar.SetActive(false);
            }
        }
        SetEntityState(1, true);

        TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
    }

    public virtual void OnPlayerRelive(object arg)
    {
        // The cast throws unless arg is a RelivePlayerDeathReliveClientCmd.
        RelivePlayerDeathReliveClientCmd cmd = (RelivePlayerDeathReliveClientCmd)arg;
        SetEntityState(1, false);
        SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
        SetValueT<ulong>("LookAtPlayerId", 0);
        GameObject avatar = GetAvatar();
        if (null != avatar)
        {
            avatar.SetActive(true);
        }

        ForceEmitPropertyValueChanged("RolePos");
        SetValueT<Vector3>("RolePos", cmd.pos.XYZ);
        // Runs after the ghost state is cleared and the avatar is shown again, using the idle clip
        // that matches the current WeaponState.
        CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));
    }

    /// <summary>
    /// If the avatar attaches while the player is a ghost, it hides the avatar again and replays
    /// the death animation, so a late-loaded model matches the dead state.
    /// </summary>
    public void OnAvatarAttached(object arg)
    {
        SceneEntryState state = GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
        if (SceneEntryState.SceneEntryState_Ghost == state)
        {
            GameObject avatar = GetAvatar();
            if (null != avatar)
            {
                avatar.SetActive(false);
            }

            TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
        }
    }
}
