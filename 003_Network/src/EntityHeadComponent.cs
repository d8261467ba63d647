/*
 * Drives an entity's overhead name, title and HP bar, and feeds boss HP to the fight panel. OnInit
 * decides visibility from the NPC config row for LogicID and adds the name only while the run
 * handler is current. It then connects HP, MaxHP, Country and RoleTitleId and calls each handler
 * once with the current value, so the UI starts in sync. HP changes go through set_hp, which sends
 * the main player to MainPlayerHpPanel and everyone else to NamePanel and FightingPanel. The
 * enabled flag also serves as the hidden switch: while it is false, set_hp and ModifyHeadName only
 * refresh boss HP.
 */
using UnityEngine;
using Obj = UtilPropertyObject;
using Network;

// 实体头顶UI信息组件，包含名字、血量、称号
public class EntityHeadComponent : EntityComponent
{
    //value from NpcProperty config.
    public uint m_NpcLogicId;

    public override void OnInit()
    {
        m_HPHolder = 0;

        m_MaxHp = 0;

        m_RealHp = 0;

        m_NpcLogicId = GetValueT<uint>("LogicID");

        NpcProperty properties = null;
        properties = RCD.NpcProperty((int)m_NpcLogicId);
        if (properties != null)
        {
            // HasNamePanel values 0 and 6 hide the head UI; any other value, or no config row at
            // all, shows it.
            if (0 == properties.HasNamePanel || 6 == properties.HasNamePanel)
            {
                enabled = false;//component 会继续更新！
            }
            else
            {
                enabled = true;
            }
        }
        else
        {
            enabled = true;
        }

        // Names are added here only while the run handler is the current handler; outside it,
        // OnInit adds no name.
        if (HandlerManager.Me && HandlerType.RUNHANDLER == HandlerManager.CurrentHandlerType)
        {
           ModifyHeadName();
        }

        // 监听实体HP属性和最大HP属性的改变
        ConnectProperty("HP", new UtilPropertyOnValueChanged(OnHPChanged));
        // Called by hand so the bar reflects the HP value already present at init.
        OnHPChanged("HP", null, GetPropertyValue("HP"));
		
		// 注册事件
        RegisterEvent((int)EntityEvent.EntityStateChanged, OnEntityStateChanged);
        RegisterEvent((int)EntityEvent.EntityHurtDecHp, OnEntityHurtDecHp);
        // 阵营
        ConnectProperty("Country", new UtilPropertyOnValueChanged(OnEntityCountryChange));
        ConnectProperty("MaxHP", new UtilPropertyOnValueChanged(OnMaxHpChanged));
        // MaxHP is connected after HP, so the earlier OnHPChanged call ran set_hp with m_MaxHp
        // still 0 and produced 0 percent; this call sets the real ratio.
        OnMaxHpChanged("MaxHP", null, GetPropertyValue("MaxHP"));

        RegisterEvent((int)EntityEvent.OnAvatarAttached, OnAvatarAttached);
        ConnectProperty("RoleTitleId", new UtilPropertyOnValueChanged(OnRoleTitleIdChanged));
        OnRoleTitleIdChanged("RoleTitleId", null, GetPropertyValue("RoleTitleId"));
    }

    private void OnAvatarAttached(object arg)
    {
        // Turns the name item on once an avatar is attached, then refreshes the shadow position
        // through the transform component if one exists.
        if(NamePanel.Me)
        {
            NamePanel.Me.EnableNameItem(EntityID, true);
        }

        EntityTransComponent trans = GetComponent<EntityTransComponent>();
        if (trans)
        {
            trans.UpdateShadowPosition();
        }
    }

    public override void OnShutDown()
    {
        m_HPHolder = 0;

        m_MaxHp = 0;

        m_RealHp = 0;

        m_NpcLogicId = 0;
        
        enabled = false;

        // Removes the overhead name, then asks the fight panel to refresh boss HP with HP already
        // set to 0.
        if(NamePanel.Me)
        {
            NamePanel.Me.RemoveName(EntityID);
        }
        
        if(FightingPanel.Me)
        {
            m_RealHp = 0;
            FightingPanel.Me.UpdateBossHp(this, m_NpcLogicId);
        }
    }

    public void ModifyHeadName()
    {
        // When hidden, no name is added; for NPCs only the boss HP is refreshed.
        if(!enabled)//为隐藏状态
        {
            //清除战斗界面的boss信息
            if (null != this.GetComponent<NpcBaseComponent>() && FightingPanel.Me)
            {
                FightingPanel.Me.UpdateBossHp(this, m_NpcLogicId);
            }
            return;
        }

        if(NamePanel.Me)
        {
            // Entities with NpcBaseComponent get their name plus a boss HP refresh; other entities
            // get a name unless they are the main player, which gets none here.
            if (null != this.GetComponent<NpcBaseComponent>())
            {
                string suffix = "";
                NamePanel.Me.AddName(EntityID, GetValueT<string>("EntityName", "") + suffix);

                if (FightingPanel.Me)
                {
                    FightingPanel.Me.UpdateBossHp(this, m_NpcLogicId);
                }
            }
            else if (!IsMainPlayer)
            {
                NamePanel.Me.AddName(EntityID, GetValueT<string>("EntityName",""));
            }
        }
    }

    private void OnRoleTitleIdChanged(string property, object oldVal, object newVal)
    {
        // The main player's title is shown on MainPlayerHpPanel, which reads the value itself;
        // other entities pass RoleTitleId (0 if unset) to their overhead name.
        if (IsMainPlayer)
        {
            if (MainPlayerHpPanel.Me)
            {
                MainPlayerHpPanel.Me.SetMainPlayerTitle();
            }
        }
        else
        {
            if (NamePanel.Me)
            {
                NamePanel.Me.ChangeTitleImage(EntityID, GetValueT<uint>("RoleTitleId", 0));
            }
        }
    }

    private void OnMaxHpChanged(string property, object oldVal, object newVal)
    {
        // A MaxHP change rereads HP too, so the ratio uses both values from the same moment.
        m_MaxHp = (uint)newVal;
        m_RealHp = GetValueT<uint>("HP", 0);
        m_HPHolder = m_RealHp;
        set_hp();
    }

    private void OnHPChanged(string PropertyID, object oldValue, object newValue)
    {
        m_RealHp = (uint)newValue;
        m_HPHolder = m_RealHp;
        set_hp();
    }

    private void OnEntityCountryChange(string PropertyID, object oldValue, object newValue)
    {
        // When the main player's country changes, every entity carrying this component recolors
        // its name; for any other entity, only its own name is recolored.
        if (IsMainPlayer)
        {
            EntityManager.Me.ForeachEntities(
                (EntityComponent entity) =>
                {
                    EntityHeadComponent head = entity.GetComponent<EntityHeadComponent>();
                    if (head)
                    {
                        head.RefreshNameAndColor();
                    }
                    return true;
                }
             );
        }
        else
            RefreshNameAndColor();
    }

    public void RefreshNameAndColor()
    {
        if (NamePanel.Me != null)
        {
            NamePanel.Me.ResetEntityNameColor(EntityID, GetValueT<string>("EntityName", string.Empty));
        }
    }

    private void set_hp()
    {
        if (m_HPHolder < m_RealHp)
        {
            m_HPHolder = m_RealHp;
        }

        // Example: HP 250 and MaxHP 1000 give 0.25; MaxHP 0 gives 0 instead of dividing by zero.
        float targetPercent = 0.0f;
        if (m_MaxHp != 0)
        {
            targetPercent = (float)m_RealHp / (float)m_MaxHp;
        }

        if (!enabled)//血条被隐藏
        {
            if (FightingPanel.Me)
            {
                FightingPanel.Me.UpdateBossHp(this, m_NpcLogicId);
            }
            return;
        }

        // The main player's bar lives on MainPlayerHpPanel, which is asked to refresh itself
        // rather than being given the percentage.
        if (IsMainPlayer)
        {
            if (MainPlayerHpPanel.Me)
            {
                MainPlayerHpPanel.Me.SetMainPlayerHp();
            }
        }
        else
        {
            if (NamePanel.Me)
            {
                NamePanel.Me.SetHPPercent(EntityID, targetPercent);
            }
            if(FightingPanel.Me)
            {
                FightingPanel.Me.UpdateBossHp(this, m_NpcLogicId);
            }
        }
    }

    private void OnEntityHurtDecHp(object arg)
    {
    }

    private void OnEntityStateChanged(object arg)
    {
        EntityStateChangedInfo info = (EntityStateChangedInfo)arg;
        // When entity state index 1 becomes true, the overhead name is removed; when it becomes
        // false, ModifyHeadName rebuilds the name, which also respects the hidden flag.
        if (1 == info.entityStateIndex)
        {
            if (NamePanel.Me)
            {
                if (info.newState)
                {
                    NamePanel.Me.RemoveName(EntityID);
                }
				// 角色不从新睡眠，需要刷新名字头顶
                else
                {
                    ModifyHeadName();
                }
            }
        }
    }


    #region member

    /// <summary>
    /// Kept equal to m_RealHp by both HP handlers; set_hp raises it to m_RealHp when it is lower.
    /// </summary>
    public uint	m_HPHolder;

    /// <summary>
    /// Stays 0 until MaxHP is read; set_hp treats 0 as an empty bar.
    /// </summary>
    public uint	m_MaxHp;

    public uint	m_RealHp;

    #endregion

}
