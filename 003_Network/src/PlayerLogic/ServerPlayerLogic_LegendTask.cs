/*
 * Tracks the pass or fail state of a legend quest's star targets while the player is in an
 * instance, and reports each change to the client. The constructor fills one slot per target and
 * runs the entry check. After that, a one-shot timer, changes to the dragon-soul property and the
 * instance-finish event call refreshTargetStatus with a different reason. Each reason handler
 * decides only some target types and leaves the rest Unknown for a later reason. A decided status
 * is never reset, because the later handlers skip any slot that is not Unknown. When the finish
 * event arrives, this logic removes itself from the player.
 */
using System.Collections.Generic;



namespace PlayerLogic
{
    //---------------------------------------------------------------------------------
    public class ServerPlayerLogic_LegendTask : ServerPlayerLogic
    {
		public ServerPlayerLogic_LegendTask(EntityPlayerServerLogicComponent player,QuestLegend legend)
			: base(player)
		{
			// The field initializer has already created m_TargetStatus, so the slots can be filled
			// here. If the quest's target count is not TargetNum, every slot keeps its default,
			// and refreshTargetStatus then returns early.
			m_QuestLegend = legend;

			List<QuestLegendStarTarget> array = m_QuestLegend.getStarTargetData();

			if( array.Count == QuestLegend.TargetNum )
			{
				for( int i = 0; i < QuestLegend.TargetNum; ++i )
				{
					m_TargetStatus[i].first = (QuestLegendTargetType)array[i].type;
					m_TargetStatus[i].second = QuestlegendTargetStatus.QuestlegendTargetStatus_Unknown;
				}
			}

			// This runs before any subscription below, so wear-type targets are decided from the
			// gear held on entry.
			refreshTargetStatus( QuestlegendTargetStatusCheckReason.QuestlegendTargetStatusCheckReason_IntoInstance );

			m_Player.ConnectProperty( "DragsoulTransId", OnPropertyDragsoulTranIdChanged);
			UtilGlobalEvent._RegisterEvent( (int)GlobalEvent.OnServerGameInstanceConfirmFinish, OnServerGameInstanceConfirmFinish );
		}

		//---------------------------------------------------------------------------
		private QuestlegendTargetStatus this[QuestLegendTargetType type]
		{
			// Does a linear search of the slots by target type. If two slots share a type, only
			// the first one is ever read. A type with no slot reads as Unknown.
			get
			{
				for( int i = 0; i < QuestLegend.TargetNum; ++i )
				{
					if( type == m_TargetStatus[i].first )
					{
						return m_TargetStatus[i].second;						
					}
				}

				return QuestlegendTargetStatus.QuestlegendTargetStatus_Unknown;
			}
			// Writes the first slot whose type matches. A type with no slot is ignored without
			// error.
			set
			{
				for (int i = 0; i < QuestLegend.TargetNum; ++i )
				{
					if( type == m_TargetStatus[i].first )
					{
						m_TargetStatus[i].second = value;
						break;
					}
				}
			}
		}
		//---------------------------------------------------------------------------

		//---------------------------------------------------------------------------
		public override void destroy()
		{
			base.destroy();

			// This cancels a pending timeout so that TimerCheckLegendSecond cannot fire on a
			// destroyed logic. The null check covers a timer singleton that is already gone.
			if( TSingletonX<UtilGlobalTimer>.Me != null )
				TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(this.TimerCheckLegendSecond);

			m_Player.DisconnectProperty( "DragsoulTransId", OnPropertyDragsoulTranIdChanged );
			UtilGlobalEvent._UnregisterEvent( (int)GlobalEvent.OnServerGameInstanceConfirmFinish, OnServerGameInstanceConfirmFinish );
		}
		//---------------------------------------------------------------------
		private void OnServerGameInstanceConfirmFinish( object arg )
		{
			if( arg != null )
			{
				// The result code 1 counts as a successful clear. Only then do the still-Unknown
				// targets get their final evaluation.
				ConfirmFinishClientInstance cmd = (ConfirmFinishClientInstance)arg;

				if( 1 == cmd.result )
				{
					refreshTargetStatus( QuestlegendTargetStatusCheckReason.QuestlegendTargetStatusCheckReason_SuccessInstance );
				}
			}
			// This runs for every confirm, whether it succeeded, failed or had a null argument, so
			// the legend tracking ends with the instance.
			m_Player.RemovePlayerLogic<ServerPlayerLogic_LegendTask>();
		}
		//---------------------------------------------------------------------
		private void OnPropertyDragsoulTranIdChanged( string property, object oldVal, object newVal )
		{
			// newVal must be boxed as a uint. A zero id is ignored, and any nonzero id counts as a
			// dragon-soul use.
			if( (uint)newVal != 0 )
			{
				refreshTargetStatus( QuestlegendTargetStatusCheckReason.QuestlegendTargetStatus_UseDragonSoul );
			}	
		}
		//---------------------------------------------------------------------
		public void TimerCheckLegendSecond()
		{
			if( ServerSingleInstance.GameInstance.Me == null )
				return;

			// Once the battle reaches the finish step, the timeout is ignored, and the finish
			// event decides the time targets instead.
			if( (int)ServerSingleInstance.GameInstance.Me.Step >= (int)FBStatusStep.BATTLE_FINISH_FB_STEP )
				return;

			refreshTargetStatus(QuestlegendTargetStatusCheckReason.QuestlegendTargetStatusCheckReason_TimeTick);
		}
		//---------------------------------------------------------------------------
		public void sendQuestTargetStatus()
		{
			UpdateLegendQuestTargetStatusClientCmd cmd = new UpdateLegendQuestTargetStatusClientCmd();
			cmd.id = (ushort)(this.m_QuestLegend.id);

			for( int i = 0; i < 4; ++i )
			{
				// Each status is sent as its enum value narrowed to a byte, in slot order.
				cmd.status[i] = (byte)m_TargetStatus[i].second;
			}

			TSingleton<Network.MsgDataHolder.TaskMsg>.Me.DoUpdateLegendQuestTargetStatusClientCmd(cmd);
		}
		//---------------------------------------------------------------------------
		//---------------------------------------------------------------------------
		//(传奇条件参数不等数量,!!!!)
		//---------------------------------------------------------------------
		private bool checkTarget( QuestLegendTargetType type,uint param_1,uint param_2 )
		{
			// param_1 and param_2 are the target's own numbers, and most types use only param_1.
			// Any type not listed returns false.
			switch( type )
			{
				case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulByID:
				{
					// This passes if any equipped base id equals param_1.
					ushort[] id = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
					foreach (ushort i in id)
					{
						if (i == param_1)
						{
							return true;
						}
					}
				}
				break;
				case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulByType:
				{
					ushort[] dragonID = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
					foreach( ushort baseId in dragonID )
					{
						// Ids with no config entry are skipped. The target passes on the first
						// soul whose Group equals param_1.
						DragonSoulEntry entry = RCD.DragonSoulEntry( baseId );
						if( entry != null && entry.Group == param_1 )
						{
							return true;
						}
					}
				}
				break;
				case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulByTypeOnly:
				{
					// This is true only if at least one equipped soul has a config entry and every
					// such soul's Group is param_1. With no souls, or none found in config, the
					// result is false.
					bool noOther = false;
					ushort[] allDragonID = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
					foreach( ushort baseId in allDragonID )
					{
						DragonSoulEntry entry = RCD.DragonSoulEntry( baseId );
						if( entry != null )
						{
							noOther = true;

							if( entry.Group != param_1 )
							{
								return false;
							}
						}
					}

					return noOther;
				}
				case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulNumLess:
				{
					// Only souls with a config entry are counted, and the limit is inclusive: with
					// 2 souls and param_1 = 2 the check passes.
					uint len = 0;
					ushort[] dragonID = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
					foreach( ushort baseId in dragonID )
					{
						DragonSoulEntry entry = RCD.DragonSoulEntry( baseId );
						if( entry != null )
						{
							len++;
						}
					}
					return len <= param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulNum:
				{
					uint len = 0;
					ushort[] dragonID = TSingleton<DragonSoulManager>.Me.EquipDragonSoulBaseId;
					foreach( ushort baseId in dragonID )
					{
						DragonSoulEntry entry = RCD.DragonSoulEntry( baseId );
						if( entry != null )
						{
							len++;
						}
					}
					// The count must equal param_1 exactly.
					return len == param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_UseTimeLess:
				{
					// The bound is strict here, while UseTimeMore uses >=. A PassedTimeSec exactly
					// at param_1 therefore fails Less and passes More.
					return ServerSingleInstance.GameInstance.Me.PassedTimeSec < param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_UseTimeMore:
				{
					return ServerSingleInstance.GameInstance.Me.PassedTimeSec >= param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_UseTimeBetween:
				{
					uint time = ServerSingleInstance.GameInstance.Me.PassedTimeSec;
					// Both ends are inclusive. With param_1 = 60 and param_2 = 120, any time from
					// 60 to 120 passes.
					return param_1 <= time && time <= param_2;
				}
				case QuestLegendTargetType.QuestLegendTargetType_LiftLess:
				{
					uint curLift = m_Player.GetValueT<uint>("HP", 0);
					uint maxLift = m_Player.GetValueT<uint>( "MaxHP",1000000);

					// The HP ratio is scaled to a whole percent by truncation. For example, HP 455
					// of MaxHP 1000 gives 0.455, then 45.5, then 45, so the check passes when
					// param_1 >= 45.
					float LiftPrecent = (float)curLift / (float)maxLift;
					return ((uint)(LiftPrecent * 100.0f)) <= param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_LiftMore:
				{
					uint curLift = m_Player.GetValueT<uint>("HP", 0);
					uint maxLift = m_Player.GetValueT<uint>( "MaxHP",1000000);

					float LiftPrecent = (float)curLift / (float)maxLift;
					return ((uint)(LiftPrecent * 100.0f)) >= param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_LiftBetween:
				{
					uint curLift = m_Player.GetValueT<uint>("HP", 0);
					uint maxLift = m_Player.GetValueT<uint>( "MaxHP",1000000);
					// Multiplying before dividing gives the same truncated whole percent as the
					// two cases above. The range is inclusive at both ends.
					uint precent = (uint)(100.0f * (float)curLift / (float)maxLift);
					return param_1 <= precent && precent <= param_2;
				}
				case QuestLegendTargetType.QuestLegendTargetType_OneDragonSoulLevelEqual:
				{
					uint playerLevel = m_Player.GetValueT<uint>("Level", 0);
					ushort[] thisId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId;
					foreach( ushort i in thisId )
					{
						DragonSoulData ds = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(i);
						if( ds != null )
						{
							// This passes if any equipped soul's level equals the player's level
							// exactly. Ids with no DragonSoulData are skipped.
							if (ds.level == playerLevel )
							{
								return true;
							}
						}
					}
					return false;
				}
				case QuestLegendTargetType.QuestLegendTargetType_OneDragonSoulLevelMore:
				{
					uint playerLevel = m_Player.GetValueT<uint>("Level", 0);
					ushort[] thisId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId;
					foreach( ushort i in thisId )
					{
						DragonSoulData ds = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(i);
						if( ds != null )
						{
							// This passes if any soul's level is exactly param_1 below the
							// player's level. For example, at level 30 with param_1 = 5, a level
							// 25 soul passes.
							if (ds.level == playerLevel - param_1)
							{
								return true;
							}
						}
					}
					return false;
				}
				case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulLevelMore:
				{
					uint playerLevel = m_Player.GetValueT<uint>("Level", 0);
					uint addDsLevel  = 0;
					ushort[] thisId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId;
					foreach( ushort i in thisId )
					{
						DragonSoulData ds = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(i);
						if( ds != null )
						{
							addDsLevel += ds.level;
						}
					}

					// This adds up the levels of all equipped souls. For example, levels 10 and 20
					// give 30, which passes at player level 30 or below.
					return addDsLevel >= playerLevel;
				}
				case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulLevelMoreTimes:
				{
					uint playerLevel = m_Player.GetValueT<uint>("Level", 0);
					uint addDsLevel  = 0;
					ushort[] thisId = TSingleton<DragonSoulManager>.Me.EquipDragonSoulThisId;
					foreach( ushort i in thisId )
					{
						DragonSoulData ds = TSingleton<DragonSoulManager>.Me.getDsDataByThisId(i);
						if( ds != null )
						{
							addDsLevel += ds.level;
						}
					}

					// The summed level must reach the player level times param_1. For example,
					// souls at levels 10 and 20 with player level 15 and param_1 = 2 give 30 >=
					// 30, so the check passes.
					return addDsLevel >= playerLevel * param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulUseTimesLess:
				{
					uint sumTimes = ServerSingleInstance.GameInstance.Me.DragonSoulUsedTime;
					return sumTimes <= param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulUseTimesMore:
				{
					uint sumTimes = ServerSingleInstance.GameInstance.Me.DragonSoulUsedTime;
					return sumTimes >= param_1;
				}
				case QuestLegendTargetType.QuestLegendTargetType_EveryDragonSoulUseTimesLess:
				{
					// Every recorded per-soul use count must be at most param_1. An empty record
					// passes.
					foreach( uint times in ServerSingleInstance.GameInstance.Me.m_DragonSoulUseTime.Values )
					{
						if( times > param_1 )
						{
							return false;
						}
					}

					return true;
				}
			}

			return false;
        }
		//---------------------------------------------------------------------------
		private void StartLegendTimeoutCheck()
		{
			if( TSingletonX<UtilGlobalTimer>.Me != null )
			{
				// Any pending timer is removed first, so repeated calls replace the timeout
				// instead of stacking.
				TSingletonX<UtilGlobalTimer>.Me.RemoveTimer(this.TimerCheckLegendSecond);

				if( m_CheckLegendSeconds != 0 )
				{
					// The value goes to the timer as seconds, so 30 becomes 30.0. A value of 0
					// schedules nothing.
					TSingletonX<UtilGlobalTimer>.Me.AddOnceTimer( (float)m_CheckLegendSeconds, TimerCheckLegendSecond, false );
				}
			}
		}

		/// <summary>
		/// Handles instance entry. Wear targets are final at once. Time targets only start the
		/// timer, and when several are present, the last one sets the duration. The level and
		/// use-more targets listed here are failed now if unmet, and otherwise stay Unknown.
		/// </summary>
		private void onReason_IntoInstance( List<QuestLegendStarTarget> target_data )
		{
			foreach( QuestLegendStarTarget star in target_data )
			{
				QuestLegendTargetType type = (QuestLegendTargetType)star.type;

				switch( type )
				{
					case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulByID:
					case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulByType:
					case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulByTypeOnly:
					case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulNumLess:
					case QuestLegendTargetType.QuestLegendTargetType_WearDragonSoulNum:
						this[type] = checkTarget( type, star.param_1, star.param_2 )? QuestlegendTargetStatus.QuestlegendTargetStatus_Success : QuestlegendTargetStatus.QuestlegendTargetStatus_Fail;
						break;
					case QuestLegendTargetType.QuestLegendTargetType_UseTimeLess:
					case QuestLegendTargetType.QuestLegendTargetType_UseTimeMore:
						m_CheckLegendSeconds = star.param_1;
						StartLegendTimeoutCheck();
						break;
					case QuestLegendTargetType.QuestLegendTargetType_UseTimeBetween:
						// For the time window, the timer is set to its upper bound, because
						// reaching param_2 without finishing fails the target.
						m_CheckLegendSeconds = star.param_2;
						StartLegendTimeoutCheck();
						break;
					case QuestLegendTargetType.QuestLegendTargetType_OneDragonSoulLevelEqual:
					case QuestLegendTargetType.QuestLegendTargetType_OneDragonSoulLevelMore:
					case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulLevelMore:
					case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulLevelMoreTimes:
					case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulUseTimesMore:
						if (!checkTarget(type, star.param_1, star.param_2))
						{
							this[type] = QuestlegendTargetStatus.QuestlegendTargetStatus_Fail;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Runs when the timeout timer fires. A time limit that is still open has now been
		/// exceeded. UseTimeLess and UseTimeBetween fail, and UseTimeMore succeeds because the
		/// minimum time has passed.
		/// </summary>
		private void onReason_TimeOut(List<QuestLegendStarTarget> target_data)
		{
			foreach (QuestLegendStarTarget star in target_data)
			{
				QuestLegendTargetType type = (QuestLegendTargetType)star.type;
				QuestlegendTargetStatus status = this[type];

				if (status != QuestlegendTargetStatus.QuestlegendTargetStatus_Unknown)
					continue;

				switch( type )
				{
					case QuestLegendTargetType.QuestLegendTargetType_UseTimeLess:
					case QuestLegendTargetType.QuestLegendTargetType_UseTimeBetween:
						this[type] = QuestlegendTargetStatus.QuestlegendTargetStatus_Fail;
						break;

					case QuestLegendTargetType.QuestLegendTargetType_UseTimeMore:
						this[type] = QuestlegendTargetStatus.QuestlegendTargetStatus_Success;
						break;
				}

			}
		}

		/// <summary>
		/// Runs on each dragon-soul use, checking only still-Unknown targets. An upper limit fails
		/// once it is exceeded, and a lower limit succeeds once it is reached. A target that has
		/// not crossed its limit stays Unknown for later checks.
		/// </summary>
		private void onReason_UseDragonSoul( List<QuestLegendStarTarget> target_data )
		{
			foreach (QuestLegendStarTarget star in target_data)
			{
				QuestLegendTargetType type = (QuestLegendTargetType)star.type;
				QuestlegendTargetStatus status = this[type];

				if (status != QuestlegendTargetStatus.QuestlegendTargetStatus_Unknown)
					continue;

				switch( type )
				{
					case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulUseTimesLess:
					case QuestLegendTargetType.QuestLegendTargetType_EveryDragonSoulUseTimesLess:
						if(!checkTarget( type, star.param_1, star.param_2 ))
						{
							this[type] = QuestlegendTargetStatus.QuestlegendTargetStatus_Fail;
						}
						break;
					case QuestLegendTargetType.QuestLegendTargetType_AllDragonSoulUseTimesMore:
						if (checkTarget(type, star.param_1, star.param_2) )
						{
							this[type] = QuestlegendTargetStatus.QuestlegendTargetStatus_Success;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Handles the final evaluation after a successful clear. Every target still Unknown gets a
		/// definite Success or Fail from its current check.
		/// </summary>
		private void onReason_InstanceSuccess( List<QuestLegendStarTarget> target_data )
		{
			foreach( QuestLegendStarTarget star in target_data )
			{
				QuestLegendTargetType type = (QuestLegendTargetType)star.type;
				QuestlegendTargetStatus status = this[type];

				if( status == QuestlegendTargetStatus.QuestlegendTargetStatus_Unknown )
				{
					bool check = checkTarget(type, star.param_1, star.param_2);				
					this[type] = check? QuestlegendTargetStatus.QuestlegendTargetStatus_Success : QuestlegendTargetStatus.QuestlegendTargetStatus_Fail;
				}
			}
		}

		public void refreshTargetStatus( QuestlegendTargetStatusCheckReason reason )
		{
			if( m_QuestLegend == null )
				return;

			List<QuestLegendStarTarget> array = m_QuestLegend.getStarTargetData();

			if( array.Count != QuestLegend.TargetNum )
				return;

			// The old statuses are copied before dispatch so that changes can be found afterward.
			QuestlegendTargetStatus[] old_status = new QuestlegendTargetStatus[QuestLegend.TargetNum];

			for( int i = 0; i < QuestLegend.TargetNum; ++i )
			{
				old_status[i] = m_TargetStatus[i].second;
			}

			switch( reason )
			{
				case QuestlegendTargetStatusCheckReason.QuestlegendTargetStatusCheckReason_IntoInstance:
					onReason_IntoInstance( array );
					break;
				case QuestlegendTargetStatusCheckReason.QuestlegendTargetStatusCheckReason_TimeTick:
					{
						onReason_TimeOut( array );
					}
					break;
				case QuestlegendTargetStatusCheckReason.QuestlegendTargetStatus_UseDragonSoul:
					{
						onReason_UseDragonSoul( array );
					}
					break;
				case QuestlegendTargetStatusCheckReason.QuestlegendTargetStatusCheckReason_SuccessInstance:
					{
						onReason_InstanceSuccess( array );
					}
					break;
				// An unrecognized reason returns before anything is sent or any event is raised.
				default:
					return;
			}

			// The status is sent to the client after every recognized reason, even when nothing
			// changed.
			sendQuestTargetStatus();

			for( int i = 0; i < QuestLegend.TargetNum; ++i )
			{
				// Lose and got events are raised only for slots whose status changed in this
				// refresh. A target therefore fires each event at most once per change.
				if( old_status[i] != m_TargetStatus[i].second )
				{
					if (m_TargetStatus[i].second == QuestlegendTargetStatus.QuestlegendTargetStatus_Fail)
					{
						InstanceEventUtil.Event_LoseLegendQuestStar(m_Player.EntityID, m_TargetStatus[i].first);
					}
					if (m_TargetStatus[i].second == QuestlegendTargetStatus.QuestlegendTargetStatus_Success)
					{
						InstanceEventUtil.Event_GotLegendQuestStar(m_Player.EntityID, m_TargetStatus[i].first);
					}
				}
			}
		}

		/// <summary>
		/// The timeout length in seconds, taken from the most recent time target seen on entry.
		/// </summary>
		private uint m_CheckLegendSeconds;
		private QuestLegend m_QuestLegend;
		/// <summary>
		/// One pair per target slot: the target type and its current status. Slot i matches entry i
		/// of getStarTargetData.
		/// </summary>
		private std_pair< QuestLegendTargetType, QuestlegendTargetStatus >[] m_TargetStatus = new std_pair<QuestLegendTargetType,QuestlegendTargetStatus>[QuestLegend.TargetNum];
    }
}
