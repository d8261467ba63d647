/*
 * Tracks the skill an entity is casting and turns server skill commands into animation, effect and
 * floating damage displays. OnInit creates a fresh SpellState and registers handlers for five
 * entity events. New-attack and attack-reply commands fill SpellState with the skill key, targets,
 * target position, step animation and event layers, then play the step through ActiveExhibit. When
 * the spell has no step animation, its timed effects are scheduled instead. Hit results are shown
 * at once, or, when the running step has hit events, stored per animation and target in
 * m_SpellHurtCache and released in slices by ShowCachedHurtKeyText.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 控制实体法术，保存法术中击中的目标
/// </summary>
public class EntitySpellComponent : EntityComponent
{
	/// <summary>
	/// Falls back to a default SkillKey if m_SpellState is null.
	/// </summary>
	public SkillKey SkillId {
		get {
			if(m_SpellState != null)
				return m_SpellState.m_SkillHashKey;

			return new SkillKey();
		}
	}

	public Vector3 MainTargetPosition {
		get {
			return m_SpellState.m_MainTargetPosition;
		}
	}

	public ulong MainTarget {
		get {
			if(m_SpellState == null)
				return 0;

			return m_SpellState.m_MainTarget;
		}
	}

	/// <summary>
	/// ToArray builds a new array, so callers cannot change the stored target list through it.
	/// </summary>
	public ulong[] Targets {
		get {
			return m_SpellState.m_Targets.ToArray();
		}
	}

	//上次子技能执行的时间戳，用于服务器做同步检查
	public uint SubSkillStampId {
		get {
			return m_SpellState.m_SubSkillStampId;
		}
	}

	/// <summary>
	/// Init and shutdown both replace the state and empty the hurt cache, so no cast data outlives
	/// the entity's previous use. The cached subcomponents may be null.
	/// </summary>
	public override void OnInit ()
	{
		m_SpellState = new SpellState ();

		m_SpellHurtCache.Clear ();
		
		m_compSubSkill = GetComponent<EntitySubSkillComponent> ();
		m_compEffect = GetComponent<EntityEffectComponent> ();

		RegisterEvent ((int)EntityEvent.OnAttackResultSkillClientCmd, new UtilEventHandler (OnAttackResultSkillClientCmd));
		RegisterEvent ((int)EntityEvent.OnRetAttackSkillClientCmd, new UtilEventHandler (OnRetAttackSkillClientCmd));
		RegisterEvent ((int)EntityEvent.OnCasterEffectStateSkillClientCmd, new UtilEventHandler (OnCasterEffectStateSkillClientCmd));
		RegisterEvent ((int)EntityEvent.OnNewAttackSkillClientCmd, new UtilEventHandler (OnNewAttackSkillClientCmd));
		RegisterEvent ((int)EntityEvent.OnAnimationDeactive, new UtilEventHandler (OnAnimationDeactive));
	}

	public override void OnShutDown ()
	{
		m_SpellState = new SpellState ();

		m_SpellHurtCache.Clear ();
	}

	//子动作动画结束
	private void OnAnimationDeactive(object anim_name){
		// Only the end of the current step animation counts. On a match the step is cleared, its
		// event layers are switched off and EntitySpellAnimDeactived is raised with the skill id.
		if(m_SpellState.stepAnim == (string)anim_name)
		{
			m_SpellState.stepAnim = "";
			_OpEventLayer(false);
			TriggerEvent((int)EntityEvent.EntitySpellAnimDeactived, m_SpellState.m_SkillHashKey.id);
		}
	}

	//打开或关闭动画事件层
	private void _OpEventLayer(bool active)
	{
		// stepLayers holds the layer numbers parsed from Spell.Step1Layer; null means there are no
		// layers to toggle.
		if(m_SpellState.stepLayers != null)
		{
			if(active){
				foreach(uint layer in m_SpellState.stepLayers){
					ActiveAnimEventLayer((AnimationEventLayer)layer);
				}
			}
			else{
				foreach(uint layer in m_SpellState.stepLayers){
					DeactiveAnimEventLayer((AnimationEventLayer)layer);
				}
			}
		}
	}

	//处理没有技能动画的特效展现
	private void ActiveNotHaveAnimationExhibit(uint skill_hash_key, Spell spell, uint subSkillStampId, Vector3 targetPos, SkillTarget[] targets)
	{
		// Each NoAnimEffect entry pairs a delay with an effect name; a delay of 0.5 at Time.time
		// 10 schedules the effect for 10.5. Empty names are skipped, and nothing is scheduled when
		// the entity has no EntityEffectComponent.
		if(spell == null)
			return;

		if(m_compEffect){
			List<std_pair<float, string>> datas = spell.NoAnimEffect;
			float time = Time.time;
			
			FixedTimeEntityEffect data;
			foreach(std_pair<float, string> cell in datas)
			{
				if(string.IsNullOrEmpty(cell.second))
					continue;
				
				data = new FixedTimeEntityEffect();
				data.time = time+cell.first;
				data.effect = cell.second;
				data.opt.CasterId = EntityID;
				data.opt.SubSkillStampId = subSkillStampId;
				data.opt.TargetPosition = targetPos;
				data.opt.SkillId = skill_hash_key;
				if(targets != null)
				{
					foreach(SkillTarget skill_tar in targets)
					{
						data.Targets.Add(skill_tar.GetEntityID());
					}
				}
				
				m_compEffect.AddFixedTimePlayEffect(data);
			}
		}
	}

	//展现技能动画
	private void ActiveExhibit()
	{
		// Dead entities and an empty step animation show nothing.
		if(HasEntityState(EntityStateIndex.ES_DEAD))
			return;
		
		if(m_SpellState.stepAnim == "")
			return;
		
		Animation anim = GetAnimation();
		if(null == anim)	
			return;
		
		AnimationState state = anim[m_SpellState.stepAnim];

		if(null != state)
		{
			// 绑定这个动作到这个Layer编号上
			state.layer = 1;
			// The step is put on layer 1 at full weight and rewound to 0, so each cast plays from
			// its start. PlayAnimation still runs when the clip has no state, and the step's event
			// layers are activated afterwards.
			state.weight = 1.0f;
			
			state.time = 0;
			
			ClearAnimationEventAll(m_SpellState.stepAnim);
		}
		
		PlayAnimation(m_SpellState.stepAnim);
		
		_OpEventLayer(true);
	}

	//是否需要调整施法者对准目标
	private bool NeedAdjustRotation()
	{
		// The main player never turns. Entities with a LogicID do not turn if their NpcProperty
		// forbids turning or they have no avatar. After that, players turn unless the skill's
		// ReleaseType is 1, and others turn only when it is 2; an NPC skill with ReleaseType 1
		// does not turn.
		if(IsMainPlayer)
			return false;

		int logicID = (int)GetValueT<uint>("LogicID", 0);
		if(logicID != 0)
		{
			NpcProperty np = RCD.NpcProperty(logicID);
			if(np != null && np.CanNotTurn)
				return false;

			if(null == GetAvatar())
				return false;
		}

		if(m_SpellState == null)
			return false;
		SkillEntry entry = RCD.SkillEntry(m_SpellState.m_SkillHashKey.hash_key);
		if(entry == null)
			return false;

		if(SceneEntryType.SceneEntry_Player == EntityUtil.GetEntityType(this.EntityID))
			return entry.ReleaseType != 1;


		if(2 != entry.ReleaseType)
			return false;

		return true;
	}

	//仅用于技能编辑器中
	public void _editor_PlayExhibit(string anim, uint event_layer)
	{
		// Builds a cast from a fixed target id, the debug target's position if one exists, and a
		// random stamp from 1 to 999999. This lets the editor preview a step without a server
		// command.
		m_SpellState.m_SkillHashKey.hash_key = uint.MaxValue;
		m_SpellState.m_Targets.Clear();
		m_SpellState.m_Targets.Add(20000000001ul);
		m_SpellState.m_MainTarget = 20000000001ul;
		m_SpellState.m_MainTargetPosition = Vector3.zero;
		if(SDEffectDebugTarget.Me)
			m_SpellState.m_MainTargetPosition = SDEffectDebugTarget.Me.transform.position;
		m_SpellState.stepAnim = anim;
		m_SpellState.stepLayers = new uint[]{event_layer};

		m_SpellState.m_SubSkillStampId = (uint)Random.Range(1, 1000000);

		AnimationState state = GetAnimationState(anim);
		if(state)
			state.time = 0;
		
		ActiveExhibit();
	}

	/// <summary>
	/// Attack reply: the skill entry and spell are looked up by id and level. A spell without
	/// Step1Anim only schedules its no-animation effects with stamp 0. Otherwise the first cmd.num
	/// targets are stored, with the first as main target or 0 if there are none.
	/// </summary>
	private void OnRetAttackSkillClientCmd(object arg){
		RetAttackSkillClientCmd cmd = arg as RetAttackSkillClientCmd;
		if(cmd == null)
			return;

		SkillEntry entry = RCD.SkillEntry(cmd.skill_key.id, cmd.skill_key.level);
		if(entry == null)
			return;
		
		Spell spell = RCD.Spell(entry.ResourceID);
		if(spell == null)
			return;

		if(string.IsNullOrEmpty(spell.Step1Anim))
		{
			ActiveNotHaveAnimationExhibit(cmd.skill_key.hash_key, spell, 0, cmd.des_pos.XYZ, cmd.target);
			return;
		}

		m_SpellState.m_SkillHashKey.hash_key = cmd.skill_key.hash_key;
		m_SpellState.m_MainTargetPosition = cmd.des_pos.XYZ;
		m_SpellState.m_Targets.Clear();
		for(int i=0; i < cmd.num; ++i){
			m_SpellState.m_Targets.Add(cmd.target[i].GetEntityID());
		}
		m_SpellState.m_MainTarget = 0;
		if(cmd.num > 0){
			m_SpellState.m_MainTarget = m_SpellState.m_Targets[0];
		}

		if(NeedAdjustRotation()){
			EntityTransComponent comp = GetComponent<EntityTransComponent> ();
			if (comp) {
				comp.FaceToTarget (m_SpellState.m_MainTargetPosition, true);
			}
		}

		// The old step's layers must be switched off before stepLayers is overwritten, or they
		// could no longer be reached to deactivate.
		_OpEventLayer(false);

		m_SpellState.m_SubSkillStampId = 0;

		m_SpellState.m_SpellId = entry.ResourceID;
		m_SpellState.stepAnim = spell.Step1Anim;
		m_SpellState.stepLayers = CoreStringTools.StringToUInts(spell.Step1Layer, '|');
		
		ActiveExhibit();
	}

	/// <summary>
	/// Same flow as the reply handler, but the key is built from id and level, the stamp comes from
	/// cmd.time_stamp, and turning is skipped when the target position is zero.
	/// </summary>
	private void OnNewAttackSkillClientCmd(object arg){
		NewAttackSkillClientCmd cmd = arg as NewAttackSkillClientCmd;
		if(cmd == null)
			return;
		
		SkillEntry entry = RCD.SkillEntry(cmd.skill_id, cmd.skill_level);
		if(entry == null)
			return;
		
		Spell spell = RCD.Spell(entry.ResourceID);
		if(spell == null)
			return;

		if(string.IsNullOrEmpty(spell.Step1Anim))
		{
			SkillKey key = new SkillKey();
			key.id = cmd.skill_id;
			key.level = cmd.skill_level;
			ActiveNotHaveAnimationExhibit(key.hash_key, spell, cmd.time_stamp, cmd.des_pos.XYZ, cmd.target);
			return;
		}

		m_SpellState.m_SkillHashKey.id = cmd.skill_id;
		m_SpellState.m_SkillHashKey.level = cmd.skill_level;

		//Npc释放的技能记录下来，还原的时候按照这个条件判定
		SceneEntryType entry_type = EntityUtil.GetEntityType(this.EntityID);
		// For NPC and UI entities, the server verify key is stored against the skill hash key in
		// the subskill component.
		if(SceneEntryType.SceneEntry_NPC == entry_type || SceneEntryType.SceneEntry_UI == entry_type)
		{
			if(null != m_compSubSkill)
			{
				m_compSubSkill.SetNpcVerifyKey(m_SpellState.m_SkillHashKey.hash_key, cmd.verify_key);
			}
		}
		m_SpellState.m_MainTargetPosition = cmd.des_pos.XYZ;
		m_SpellState.m_Targets.Clear();
		for(int i=0; i < cmd.target_num; ++i){
			m_SpellState.m_Targets.Add(cmd.target[i].GetEntityID());
		}
		m_SpellState.m_MainTarget = 0;
		if(cmd.target_num > 0){
			m_SpellState.m_MainTarget = m_SpellState.m_Targets[0];
		}
		
		if(NeedAdjustRotation() && Vector3.zero != m_SpellState.m_MainTargetPosition){
			EntityTransComponent comp = GetComponent<EntityTransComponent> ();
			if (comp) {
				comp.FaceToTarget (m_SpellState.m_MainTargetPosition);
			}
		}

		_OpEventLayer(false);
		
		m_SpellState.m_SubSkillStampId = cmd.time_stamp;

		m_SpellState.m_SpellId = entry.ResourceID;
		m_SpellState.stepAnim = spell.Step1Anim;
		m_SpellState.stepLayers = CoreStringTools.StringToUInts(spell.Step1Layer, '|');
		
		ActiveExhibit();
	}

	//仅用于技能编辑器中触发法术特效
	public void ExhibitSpell(Spell spell)
	{
		if(null == spell)
			return;

		if(string.IsNullOrEmpty(spell.Step1Anim))
		{
			ActiveNotHaveAnimationExhibit(0, spell, 0, Vector3.zero, null);
			return;
		}

		m_SpellState.m_SpellId = spell.id;
		m_SpellState.stepAnim = spell.Step1Anim;
		m_SpellState.stepLayers = CoreStringTools.StringToUInts(spell.Step1Layer, '|');
		
		ActiveExhibit();
	}

	//用新的技能飘字命令，暂时没做什么
	private void OnAttackResultSkillClientCmd(object arg){
	}

	/// <summary>
	/// Stops when the target has no base component or its NpcProperty disables hurt text. A
	/// create_patrol flag only raises EntityHurtDecHp with the value. A target at the zero position
	/// and a dodge show nothing.
	/// </summary>
	public static void ShowHurtText(uint hurt_type, ulong target_id, ulong caster_id, uint hurt_value){

		//处理特效战斗字体
		EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (target_id);
		if (null == entityBase) {
			return;
		}

		//判定是否显示伤害数值
		uint val = entityBase.GetValueT<uint>("LogicID", 0);
		NpcProperty np = RCD.NpcProperty ((int)val);
		if (np != null && np.ShowHurtText == 0) {
			return;
		}

		if ((HurtTypeProperty.create_patrol & hurt_type) != 0) {
			entityBase.TriggerEvent((int)EntityEvent.EntityHurtDecHp, hurt_value);

			return;
		}

		Vector3 position = EntityUtil.GetEntityPosition (target_id);

		if (Vector3.zero == position) {
			return;
		}

		//处理原技能飘字
		if ((hurt_type & (int)HurtTypeProperty.dodge) != 0) {		//闪
			return;
		}

		// With the miss bit set, EntityHurtDecHp fires unless backattack is set without critical.
		// Without the miss bit, no HP event is raised here.
		if ((hurt_type & (int)HurtTypeProperty.miss) != 0) {
			if ((hurt_type & (int)HurtTypeProperty.backattack) != 0) {
				if ((hurt_type & (int)HurtTypeProperty.critical) != 0) {
					entityBase.TriggerEvent((int)EntityEvent.EntityHurtDecHp, hurt_value);
				}
			}
			else {
				entityBase.TriggerEvent((int)EntityEvent.EntityHurtDecHp, hurt_value);
			}
		}

		if (caster_id == EntityManager.Me.GetPlayerId() && TopDepthPanel.Me != null) {
			FightTopDepthPanel.Me.OnPlayerDamageGenerate();
		}
		
		SeparateDamage (hurt_type, target_id, caster_id, hurt_value);
	}

	//根据特效动画的时间戳，确定状态飘字的显示
	public void ShowCachedHurtKeyText(string anim_name, ulong target_id){
		// Each call releases HurtValueOnce, capped at what remains. A value of 100 over 3 hit
		// events releases 33, 33 and 33, and a fourth call releases the last 1.
		SpellHurtCache cache = null;
		m_SpellHurtCache.TryGetValue (new std_pair<string, ulong>(anim_name, target_id), out cache);
		if (cache == null) {
			return;
		}
		
		// An exhausted entry shows nothing but stays in the dictionary until a new result for the
		// same key replaces it.
		if (cache.HurtValue <= 0) {
			return;
		}
		
		uint show_value = cache.HurtValueOnce;
		if(show_value > cache.HurtValue)
			show_value = cache.HurtValue;
		cache.HurtValue -= show_value;

		// The slice is already deducted, so a missing target still consumes it.
		EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (target_id);
		if (null == entityBase) {
			return;
		}

		ShowHurtText (cache.HurtType, target_id, cache.casterId, show_value);

		//检查一下，如果剩余值为0了，有可能没收到动画结束，强制发送动画结束事件给目标实体
		if(cache.HurtValue == 0 && entityBase.HasEntityState(EntityStateIndex.ES_STIFF)){
			entityBase.TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
		}
	}

	//处理单动作播放的展现
	private void PlayNotHaveAnimationHurtExhibit(EffectStateSkillClientCmd result)
	{
		// Shows the text, then plays the spell's NoAnimHurtEffect on the target. With
		// NoAnimHitBack set, it plays the hurt-back animation (an empty name when no list is
		// given) or the listed hurt animations. Otherwise a target in state 1 gets the death
		// event, and any other target plays the list.
		ShowHurtText (result.flag, result.target.GetEntityID(), result.caster.GetEntityID(), result.value);

		EntityEffectComponent comp_target_effect = EntityManager.Me.GetEntityComponent<EntityEffectComponent>(result.target.GetEntityID());
		if(null == comp_target_effect)
			return;

		SkillEntry entry = RCD.SkillEntry(result.skill_id, result.skill_level);
		if(null == entry)
			return;

		// Looks up the spell of the skill_id in the result.
		Spell spell = RCD.Spell(entry.ResourceID);
		if(null == spell){
			if(comp_target_effect.HasEntityState(1))
				comp_target_effect.TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);
			return;
		}

		//播放受击特效
		List<string> effect = new List<string>(spell.NoAnimHurtEffect.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries));
		EffectOptionParameter opt = new EffectOptionParameter();
		comp_target_effect.TriggerEffect(effect, opt);

		//播放持续受击动画
		if(0 != spell.NoAnimHitBack)
		{
			if(string.IsNullOrEmpty(spell.NoAnimHurtAnim)){
				comp_target_effect._PlayHurtBackAnimation ("");
			}
			else{
				List<string> anims = new List<string>(spell.NoAnimHurtAnim.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries));
				comp_target_effect._PlayHurtAnimations(anims, true);
			}
		}
		else{
			if(comp_target_effect.HasEntityState(1)){
				comp_target_effect.TriggerEvent((int)EntityEvent.OnPlayDeathAnimation, null);			
			}
			else{
				List<string> anims = new List<string>(spell.NoAnimHurtAnim.Split(new char[]{'|'}, System.StringSplitOptions.RemoveEmptyEntries));
				comp_target_effect._PlayHurtAnimations(anims, false);
			}
		}
	}

	private void OnCasterEffectStateSkillClientCmd (object cmd)
	{
		if (cmd == null)
			return;

		EffectStateSkillClientCmd result = (EffectStateSkillClientCmd)cmd;
		// Results with a nonzero effect_id are ignored.
		if(result.effect_id != 0)
			return;

		if ((HurtTypeProperty.create_patrol & result.flag) != 0) {
			EntityUtil.TriggerEntityEvent(result.target.GetEntityID(), (int)EntityEvent.EntityHurtDecHp, result.value);

			return;
		}

		//检查是否是额外的子技能，否则直接播放受击
		if(result.skill_id != m_SpellState.m_SkillHashKey.id || string.IsNullOrEmpty(m_SpellState.stepAnim))
		{
			PlayNotHaveAnimationHurtExhibit(result);
			return;
		}

		std_pair<string, ulong> key = new std_pair<string, ulong> (m_SpellState.stepAnim, result.target.GetEntityID());
		// An older entry for the same animation and target is dropped first; Dictionary.Add would
		// throw on a duplicate key.
		m_SpellHurtCache.Remove (key);

		//根据动画事件中的被击事件个数确定，要对目标发生几次数值修改事件
		AnimationEventTrigger trigger = GetComponent<AnimationEventTrigger> ();
		// cnt counts the HitEffectTrigger and FlyEffectHitTrigger events on the step clip; it is 0
		// without an AnimationEventTrigger.
		uint cnt = 0;
		if (null != trigger) {
			cnt = (uint)trigger.GetActivedEventByFuncType(m_SpellState.stepAnim, AnimationEventGlobal.EventFuncType.HitEffectTrigger, false).Count;
			cnt += (uint)trigger.GetActivedEventByFuncType(m_SpellState.stepAnim, AnimationEventGlobal.EventFuncType.FlyEffectHitTrigger, false).Count;
		}

		//记录击中的目标
		if(!m_SpellState.m_Targets.Contains(key.second))
		{
			m_SpellState.m_Targets.Add(key.second);
			if(0 == m_SpellState.m_MainTarget)
				m_SpellState.m_MainTarget = key.second;
		}

		if (cnt == 0) {
			ShowHurtText (result.flag, result.target.GetEntityID(), result.caster.GetEntityID(), result.value);
			return;
		}

		SpellHurtCache cache = new SpellHurtCache();
		cache.SkillId = result.skill_id;
		cache.HurtType = result.flag;
		cache.HurtValue = result.value;
		// Integer division: a value of 100 with cnt 3 gives 33 per slice, and the leftover 1 needs
		// one more release.
		cache.HurtValueOnce = result.value/cnt;
		cache.HurtKeyCount = cnt;
		cache.casterId = result.caster.GetEntityID();

		m_SpellHurtCache.Add(key, cache);
	}

	//参与特效的点线面需要用到的伤害数值飘字
	static void SeparateDamage(uint hurt_type, ulong target_id, ulong caster_id, uint hurt_value)
	{

		if((hurt_type & (int)HurtTypeProperty.critical) != 0
		   && (hurt_type & (int)HurtTypeProperty.backattack) == 0) {
			uint damge = hurt_value ;
			// Backattack is always clear in this branch, so the shown value is doubled: 150
			// becomes 300.
			if ((hurt_type & (int)HurtTypeProperty.backattack) == 0) {
				damge = 2 * hurt_value;
			}

			EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (caster_id);
			if (null != entityBase) {
				NewFontEffect effectInfo = GetNewFontEffect (EntityManager.Me.GetPlayerId() == target_id, (uint)HurtTypeProperty.critical);
				DamageDisplayInfo displayInfo = new DamageDisplayInfo () {
					val = damge, stayTime = 0.2f, 
					info = GetFontEffectInfo(effectInfo)
				};
				if (effectInfo != null) {
					displayInfo.effectid = effectInfo.Id;
				}
				GameObject obj = EntityManager.Me.GetEntity (target_id);
				if (null != obj) {
					displayInfo.entityTrans = obj.transform;
				}
			
				TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.ShowDamageDisplayInfo, displayInfo);
			}
		}

		if((hurt_type & (int)HurtTypeProperty.backattack) != 0 
		   && (hurt_type & (int)HurtTypeProperty.critical) == 0) {
			EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (caster_id);
			if (null != entityBase) {
				NewFontEffect effectInfo = GetNewFontEffect (EntityManager.Me.GetPlayerId() == target_id, (uint)HurtTypeProperty.backattack);
				DamageDisplayInfo displayInfo = new DamageDisplayInfo () {
					val = 0, stayTime = 0.5f,
					info = GetFontEffectInfo(effectInfo)
				};
				if (effectInfo != null) {
					displayInfo.effectid = effectInfo.Id;
				}
				GameObject obj = EntityManager.Me.GetEntity (target_id);
				if (null != obj) {
					displayInfo.entityTrans = obj.transform;
				}

				TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.ShowDamageDisplayInfo, displayInfo);
			}
		}

		if((HurtTypeProperty.absorb & hurt_type) != 0) {
			EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (caster_id);
			if (null != entityBase) {
				NewFontEffect effectInfo = GetNewFontEffect (EntityManager.Me.GetPlayerId() == caster_id, (uint)HurtTypeProperty.absorb);
				DamageDisplayInfo displayInfo = new DamageDisplayInfo () {
					val = hurt_value, stayTime = 0.2f,
					info = GetFontEffectInfo(effectInfo)
				};
                //左右互搏
                if (EntityUtil.GetEntityType(caster_id) == SceneEntryType.SceneEntry_Player &&
                    EntityUtil.GetEntityType(target_id) == SceneEntryType.SceneEntry_NPC)
                {
                    displayInfo.val = hurt_value / 5;
                }

				if (effectInfo != null) {
					displayInfo.effectid = effectInfo.Id;
				}
				GameObject obj = EntityManager.Me.GetEntity (caster_id);
				if (null != obj) {
					displayInfo.entityTrans = obj.transform;
				}

				TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.ShowDamageDisplayInfo, displayInfo);
			}
		}

		if((HurtTypeProperty.rebound & hurt_type) != 0) {
			EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (caster_id);
			if (null != entityBase) {
				NewFontEffect effectInfo = GetNewFontEffect (EntityManager.Me.GetPlayerId() == caster_id, (uint)HurtTypeProperty.rebound);
				DamageDisplayInfo displayInfo = new DamageDisplayInfo () {
					val = hurt_value, stayTime = 0.2f,
					info = GetFontEffectInfo(effectInfo)
				};
				if (effectInfo != null) {
					displayInfo.effectid = effectInfo.Id;
				}
				GameObject obj = EntityManager.Me.GetEntity (caster_id);
				if (null != obj) {
					displayInfo.entityTrans = obj.transform;
				}

				TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.ShowDamageDisplayInfo, displayInfo);
			}
		}

		if (0 != (hurt_type & (uint)HurtTypeProperty.miss)) {
			EntityBaseComponent entityBase = EntityManager.Me.GetEntityComponent<EntityBaseComponent> (target_id);
			if (null != entityBase) {
				bool parry = 0 != (hurt_type & (uint)HurtTypeProperty.backattack);
				bool backattack = 0 != (hurt_type & (uint)HurtTypeProperty.critical);
				//仅处理一起出现，或都未出现时
				if(parry == backattack)
				{
                    NewFontEffect effectInfo = GetNewFontEffect(EntityManager.Me.GetPlayerId() == target_id, (uint)HurtTypeProperty.none);
					DamageDisplayInfo displayInfo = new DamageDisplayInfo(){val = hurt_value, stayTime = 0.2f, info = GetFontEffectInfo(effectInfo)};
					if(effectInfo != null){
						displayInfo.effectid = effectInfo.Id;
					}
					GameObject obj = EntityManager.Me.GetEntity(target_id);
					if(null != obj){
						displayInfo.entityTrans = obj.transform;
					}
					
					TSingletonX<UtilGlobalEvent>.Me.TriggerEvent((int)GlobalEvent.ShowDamageDisplayInfo, displayInfo);
				}
			}
		}
	}

	//获取飘字特效
	public static NewFontEffect GetNewFontEffect(bool isSelf, uint flag)
	{
		// Ids 1–5 are for the local player and 6–10 for others, and the first matching bit wins.
		// The order differs: critical|backattack gives 4 for self but 8 for others, and no bits
		// give 1 or 6.
		ushort effectid = 0;
		if(isSelf)
		{
			if((flag & (int)HurtTypeProperty.backattack) != 0){		//背击
				effectid = 4;
			}else if((flag & (int)HurtTypeProperty.critical) != 0){		//暴击
				effectid = 3;
			}else if((flag & (int)HurtTypeProperty.rebound) != 0){		//反击
				effectid = 5;
			}
			else if((flag & (int)HurtTypeProperty.hurt) != 0 || (flag & (int)HurtTypeProperty.absorb) != 0){		//伤害,吸收
				effectid = 2;
			}
			else{
				effectid = 1;
			}
		}
		else{			
			if((flag & (int)HurtTypeProperty.critical) != 0){		//暴击
				effectid = 8;
			}else if((flag & (int)HurtTypeProperty.rebound) != 0){		//反击
				effectid = 10;
			}else if((flag & (int)HurtTypeProperty.backattack) != 0){		//背击
				effectid = 9;
			}else if((flag & (int)HurtTypeProperty.hurt) != 0 || (flag & (int)HurtTypeProperty.absorb) != 0){		//伤害,吸收
				effectid = 7;
			}
			else{
				effectid = 6;
			}
		}
		
		return RCD.NewFontEffect(effectid);
	}

	//取效果图
	public static AirtFontText.AirtTextInfo GetFontEffectInfo(NewFontEffect effect)
	{
		if(effect == null){
			return null;
		}

		AirtFontText.AirtTextInfo info = new AirtFontText.AirtTextInfo();
		// FontSize is stored in tenths, so 12 gives a scale of 1.2. The color is parsed from the
		// text starting at index 1.
		info.fontScale = effect.FontSize / 10f;
		info.fontColor = NGUIText.ParseColor (effect.FontColor, 1);
		info.frontSpr = effect.FrontSpr;
		info.prefix = effect.Prefix;
		info.atlas = PanelManager.GetAtlas (effect.AtlasName);

		return info;
	}

	public SpellState m_SpellState = new SpellState();

	/// <summary>
	/// Maps (step animation name, target id) to pending damage, which is released in slices as the
	/// clip's hit events play.
	/// </summary>
	private Dictionary<std_pair<string, ulong>, SpellHurtCache> m_SpellHurtCache = new Dictionary<std_pair<string, ulong>, SpellHurtCache>();

	private EntitySubSkillComponent m_compSubSkill;
	private EntityEffectComponent m_compEffect;
}
