/*
 * Holds an entity's core identity and state: a 64-bit ID that registers the owning GameObject with
 * EntityManager, a bit set of entity states, and default property values added during
 * pre-initialisation. Changes to SceneEntryState go through OnSceneEntryStateChanged, which keeps
 * the dead flag in step. On shutdown the ID is unregistered and a global event is raised. A second
 * component answers FX curve-animation callbacks by seeding the starting value of each curve.
 */
using System.Collections;
using UnityEngine;

public sealed class EntityBaseComponent : EntityComponent
{	
	ulong m_entityId = 0;
	public ulong get_entityid()
	{
		return m_entityId;
	}
	
	/// <summary>
	/// Setting the ID it already has does nothing; setting any other nonzero ID also adds the
	/// GameObject to EntityManager.
	/// </summary>
	public void set_entityid( ulong id )
	{
		if( m_entityId == id )
		{
			return ;
		}
		
		// Passing 0 does not register anything: the type part of the old ID is kept and the rest
		// is zeroed through MakeEntityID.
		if( 0 == id )
		{
			m_entityId = EntityUtil.MakeEntityID( EntityUtil.GetEntityType( m_entityId ), 0 );
			return ;
		}

		m_entityId = id;
		if( 0 != m_entityId )
		{
			EntityManager.Me.AddEntity(gameObject);
		}
	}

    /// <summary>
    /// One flag per EntityStateIndex, sized to ES_MAX_NUM; all flags are cleared in OnPreInit.
    /// </summary>
    public BitArray m_EntityState = new BitArray(EntityStateIndex.ES_MAX_NUM);

	public override void OnPreInit()
    {
	    m_EntityState.SetAll( false );

		SetAddProperty("ModelName", "");
		SetAddProperty("MainWeaponName", "");
		SetAddProperty("ViceWeaponName", "");
		SetAddProperty("ModelScale", (float)(1) );
		SetAddProperty("WeaponScale", (float)(1) );
        SetAddProperty("BodyLevel", (uint)(0) );
		SetAddProperty("EntityName", string.Empty );
		SetAddProperty("BoolState", (uint)0 );
        SetAddProperty("RolePos", Vector3.zero );
        SetAddProperty("MoveSpeed", (float)0 );
        SetAddProperty("Direction", (float)0 );
		SetAddProperty("EntityRadius", 0.01f );
		
		SetAddProperty("SceneEntryState", SceneEntryState.SceneEntryState_Normal );
		// Subscribed after the default is added, so later SceneEntryState writes set or clear
		// ES_DEAD.
		ConnectProperty("SceneEntryState", OnSceneEntryStateChanged);
    }
	
	public override void OnShutDown ()
	{
		EntityManager.Me.RemoveEntity(m_entityId);
		
		// The shutdown event is raised only while the UtilGlobalEvent singleton still exists.
		if( null != TSingletonX<UtilGlobalEvent>.Me )
		{
			TSingletonX<UtilGlobalEvent>.Me.TriggerEvent(GlobalEvent.OnEntityShutDown, m_entityId);
		}
	}
	
	/// <summary>
	/// Always writes the flag but raises EntityStateChanged only on a real change, e.g. ES_DEAD
	/// going false to true sends old=false, new=true, and setting true again sends nothing.
	/// </summary>
	public void set_entity_state( int entityStateIndex, bool bState )
	{
		bool oldState =  m_EntityState[entityStateIndex];
		m_EntityState[entityStateIndex] = bState;
		if( oldState != bState )
		{
			EntityStateChangedInfo esci;
			esci.entityStateIndex = entityStateIndex;
			esci.oldState = oldState;
			esci.newState = bState;
			base.TriggerEvent((int)EntityEvent.EntityStateChanged, esci);
		}
	}
	
	void OnSceneEntryStateChanged(string property, object oldVal, object newVal)
	{
		SceneEntryState state = (SceneEntryState)newVal;
		if( ( SceneEntryState.SceneEntryState_Death == state ) ||
			( SceneEntryState.SceneEntryState_Ghost == state ) )
		{
			SetEntityState(EntityStateIndex.ES_DEAD, true);
		}
		else
		{
			(this as EntityBaseComponent).SetEntityState(EntityStateIndex.ES_DEAD, false);
		}

	}	
}

public class EntityEffectFXComponent : EntityComponent, IFXCurveAnimationHandler
{	
	//IFXCurveAnimationHandler begin
	public void OnCurveAnimation_Init (string curve_name, FXInfoCurve.APPLY_TYPE apply_type, ref Vector4 value, ref float value_scale)
	{
		// Parameter and colour curves start from zero and alpha curves from one; other apply types
		// leave value as passed.
		if( FXInfoCurve.APPLY_TYPE.FX_INFO_PARAM == apply_type )
		{
			value = Vector4.zero;
		}
		else if( FXInfoCurve.APPLY_TYPE.FX_INFO_COLOR == apply_type )
		{
			value = Vector4.zero;
		}
		else if( FXInfoCurve.APPLY_TYPE.FX_INFO_ALPHA == apply_type )
		{
			value = Vector4.one;
		}
	}
	
	public void OnCurveAnimation_Update (string curve_name, FXInfoCurve.APPLY_TYPE apply_type, Vector4 value)
	{
	}
	
	public void OnCurveAnimation_End()
	{
	}
	//IFXCurveAnimationHandler end
}
