
/// <summary>
/// Keeps an entity's client-side combat stats and health. ResetFightData rebuilds six values (four
/// chance rates, attack, max HP) from tables, equipment, dragon soul, title and buff modifiers,
/// choosing the player, robot-player or NPC path by entity type, then publishes MaxHP and Attack to
/// the entity's value store. subHp and addHp change health through HpValue, which clamps to the max
/// and mirrors into "HP". damage turns skill data into a hurt or heal amount, and the is* methods
/// roll per-mille chances. OnInit subscribes OnBeAttacked to grant rage, and CopyFightProperty lets
/// an NPC take another's stats and skip later resets.
/// </summary>
public class EntityClientDamageComponent : EntityComponent
{
    /// <summary>
    /// Zeroes all stats, health and the copied flag so nothing carries over before ResetFightData
    /// or CopyFightProperty fills them.
    /// </summary>
    public override void OnPreInit()
    {
        m_Critical = 0;
        m_Resist = 0;
        m_Suckhp = 0;
        m_Anti = 0;
        m_MaxHp = 0;
        m_Attack = 0;
        m_Copyed = false;
        m_Hp = 0;
    }

    /// <summary>
    /// Subscribes OnBeAttacked so each hit taken feeds addRage.
    /// </summary>
    public override void OnInit()
    {
        RegisterEvent((int)EntityEvent.ServerPkEntry_beAttacked, OnBeAttacked);
    }

    public override void OnShutDown()
    {
    }

    /// <summary>
    /// Zeroes the six combat stats but leaves m_Hp and m_Copyed alone, so ResetFightData can
    /// restore the current health after recomputing the max.
    /// </summary>
    private void Reset()
    {
        m_Critical = 0;
        m_Resist = 0;
        m_Suckhp = 0;
        m_Anti = 0;
        m_MaxHp = 0;
        m_Attack = 0;
    }

    /// <summary>
    /// 当前怒气
    /// </summary>
    public uint Rage { get { return this.GetValueT("Rage", 0U); } }

    /// <summary>
    /// 怒气
    /// </summary>
    public uint MaxRange { get { return this.GetValueT("MaxRage", 0U); } }

    /// <summary>
    /// 攻击力
    /// </summary>
    public uint Attack { get { return m_Attack; } }

    /// <summary>
    /// 最大血量
    /// </summary>
    public uint MaxHp { get { return m_MaxHp; } }

    /// <summary>
    /// 当前血量
    /// </summary>
    public uint HpValue
    {
        get { return m_Hp; }
        // Clamps to m_MaxHp before storing and writes the result to the "HP" value, so m_MaxHp
        // must be set first; while it is still 0, every assignment stores 0.
        set 
        {
            m_Hp = value;
            if (m_Hp > m_MaxHp)
            {
                m_Hp = m_MaxHp;
            }
            this.SetValueT("HP", m_Hp);
        }
    }

    /// <summary>
    /// 幻终之路设置：HP与公式都乘3倍
    /// </summary>
    public void MaxHp_Attack_x_3()
    {
        // Multiplies in place, so calls compound (two calls give nine times the value); MaxHP and
        // Attack are not republished here and current health is not rescaled.
        m_MaxHp *= 3;
        m_Attack *= 3;
    }

    /// <summary>
    /// 重置血量
    /// </summary>
    public void ResetHpValue()
    {
        // Goes through the setter, so health lands exactly on the max and is mirrored to "HP".
        HpValue = MaxHp;
    }

    /// <summary>
    /// 减少血量
    /// </summary>
    /// <param name="hp"></param>
    public void subHp(uint hp, ushort skillId)
    {
        // A zero hit changes nothing: no status clearing and no death check.
        if (hp == 0)
        { 
            return;
        }

        uint curHp = HpValue;
        // On this map type some hits are dropped or softened before the normal handling below.
        if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType)
        {
            if (IsMainPlayer)
            {
                // While the main player is transformed on this map, all incoming damage is
                // dropped.
                if (0 != this.GetValueT("DragsoulTransId", 0U))
                {
                    return;
                }

                // 幻终之路怪攻击主角：如果角色伤害过高则按照角色的血量为440点挂
                if (curHp <= hp && 450U <= curHp)
                {
                    // A lethal hit on a main player with at least 450 HP is cut down to 440, which
                    // always leaves health above zero; e.g. 500 HP hit for 800 ends at 60.
                    if (hp >= 450)
                    {
                        hp = 440;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                // With the boss HP lock on, any hit that would empty a non-main entity is dropped
                // whole; smaller hits still apply.
                if (TSingleton<FirstBattleSystem>.Me.LockBossHp && curHp <= hp)
                {
                    return;
                }

            }
        }

        // 死亡不处理
        if (curHp == 0)
        {
            // An already-dead entity re-raises the death event with skill id 0, but only while its
            // scene-entry state reads normal; otherwise the hit is simply ignored.
            if (SceneEntryState.SceneEntryState_Normal == this.GetValueT("SceneEntryState", SceneEntryState.SceneEntryState_MAX))
            {
                TriggerEvent((int)EntityEvent.ServerPkEntry_Die, (ushort)0);
            }
            return;
        }

        // 收到攻击移除战斗Buff，受到攻击时角色移除状态
        EntityClientBuffStatusContainer con = GetComponent<EntityClientBuffStatusContainer>();
        // Statuses marked to clear on attack are removed before the HP change, so this also runs
        // on lethal hits; it is reached only for living targets.
        con.clearStatusByType(StatusClearType.StatusClearType_Attacked, 0);

        // Non-lethal only when HP is strictly greater than the damage, e.g. 300 HP taking 120
        // leaves 180; equal damage falls through to the lethal path.
        if (curHp > hp)
        {
            HpValue = curHp - hp;
            return;
        }

        // 龙魂变身状态中减少HP时移除变身状态
        if (0 != this.GetValueT("DragsoulTransId", 0U))
        {
            // A lethal hit during transformation ends the transformation instead, leaving HP
            // unchanged and raising no death event.
            TriggerEvent((int)EntityEvent.OnServerEndDragonSoulTranslate, null);
            return;
        }

        HpValue = 0;
        // The death event carries the id of the killing skill.
        TriggerEvent((int)EntityEvent.ServerPkEntry_Die, (object)skillId);
    }

    /// <summary>
    /// 加生命
    /// </summary>
    /// <param name="hp"></param>
    public void addHp(uint hp)
    {
        // A zero heal is a no-op.
        if (hp == 0)
        {
            return;
        }

        uint curHp = HpValue + hp;
        // Capped at MaxHp, e.g. 900 + 300 with MaxHp 1000 gives 1000; the HpValue setter would cap
        // it as well.
        if (curHp > MaxHp)
        {
            curHp = MaxHp;
        }
        HpValue = curHp;
    }

    /// <summary>
    /// 增加怒气值
    /// </summary>
    /// <param name="value"></param>
    public void addRage(uint value)
    {
        uint curValue = Rage;
        uint maxValue = MaxRange;

        // The sum is capped at MaxRage, e.g. rage 98 + 3 with MaxRage 100 stores 100.
        if (curValue + value > maxValue)
        {
            this.SetValueT("Rage", maxValue);
        }
        else
        {
            this.SetValueT("Rage", curValue + value);
        }
    }

    /// <summary>
    /// 减少怒气值（目前没啥用）
    /// </summary>
    /// <param name="value"></param>
    public void subRage(uint value)
    {
        uint curValue = Rage;

        // Floors at zero instead of wrapping the unsigned value, e.g. 2 − 5 stores 0.
        if (value > curValue)
        {
            curValue = 0;
        }
        else
        {
            curValue -= value;
        }

        this.SetValueT("Rage", curValue);
    }

    /// <summary>
    /// 是否暴击
    /// </summary>
    /// <returns></returns>
    public bool isCritical(EntitySkillData skill)
    {
        // Only skills whose HurtFlag carries the crit bit can crit; all others return false
        // without rolling.
        if (0 == (skill.m_Entry.HurtFlag & (int)SkillHurtFlag.SkillHurtFlag_Crit))
        {
            return false;
        }

        bool ret = false;
        // Range(0, 1000) yields 0..999, so m_Critical acts as a per-mille chance: 250 succeeds on
        // 250 of 1000 rolls, 0 never succeeds, and 1000 or more always does.
        if (m_Critical > UnityEngine.Random.Range(0, 1000))
        {
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// 是否反击
    /// </summary>
    public bool isResist(EntitySkillData skill)
    {
        // Same per-mille roll as isCritical, gated by the skill's Bang flag and driven by
        // m_Resist.
        if (0 == (skill.m_Entry.HurtFlag & (int)SkillHurtFlag.SkillHurtFlag_Bang))
        {
            return false;
        }

        bool ret = false;
        if (m_Resist > UnityEngine.Random.Range(0, 1000))
        {
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// 是否吸血
    /// </summary>
    public bool isSuckHp(EntitySkillData skill)
    {
        // Gated by the Suck flag, with m_Suckhp as the per-mille chance.
        if (0 == (skill.m_Entry.HurtFlag & (int)SkillHurtFlag.SkillHurtFlag_Suck))
        {
            return false;
        }

        bool ret = false;
        if (m_Suckhp > UnityEngine.Random.Range(0, 1000))
        {
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// 是否复活
    /// </summary>
    /// <param name="?"></param>
    public bool isAnti(EntitySkillData skill)
    {
        // Gated by the Resurrection flag, with m_Anti as the per-mille chance.
        if (0 == (skill.m_Entry.HurtFlag & (int)SkillHurtFlag.SkillHurtFlag_Resurrection))
        {
            return false;
        }

        bool ret = false;
        if (m_Anti > UnityEngine.Random.Range(0, 1000))
        {
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// 计算伤害值
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public uint damage(SkillHurtType hurtType, EntityComponent defencer, EntitySkillData skill)
    {
        // A missing defender or skill gives 0 for every hurt type.
        if (null == defencer || null == skill)
        {
            return 0;
        }

        // Hurt: base attack is m_Attack scaled by the skill's percent with integer division, e.g.
        // 1000 × 150 / 100 = 1500; a random percent between the skill's min and max is then
        // applied to that base.
        if (SkillHurtType.SkillHurtType_Hurt == hurtType)
        { 
            // 伤害=配分由技能模版表里面配置的攻击力百分比值产生
            uint attack = m_Attack * skill.m_Entry.SkillAttackPercent / 100;
            uint min = skill.m_Entry.AttackPecentRangeMin;
            uint max = skill.m_Entry.AttackPecentRangeMax;
            // The table values must keep max at or above min for this unsigned difference to be
            // the span.
            uint range = max - min;//数值区间
            // Upper bound is exclusive, so roll is 1..1000.
            int roll = UnityEngine.Random.Range(1, 1001);//产生随机数
            // With min 80 and max 120, range is 40 and offset runs 0..40. damage is then 1500 ×
            // (80..120) / 100, which is 1200..1800.
            uint offset = (uint)((long)range * roll / 1000L);
            // A middle roll of 500 with min 80 and max 120 gives offset 20, so damage is attack ×
            // 100 / 100, the base attack unchanged.
            uint damage = attack * (offset + min) / 100U;//计算出伤害的值
            return damage;
        }
        else if (SkillHurtType.SkillHurtType_Treat == hurtType)
        {
            uint ret = 0;
            uint valueAdd = (uint)skill.getPropValue(SkillProp.Prop_Treat_value);
            int percentAdd = skill.getPropValue(SkillProp.Prop_Treat_percent);
            // Treat: a flat heal value wins, and the percent is used only when the flat value is
            // 0, taken of the defender's published "MaxHP", e.g. 25 of 2000 gives 500; with
            // neither set the heal is 0.
            if (0 != valueAdd)
            {
                ret = valueAdd;
            }
            else if (0 != percentAdd)
            {
                uint val = defencer.GetValueT("MaxHP", 0U);
                ret = (uint)((long)val * percentAdd / 100);
            }
            return ret;
        }

        // Any other hurt type deals nothing.
        return 0;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void ResetFightData()
    {
        // 实体复制了战斗信息，就不用重置战斗信息了
        if (m_Copyed)
        {
            // Stats taken by CopyFightProperty are kept; only OnPreInit clears this flag.
            return;
        }

        // Entity type picks the stat source. NPCs carrying entity state 1 are skipped entirely and
        // keep their previous stats, and types other than player and NPC end with the zeroed stats
        // from Reset.
        SceneEntryType type = EntityUtil.GetEntityType(EntityID);

        // 地表类型的实体不用处理
        if (HasEntityState(1) && SceneEntryType.SceneEntry_NPC == type)
        {
            return;
        }

        // 重置
        Reset();

        // 重置数据
        if (SceneEntryType.SceneEntry_Player == type)
        {
            // 玩家实体
            if (IsMainPlayer)
            {
                // The main player builds stats from tables, equipment, dragon soul, title and
                // buffs; any other player entity takes them from its stored battle values.
                _ResetPlayerFightData();
            }
            else
            {
                _ResetRobotPlayerFightData();
            }
            // Passed false, so for the main player it may replace max HP and attack with
            // transformed values without refilling health; it also refreshes move speed, and
            // publishing happens below.
            setupDragonSoulTranslate(false);
        }
        else if (SceneEntryType.SceneEntry_NPC == type)
        {
            // NPC实体
            _ResetNpcFightData();
        }

        // Zero health is restored from the stored "HP" value, or to the full max if that is also
        // 0; the setter clamps both to the new max.
        if (HpValue == 0)
        {
            HpValue = this.GetValueT("HP", 0U);
            if (HpValue == 0)
            {
                HpValue = m_MaxHp;
            }
        }

        // Keeps an existing health no higher than a possibly smaller new max.
        if (HpValue > m_MaxHp)
        {
            HpValue = m_MaxHp;
        }

        //output
        this.SetValueT("MaxHP", m_MaxHp);
        this.SetValueT("Attack", m_Attack);
    }

    /// <summary>
    /// 玩家数据,这里理论上需要服务器存储，或者放到Player管理类中去计算
    /// </summary>
    private void _ResetPlayerFightData()
    {
        // A missing component or table returns early, leaving the stats zeroed by Reset.
        EntityClientBuffStatusContainer con = GetComponent<EntityClientBuffStatusContainer>();
        if (null == con)
        {
            return;
        }

        GamePlayerDragonSoulComponent dragonSoul = GetComponent<GamePlayerDragonSoulComponent>();
        if (null == dragonSoul)
        {
            return;
        }

        uint level = this.GetValueT("Level", 0U);
        uint role = (uint)this.GetValueT("Role", Role.Role_Warrior);
        uint sex = (uint)this.GetValueT("Sex", Sex.Sex_Num);
        var attrTab = RCD.InitAttributeEntry(role, sex, level);
        if (null == attrTab)
        {
            return;
        }

        // A missing title falls back to a new Title, whose fields add their default values.
        Title tab = RCD.SelectDic<uint, Title>(this.GetValueT("RoleTitleId", 0u));
        if (null == tab)
        {
            tab = new Title();
        }

        //暴击
        m_Critical = attrTab.Crit + MainPlayerEquipExtraData("CritPer") + dragonSoul.m_CritPer + (uint)tab.crit_percent;
        // Each stat follows the same order: base sum, then flat buff add and subtract, then a
        // percent factor; e.g. base 200, +50 flat, +20% and −10% gives 250 × 1.1 = 275 after
        // truncation.
        m_Critical += con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.AddValue);
        m_Critical -= con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.SubValue);
        m_Critical = (uint)(m_Critical * (1.0f + (float)con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.AddPercent) / 100 
                                                     - (float)con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.SubPercent) / 100));

        //反击
        m_Resist = attrTab.Resist + MainPlayerEquipExtraData("ResistPer") + dragonSoul.m_ResistPer + (uint)tab.resist_percent;
        m_Resist += con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.AddValue);
        m_Resist -= con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.SubValue);
        m_Resist = (uint)(m_Resist * (1.0f + (float)con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.AddPercent) / 100
                                                   - (float)con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.SubPercent) / 100));

        //生命汲取
        m_Suckhp = attrTab.Vampire + MainPlayerEquipExtraData("VampirePer") + dragonSoul.m_VampirePer + (uint)tab.vampire_percent;
        m_Suckhp += con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddValue); ;
        m_Suckhp -= con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.SubValue);
        m_Suckhp = (uint)(m_Suckhp * (1.0f + (float)con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddPercent) / 100 
                                               - (float)con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.SubPercent) / 100));

        //复活
        m_Anti = attrTab.Anti + MainPlayerEquipExtraData("AntiPer") + dragonSoul.m_AntiPer + (uint)tab.anti_percent;
        m_Anti += con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.AddValue);
        m_Anti -= con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.SubValue);
        m_Anti = (uint)(m_Anti * (1.0f + (float)con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.AddPercent) / 100
                                            - (float)con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.SubPercent) / 100));

        //攻击
        m_Attack = attrTab.Attack + MainPlayerEquipExtraData("Attack") + dragonSoul.m_Attack + (uint)tab.attack;
        m_Attack += con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddValue);
        m_Attack -= con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubValue);
        // Equipment AttackPer is divided by 1000 and the spirit percent by 100.
        m_Attack = (uint)(m_Attack * (1.0f + (float)MainPlayerEquipExtraData("AttackPer") / 1000 + (float)dragonSoul.m_AttackPer / 100 + (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddPercent) / 100
                                          - (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubPercent) / 100 + tab.attack_percent / 100));

        //生命
        m_MaxHp = attrTab.MaxHp + MainPlayerEquipExtraData("HpMax") + dragonSoul.m_HpMax + (uint)tab.hp;
        m_MaxHp += con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddValue);
        m_MaxHp -= con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubValue);
        // Equipment HpMaxPer is per-mille, so 50 adds 5%, while the buff percents are whole
        // percents.
        m_MaxHp = (uint)(m_MaxHp * (1.0f + (float)MainPlayerEquipExtraData("HpMaxPer") / 1000 + (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddPercent) / 100 
                                          - (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubPercent) / 100 + tab.hp_percent / 100));
    }
    /// <summary>
    /// Sums one named public field of ItemData over every equipped item's ServerData, found by
    /// reflection; non-main players, unknown names and an empty equipment bag all give 0. The
    /// unboxing cast requires the field to be declared uint, otherwise it throws
    /// InvalidCastException.
    /// </summary>
    public uint MainPlayerEquipExtraData(string attricbute)
    {
        if (!IsMainPlayer)
        {
            return 0;
        }

        // 装备属性
        uint equipextravalue = 0;
        var dict = TSingleton<ItemManager>.Me.GetClientItemDataByPackageType(PackageSubType.PackageSubType_Equip);
        System.Reflection.FieldInfo fi;
        foreach (ClientItemData data in dict.Values)
        {
            fi = (typeof(ItemData)).GetField(attricbute);
            if (fi != null)
            {
                uint MoreEquipvalue = (uint)fi.GetValue(data.ServerData);
                equipextravalue += MoreEquipvalue;
            }
        }
        return equipextravalue;
    }

    /// <summary>
    /// npc数据
    /// </summary>
    private void _ResetNpcFightData()
    {
        // Base stats are the NPC's parameter times its level-table value over 100, e.g. CritParam
        // 120 with level Crit 200 gives 240; buffs then apply in the same order as for players.
        EntityClientBuffStatusContainer con = GetComponent<EntityClientBuffStatusContainer>();

        NpcProperty tab = RCD.NpcProperty((int)this.GetValueT("LogicID", (uint)0));
        if (null == tab)
        {
            return;
        }

        // The entity's own "Level" value wins over the table's default level, and it is narrowed
        // to ushort before it is combined with the NPC SubType into the level-table key.
        ushort level = (ushort)this.GetValueT("Level", (uint)tab.Level);
        NpcLevelProperty levelTab = RCD.SelectDic<uint, NpcLevelProperty>(UnionTools.merge(level, tab.SubType));
        if (null == levelTab)
        {
            return;
        }

        m_Critical = (uint)(tab.CritParam * levelTab.Crit / 100);
        m_Critical += con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.AddValue);
        m_Critical -= con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.SubValue);
        m_Critical = (uint)(m_Critical * (1.0f + (float)con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.AddPercent) / 100 
                                                     - (float)con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.SubPercent) / 100));

        m_Resist = (uint)(tab.ResistParam * levelTab.Resist / 100);
        m_Resist += con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.AddValue);
        m_Resist -= con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.SubValue);
        m_Resist = (uint)(m_Resist * (1.0f + (float)con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.AddPercent) / 100 
                                                   - (float)con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.SubPercent) / 100));

        m_Suckhp = (uint)(tab.VampireParam * levelTab.Vampire / 100);
        m_Suckhp += con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddValue); ;
        m_Suckhp -= con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.SubValue);
        m_Suckhp = (uint)(m_Suckhp * (1.0f + (float)con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddPercent) / 100 
                                               - (float)con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.SubPercent) / 100));

        m_Anti = (uint)(tab.AntiParam * levelTab.Anti / 100);
        m_Anti += con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.AddValue); ;
        m_Anti -= con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.SubValue);
        m_Anti = (uint)(m_Anti * (1.0f + (float)con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.AddPercent) / 100 
                                            - (float)con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.SubPercent) / 100));

        m_Attack = (uint)(tab.AttackParam * levelTab.Attack / 100);
        m_Attack += con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddValue);
        m_Attack -= con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubValue);

        // 策划说npc攻击力整个计算乘以系数1（原地不动）
        m_Attack = (uint)(m_Attack * (1.0f + (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddPercent) / 100
                                               - (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubPercent) / 100));

        m_MaxHp = tab.MaxHpParam * levelTab.MaxHp / 100;
        m_MaxHp += con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddValue);
        m_MaxHp -= con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubValue);
        m_MaxHp = (uint)(m_MaxHp * (1.0f + (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddPercent) / 100 
                                           - (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubPercent) / 100));
    }

    /// <summary>
    /// 设置龙魂变身状态战斗属性
    /// </summary>
    /// <param name="isFirst">是不第一次初始化龙魂数据</param>
    public void setupDragonSoulTranslate(bool isFirst)
    {
        // Only the main player's stats change here; other entities go straight to the isFirst
        // block and the move-speed refresh.
        if (IsMainPlayer)
        {
            // On this map a transformed main player just triples the current max HP and attack and
            // returns, skipping the isFirst publish and the move-speed refresh.
            if (MapFieldType.FirstBattle == RunHandler.CurrentMapFieldType && 0 != this.GetValueT("DragsoulTransId", 0U))
            {
                MaxHp_Attack_x_3();
                return;
            }

            EntityClientBuffStatusContainer con = GetComponent<EntityClientBuffStatusContainer>();
            GamePlayerDragonSoulComponent dragonSoul = GetComponent<GamePlayerDragonSoulComponent>();
            GameDragonSoul curSoul = dragonSoul.getCurDragonSoul();
            // Without a current dragon soul or an attribute table, the method returns before the
            // isFirst block and the move-speed refresh.
            if (null == curSoul)
            {
                return;
            }

            uint sex = (uint)this.GetValueT("Sex", Sex.Sex_Num);
            uint role = (uint)this.GetValueT("Role", Role.Role_Num);
            uint level = this.GetValueT("Level", 1U);
            var attrTab = RCD.InitAttributeEntry(role, sex, level);
            if (null == attrTab)
            {
                return;
            }

            Title title = RCD.SelectDic<uint, Title>(this.GetValueT("RoleTitleId", 0U));
            if (null == title)
            {
                title = new Title();
            }

            // 生命计算:计算公式：（应有HP（根据等级和职业得到）×（配比百分比（目前暂时为3.5配比）+当前龙魂生命等级×0.1）+练气大师职业叠加百分比+装备龙魂生命值加成）×（1+装备生命百分比（装备）+装备生命值百分比（龙纹玉））
            uint hp = attrTab.MaxHp + MainPlayerEquipExtraData("HpMax") + dragonSoul.m_HpMax + (uint)title.hp;
            // The multiplier is per-mille: 350, plus 100 per HP bean, plus equipment
            // DragonSoulHpMaxPer; e.g. base 1000 with 2 beans gives 1000 × 550 / 1000 = 550.
            hp = (uint)(hp * (350 + curSoul.m_Data.hp_bean_num * 100 + MainPlayerEquipExtraData("DragonSoulHpMaxPer")) / 1000);
            hp += con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddValue);
            hp -= con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubValue);
            // The soul's own HpMax is added after the bean scaling and the flat buffs, so the
            // final factor multiplies it too.
            hp += curSoul.HpMax;
            float factorhp = 1.0f + (float)MainPlayerEquipExtraData("HpMaxPer") / 1000 
                                  + (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddPercent) / 100 
                                  - (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubPercent) / 100 
                                  + title.hp_percent / 100;
            m_MaxHp = (uint)(hp * factorhp);

            // 攻击公式：（独立ROLE、独立LV的攻击力 ×（配比百分比（目前暂时为1.0的配比）+当前龙魂攻击等级×0.1 ）+练气大师职业叠加百分比 + 装备龙魂攻击值加成） ×（1+装备攻击力百分比+装备伤害百分比（龙纹玉））
            hp = attrTab.Attack + MainPlayerEquipExtraData("Attack") + dragonSoul.m_Attack + (uint)title.attack;
            // The hp variable is reused for attack, and this multiplier starts at 1000, so 3
            // attack beans give 1300, i.e. 1.3 times.
            hp = (uint)(hp * (1000 + curSoul.m_Data.attack_bean_num * 100 + MainPlayerEquipExtraData("DragonSoulAttPer")) / 1000);
            hp += con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddValue);
            hp -= con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubValue);
            hp += curSoul.Attack;
            factorhp = 1.0f + (float)MainPlayerEquipExtraData("AttackPer") / 1000;
            factorhp += (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddPercent) / 100
                      - (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubPercent) / 100 + title.attack_percent / 100;
            m_Attack = (uint)(hp * factorhp);
        }
        
        // A first setup fills health to the new max and publishes both stats; ResetFightData
        // passes false and publishes them itself.
        if (isFirst)
        {
            ResetHpValue();
            this.SetValueT("MaxHP", m_MaxHp);
            this.SetValueT("Attack", m_Attack);
        }

        // 处理移动速度
        GetComponent<EntityPlayerServerLogicComponent>().GetPlayerLogic<PlayerLogic.ServerPlayerLogic_Move>().setupMoveSpeed();
    }

    /// <summary>
    /// Builds a non-main player's stats from a ShadowBattleValue read from the buff container under
    /// "BattleValue", with a new ShadowBattleValue as the fallback, plus dragon-soul bonuses and
    /// buffs; its percents are per-mille via 0.001f, so 150 adds 15%.
    /// </summary>
    private void _ResetRobotPlayerFightData()
    {
        EntityClientBuffStatusContainer con = GetComponent<EntityClientBuffStatusContainer>();
        if (null == con)
        {
            return;
        }

        GamePlayerDragonSoulComponent dragonSoul = GetComponent<GamePlayerDragonSoulComponent>();
        if (null == dragonSoul)
        {
            return;
        }

        ShadowBattleValue battleVal = con.GetValueT("BattleValue", new ShadowBattleValue());

        //暴击
        m_Critical = battleVal.m_crit + dragonSoul.m_CritPer;
        m_Critical += con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.AddValue);
        m_Critical -= con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.SubValue);
        m_Critical = (uint)(m_Critical * (1.0f + (float)con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.AddPercent) / 100
                                                     - (float)con.getValueByType(SkillElementProperty.Critical, BuffStatusChangeOp.SubPercent) / 100));

        //反击
        m_Resist = battleVal.m_resist + dragonSoul.m_ResistPer;
        m_Resist += con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.AddValue);
        m_Resist -= con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.SubValue);
        m_Resist = (uint)(m_Resist * (1.0f + (float)con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.AddPercent) / 100
                                                   - (float)con.getValueByType(SkillElementProperty.Resist, BuffStatusChangeOp.SubPercent) / 100));

        //生命汲取
        m_Suckhp = battleVal.m_vampire + dragonSoul.m_VampirePer;
        m_Suckhp += con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddValue); ;
        m_Suckhp -= con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.SubValue);
        m_Suckhp = (uint)(m_Suckhp * (1.0f + (float)con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.AddPercent) / 100
                                               - (float)con.getValueByType(SkillElementProperty.HpSuck, BuffStatusChangeOp.SubPercent) / 100));

        //复活
        m_Anti = battleVal.m_anti + dragonSoul.m_AntiPer;
        m_Anti += con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.AddValue);
        m_Anti -= con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.SubValue);
        m_Anti = (uint)(m_Anti * (1.0f + (float)con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.AddPercent) / 100
                                            - (float)con.getValueByType(SkillElementProperty.Anti, BuffStatusChangeOp.SubPercent) / 100));

        //攻击
        m_Attack = battleVal.m_attack + dragonSoul.m_Attack;
        m_Attack += con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddValue);
        m_Attack -= con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubValue);
        m_Attack = (uint)(m_Attack * (1.0f + (float)(battleVal.m_attack_per + dragonSoul.m_AttackPer) * 0.001f + (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.AddPercent) / 100
                                          - (float)con.getValueByType(SkillElementProperty.Attack, BuffStatusChangeOp.SubPercent) / 100));

        //生命
        m_MaxHp = battleVal.m_hp + dragonSoul.m_HpMax;
        m_MaxHp += con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddValue);
        m_MaxHp -= con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubValue);
        m_MaxHp = (uint)(m_MaxHp * (1.0f + (float)(battleVal.m_hp_per + dragonSoul.m_HpPer) * 0.001f + (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.AddPercent) / 100
                                           - (float)con.getValueByType(SkillElementProperty.MaxHP, BuffStatusChangeOp.SubPercent) / 100));
    }

    /// <summary>
    /// 赋值战斗信息
    /// </summary>
    /// <param name="entity"></param>
    public void CopyFightProperty(EntityClientDamageComponent entity)
    {
        // A null source or the entity itself is ignored.
        if (null == entity || EntityID == entity.EntityID)
        {
            return;
        }

        // NPC类型才能复制战斗信息
        if (SceneEntryType.SceneEntry_NPC != EntityUtil.GetEntityType(EntityID))
        {
            return;
        }

        m_Critical = entity.m_Critical;
        m_Resist = entity.m_Resist;
        m_Suckhp = entity.m_Suckhp;
        m_Anti = entity.m_Anti;
        m_MaxHp = entity.m_MaxHp;
        m_Attack = entity.m_Attack;
        // Marks the stats as copied so later ResetFightData calls keep them; health is not copied,
        // and HpValue is not clamped to the new max here.
        m_Copyed = true;

        // 刷新数据
        this.SetValueT("MaxHP", m_MaxHp);
        this.SetValueT("Attack", m_Attack);
    }

    //每被攻击一次获得3点rage点
    public const uint OnceBeAttackAddRage = 3;
    /// <summary>
    /// Handler for the be-attacked event; the cast throws if the payload is another type, and a
    /// missing entity or skill data skips the rage gain.
    /// </summary>
    private void OnBeAttacked(object arg)
    {
        var param = (EventArgument<EntityComponent, SkillHurt, EntitySkillData>)arg;
        if (null == param || null == param.arg1 || null == param.arg3)
        {
            return;
        }

        // 龙纹柱类型：由于被攻击概率大，导致RUge满，所以这样写
        NpcType type = param.arg1.GetValueT("NpcType", NpcType.NpcType_MAX);
        if (NpcType.NpcType_Organ == type)
        {
            return;
        }

        // 增加Rage
        addRage(OnceBeAttackAddRage);
    }

    /// <summary>
    /// 增加实体3倍状态
    /// </summary>
    public void AddEntityHpMultiply3Status()
    {
        // Without a buff container, nothing is added.
        EntityClientBuffStatusContainer con = GetComponent<EntityClientBuffStatusContainer>();
        if (null != con)
        {
            con.addStatus((ushort)BuffStatusType.BuffStatusType_Multiply_3, 1);
        }
    }

    /// <summary>
    /// Per-mille chances for the crit, resist, life-suck and resurrection rolls, each compared
    /// against Random.Range(0, 1000).
    /// </summary>
    protected uint m_Critical;
    protected uint m_Resist;
    protected uint m_Suckhp;
    protected uint m_Anti;
    /// <summary>
    /// HpValue clamps against m_MaxHp, and damage scales m_Attack.
    /// </summary>
    protected uint m_MaxHp;
    protected uint m_Attack;
    
    /// <summary>
    /// Set only by CopyFightProperty; while true, ResetFightData returns early.
    /// </summary>
    protected bool m_Copyed;
    /// <summary>
    /// Backing store for HpValue; the "HP" value mirrors it on every set.
    /// </summary>
    protected uint m_Hp;
}
