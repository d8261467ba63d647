/// <summary>
/// Tests whether a skill target fits an attack-target bit mask. With op_or true the target passes
/// as soon as any set bit matches it; with op_or false every set bit must match, so the first set
/// bit the target fails rejects it. NPC-type bits are only checked when the target is an NPC.
/// </summary>
public static class EntitySkillUtil
{
    public static bool checkSkillTargetMask(uint mask, bool op_or, EntityComponent caster, EntityComponent target)
    {
        // A zero mask is rejected in both modes, even though the all-bits mode would otherwise
        // pass it with nothing to check.
        if (mask == 0) return false;

        AttackTargetType n_mask = (AttackTargetType)mask;

        // Example: mask Self|Player with a target that is another player: Self fails, Player
        // matches, so the result is true.
        if (op_or)//mask based
        {
            //target is caster
            if ((n_mask & AttackTargetType.AttackTargetType_Self) != 0 &&
                caster.EntityID == target.EntityID) return true;

            //target is player ?
            if ((n_mask & AttackTargetType.AttackTargetType_Player) != 0 &&
                SceneEntryType.SceneEntry_Player == EntityUtil.GetEntityType(target.EntityID)) return true;

            //target is dead ?
            if ((n_mask & AttackTargetType.AttackTargetType_Death) != 0 &&
                target.HasEntityState(1)) return true;//dead??


            //target is npc ? and its npc-type is meet
            if (SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(target.EntityID))
            {
                // NpcType_MAX is the fallback, so an NPC without this property matches no NPC-type
                // bit.
                NpcType type = target.GetValueT<NpcType>("NpcType",NpcType.NpcType_MAX);

                if ((n_mask & AttackTargetType.AttackTargetType_MonsterNpc) != 0 &&
                    NpcType.NpcType_Monster == type) return true;

                if ((n_mask & AttackTargetType.AttackTargetType_NormalNpc) != 0 &&
                    NpcType.NpcType_Normal == type) return true;

                if ((n_mask & AttackTargetType.AttackTargetType_ResourceNpc) != 0 &&
                    NpcType.NpcType_Resource == type) return true;

                if ((n_mask & AttackTargetType.AttackTargetType_PkPetNpc) != 0 &&
                    NpcType.NpcType_PkPet == type) return true;

                if ((n_mask & AttackTargetType.AttackTargetType_QuestNpc) != 0 &&
                    NpcType.NpcType_Quest == type) return true;

                if ((n_mask & AttackTargetType.AttackTargetType_FuncNpc) != 0 &&
                    NpcType.NpcType_Func == type) return true;

                if ((n_mask & AttackTargetType.AttackTargetType_NonPkPetNpc) != 0 &&
                    NpcType.NpcType_NonPkPet == type) return true;
            }

            //all test not match
            return false;
        }
        else
        {//mask completet
            //target is caster ???
            if ((n_mask & AttackTargetType.AttackTargetType_Self) != 0 &&
                caster.EntityID != target.EntityID) return false;

            //target is player ?
            if ((n_mask & AttackTargetType.AttackTargetType_Player) != 0 &&
                SceneEntryType.SceneEntry_Player != EntityUtil.GetEntityType(target.EntityID)) return false;

            //target is dead ?
            if ((n_mask & AttackTargetType.AttackTargetType_Death) != 0 &&
                false == target.HasEntityState(1)) return false;

            //target is npc ? and its npc-type is meet
            if (SceneEntryType.SceneEntry_NPC == EntityUtil.GetEntityType(target.EntityID))
            {
                // In all-bits mode a non-NPC target skips this block, so a mask such as
                // Player|MonsterNpc still passes a player.
                NpcType type = target.GetValueT<NpcType>("NpcType",NpcType.NpcType_MAX);

                // Setting two different NPC-type bits here rejects every NPC, since one NPC has
                // only one type.
                if ((n_mask & AttackTargetType.AttackTargetType_MonsterNpc) != 0 &&
                    NpcType.NpcType_Monster != type) return false;

                if ((n_mask & AttackTargetType.AttackTargetType_NormalNpc) != 0 &&
                    NpcType.NpcType_Normal != type) return false;

                if ((n_mask & AttackTargetType.AttackTargetType_ResourceNpc) != 0 &&
                    NpcType.NpcType_Resource != type) return false;

                if ((n_mask & AttackTargetType.AttackTargetType_PkPetNpc) != 0 &&
                    NpcType.NpcType_PkPet != type) return false;

                if ((n_mask & AttackTargetType.AttackTargetType_QuestNpc) != 0 &&
                    NpcType.NpcType_Quest != type) return false;

                if ((n_mask & AttackTargetType.AttackTargetType_FuncNpc) != 0 &&
                    NpcType.NpcType_Func != type) return false;

                if ((n_mask & AttackTargetType.AttackTargetType_NonPkPetNpc) != 0 &&
                    NpcType.NpcType_NonPkPet != type) return false;
            }
        }
        // Reached only in all-bits mode, when no set bit rejected the target.
        return true;
    }
} 
