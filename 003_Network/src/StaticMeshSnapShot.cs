/*
 * Static-mesh variant of the snapshot trail: each ghost is a new root GameObject whose MeshFilter
 * shares the source's mesh and whose MeshRenderer uses the snapshot material. The ghost is placed
 * by blending between the recorded pose and the renderer's current transform. Start requires both
 * a MeshFilter and a MeshRenderer, stores the first pose, falls back to the shared material and
 * sets the lifetime and spawn interval. The base class decides when ghosts are spawned and
 * removed.
 */
using UnityEngine;

public class StaticMeshSnapShot : MeshSnapShotBase
{
    private MeshFilter m_MeshFilter = null;
    private MeshRenderer m_MeshRender = null;
    public override Material SnapMaterial
    {
        set
        {
            base.SnapMaterial = value;
        }
        get
        {
            // The getter prefers the assigned material and otherwise returns the renderer's
            // material.
            if (null != m_Material)
                return m_Material;
            if (null != m_MeshRender.material)
                return m_MeshRender.material;
            return null;
        }
    }

    // Use this for initialization
    void Start()
    {
        m_MeshFilter = base.gameObject.GetComponent<MeshFilter>();
        m_MeshRender = base.gameObject.GetComponent<MeshRenderer>();
        // Both components are needed, one for the mesh and one for the material, so the snapshot
        // removes itself if either is missing.
        if (null == m_MeshFilter || null == m_MeshRender)
        {
            DestroyImmediate(this);
        }
        else
        {
            RecordTransform();

            if (null == m_Material)
                SnapMaterial = m_MeshRender.sharedMaterial;

            // These values replace any set before Start: ghosts live 0.8 s at factor 1, and
            // batches spawn every 0.05 s.
            m_fSnapLiveTime = 0.8f;
            m_fBirthInterval = 0.05f;
        }
    }

    /// <summary>
    /// The ghost is a parentless object, so its final placement comes from the blended world
    /// position and rotation. The blend factor val also scales its lifetime.
    /// </summary>
    override protected void AddSnap(float val)
    {
        SnapShotRecord snap = new SnapShotRecord();
        snap.ins = new GameObject();
        //Create transform & start to lerp
        snap.ins.transform.localPosition = Vector3.Lerp(this.m_RecordTrans.localPosition, m_MeshRender.transform.localPosition, val);  
        snap.ins.transform.localRotation = Quaternion.Lerp(this.m_RecordTrans.localRotation, m_MeshRender.transform.localRotation, val);
        snap.ins.transform.localScale = Vector3.Lerp(this.m_RecordTrans.localScale, m_MeshRender.transform.localScale, val);
        snap.ins.transform.position = Vector3.Lerp(this.m_RecordTrans.position, m_MeshRender.transform.position, val);
        snap.ins.transform.rotation = Quaternion.Lerp(this.m_RecordTrans.rotation, m_MeshRender.transform.rotation, val);

        //Add Mesh bits
        MeshFilter MF = snap.ins.AddComponent<MeshFilter>();
        MeshRenderer MR = snap.ins.AddComponent<MeshRenderer>();
        MR.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MR.receiveShadows = false;

        // The ghost uses the source's shared mesh instead of a copy, because a static mesh does
        // not change pose.
        MF.sharedMesh = m_MeshFilter.sharedMesh;
        //Shared material for mutiple objects
        MR.sharedMaterial = m_Material;

        snap.disTime = Time.time + m_fSnapLiveTime * val;
        this.m_SnapShotsMesh.Add(snap);
    }

    override protected void RecordTransform()
    {
        this.m_RecordTrans.localPosition = m_MeshRender.transform.localPosition;
        this.m_RecordTrans.localRotation = m_MeshRender.transform.localRotation;
        this.m_RecordTrans.localScale = m_MeshRender.transform.localScale;
        this.m_RecordTrans.position = m_MeshRender.transform.position;
        this.m_RecordTrans.rotation = m_MeshRender.transform.rotation;
    }

    /// <summary>
    /// Returns the component already on the object if there is one, so StartSnap can call this
    /// repeatedly.
    /// </summary>
    static public StaticMeshSnapShot AttachTo(GameObject gobj)
    {
        StaticMeshSnapShot component = gobj.GetComponent<StaticMeshSnapShot>() as StaticMeshSnapShot;
        if (component != null)
            return component;

        return gobj.AddComponent<StaticMeshSnapShot>() as StaticMeshSnapShot;
    }
}
