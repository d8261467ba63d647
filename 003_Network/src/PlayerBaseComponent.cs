/*
 * Registers a player's default properties and turns Role, ClothID and MainWeaponID into model,
 * mesh and weapon names. It also handles death and relive. The three name handlers return early
 * while DragsoulTransId is nonzero, which leaves those names untouched. Death marks the entity
 * dead, switches it to the ghost entry state and hides the avatar. OnAvatarAttached hides an
 * avatar that arrives while the player is a ghost, and relive reverses these steps and moves the
 * player to the sent position.
 */
using UnityEngine;

public class PlayerBaseComponent : EntityComponent
{
    public override void OnPreInit()
    {
        SetAddProperty("ModelMeshName", "");
        SetAddProperty("MainWeaponID", (uint)0);
        SetAddProperty("Orgnament", (uint)0);
        SetAddProperty("MainWeaponQualityLevel", (uint)0);
        SetAddPropertyT<uint>("RoleTitleId", 0);
        SetAddProperty("ClothID", (uint)0);
        SetAddProperty("RolePos", Vector3.zero);
        SetAddProperty("Direction", 0.0f);
        SetAddProperty("MoveSpeed", 6.0f);
        SetAddProperty("MoveFlag", (uint)0);
        SetAddProperty("IsVip", false);
        MapScreenPlayerData_Util._FillMapPlayer(this, new MapPlayer());
    }

    public override void OnInit()
    {
        ConnectProperty("Role", OnRoleChanged);
        ConnectProperty("MainWeaponID", OnMainWeaponChanged);
        ConnectProperty("ClothID", OnClothChanged);

        //id还没有同步过来前，需要初始化下一些值
        OnRoleChanged("Role", null, GetPropertyValue("Role"));
        OnClothChanged("ClothID", null, GetPropertyValue("ClothID"));
        OnMainWeaponChanged("MainWeaponID", null, GetPropertyValue("MainWeaponID"));

        RegisterEvent((int)EntityEvent.OnPlayerDie, OnPlayerDie);
        RegisterEvent((int)EntityEvent.OnPlayerRelive, OnPlayerRelive);
        RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
    }

    private void OnRoleChanged(string property, object oldValue, object newValue)
    {
        if(0 != GetValueT<uint>("DragsoulTransId", 0))
        {
            return;
        }
        var role = (Role)newValue;
        string mdName = EntityUtil.GetModelName(role);
        SetValueT<string>("ModelName", mdName);
    }

    private void OnMainWeaponChanged(string property, object oldValue, object newValue)
    {
        if (0 != GetValueT<uint>("DragsoulTransId", 0))
        {
            return;
        }
        // An ID missing from item config leaves MainWeaponName unchanged. The tag is chosen by
        // Sex, which defaults to male when it is not set.
        uint r = (uint)newValue;
        ItemDataEntry itemData = RCD.ItemDataEntry(r);
        if (null == itemData)
        {
            return;
        }

        string itemTag = ItemUtil.GetEquipTagBySex(itemData.Tag, GetValueT<Sex>("Sex", Sex.Sex_Male));
        SetValueT<string>("MainWeaponName", itemTag);

    }

    private void OnClothChanged(string property, object oldValue, object newValue)
    {
        if (0 != GetValueT<uint>("DragsoulTransId", 0))
        {
            return;
        }
        uint armourID = (uint)newValue;
        ItemDataEntry itemData = RCD.ItemDataEntry(armourID);
        if (null == itemData)
        {
            return;
        }
        // The cloth mesh uses the same sex-dependent tag lookup as the weapon.
        string itemTag = ItemUtil.GetEquipTagBySex(itemData.Tag, GetValueT<Sex>("Sex", Sex.Sex_Male));

        SetValueT<string>("ModelMeshName", itemTag);
    }

    /// <summary>
    /// ENTITY_DESTROY is raised, but the entity stays alive as a ghost, which OnPlayerRelive later
    /// restores.
    /// </summary>
    public virtual void OnPlayerDie(object arg)
    {
        this.SetEntityState(EntityStateIndex.ES_DEAD, true);

        this.SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Ghost);

        GameObject avatar = GetAvatar();
        if (null != avatar)
        {
            avatar.SetActive(false);
        }

        TriggerEvent((int)GameLogicDef.GLEvent_Type.ENTITY_DESTROY, null);
    }

    public virtual void OnPlayerRelive(object arg)
    {
        // arg must be a RelivePlayerDeathReliveClientCmd, and its position becomes the new
        // RolePos.
        RelivePlayerDeathReliveClientCmd msg = (RelivePlayerDeathReliveClientCmd)arg;

        this.SetEntityState(EntityStateIndex.ES_DEAD, false);

        this.SetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
        this.SetValueT<ulong>("LookAtPlayerId", 0);

        GameObject avatar = GetAvatar();
        if (null != avatar)
        {
            avatar.SetActive(true);
        }

        ForceEmitPropertyValueChanged("RolePos");
        this.SetValueT<Vector3>("RolePos", msg.pos.XYZ);
        CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));
    }

    /// <summary>
    /// Only a ghost is affected. An avatar attached after death is hidden, and ENTITY_DESTROY is
    /// raised again, matching what OnPlayerDie did.
    /// </summary>
    public void OnAvatarAttached(object arg)
    {
        SceneEntryState s = GetValueT<SceneEntryState>("SceneEntryState", SceneEntryState.SceneEntryState_Normal);
        if (SceneEntryState.SceneEntryState_Ghost == s)
        {
            GameObject avatar = GetAvatar();
            if (null != avatar)
            {
                avatar.SetActive(false);
            }

            TriggerEvent((int)GameLogicDef.GLEvent_Type.ENTITY_DESTROY, null);
        }
    }
}
