/*
 * Maps a skill's RangeType to one handler per range shape that gathers target entity ids. Every
 * handler currently returns null, while an unrecognised type returns an empty list, so callers
 * must handle both. SkillRangeCollector holds a center, distance bounds, a range, a layer and a
 * target list. Its Collect passes each entity to Filter, which returns true and adds no ids.
 */
using UnityEngine;
using System.Collections.Generic;

using System;

public static class SkillRangeUtil
{
	public class SkillRangeCollector
	{
		public Vector3 m_Center = Vector3.zero;
		public int m_MinDist = 0;
		public int m_MaxDist = 0;
		public int m_Range = 0;
		/// <summary>
		/// Unity layers run from 0 to 31, so -1 matches no GameObject until it is set.
		/// </summary>
		public int m_Layer = -1;
		public List<UInt64> m_Target = new List<UInt64>();

		public void Collect()
		{
			// Calls Filter once for each entity EntityManager visits.
			EntityManager.Me.ForeachEntities(new ForeachEntityExec(this.Filter));
		}

		public virtual bool Filter(EntityComponent entity)
		{
			if (entity.gameObject.layer == this.m_Layer)
			{
			}
			return true;
		}
	}

	/// <summary>
	/// Picks the handler from the entry's RangeType, cast from the table's integer value.
	/// </summary>
	public static List<UInt64> GatherTarget( SkillEntry entry , SkillSpellEvent spell_event )
	{
		SkillRangeType rangeType = (SkillRangeType)entry.RangeType ;
		switch (rangeType)
		{		
			case SkillRangeType.SkillRangeType_SelectEnemy :
				return SkillRangeUtil.Call_SkillRangeType_SelectEnemy( entry , spell_event ) ;

			case SkillRangeType.SkillRangeType_Circle :
				return SkillRangeUtil.Call_SkillRangeType_Circle( entry , spell_event ) ;

			case SkillRangeType.SkillRangeType_Line :
				return SkillRangeUtil.Call_SkillRangeType_Line( entry , spell_event ) ;

			case SkillRangeType.SkillRangeType_Self :
				return SkillRangeUtil.Call_SkillRangeType_Self( entry , spell_event ) ;

			case SkillRangeType.SkillRangeType_Sector :
				return SkillRangeUtil.Call_SkillRangeType_Sector( entry , spell_event ) ;

			case SkillRangeType.SkillRangeType_HalfCircle :
				return SkillRangeUtil.Call_SkillRangeType_HalfCircle( entry , spell_event ) ;

			case SkillRangeType.SkillRangeType_CurrentSelect :
				return SkillRangeUtil.Call_SkillRangeType_CurrentSelect( entry , spell_event) ;

			case SkillRangeType.SkillRangeType_BidirectionalLine :
				return SkillRangeUtil.Call_SkillRangeType_BidirectionalLine( entry , spell_event );
		}

		/// error
		return new List<UInt64>() ;
	}
	
	/// <summary>
	/// Each handler here returns null for any entry and event.
	/// </summary>
	public static List<UInt64> Call_SkillRangeType_SelectEnemy( SkillEntry entry , SkillSpellEvent spell_event )
	{
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_Circle( SkillEntry entry , SkillSpellEvent spell_event )
	{
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_Line( SkillEntry entry , SkillSpellEvent spell_event )
	{		
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_Self( SkillEntry entry , SkillSpellEvent spell_event )
	{
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_Sector( SkillEntry entry , SkillSpellEvent spell_event )
	{
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_HalfCircle( SkillEntry entry , SkillSpellEvent spell_event )
	{
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_CurrentSelect( SkillEntry entry , SkillSpellEvent spell_event)
	{
		return null ;
	}

	public static List<UInt64> Call_SkillRangeType_BidirectionalLine(SkillEntry entry, SkillSpellEvent spell_event)
	{
		return null;
	}
}
