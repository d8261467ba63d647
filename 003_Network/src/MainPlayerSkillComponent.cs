/*
 * Drives the main player's client-side skill casting: learned skill data, four shortcut slots and
 * a dragon-soul replacement set of slots. A click passes OnShortCutKeyClicked's gating checks to
 * TriggerSkillCast, which starts a cast, tries a timed combo while a skill is in use, or stores
 * the click to retry shortly. CastSkill validates with an EntitySkillCastProcesser, may hand off
 * to an auto-lock processer, then sends the cast and records it in m_TriggerState. Update runs
 * auto-lock, queued combos, the trigger timeout and stored clicks each frame, while server
 * messages refresh skills, slots and cast results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One delayed combo cast: the skill to cast, the shortcut skill it came from, its combo step and
/// the Time.time after which ProcessComboSkillQueue casts it.
/// </summary>
internal class ComboSkillCastInfo
{
	public ushort skillId;
	public ushort ShortcutSkillId;
	public int step;
	public float wantCastTime;
}

public class MainPlayerSkillComponent : EntityComponent
	, IPlayerSkillComponent
{
	/// <summary>
	/// Learned skills keyed by skill id, filled from server refreshes and by the dragon-soul swap.
	/// </summary>
	public Dictionary<ushort, ClientSkillData> m_ClientSkillData = new Dictionary<ushort, ClientSkillData>();
	//快捷栏
	public ushort[] m_SkillShortcutKey = new ushort[4];
	public ushort[] SkillShortcutKey
	{
		get
		{
			return m_SkillShortcutKey;
		}
	}
	/// <summary>
	/// Slots used while the DragsoulTransId property is non-zero; built from m_SkillShortcutKey by
	/// SetNewSkillByDragonSoulId.
	/// </summary>
	public ushort[] m_SkillShortcutKeyByDargonSoul = new ushort[4];
	public ushort[] CurrentSkillShortCutKey
	{
		get
		{
			if(this.GetValueT<uint>("DragsoulTransId", 0u) != 0)
				return m_SkillShortcutKeyByDargonSoul;
			else
				return m_SkillShortcutKey;
		}
	}
	/// <summary>
	/// Current cast: skill data, clicked shortcut skill, combo step and start time; reset by
	/// ClearSkillTrigger and by a matching attack result.
	/// </summary>
	SkillTriggerState m_TriggerState = new SkillTriggerState();
	public ushort CurCastSkillId
	{
		get
		{
			// Returns the shortcut skill only while ES_USEING_SKILL is set, otherwise 0.
			if (!HasEntityState(EntityStateIndex.ES_USEING_SKILL))
				return 0;
			return m_TriggerState.ShortcutKeySkillId;
		}
	}

	//start from casting
	List<ComboSkillCastInfo> m_ComboSkillQueue = new List<ComboSkillCastInfo>();
	public bool HasCombo
	{
		get
		{
			return (m_ComboSkillQueue.Count > 0);
		}
	}
	public void ClearStoreSkill()
	{
		m_StoreSkillId = 0;
	}
	/// <summary>
	/// Seconds a stored click stays valid in ProcessStoreSkill.
	/// </summary>
	public const float ComboSkillOutTime = 0.3f;

	/// <summary>
	/// Seconds after CastStartTime at which CheckClearSkillTrigger ends the cast; 0 or less
	/// disables the check.
	/// </summary>
	private float m_ClearTime = 0.0f;

	public ulong LastWantAttackTarget = 0;

	/// <summary>
	/// Per-target counts of attacks reported by the server, cleared by OnRunHandlerLeave.
	/// </summary>
	Dictionary<ulong,uint> m_AttackCount = new Dictionary<ulong, uint>();
	public void AddAttackCount(ulong target)
	{
		uint count = 0;
		// TryGetValue leaves count at 0 for a new target, so the first call stores 1.
		m_AttackCount.TryGetValue(target,out count);
		count++;
		m_AttackCount[target] = count;
	}
	public uint GetAttackCount(ulong target)
	{
		uint count = 0;
		m_AttackCount.TryGetValue(target,out count);
		return count;
	}


	public static ClientSkillData GetSkillData(ushort skillId)
	{
		// Static helper that goes through the main player's component and returns null when it is
		// missing.
		MainPlayerSkillComponent _compPlayerSkill = EntityManager.Me.GetPlayerComponent<MainPlayerSkillComponent>();
		if (null != _compPlayerSkill)
			return _compPlayerSkill._GetSkillData(skillId);
		return null;
	}

	public void SetFirstBattleSkill()
	{
		// Reads the birth shortcuts for the player's Role, defaulting to Role_Num, copies them
		// into the slots and pushes them to the server.
		ProfessionDefaultSkill entry = RCD
			.SelectDic<int, ProfessionDefaultSkill>((int)this.GetValueT<Role>("Role", Role.Role_Num));
		if (entry == null)
			return;
		uint[] shortcuts = entry.BirthShortcuts;
		for (int i = 0; i < shortcuts.Length; i++)
		{
			m_SkillShortcutKey[i] = (ushort)shortcuts[i];
		}
		SendShortcutToServer();
	}

	public void SendShortcutToServer()
	{
		ResfeshSkillSlotClientCmd _cmd = new ResfeshSkillSlotClientCmd();
		// Sends flag 1 with all four slots, then tells listeners the shortcuts changed.
		_cmd.flag = 1;
		for (ushort i = 0; i < 4; i++)
		{
			_cmd.skillidArr[i] = m_SkillShortcutKey[i];
		}
		Network.Message.SendCommand(ClientCmdFirstNumber.SKILL_CLIENTCMD,skill_command.REFRESH_SKILL_SLOT_CS,_cmd);
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerShotcutChanged,null);
	}
	
	public ClientSkillData _GetSkillData (ushort skillId)
	{
		ClientSkillData _data = null;
		m_ClientSkillData.TryGetValue(skillId,out _data);
		return _data;
	}

	private ClientSkillData _AddSkillData (ushort skillId,ushort skillLevel)
	{
		// An existing entry is re-initialised in place with the new level; a new entry is stored
		// only if Init succeeds, otherwise null is returned.
		ClientSkillData _data = _GetSkillData(skillId);
		if (_data==null)
		{
			_data = new ClientSkillData();
			if (!_data.Init(skillId,skillLevel))
				return null;
			m_ClientSkillData.Add(skillId,_data);
		}
		else
		{
			_data.Init(skillId,skillLevel);
		}
		return _data;
	}



	public override void OnInit()
	{
		// Resets per-session state, registers handlers, and applies the current DragsoulTransId at
		// once so the slot set matches it from the start.
		m_ClientSkillData.Clear();
		m_SkillShortcutKey = new ushort[4];
		m_SkillShortcutKeyByDargonSoul = new ushort[4];
		m_ClearTime = 0;
		LastWantAttackTarget = 0;
		m_StoreSkillId = 0;
		m_LastStoreSkillTime = 0;
		m_ComboSkillQueue.Clear();
		UtilGlobalEvent._RegisterEvent(GlobalEvent.ShortCutKeyClicked,OnShortCutKeyClicked);
		UtilGlobalEvent._RegisterEvent(GlobalEvent.RunHandler_Leave,OnRunHandlerLeave);
		RegisterEvent((int)EntityEvent.OnAttackResultSkillClientCmd,OnAttackResultSkillClientCmd);
		RegisterEvent((int)EntityEvent.OnRetAttackSkillClientCmd,OnRetAttackSkillClientCmd);
		RegisterEvent((int)EntityEvent.OnRefreshSkillSkillClientCmd,OnRefreshSkillSkillClientCmd);
		RegisterEvent((int)EntityEvent.EntitySpellAnimDeactived,OnEntitySpellAnimDeactived);
		RegisterEvent((int)EntityEvent.OnRefreshSkillSlotClientCmd,OnRefreshSkillSlotClient);
		ConnectProperty("DragsoulTransId",OnDragsoulTransIdChanged);
		OnDragsoulTransIdChanged("DragsoulTransId",null,GetPropertyValue("DragsoulTransId"));
	}

	public override void OnShutDown()
	{
		UtilGlobalEvent._UnregisterEvent(GlobalEvent.ShortCutKeyClicked,OnShortCutKeyClicked);
		UtilGlobalEvent._UnregisterEvent(GlobalEvent.RunHandler_Leave,OnRunHandlerLeave);
		m_ClientSkillData.Clear();
		m_ComboSkillQueue.Clear();
	}
	void OnRunHandlerLeave(object arg)
	{
		m_AttackCount.Clear();
		// Leaving the run handler also drops any pending auto-lock cast.
		m_SkillCastAutoLockProcesser = null;
	}
	private void OnDragsoulTransIdChanged(string property,object oldValue, object newValue)
	{
		// The new value is unboxed as uint, so the property must hold a uint.
		uint newTransDragonId = (uint)newValue;
        if (0 != newTransDragonId)
		{
			SetNewSkillByDragonSoulId(newTransDragonId);
		}
		else
		{
			ReSetSkillByDragonSoulEnd();
			return;
		}
	}

	private bool DoComboSkill (ushort ShortcutSkillId)
	{
		// Only one combo may wait at a time. A combo applies only when the same shortcut is
		// pressed again: the step advances modulo MaxStep and maps to that step's skill, while a
		// missing step skill or a different shortcut returns false so the caller stores the click.
		if (m_ComboSkillQueue.Count > 0)
			return false;
		ushort nowSkillId = m_TriggerState.SkillData.SkillId;
		ushort nextSkillId = ShortcutSkillId;
		int step = 0;
		if (m_TriggerState.ShortcutKeySkillId == ShortcutSkillId) {
			step = (m_TriggerState.ComboStep+1) % ComboSkillInSameShortcut.MaxStep;
			nextSkillId = ComboSkillInSameShortcut.StepSkill (ShortcutSkillId,step);
			if (nextSkillId == 0) {
				nextSkillId = ShortcutSkillId;
				step = 0;
				return false;
			}
		} else {
			nowSkillId = m_TriggerState.SkillData.SkillId;
			nextSkillId = ShortcutSkillId;
			step = 0;
			return false;
		}
		// The combo row for the current and next skill defines a time window measured from the
		// cast start.
		SkillCombo combo = RCD.SkillCombo (nowSkillId,nextSkillId);
		if (combo == null)
			return false;
		float now = Time.time;
		float delta = now - m_TriggerState.CastStartTime;
		// Inside [AllowMinTime, AllowMaxTime] the next skill casts at once if ComboTime has
		// passed, otherwise it is queued for the remainder. Example: ComboTime 0.4 and delta 0.25
		// queue it for now + 0.15.
		if (delta>= combo.AllowMinTime && delta <= combo.AllowMaxTime) {
			if (delta >= combo.ComboTime)
			{
				TriggerEvent((int)EntityEvent.OnClearSpellAction,null);
				CastSkill(nextSkillId,ShortcutSkillId,step);
			} else {
				ComboSkillCastInfo info = new ComboSkillCastInfo();
				info.skillId = nextSkillId;
				info.wantCastTime = now + (combo.ComboTime-delta);
				info.ShortcutSkillId = ShortcutSkillId;
				info.step = step;
				m_ComboSkillQueue.Add(info);
			}
			return true;
		} else {
			return false;
		}

	}

	private void OnShortCutKeyClicked(object index)
	{
		// Any click cancels a pending auto-lock cast before the gating checks run.
		m_SkillCastAutoLockProcesser = null;
		// Clicks within MinSkillRepeatTime (0.2 s) of the last cast start are ignored, as are
		// clicks during auto-follow without auto-watch, blocked skill use, meditation, blocked
		// input or attack, an out-of-range slot or a pending stored click.
		if (m_TriggerState != null && Time.time - m_TriggerState.CastStartTime < MinSkillRepeatTime)
		{
			return;
		}
		if(EntityUtil.HasMoveFlag(this, (uint)MovementState.MovementState_AutoFollow) && !EntityUtil.HasMoveFlag(this, (uint)MovementState.MovementState_AutoWatch))
		{
			return;
		}

		if(HasBoolState(StateBoolType.StateBoolType_CannotUseSkill))
		{
			return;
		}

		bool bDazuoState = HasEntityState(EntityStateIndex.ES_MEDITATION);
		if (bDazuoState)
		{
			return;
		}
		if (!TSingleton<SDOperaSystem>.Me.CanInput)
			return;
		if (!TSingleton<FirstBattleSystem>.Me.CanAttack)
			return;
		int _shortcut_index = (int)index;
		if (_shortcut_index < 0 || _shortcut_index >= 4)
			return;
		if (m_StoreSkillId != 0)
			return;
		// While transformed, the slot is read from the dragon-soul set.
		var skillId = CurrentSkillShortCutKey[_shortcut_index];
		TriggerSkillCast(skillId);
	}

	private void TriggerSkillCast (ushort skillId)
	{
		ClientSkillData _skilldata = _GetSkillData(skillId);
		if (_skilldata == null)
			return;
		if (_skilldata.IsInCD(Time.time))
			return;
			// While a skill is in use, or the same shortcut is pressed again, the click becomes a
			// combo if DoComboSkill accepts it; otherwise it is stored with its time for
			// ProcessStoreSkill to retry and any queued combo is dropped.
			if (HasEntityState(EntityStateIndex.ES_USEING_SKILL) || m_TriggerState.ShortcutKeySkillId == skillId) {
				if (!DoComboSkill(skillId)) {
					m_StoreSkillId = skillId;
					m_LastStoreSkillTime = Time.time;
					m_ComboSkillQueue.Clear();
				}
				else
					m_StoreSkillId = 0;
				return;
			}
			
		ushort newStoreSkillId = 0;
		// A different click within 0.15 s of a stored one casts the stored skill now and stores
		// the new click instead. Example: A stored at 5.00, B clicked at 5.10, so A casts and B
		// becomes stored at 5.10.
		if (m_StoreSkillId != 0 && skillId != m_StoreSkillId)
		{
			if (Time.time < m_LastStoreSkillTime + 0.15f)
			{
				newStoreSkillId = skillId;
				skillId = m_StoreSkillId;
			}
		}
		// CastSkill also clears the stored id, so the replacement is saved and restored only after
		// the cast.
		m_StoreSkillId = 0;
		TriggerEvent((int)EntityEvent.OnClearSpellAction,null);
		CastSkill(skillId,skillId,0);
		m_StoreSkillId = newStoreSkillId;
		if (m_StoreSkillId != 0)
			m_LastStoreSkillTime = Time.time;
	}

	private void CastDirectionSyncJoyStick()
	{
		MainPlayerMoveComponent _component_mainPlayerMove = GetComponent<MainPlayerMoveComponent>();
		if (null == _component_mainPlayerMove)
			return;
		_component_mainPlayerMove.DirectionSyncJoyStick();
	}

	public void CastSkill(ushort skillId, ushort ShortcutKeySkillId, int step)
	{
		CastSkill(skillId,ShortcutKeySkillId,step,false);
	}
	//shortcutkeyskill is the skill button clicked
	//skillid is the skill cast
	public void CastSkill(ushort skillId, ushort ShortcutKeySkillId, int step , bool auto)
	{
		ClientSkillData _skilldata = _GetSkillData(skillId);
		if (_skilldata == null)
			return;
		// Validation order: init the processer, sync facing to the joystick, then CheckAll; a
		// failed check posts its message to the system chat channel.
		EntitySkillCastProcesser _processer = new EntitySkillCastProcesser ();
		if (!_processer.Init(_skilldata.SkillEntry, true, this))
			return;
		CastDirectionSyncJoyStick();
		if (!_processer.CheckAll())
		{
			TSingleton<ChatManager>.Me.AddSystemChannelMessage(_processer.InvalidMessage);
			return;
		}
		// With no targets a target is auto-locked and faced; for a manual cast an auto-lock
		// processer takes over and returns without casting, and Update casts later. Auto casts, or
		// a failed lock Init, re-run CheckAll and go on to cast.
		if(_processer.m_Targets.Count <= 0)
		{
			//need lock target
			ulong lockTargetId = _processer.NoTargetAutoLock();
			if (0 != lockTargetId)
			{
				EntityBaseComponent _component_target = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (lockTargetId);
				if (_component_target)
				{
					GetComponent<EntityTransComponent>().FaceToTarget(_component_target.transform.position,true);
					if (!auto)
					{
						SkillCastAutoLockProcesser lockProcesser = new SkillCastAutoLockProcesser();
						if (lockProcesser.Init(lockTargetId,_skilldata.SkillId,step,_processer.m_MaxDist,_processer.m_AutoLockMode))
						{
							m_SkillCastAutoLockProcesser = lockProcesser;
							return;
						}
					}
					_processer.CheckAll();
				}
			}
		}

		SetEntityState(EntityStateIndex.ES_USEING_SKILL,true);	
		_processer.SendToServer();
		// ExhibitTime is in milliseconds; e.g. 800 gives a 0.8 s trigger timeout.
		m_ClearTime = (float)_skilldata.SkillEntry.ExhibitTime * 0.001f;
		m_TriggerState.SkillData = _skilldata;
		m_TriggerState.ShortcutKeySkillId = ShortcutKeySkillId;
		m_TriggerState.ComboStep = step;
		m_TriggerState.CastStartTime = Time.time;
		// If the same shortcut has a further combo step, the timeout stretches to that combo's
		// AllowMaxTime so the trigger state lasts until the combo window closes.
		ushort nextSkillId = ComboSkillInSameShortcut.StepSkill(ShortcutKeySkillId,step+1);
		if (nextSkillId != 0 && skillId != nextSkillId) {
			SkillCombo combo = RCD.SkillCombo(skillId,nextSkillId);
			if (combo != null)
			{
				if (combo.AllowMaxTime > m_ClearTime)
					m_ClearTime = combo.AllowMaxTime;
			}
		}
		// A cast clears the stored click and queued combo and records the skill's use time.
		m_StoreSkillId = 0;
		m_ComboSkillQueue.Clear();
		_skilldata.SetLastUseTime(Time.time);
	}
	
	private void Update()
	{
		// Order matters: a finished auto-lock casts and skips the rest of the frame; queued combos
		// run before the timeout check, and stored clicks come last.
		if(ProcessAutoLock())
			return;
		ProcessComboSkillQueue();
		CheckClearSkillTrigger();
		ProcessStoreSkill();
	}

	SkillCastAutoLockProcesser m_SkillCastAutoLockProcesser = null;

	private bool ProcessAutoLock()
	{
		if (m_SkillCastAutoLockProcesser != null)
		{
			// Any result other than LostTarget casts the locked skill with auto=true, so CastSkill
			// does not start another lock; on LostTarget the processer is kept and polled again
			// next frame.
			var ret = m_SkillCastAutoLockProcesser.ProcessAndCheckFinish(this);
			if (SkillCastAutoLockResult.LostTarget != ret)
			{
				ushort skillId = m_SkillCastAutoLockProcesser.SkillId;
				int step = m_SkillCastAutoLockProcesser.Step;
				m_SkillCastAutoLockProcesser = null;
				//skip shortcut checking
				CastSkill(skillId,skillId,step,true);
				return true;
			}
		}
		return false;
	}
	private float m_LastStoreSkillTime = 0;
	ushort m_StoreSkillId = 0;
	public const float MinSkillRepeatTime = 0.2f;
	private void ProcessStoreSkill ()
	{
		if (m_StoreSkillId == 0)
			return;
		float now = Time.time;
		// A stored click expires after ComboSkillOutTime (0.3 s), waits while a combo is queued,
		// and after 0.15 s is dropped if no skill is in use and the joystick is being dragged.
		if (now > m_LastStoreSkillTime + ComboSkillOutTime) {
			m_StoreSkillId = 0;
			return;
		}
		if (m_ComboSkillQueue.Count > 0)
			return;
		if (now > m_LastStoreSkillTime + 0.15f &&
		    !HasEntityState(EntityStateIndex.ES_USEING_SKILL) &&
		    JoyStick.IsDraging) {
			m_StoreSkillId = 0;
			return;
		}
		// Cleared before TriggerSkillCast so that call can store it again if the cast is still
		// blocked.
		ushort skillId = m_StoreSkillId;
		m_StoreSkillId = 0;
		TriggerSkillCast(skillId);
	}

	private void ProcessComboSkillQueue ()
	{
		if (m_ComboSkillQueue.Count <= 0)
			return;
		ComboSkillCastInfo info = m_ComboSkillQueue[0];
		float now = Time.time;
		// Only the first entry is checked; once due the queue is cleared, and the cast is skipped
		// if the joystick is being dragged.
		if (now > info.wantCastTime) {
			m_ComboSkillQueue.Clear();
			if (JoyStick.IsDraging)
				return;
			CastSkill(info.skillId,info.ShortcutSkillId,info.step);
		}
	}



	private void CheckClearSkillTrigger()
	{
		if (m_ClearTime <= 0.0f)
			return;
		// ClearSkillTrigger sets m_ClearTime negative, so the timeout fires once per cast.
		if (Time.time > m_TriggerState.CastStartTime + m_ClearTime)
		{
			ClearSkillTrigger();
		}
	}
	private void OnRefreshSkillSkillClientCmd(object arg)
	{	
		RefreshSkillSkillClientCmd _cmd = arg as RefreshSkillSkillClientCmd;
		// Ignores empty or malformed refreshes; entries with id or level 0 are skipped.
		if (_cmd == null || _cmd.num == 0 || _cmd.skill_pro == null)
		{
			return;
		}
		foreach (SkillProperty _skill in _cmd.skill_pro)
		{
			if (_skill.skill_key.id != 0 && _skill.skill_key.level != 0)
			{
				ClientSkillData _data = _AddSkillData(_skill.skill_key.id,_skill.skill_key.level);
				if (_data!=null)
				{
					// Refreshed skills get their last-use time cleared and are re-initialised if
					// the server hash key differs.
					_data.ClearLastUseTime();
					if (_data.SkillHashKey != _skill.skill_key.hash_key)
					{
						_data.Init(_skill.skill_key.id,_skill.skill_key.level);
					}
				}
			}
		}
		// Flag 1 is announced as an upgrade and flag 2 as a newly learned skill; the shortcut
		// change event follows in every case.
		switch(_cmd.flag)
		{
		case 1:
		{
			TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnUpgradeSkill,_cmd);
			break;
		}
		case 2:
		{
			TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnLearnNewSkill,_cmd);
			break;
		}
		}
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerShotcutChanged,null);
	}



	private void OnRetAttackSkillClientCmd(object arg)
	{
		RetAttackSkillClientCmd _cmd = arg as RetAttackSkillClientCmd;
		if (_cmd == null)
			return;
		// Counts one attack for each of the first num targets.
		for (int i = 0; i < _cmd.num ; ++i) {
			AddAttackCount(_cmd.target[i].GetEntityID());
		}
	}
	private void OnNewAttackSkillClientCmd(object arg)
	{
		// Same counting as the attack reply, bounded by target_num.
		NewAttackSkillClientCmd _cmd = arg as NewAttackSkillClientCmd;
		if (_cmd == null)
			return;
		for (int i = 0; i < _cmd.target_num ; ++i) {
			AddAttackCount(_cmd.target[i].GetEntityID());
		}
	}
	private void OnAttackResultSkillClientCmd(object arg)
	{
		AttackResultSkillClientCmd _cmd = arg as AttackResultSkillClientCmd;
		if (_cmd == null)
			return;
		// Result 1 for the current skill's hash key ends the in-use state and drops queued combos;
		// other results are matched against the transformed dragon's big skill to call
		// BigSkillCastSuccess on the fighting panel.
		if (1 == _cmd.result)
		{
					if (m_TriggerState.SkillData != null && 
					    (_cmd.skill_key.hash_key == m_TriggerState.SkillData.SkillHashKey))
					{
						SetEntityState(EntityStateIndex.ES_USEING_SKILL,false);
						m_TriggerState.Reset();
						m_ComboSkillQueue.Clear();
					}
		}
		//dragon soul translate result handle
		else
		{
			DragonSoulData _dgsData = TSingleton<DragonSoulManager>.Me.CurTransDragonData;
			if (null != _dgsData)
			{
				HashKey bigSkill = _dgsData.RealBigSkill;
				if (_cmd.skill_key.id == bigSkill.id && FightingPanel.Me != null)
				{
					FightingPanel.Me.BigSkillCastSuccess();
				}
			}
		}
	}
	private void OnEntitySpellAnimDeactived(object arg)
	{
		if (m_TriggerState.SkillData == null)
			return;
		// The argument is unboxed as a ushort entry id; only the current skill's animation ending
		// clears the trigger.
		ushort animDeActivedEntryID = (ushort)arg;
		if (animDeActivedEntryID != m_TriggerState.SkillData.SkillEntry.id)
			return;
		ClearSkillTrigger();
	}
	private void ClearSkillTrigger()
	{
		// Also returns to the idle clip and removes MovementState_Praticing from the move flags.
		m_ClearTime = -1.0f;
		m_TriggerState.Reset();
		SetEntityState(EntityStateIndex.ES_USEING_SKILL,false);
		CrossFadeAnimation(EntityUtil.GetEntityIdleClipName(this));
		EntityUtil.SubMoveFlag(this, (uint)MovementState.MovementState_Praticing);
	}

	private void OnRefreshSkillSlotClient(object cmd)
	{
		// Copies the four server slots, then rebuilds the dragon-soul slots from them when
		// transformed.
		ResfeshSkillSlotClientCmd _cmd = (ResfeshSkillSlotClientCmd)cmd;
		if(_cmd == null)
			return;
		for (ushort i = 0; i < 4; i++) {
			m_SkillShortcutKey[i] = _cmd.skillidArr[i];
		}
		OnDragsoulTransIdChanged("DragsoulTransId", null, GetPropertyValue("DragsoulTransId"));
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerShotcutChanged,null);
	}

	public void ChangeShortcutSkill(ushort key,ushort newId)
	{
		if (key <= 0 || key >= 4)
			return;
		m_SkillShortcutKey[key] = newId;
	}

	public void ForeachSkillData(ForeachSkillDataExec exec)
	{
		foreach(var data in m_ClientSkillData.Values)
		{
			exec(data);
		}
	}

	private void SetNewSkillByDragonSoulId(uint id)
	{
		// Each non-zero slot is mapped through the DragonSoulSkillChange table for this soul; an
		// unmapped skill leaves the slot 0, and a mapped one also gets skill data at the original
		// skill's level.
		if (id == 0)
		{
			ReSetSkillByDragonSoulEnd();
			return;
		}
		DragonSoulEntry p = RCD.DragonSoulEntry((int)id);
		if (p == null)
		{
			ReSetSkillByDragonSoulEnd();
			return;
		}

		//前四个快捷键替换放到m_SkillShortcutKeyByDargonSoul里面
		for (int i = 0; i < 4; i++)
		{
			if (0 != m_SkillShortcutKey[i])
			{
				DragonSoulSkillChange entry = RCD.DragonSoulSkillChange (p.SkillChangeId,
				                                                         m_SkillShortcutKey [i]);
				if (entry == null) {
					m_SkillShortcutKeyByDargonSoul [i] = 0;
				} else {
					m_SkillShortcutKeyByDargonSoul [i] = entry.NewSkillId;
					_AddDragonSkillBySkillIdInShortcut (m_SkillShortcutKey[i], entry);
				}
			}
			else
			{
				m_SkillShortcutKeyByDargonSoul[i] = 0;
			}
		}

		// The transformed dragon's translate, end-translate and big skills are added as skill data
		// too.
		DragonSoulData cur = TSingleton<DragonSoulManager>.Me.CurTransDragonData;
		if (cur != null) {
			HashKey translateSkill = cur.RealTranslateSkill;
			if (translateSkill.id != 0) {
				_AddSkillData (translateSkill.id, translateSkill.level);
			}
			translateSkill = cur.RealEndTranslateSkill;
			if (translateSkill.id != 0) {
				_AddSkillData (translateSkill.id, translateSkill.level);
			}
			translateSkill = cur.RealBigSkill;
			if (translateSkill.id != 0) {
				_AddSkillData (translateSkill.id, translateSkill.level);
			}
		}
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerShotcutChanged,null);
	}
	private void _AddDragonSkillBySkillIdInShortcut(ushort skillId,DragonSoulSkillChange dragonSkillChange)
	{
		// Besides the slot skill, its step 2 to 4 combo skills are mapped through the change
		// table, each added at the level of the original step skill.
		ClientSkillData _skilldata = _GetSkillData(skillId);
		if (_skilldata != null) {
			_AddSkillData(dragonSkillChange.NewSkillId,_skilldata.SkillLevel);
		}
		ComboSkillInSameShortcut combo = RCD.ComboSkillInSameShortcut (skillId);
		if (combo == null)
						return;
		List<ushort> skillList = new List<ushort>();
		if (combo.Step2SkillId != 0) {
			skillList.Add(combo.Step2SkillId);
		}
		if (combo.Step3SkillId != 0) {
			skillList.Add(combo.Step3SkillId);
		}
		if (combo.Step4SkillId != 0) {
			skillList.Add(combo.Step4SkillId);
		}
		foreach (ushort _skillId in skillList) {
			DragonSoulSkillChange entry = RCD.DragonSoulSkillChange (dragonSkillChange.id,_skillId);
			if(entry != null)
			{
				ClientSkillData _skilldata2 = _GetSkillData(_skillId);
				if(_skilldata2 != null)
				{
					_AddSkillData(entry.NewSkillId,_skilldata2.SkillLevel);
				}
			}
		}
	}
	private void ReSetSkillByDragonSoulEnd()
	{
		// Removes the replacement slot skills, then the dragon's three extra skills, found per
		// level and indexed by the dragon entry's group.
		for (int i=0; i<4; i++)
		{
			if (0 != m_SkillShortcutKeyByDargonSoul[i])
			{
				m_ClientSkillData.Remove(m_SkillShortcutKeyByDargonSoul[i]);
				m_SkillShortcutKeyByDargonSoul[i] = 0;
			}
		}
		DragonSoulData cur = TSingleton<DragonSoulManager>.Me.CurTransDragonData;
		if (cur != null) {
			DragonSkill entry = RCD.DragonSkill(cur.translate_skill.id,cur.translate_skill.level);
			if (entry!=null)
				m_ClientSkillData.Remove(entry[cur.Entry.Group]);
			entry = RCD.DragonSkill(cur.end_translate_skill.id,cur.end_translate_skill.level);
			if (entry!=null)
				m_ClientSkillData.Remove(entry[cur.Entry.Group]);
			entry = RCD.DragonSkill(cur.big_skill.id,cur.big_skill.level);
			if (entry!=null)
				m_ClientSkillData.Remove(entry[cur.Entry.Group]);
		}
		TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.OnMainPlayerShotcutChanged,null);

	}
}
