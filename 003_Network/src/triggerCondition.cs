using UnityEngine;

public class TriggerCondition
{
	// maybe there is a intent to remove.
	public virtual void remove()
	{}

	/// <summary>
	/// The base condition never fires. Subclasses override this.
	/// </summary>
	public virtual bool detect()
	{
		return false;
	}
}

public class TriggerCondition_EntityInRegion : TriggerCondition
{
	public ulong m_EntityId;	// 实体uid
	public Vector3 m_RegionPos;	// minium value
	public Vector3 m_RegionSize;	// 方体值
	public float RotateY;	// 区域旋转角度。

	public TriggerCondition_EntityInRegion()
	{
		m_RegionPos = Vector3.zero;
		m_RegionSize = Vector3.one;
	}

	public override bool detect()
	{
		return base.detect();
	}
}
