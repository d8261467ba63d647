/*
 * Debug OnGUI overlay with five buttons acting on a test robot player built from the fixed
 * PlayerId. The create button builds the entity id and fills a RetRequestFightShadowCmd with a
 * name, role, level, equipment, dragon battle entries, a title, combat values and skills. The
 * delete button destroys the entity with that id without caching it. The auto-fight start, stop
 * and transform buttons look up PlayerAutoFightComponent by PlayerEntityId and do nothing if it is
 * missing.
 */
using UnityEngine;
using Network;
using System;

public class RobotPlayerTest : MonoBehaviour
{
    public const UInt32 PlayerId = 123456;

    /// <summary>
    /// Set only by the create button; until then it is 0, so the auto-fight and transform buttons
    /// look up id 0.
    /// </summary>
    private UInt64 PlayerEntityId = 0;

    public static MapPlayer player = null;
    public static PlayerMainData playerMainData;
    
    void OnGUI()
    {
        // All buttons stack vertically inside a 100x200 area placed at screen position (600, 50).
        GUILayout.BeginArea(new Rect(600, 50, 100, 200));

        if (GUILayout.Button("创建机器人", GUILayout.Width(100)))
        {
            PlayerEntityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, PlayerId);

            RetRequestFightShadowCmd playInfoCmd = new RetRequestFightShadowCmd();
            var nameBytes = Utf8Util.Bytes("一个名字");
            // Copies the UTF-8 bytes to the start of the m_name buffer; Array.Copy throws if the
            // name is longer than that buffer.
            Array.Copy(nameBytes, playInfoCmd.battle_info.m_name, nameBytes.Length);
            playInfoCmd.battle_info.m_role = 1;
            playInfoCmd.battle_info.m_level = 34;

            // Six equipment slots: the first three get item ids and quality 5, and the last three
            // stay zero.
            playInfoCmd.battle_info.m_equip_id = new uint[6];
            playInfoCmd.battle_info.m_equip_id[0] = 13505;
            playInfoCmd.battle_info.m_equip_id[1] = 11505;
            playInfoCmd.battle_info.m_equip_id[2] = 12505;
            playInfoCmd.battle_info.m_equip_id[3] = 0;
            playInfoCmd.battle_info.m_equip_id[4] = 0;
            playInfoCmd.battle_info.m_equip_id[5] = 0;
            playInfoCmd.battle_info.m_equip_quality = new uint[6];

            playInfoCmd.battle_info.m_equip_quality[0] = 5;
            playInfoCmd.battle_info.m_equip_quality[1] = 5;
            playInfoCmd.battle_info.m_equip_quality[2] = 5;
            playInfoCmd.battle_info.m_equip_quality[3] = 0;
            playInfoCmd.battle_info.m_equip_quality[4] = 0;
            playInfoCmd.battle_info.m_equip_quality[5] = 0;

            for (int i = 0; i < 3; ++i )
            {
                // Each of the three dragon entries is allocated before its fields are set; entries
                // 0 and 1 are filled below, and entry 2 keeps default values.
                playInfoCmd.battle_info.m_dragon_battle[i] = new ShadowDragonBattle();
            }

            //龙宝宝技能，第一条龙
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_soul_id = 9003;
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_quality = 4;
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_speed = 60;
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_time = 15;
            // The translate and end-translate skills get zero id and level; only the big skill is
            // given a real id and level.
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_translate_skill = new SkillKey() { id = 0, level = 0 };
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_big_skill = new SkillKey() { id = 308, level = 5 };
            playInfoCmd.battle_info.m_dragon_battle[0].m_dragon_end_translate_skill = new SkillKey() { id = 0, level = 0 };
            //龙宝宝技能，第二条龙
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_soul_id = 9004;
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_quality = 4;
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_speed = 60;
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_time = 15;
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_translate_skill = new SkillKey() { id = 0, level = 0 };
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_big_skill = new SkillKey() { id = 308, level = 5 };
            playInfoCmd.battle_info.m_dragon_battle[1].m_dragon_end_translate_skill = new SkillKey() { id = 0, level = 0 };

            playInfoCmd.battle_info.m_title = 18;
            //战斗属性
            playInfoCmd.battle_info.m_battle_value_normal.m_hp = 2000;
            playInfoCmd.battle_info.m_battle_value_normal.m_attack = 5;

            playInfoCmd.battle_info.m_battle_value_dragon_soul[0].m_hp = 2000;
            playInfoCmd.battle_info.m_battle_value_dragon_soul[0].m_attack = 45;

            for (int i = 0; i < 10; ++i)
            {
                // Fresh SkillKey objects for the first ten slots, so their fields can be assigned
                // below.
                playInfoCmd.battle_info.m_skills[i] = new SkillKey();
            }

            playInfoCmd.battle_info.m_skills[0].id = 104;
            playInfoCmd.battle_info.m_skills[0].level = 5;

            playInfoCmd.battle_info.m_skills[0].id = 105;
            playInfoCmd.battle_info.m_skills[0].level = 5;
        }

        if (GUILayout.Button("删除机器人", GUILayout.Width(80)))
        {
            // Recomputed from PlayerId, so delete works even before create has set PlayerEntityId.
            UInt64 RobotEntityId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, PlayerId);
            EntityManager.Me.DestroyEntityNoCache(RobotEntityId);
        }

        if (GUILayout.Button("开启自动战斗", GUILayout.Width(100)))
        {
            // This local player hides the static field of the same name inside the block.
            PlayerAutoFightComponent player = EntityManager.Me.GetEntityComponent<PlayerAutoFightComponent>(PlayerEntityId);
            if (null != player)
                player.StartAutoFight();
        }

        if (GUILayout.Button("关闭自动战斗", GUILayout.Width(100)))
        {
            PlayerAutoFightComponent player = EntityManager.Me.GetEntityComponent<PlayerAutoFightComponent>(PlayerEntityId);
            if (null != player)
                player.FinishAutoFight();
        }

        if (GUILayout.Button("变身", GUILayout.Width(100)))
        {
            PlayerAutoFightComponent player = EntityManager.Me.GetEntityComponent<PlayerAutoFightComponent>(PlayerEntityId);
            if (null != player)
                player.TransToDragonSoul();
        }

        GUILayout.EndArea();
    }
}
