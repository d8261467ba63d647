/*
 * Drives the player's dragon-soul transformation from the "DragsoulTransId" property. A nonzero id
 * picks a display info and weapon by role and starts a coroutine that plays the transform
 * animation, then swaps the model and scale and saves the old weapon and mesh names. Zero starts a
 * coroutine that plays the revert animation and restores the role model, weapon and cloth. Both
 * coroutines set ES_DRAGON_SOUL_TRANSING and read the property again after waiting, stopping if it
 * has changed. For the main player, entering a Rest map field resets the id to 0, and
 * role-specific sounds play.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;


public class PlayerDragonSoulTransComponent : EntityComponent
{
    /// <summary>
    /// Names saved when transforming; used on revert only when no item entry supplies a name.
    /// </summary>
    private string m_OldWeaponName = "";
    private string m_OldModelMeshName = "";


    /// <summary>
    /// Seconds the transform animation and its event layer are kept before the model swap.
    /// </summary>
    public const float BianShenTime = 1.0f;
    public const float BianHuiTime = 1.0f;

    public override void OnInit()
    {
        m_OldWeaponName = "";
        m_OldModelMeshName = "";

        this.ConnectProperty("DragsoulTransId", this.OnDragonSoulIdChanged);

        // The initial call passes a null old value, so a starting id of 0 reverts the model
        // without playing the revert sound.
        this.OnDragonSoulIdChanged("DragsoulTransId", null, this.GetPropertyValue("DragsoulTransId"));

        if (this.IsMainPlayer)
        {
            // Registered only for the main player and unregistered under the same test in
            // OnShutDown, so IsMainPlayer must not change in between.
            UtilGlobalEvent._RegisterEvent((int)GlobalEvent.RunHandler_Enter, this.OnRunHandler_Enter);
        }
    }

    public override void OnShutDown()
    {
        m_OldWeaponName = "";
        m_OldModelMeshName = "";

        if (this.IsMainPlayer)
        {
            UtilGlobalEvent._UnregisterEvent((int)GlobalEvent.RunHandler_Enter, this.OnRunHandler_Enter);
        }
    }

    void OnRunHandler_Enter(object arg)
    {
        // Entering a Rest field forces a revert by zeroing the id, which runs this component's
        // change handler.
        if(MapFieldType.Rest == RunHandler.CurrentMapFieldType 
            && 0 != this.GetValueT<uint>("DragsoulTransId", 0))
        {
            this.SetValueT<uint>("DragsoulTransId", 0);
        }
    }

    void OnDragonSoulIdChanged(string property, object oldValue, object newValue)
    {
        if (null != oldValue)
        {
            uint oldTransId = (uint)oldValue;
        }

        uint newTransId = (uint)newValue;



        // Role_Num is the default, which matches neither branch. No sound plays and, when
        // transforming, dragon_logic_id stays 0 and the method returns.
        Role logicRole = this.GetValueT<Role>("Role", Role.Role_Num);

        /// false
        if (0 == newTransId )
        {
            TSingleton<DragonSoulManager>.Me.UpdateDragonBaby();

            StartCoroutine(SetBackPlayerModel());


            if (null != oldValue && this.IsMainPlayer)
            {
                if (Role.Role_Warrior == logicRole)
                {
                    SoundClipEntry entry = RCD.SoundClipEntry(31);
                    string soundName = null != entry ? entry.Name : "";
                    SoundUtil.PlaySound(soundName);
                }
                else if (Role.Role_Rabbi == logicRole)
                {
                    SoundClipEntry entry = RCD.SoundClipEntry(35);
                    string soundName = null != entry ? entry.Name : "";
                    SoundUtil.PlaySound(soundName);
                }
            }
        }
        else
        {

            // Dragon babies owned by this entity are destroyed before the entry lookup, so even an
            // unknown id removes them.
            List<DragonBabyBaseComponent> callEntityList =
            DragonBabyBaseComponent.FindByMaster(EntityID);


            foreach (DragonBabyBaseComponent item in callEntityList)
            {
                EntityManager.Me.DestroyEntityCache(item.EntityID);
            }
            /// true
            DragonSoulEntry entry = RCD.DragonSoulEntry((int)newTransId);

            // Unknown ids leave the model and entity state untouched.
            if (null == entry)
                return ;

            uint dragon_logic_id = 0;
            uint new_weapon_id = 0;
            if (Role.Role_Warrior == logicRole)
            {
                dragon_logic_id = entry.EntityDisplayId_Warrior;
                new_weapon_id = entry.MainWeaponId_Warrior;
            }
            else if (Role.Role_Rabbi == logicRole)
            {
                dragon_logic_id = entry.EntityDisplayId_Rabbi;
                new_weapon_id = entry.MainWeaponId_Rabbi;
            }

            if (0 == dragon_logic_id )
                return;
            EntityDisplayInfo entry_ = RCD.EntityDisplayInfo((int)dragon_logic_id);
            
            if (null == entry_)
                return;

            // Earlier coroutines are not stopped here. Each one re-reads DragsoulTransId after its
            // wait and stops if the value no longer matches its direction.
            StartCoroutine(SetDragonSuolModel(entry_, entry, new_weapon_id));

            if (IsMainPlayer)
            {
                if (Role.Role_Warrior == logicRole)
                {
                    SoundClipEntry soundEntry = RCD.SoundClipEntry(30);
                    string soundName = null != soundEntry ? soundEntry.Name : "";
                    SoundUtil.PlaySound(soundName);
                }
                else if (Role.Role_Rabbi == logicRole)
                {
                    SoundClipEntry soundEntry = RCD.SoundClipEntry(34);
                    string soundName = null != soundEntry ? soundEntry.Name : "";
                    SoundUtil.PlaySound(soundName);
                }
            }
        }
    }
    IEnumerator SetDragonSuolModel(EntityDisplayInfo entry, DragonSoulEntry dragon_entry, uint weapon_id)
    {
        SetEntityState(EntityStateIndex.ES_DRAGON_SOUL_TRANSING, true);

        // Only the main player outside a single-instance game sends the PLAYER_ACTION_BROADCAST_C
        // command naming the transform animation and the BianShen layer.
        if (IsMainPlayer == true && ServerSingleInstance.GameInstance.Me == null)
        {
            PlayerActionBroadcast msg = new PlayerActionBroadcast();
            msg.pid = EntityUtil.GetEntityId(EntityID);
            msg.AnimName = "skill_bianshen";

            msg.layer[0] = (uint)DragonSoulChangeAnimLayer.BianShen;
            Network.Message.SendCommand(ClientCmdFirstNumber.MOVE_CLIENTCMD, move_command.PLAYER_ACTION_BROADCAST_C, msg);
        }

        /// change anim
        AnimationState state = GetAnimationState("skill_bianshen");

        if (null != state)
        {
            // Highest layer, full weight and StopAll make the transform animation replace whatever
            // was playing.
            state.layer = (int)AnimationLayerPriority.highest;
            state.weight = 1.0f;

            PlayAnimation("skill_bianshen", PlayMode.StopAll);

            DragonSoulShowInfo dragon_show_entry = RCD.SelectDic<string, DragonSoulShowInfo>(entry.ModelName);
            // Uses event layer 100 when no show info exists for the dragon model name.
            int layer = 100;

            if (null != dragon_show_entry)
            {
                layer = dragon_show_entry.BianShenSkillLayer;
            }

            ActiveAnimEventLayer((AnimationEventLayer)layer);

            yield return new WaitForSeconds(BianShenTime);

            DeactiveAnimEventLayer((AnimationEventLayer)layer);
        }


        /// change model
        if (0 == this.GetValueT<uint>("DragsoulTransId", 0))
        {
            StopAnimation("skill_bianshen");
            yield break;
        }


        {
            float scale = entry.Scale;
            // A table scale of 0 or less becomes 1.
            if (scale <= 0)
                scale = 1;
            this.SetValueT<float>("ModelScale", scale);


            // The current names are saved before being cleared, so the revert can restore them.
            m_OldWeaponName  = this.GetValueT<string>("MainWeaponName","");
            m_OldModelMeshName = this.GetValueT<string>("ModelMeshName", "");

            this.SetValueT<string>("MainWeaponName", "");
            this.SetValueT<string>("ModelMeshName", "");

            this.SetValueT<string>("ModelName", entry.ModelName);

            SetEntityState(EntityStateIndex.ES_DRAGON_SOUL_TRANSING, false);
        }
    }

    IEnumerator SetBackPlayerModel()
    {
        SetEntityState(EntityStateIndex.ES_DRAGON_SOUL_TRANSING, true);

        /// change anim
        {
            // Polls up to 21 times at 0.1 s, at most about 2.1 s, for WEAPONSTATE_DRAW to clear
            // before the revert animation.
            int i = 0;

            for (; i <= 20; i++)
            {
                if (!HasEntityState((int)GameLogicDef.GLEntityState.WEAPONSTATE_DRAW))
                    break;
                yield return new WaitForSeconds(0.1f);
            }
        }


        {
            AnimationState state = GetAnimationState("skill_bianhui");

            if (null != state)
            {
                state.layer = (int)AnimationLayerPriority.highest;
                state.weight = 1.0f;
                PlayAnimation("skill_bianhui", PlayMode.StopAll);
				
				ActiveAnimEventLayer(AnimationEventLayer.SkillLayer_0);
				
                yield return new WaitForSeconds(BianHuiTime);
				
                DeactiveAnimEventLayer(AnimationEventLayer.SkillLayer_0);
            }
        }


        /// change model
        if (0 != this.GetValueT<uint>("DragsoulTransId", 0))
        {
            StopAnimation("skill_bianhui");
            yield break;
        }
        {
            this.SetValueT<float>("ModelScale", 1f);

            // Defaults to Role_Warrior here, unlike the Role_Num default used in the change
            // handler.
            Role entry_Role = this.GetValueT<Role>("Role", Role.Role_Warrior);
            string entry_ModelName = EntityUtil.GetModelName(entry_Role);
            this.SetValueT<string>("ModelName", entry_ModelName);

            /// default weapon
            {
                // The weapon name comes from the MainWeaponID item tag for the entity's sex. The
                // saved name is used only when that item has no entry.
                uint defaultWeaponId = this.GetValueT<uint>("MainWeaponID",0);
                ItemDataEntry entry_WeaponEntry = RCD.ItemDataEntry(defaultWeaponId);
                if (entry_WeaponEntry != null)
                {
                    string entry_ModelMeshName = ItemUtil.GetEquipTagBySex(entry_WeaponEntry.Tag,this.GetValueT<Sex>("Sex",Sex.Sex_Male));
                    this.SetValueT<string>("MainWeaponName", entry_ModelMeshName);
                }
                else if(!string.IsNullOrEmpty(m_OldWeaponName))
                {
                    this.SetValueT<string>("MainWeaponName", m_OldWeaponName);
                    m_OldWeaponName = null;
                }
            }

            /// default mesh

            {
                // Cloth follows the same order: ClothID item tag first, then the saved mesh name.
                uint defaultClothId = this.GetValueT<uint>("ClothID", 0);
                ItemDataEntry entry_WeaponEntry = RCD.ItemDataEntry(defaultClothId);
                if (entry_WeaponEntry != null)
                {
                    string entry_ModelMeshName = ItemUtil.GetEquipTagBySex(entry_WeaponEntry.Tag, this.GetValueT<Sex>("Sex", Sex.Sex_Male));
                    this.SetValueT<string>("ModelMeshName", entry_ModelMeshName);
                }
                else if( !string.IsNullOrEmpty(m_OldModelMeshName) )
                {
                    this.SetValueT<string>("ModelMeshName", m_OldModelMeshName);
                    m_OldWeaponName = null;
                }
            }

            SetEntityState(EntityStateIndex.ES_DRAGON_SOUL_TRANSING, false);
        }
    }

}
