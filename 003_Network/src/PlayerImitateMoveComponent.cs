/*
 * Makes an entity wander like a player along patrol paths taken from scene config 1000's global
 * patrol list. The paths are cached in a static list shared by every instance. On init it picks a
 * random path, places the entity at the path's first point and walks point by point using NavMesh
 * paths. At each point it waits a random time on a one-shot timer. After the last point it
 * switches to a different random path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class PlayerImitateMoveComponent : EntityComponent
{
    private EntityTransComponent m_compTrans;
	
    private List<Vector3> MovePath = null;
    private int moveStep;
    private Vector3 CurPoint = Vector3.zero;
    private float CurStayTime = -1.0f;
    private float stayTime;
    private bool moveToNext = true;
    private int movepathId;
	/// <summary>
	/// Built once per process and never cleared, so all instances share the same parsed paths.
	/// </summary>
	private static List<List<Vector3>> allMovePath = new List<List<Vector3>>();

	/// <summary>
	/// Returns at once after the first successful build. Entries with an empty patrol string or no
	/// parsed points are skipped, so every cached path has at least one point.
	/// </summary>
	private static void BuildAllMovePath()
	{
		if (allMovePath.Count > 0)
		{
			return;
		}
        SceneConfig sc = TSingleton<NpcConfigManager>.Me.GetSceneConfig(1000);
		if (sc == null)
		{
			return;
		}
        foreach (var vp in sc.GlobalPatrol)
        {
            if (string.IsNullOrEmpty(vp.patrol))
            {
                continue;
            }

			List<Vector3> vec3s = new List<Vector3>();
			PatrolPath.parse_partol_list(vec3s, vp.patrol);
			List<Vector3> newPath = new List<Vector3>(vec3s);
			if (newPath.Count > 0)
			{
				allMovePath.Add(newPath);
			}
		}
	}

	public override void OnInit()
	{
		m_compTrans = null;
		MovePath = null;
		CurPoint = Vector3.zero;
		moveStep = 0;
		moveToNext = true;
		stayTime = 0;
		movepathId = 0;
		BuildAllMovePath();
		if(allMovePath.Count <= 0)
		{
			return;
		}
		
		m_compTrans = base.GetComponent<EntityTransComponent>();
        StartImitateMove();
	}

	/// <summary>
	/// Teleports to point 0 of a random path, then walks toward point 1.
	/// </summary>
	public void StartImitateMove()
	{
		movepathId = UnityEngine.Random.Range(0, allMovePath.Count);
		MovePath = new List<Vector3>(allMovePath[movepathId]);
		EntityBaseComponent EntityBase = base.GetComponent<EntityBaseComponent>();

		moveStep = 0;
		
		EntityUtil.ForceSetPosition(EntityBase, MovePath[moveStep]);

		moveToNext = true;
		moveStep = 1;
		ImitatePlayerMove();

	}

	public override void OnShutDown()
	{
		m_compTrans = null;
		MovePath = null;
		CurPoint = Vector3.zero;
		moveStep = 0;
		moveToNext = true;
		stayTime = 0;
		movepathId = 0;
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnStayTimeCountDown));
	}

	void OnDestroy()
	{
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnStayTimeCountDown));
	}

	public void ImitatePlayerMove()
	{
		if (!moveToNext)
		{
			return;
		}

		if (null == m_compTrans || null == MovePath)
		{
			return;
		}
		if (moveStep >= MovePath.Count)
		{
			return;
		}
		CurPoint = MovePath[moveStep];
		// Intermediate points wait 0 to 15 seconds and the last point 10 to 50. Only a stay time
		// of 0 or less advances straight to the next point on arrival.
		CurStayTime = moveStep < (MovePath.Count -1 ) ? UnityEngine.Random.Range(0.0f, 15.0f) : UnityEngine.Random.Range(10.0f, 50.0f);

        var pts = new List<Vector3>();
        // With no NavMesh path, FollowPath is not called, so no arrival callback comes and the
        // walk stops here.
        if (EntityUtil.NavMeshFindPath(this.transform.position, CurPoint, pts))
        {
            m_compTrans.FollowPath(pts, new OnArrivedDestination(OnPointArrived));
            m_compTrans.ArrivedPlayStopAnim = true;
        }
	}

	/// <summary>
	/// A positive stay blocks further moves and schedules OnStayTimeCountDown. Past the last point,
	/// a different path is loaded starting at index 0, and the entity walks to it without
	/// teleporting.
	/// </summary>
	void OnPointArrived()
	{
		if (CurStayTime > 0.0f)
		{
			moveToNext = false;
			EntityUtil.SetMoveFlag(this, 1u);
			UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnStayTimeCountDown));
			UtilGlobalTimer._AddOnceTimer(CurStayTime, new UtilTimer.OnTimerCallback(this.OnStayTimeCountDown), false);
			return;
		}
		
		moveToNext = true;
		moveStep++;
		if (moveStep > MovePath.Count -1 )
		{
			moveStep = 0;
			movepathId = RandomOtherPath();
			MovePath = new List<Vector3>(allMovePath[movepathId]);
		}
		
		ImitatePlayerMove();
	}

	/// <summary>
	/// Same advance as OnPointArrived after a stay. It also reloads a path when MovePath is null.
	/// </summary>
	void OnStayTimeCountDown()
	{
		if(allMovePath.Count <= 0)
		{
			return;
		}
		moveToNext = true;
		moveStep++;
		if (null == MovePath || moveStep > MovePath.Count -1)
		{
			moveStep = 0;
			movepathId = RandomOtherPath();
			MovePath = new List<Vector3>(allMovePath[movepathId]);
		}
		UtilGlobalTimer._RemoveTimer(new UtilTimer.OnTimerCallback(this.OnStayTimeCountDown));
		ImitatePlayerMove();
	}

	/// <summary>
	/// Re-rolls until the result differs from the current path; with a single path it returns 0
	/// without looping.
	/// </summary>
	int RandomOtherPath()
	{
		if(allMovePath.Count <= 0)
		{
			return 0;
		}
		int ret = UnityEngine.Random.Range(0, allMovePath.Count);
		while (ret == movepathId && allMovePath.Count > 1)
		{
			ret = UnityEngine.Random.Range(0, allMovePath.Count);
		}
		
		return ret;
	}


}
