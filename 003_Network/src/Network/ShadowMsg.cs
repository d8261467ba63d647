/*
 * Handles the server replies of the shadow (robot) arena. RegParseFun binds seven SHADOW_CLIENTCMD
 * subcommands to handlers. The fight-request reply enters the client instance, builds a robot
 * MapPlayer from battle_info, and either adds it at once or leaves it in MapScreenCache.
 * MapScreenCache then calls DoAddRobotPlayer back once the run handler is on the matching map.
 * DoAddRobotPlayer creates the entity and then InitRobot sets up its components and skills. The
 * other replies are decoded and forwarded to ArenaRobotPanel or ArenaRobotResultPanel when those
 * panels exist.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Network
{
    namespace MsgDataHolder
    {
        public class ShadowMsg : TSingleton<ShadowMsg>
        {
            /// <summary>
            /// Must be called before shadow replies arrive; a reply whose subcommand has no
            /// registered handler is not routed here.
            /// </summary>
            public void RegParseFun()
            {
                

                Message.RegisterCommandHandler(this.OnRetRequestFightClientCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_REQUEST_FIGHT_SHADOWCMD_S);
                Message.RegisterCommandHandler(this.OnRetRankShadowCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_RANK_SHADOWCMD_S);
                Message.RegisterCommandHandler(this.OnRetRandomRankShadowCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_RANDOM_RANK_SHADOWCMD_S);
                Message.RegisterCommandHandler(this.OnFightResultShadowCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.FIGHT_RESULT_SHADOWCMD_S);
                Message.RegisterCommandHandler(this.OnRetAchievementInfoShadowCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_ACHIEVEMENT_INFO_SHADOWCMD_S);
                Message.RegisterCommandHandler(this.OnRetTimesLimitShadowCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_TIMES_LIMIT_SHADOWCMD_S);
                Message.RegisterCommandHandler(this.OnRetShadowDetailInfoShadowCmd, ClientCmdFirstNumber.SHADOW_CLIENTCMD, shadow_command.RET_SHADOW_DETAIL_INFO_SHADOWCMD_S);
            }

 
            void OnRetRequestFightClientCmd(Message msg)
            {
                

                RetRequestFightShadowCmd cmdMsg = new RetRequestFightShadowCmd();
                cmdMsg.ReadMessage(msg);

                // The client instance is entered first, with enter_time 0, before the robot is
                // built, so the robot's scene is the one being entered.
                IntoClientInstance cmd = new IntoClientInstance();
                cmd.instance_id = (uint)InstanceId.CLIENT_SHADOW_VS_FIGHT;
                cmd.enter_time = 0;
                TSingleton<InstanceMsg>.Me.DoIntoClientInstance(cmd);

                // The same status is given to the local player here and to the robot in InitRobot,
                // so both sides get it.
                EntityClientDamageComponent damageComp = EntityManager.Me.GetPlayerComponent<EntityClientDamageComponent>();
                if (null != damageComp)
                {
                    damageComp.AddEntityHpMultiply3Status();
                }

                MapPlayer mapPlayer = new MapPlayer();
                // The robot gets a fresh id from EntityManager. The same id is later turned into
                // the entity id that InitRobot looks up.
                mapPlayer.map_entry_base.id = EntityManager.Me.AquireRobotId();
                // Position stays at zero when the scene config for the instance map is missing.
                mapPlayer.map_entry_base.pos.XYZ = Vector3.zero;

                // The instance entry must exist and have at least one map, because ie and
                // MapIdList[0] are used without checks; the robot is placed on that first map.
                InstanceEntry ie = RCD.InstanceEntry((int)InstanceId.CLIENT_SHADOW_VS_FIGHT);
                SceneConfig sceneConfig = TSingleton<NpcConfigManager>.Me.GetSceneConfig((int)ie.MapIdList[0]);
                if (sceneConfig != null)
                {
                    mapPlayer.map_entry_base.pos.XYZ = sceneConfig.GetRegionTypePosition(MapPointType.MapPointType_TWF2);
                }

                mapPlayer.sceneid = ie.MapIdList[0];
                // Copies exactly MAX_NAMESIZE elements, so both name arrays must hold at least
                // that many or Array.Copy throws.
                Array.Copy(cmdMsg.battle_info.m_name, mapPlayer.name, (int)type_define.MAX_NAMESIZE);
                mapPlayer.speed = 50;
                // Sex is derived from the role, not read from the message.
                mapPlayer.data.sex = (byte)EntityUtil.GetSexByRole((Role)cmdMsg.battle_info.m_role);
                mapPlayer.data.role = cmdMsg.battle_info.m_role;
                mapPlayer.level = cmdMsg.battle_info.m_level;
                // Equipment ids and qualities are read by EquipPostion index for six slots, and
                // each is truncated to ushort.
                mapPlayer.data.equip.clothes = (ushort)cmdMsg.battle_info.m_equip_id[(int)EquipPostion.EquipPostion_Clothes];
                mapPlayer.data.equip.mainWeapon = (ushort)cmdMsg.battle_info.m_equip_id[(int)EquipPostion.EquipPostion_MainWeapon];
                mapPlayer.data.equip.ornament = (ushort)cmdMsg.battle_info.m_equip_id[(int)EquipPostion.EquipPostion_Ornament];
                mapPlayer.data.equip.ring = (ushort)cmdMsg.battle_info.m_equip_id[(int)EquipPostion.EquipPosition_Ring];
                mapPlayer.data.equip.cuff = (ushort)cmdMsg.battle_info.m_equip_id[(int)EquipPostion.EquipPosition_Cuff];
                mapPlayer.data.equip.belt = (ushort)cmdMsg.battle_info.m_equip_id[(int)EquipPostion.EquipPosition_Belt];

                mapPlayer.data.equip.clothes_qualitylevel = (ushort)cmdMsg.battle_info.m_equip_quality[(int)EquipPostion.EquipPostion_Clothes];
                mapPlayer.data.equip.mainWeapon_qualitylevel = (ushort)cmdMsg.battle_info.m_equip_quality[(int)EquipPostion.EquipPostion_MainWeapon];
                mapPlayer.data.equip.ornament_qualitylevel = (ushort)cmdMsg.battle_info.m_equip_quality[(int)EquipPostion.EquipPostion_Ornament];
                mapPlayer.data.equip.ring_qualitylevel = (ushort)cmdMsg.battle_info.m_equip_quality[(int)EquipPostion.EquipPosition_Ring];
                mapPlayer.data.equip.cuff_qualitylevel = (ushort)cmdMsg.battle_info.m_equip_quality[(int)EquipPostion.EquipPosition_Cuff];
                mapPlayer.data.equip.belt_qualitylevel = (ushort)cmdMsg.battle_info.m_equip_quality[(int)EquipPostion.EquipPosition_Belt];
                mapPlayer.data.country = (byte)Country.Country_Num;

                // Only the first dragon entry of battle_info is used for the held dragon soul.
                mapPlayer.data.hold_dragon_soul_base_id = (ushort)cmdMsg.battle_info.m_dragon_battle[0].m_dragon_soul_id;
                mapPlayer.data.hold_dragon_soul_quality = (ushort)cmdMsg.battle_info.m_dragon_battle[0].m_dragon_quality;

                mapPlayer.title = (ushort)cmdMsg.battle_info.m_title;

                // The Robot logic type makes MapScreenCache route the player through
                // DoAddRobotPlayer when it is added from the cache.
                mapPlayer.LogicType = ClientPlayerLogicType.ClientPlayerLogicType_Robot;
                mapPlayer.battle_info = cmdMsg.battle_info;

                // If the client is not in the run handler, or is not yet on the instance map, the
                // robot waits in MapScreenCache until processMapPlayer adds it. Otherwise it is
                // added right away.
                if (HandlerManager.CurrentHandlerType != HandlerType.RUNHANDLER || mapPlayer.sceneid != RunHandler.CurrentMapId)
                {
                    TSingleton<MapScreenCache>.Me.cacheMapPlayer(mapPlayer);
                    return;
                }

                DoAddRobotPlayer(mapPlayer);
            }

            void OnRetRankShadowCmd(Message msg)
            {
                RetRankShadowCmd cmdMsg = new RetRankShadowCmd();
                cmdMsg.ReadMessage(msg);

                // When the panel is not open the decoded reply is dropped and not kept for later;
                // the handlers below do the same.
                if (null != ArenaRobotPanel.Me)
                {
                    ArenaRobotPanel.Me.OnRetRankShadowCmd(cmdMsg);
                }
            }

            void OnFightResultShadowCmd(Message msg)
            {
                FightResultShadowCmd cmdMsg;

                cmdMsg = default(FightResultShadowCmd);
                // This reply is read as a struct through ReadStruct, while the others use
                // ReadMessage or ReadClass.
                msg.ReadStruct<FightResultShadowCmd>(ref cmdMsg);

                if (null != ArenaRobotResultPanel.Me)
                {
                    ArenaRobotResultPanel.Me.OnInstanceResult(cmdMsg);
                }
            }

            void OnRetAchievementInfoShadowCmd(Message msg)
            {
                RetAchievementInfoShadowCmd cmdMsg = new RetAchievementInfoShadowCmd();
                msg.ReadClass(cmdMsg);

                if (null != ArenaRobotPanel.Me)
                {
                    ArenaRobotPanel.Me.OnRetAchievementInfoShadowCmd(cmdMsg);
                }
            }
            void OnRetTimesLimitShadowCmd(Message msg)
            {
                RetTimesLimitShadowCmd cmdMsg = new RetTimesLimitShadowCmd();
                msg.ReadClass(cmdMsg);

                if (null != ArenaRobotPanel.Me)
                {
                    ArenaRobotPanel.Me.OnRetTimesLimitShadowCmd(cmdMsg);
                }
            }

            void OnRetShadowDetailInfoShadowCmd(Message msg)
            {
                RetShadowDetailInfoShadowCmd cmdMsg = new RetShadowDetailInfoShadowCmd();
                cmdMsg.ReadMessage(msg);
            }

            

            void OnRetRandomRankShadowCmd(Message msg)
            {
                RetRandomRankShadowCmd cmdMsg = new RetRandomRankShadowCmd();
                cmdMsg.ReadMessage(msg);

                if (null != ArenaRobotPanel.Me)
                {
                    ArenaRobotPanel.Me.OnRetRandomRankShadowCmd(cmdMsg);
                }
            }

            

            /// <summary>
            /// The map player is added first so the entity and its components exist before
            /// InitRobot looks them up.
            /// </summary>
            public static void DoAddRobotPlayer(MapPlayer mapPlayer)
            {
                MapScreenMsg.DoAddMapPlayer(mapPlayer);

                InitRobot(mapPlayer);
            }

        	public static void InitRobot(MapPlayer mapPlayer)
            {
                // Every component lookup below uses this player-type entity id built from the map
                // entry id.
                ulong playerId = EntityUtil.MakeEntityID(SceneEntryType.SceneEntry_Player, mapPlayer.map_entry_base.id);

                MapRobotPalyer robotInfo = new MapRobotPalyer();
                robotInfo.rage = 50;
                robotInfo.rage_max = 100;
                // Rage starts at 50 of 100. Main weapon quality is taken from m_equip_quality[0].
                robotInfo.MainWeaponQualityLevel = (ushort)mapPlayer.battle_info.m_equip_quality[0];

                // Used without a null check, so the entity must already carry this component.
                RobotPlayerBaseComponent robotComp = EntityManager.Me.GetEntityComponent<RobotPlayerBaseComponent>(playerId);

                robotComp.SetAddProperty("BattleValue", mapPlayer.battle_info.m_battle_value_normal);

                MapScreenPlayerData_Util._FillRobotPlayer(robotComp, robotInfo);

                RobotDragonSoulManageComponent dragonSoulManagerComp = EntityManager.Me.GetEntityComponent<RobotDragonSoulManageComponent>(playerId);
                if (null != dragonSoulManagerComp)
                {
                    dragonSoulManagerComp.ParseDragonSoulInfo(mapPlayer.battle_info);
                }

                // Components other than RobotPlayerBaseComponent are optional; each step is
                // skipped when its component is missing.
                EntityClientDamageComponent damageComp = EntityManager.Me.GetEntityComponent<EntityClientDamageComponent>(playerId);
                if (null != damageComp)
                {
                    damageComp.AddEntityHpMultiply3Status();
                }

                RobotPlayerSkillComponent skillComp = EntityManager.Me.GetEntityComponent<RobotPlayerSkillComponent>(playerId);
                if (null != skillComp)
                {
                    List<SkillProperty> showSkillList = new List<SkillProperty>();
                    int skillNumber = 0;

					// Counts the skills with a non-zero id; the loop further down copies that many
					// entries from the start of m_skills.
					for (int i=0,imax=mapPlayer.battle_info.m_skills.Length; i<imax; ++i) 
					{
                        if (mapPlayer.battle_info.m_skills[i].id != 0)
                        {
                            ++skillNumber;
                        }
                    }
					
                    // Stays 0 when the role has no default-skill record, so the first slot is then
                    // 0.
                    ushort firstSkillId = 0;
                    ProfessionDefaultSkill proDefSkill = RCD.ProfessionDefaultSkill(mapPlayer.battle_info.m_role);

                    // The profession's common skill and its combo skills are shown at level 1,
                    // ahead of the robot's own skills.
                    if (proDefSkill != null)
                    {
                        SkillProperty skill = new SkillProperty();

                        skill.skill_key.id = proDefSkill.CommonSkillId;
                        skill.skill_key.level = 1;
                        showSkillList.Add(skill);
                        firstSkillId = proDefSkill.CommonSkillId;

                        ComboSkillInSameShortcut comboSkillInfo = RCD.ComboSkillInSameShortcut(proDefSkill.CommonSkillId);
                        if (comboSkillInfo != null)
                        {
                            List<ushort> comboSkillList = comboSkillInfo.Skills;
							for (int i=0,imax=comboSkillList.Count; i<imax; ++i) 
							{
								skill = new SkillProperty();

                                skill.skill_key.id = comboSkillList[i];
                                skill.skill_key.level = 1;
                                showSkillList.Add(skill);
                            }
                        }
                    }

                    ResfeshSkillSlotClientCmd refreshSkill1Cmd = new ResfeshSkillSlotClientCmd();
                    RefreshSkillSkillClientCmd refreshSkill2Cmd = new RefreshSkillSkillClientCmd();

                    // Slot 0 holds the common skill and the robot's skills follow. With ids {10,
                    // 12, 0}, skillNumber is 2 and the array is {firstSkillId, 10, 12}.
                    refreshSkill1Cmd.skillidArr = new ushort[skillNumber + 1];
                    refreshSkill1Cmd.skillidArr[0] = firstSkillId;
                    // Relies on the non-zero skill ids sitting at the front of m_skills, because
                    // it copies the first skillNumber entries as they are.
                    for (int i = 0; i < skillNumber; i++)
                    {
                        refreshSkill1Cmd.skillidArr[i + 1] = mapPlayer.battle_info.m_skills[i].id;

                        SkillProperty skill = new SkillProperty();

                        skill.skill_key.id = mapPlayer.battle_info.m_skills[i].id;
                        skill.skill_key.level = mapPlayer.battle_info.m_skills[i].level;
                        showSkillList.Add(skill);
                    }

                    // 请求所有技能的进度信息。填充界面技能槽
                    skillComp.TriggerEvent((int)EntityEvent.OnRefreshSkillSlotClientCmd, refreshSkill1Cmd);

                    // The display list is ordered as common skill, combo skills, then battle
                    // skills. Its count is cast to ushort.
                    refreshSkill2Cmd.num = (ushort)showSkillList.Count;
                    refreshSkill2Cmd.skill_pro = showSkillList.ToArray();
                    skillComp.TriggerEvent((int)EntityEvent.OnRefreshSkillSkillClientCmd, refreshSkill2Cmd);

					// Sent with a null payload; the handler of this event receives no data.
					skillComp.TriggerEvent((int)EntityEvent.OnReqQualityLevelUpInfo, null);
                }
            }
        }
    }
}
