/*
 * Runs a motion-trail "snapshot" effect on an entity's avatar, one body part at a time, using the
 * EntityAvatarComponent on the same object to find that part's renderers. On the first start of a
 * part, a static-mesh or skinned-mesh snapshot component is attached to each active child
 * renderer, and the list is cached in that part's MeshSnapState. Later starts reuse the cached
 * list. Each start clears the live ghosts and restarts spawning, and each stop clears them again.
 * Snapping can only start for parts that already have an entry in m_EntitySnapDic; other parts are
 * ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocol;

public class EntitySnapShotComponent : EntityComponent
{
    /// <summary>
    /// Per-part state: the snapshot components created for that part (null until the first
    /// successful start) and whether spawning is currently running.
    /// </summary>
    private class MeshSnapState
    {
        public List<MeshSnapShotBase> SnapList = null;
        public bool IsStarted = false;
    }
    Dictionary<AvatarBodyPart, MeshSnapState> m_EntitySnapDic = new Dictionary<AvatarBodyPart, MeshSnapState>();

    private EntityAvatarComponent m_EntityAwatarComp = null;
    /// <summary>
    /// The component removes itself when the entity has no avatar component, so every later call
    /// can rely on m_EntityAwatarComp being set.
    /// </summary>
    public override void OnInit()
    {
        m_EntityAwatarComp = this.GetComponent<EntityAvatarComponent>();
        if (null == m_EntityAwatarComp)
        {
            GameObject.Destroy(this);
            return;
        }
    }

    //特定BodyPart开启Snap
    public void StartSnap(AvatarBodyPart part)
    {
        MeshSnapState snapState = null;
        m_EntitySnapDic.TryGetValue(part, out snapState);
        if (null == snapState)
            return;

        //已经开始就略过
        if (snapState.IsStarted)
            return;

        //从Struct中获取部件信息
        EntityAvatarComponent.BodyPartObject part_object = m_EntityAwatarComp.get_part(part);
        // The list is built only once per part, so renderers added to the part after the first
        // start are not picked up.
        if(snapState.SnapList == null && part_object != null)
        {
            switch (part)
            {
                // Weapons are static meshes, so each active MeshRenderer child gets a
                // StaticMeshSnapShot. AttachTo returns an existing component, so components never
                // stack on the same object.
                case AvatarBodyPart.MainWeapon:
                case AvatarBodyPart.ViceWeapon:
                    {
                        snapState.SnapList = new List<MeshSnapShotBase>();
                        MeshRenderer[] meshes = part_object.obj.GetComponentsInChildren<MeshRenderer>(false);
                        foreach (MeshRenderer rend in meshes)
                        {
                            StaticMeshSnapShot snap = StaticMeshSnapShot.AttachTo(rend.gameObject);
                            snapState.SnapList.Add(snap);
                        }
                        break;
                    }
                // The skeleton part is skinned, so each SkinnedMeshRenderer child gets a
                // SkinMeshSnapShot, which bakes the current pose into each ghost.
                case AvatarBodyPart.Body_Skeleton:
                    {
                        snapState.SnapList = new List<MeshSnapShotBase>();
                        SkinnedMeshRenderer[] meshes = part_object.obj.GetComponentsInChildren<SkinnedMeshRenderer>(false);
                        foreach (SkinnedMeshRenderer rend in meshes)
                        {
                            SkinMeshSnapShot snap = SkinMeshSnapShot.AttachTo(rend.gameObject);
                            snapState.SnapList.Add(snap);
                        }
                        break;
                    }
                // Body_Mesh and any other part are rejected with an error; the state stays
                // unstarted and its list stays null.
                case AvatarBodyPart.Body_Mesh:
                default:
                    Debug.LogError("Invalid part of Avatar to SnapShot");
                    return;
            }
        }

        // Reached when the avatar has no object for this part yet; the state stays unstarted, so a
        // later call can try again.
        if (null == snapState.SnapList)
            return;

        snapState.IsStarted = true;

        foreach (MeshSnapShotBase snapShotBase in snapState.SnapList)
        {
            // Ghosts left from an earlier run are destroyed at once, so a restart never mixes old
            // and new trails.
            snapShotBase.StopSnapShot(true);
            snapShotBase.StartSnapShot();
        }
    }
    public void StopSnap(AvatarBodyPart part, bool immediate)
    {
        MeshSnapState snapState = null;
        m_EntitySnapDic.TryGetValue(part, out snapState);
        if (null == snapState)
            return;

        // The immediate argument is not used here; every component is stopped with immediate true,
        // which also destroys its live ghosts.
        if (snapState.IsStarted && snapState.SnapList != null)
        {
            foreach (MeshSnapShotBase snapShotBase in snapState.SnapList)
            {
                snapShotBase.StopSnapShot(true);
            }
        }
        snapState.IsStarted = false;
    }

    /// <summary>
    /// Only the three parts that StartSnap accepts are stopped before the state map is cleared.
    /// </summary>
    public override void OnShutDown()
    {
        StopSnap(AvatarBodyPart.Body_Skeleton, true);
        StopSnap(AvatarBodyPart.MainWeapon, true);
        StopSnap(AvatarBodyPart.ViceWeapon, true);
        m_EntitySnapDic.Clear();
        this.m_EntityAwatarComp = null;
    }
    private void OnAvatarAttached(object arg)
    {
        //Do Nothing
    }
}
