/*
 * Skinned-mesh variant of the snapshot trail: each ghost is a new root GameObject with a
 * MeshFilter and MeshRenderer holding a mesh baked from the SkinnedMeshRenderer's current pose.
 * The ghost is placed by blending between the recorded pose and the renderer's current transform.
 * Start checks for the renderer, stores the first pose, falls back to the renderer's shared
 * material and sets this type's lifetime and spawn interval. The base class drives spawning and
 * expiry.
 */
using UnityEngine;

public class SkinMeshSnapShot : MeshSnapShotBase
{
    private SkinnedMeshRenderer m_skinnedRender = null;
    /// <summary>
    /// The getter prefers the assigned material and otherwise falls back to the renderer's
    /// material.
    /// </summary>
    public override Material SnapMaterial
    {
        set
        {
            base.SnapMaterial = value;
        }
        get
        {
            if (null != m_Material)
                return m_Material;
            if (null != m_skinnedRender)
                return m_skinnedRender.material;
            return null;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Without a skinned renderer there is nothing to bake, so the component removes itself at
        // once.
        m_skinnedRender = GetComponent<SkinnedMeshRenderer>();
        if (null == m_skinnedRender)
        {
            DestroyImmediate(this);
        }
        else
        {
            // The first pose is stored here so that the first interpolated batch does not blend
            // from the default zero pose.
            RecordTransform();

            if (null == m_Material)
                SnapMaterial = m_skinnedRender.sharedMaterial;

            // These values replace any set in the inspector or before Start: each ghost lives 0.8
            // s at factor 1, and batches spawn every 0.05 s.
            m_fSnapLiveTime = 0.8f;
            m_fBirthInterval = 0.05f;
        }
    }

    /// <summary>
    /// The new GameObject has no parent, so local and world values coincide; the later position and
    /// rotation assignments decide where it ends up. At val 1 the ghost matches the current pose,
    /// and at val 0 it matches the recorded pose.
    /// </summary>
    override protected void AddSnap(float val)
    {
        SnapShotRecord snap = new SnapShotRecord();
        snap.ins = new GameObject();
        //Create transform & start to lerp
        snap.ins.transform.localPosition = Vector3.Lerp(this.m_RecordTrans.localPosition, m_skinnedRender.transform.localPosition, val);  
        snap.ins.transform.localRotation = Quaternion.Lerp(this.m_RecordTrans.localRotation, m_skinnedRender.transform.localRotation, val);
        snap.ins.transform.localScale = Vector3.Lerp(this.m_RecordTrans.localScale, m_skinnedRender.transform.localScale, val);
        snap.ins.transform.position = Vector3.Lerp(this.m_RecordTrans.position, m_skinnedRender.transform.position, val);
        snap.ins.transform.rotation = Quaternion.Lerp(this.m_RecordTrans.rotation, m_skinnedRender.transform.rotation, val);

        //Add Mesh bits
        MeshFilter MF = snap.ins.AddComponent<MeshFilter>();
        MeshRenderer MR = snap.ins.AddComponent<MeshRenderer>();
        MR.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        MR.receiveShadows = false;

        // The current skinned pose is baked into the new filter's own mesh, giving each ghost a
        // frozen copy that the base class destroys with the ghost.
        m_skinnedRender.BakeMesh(MF.mesh);
        //Shared material for mutiple objects
        MR.sharedMaterial = m_Material;

        // Example: with a 0.8 s lifetime, a ghost at val 0.2 expires 0.16 s after spawning and one
        // at val 1 expires after 0.8 s.
        snap.disTime = Time.time + m_fSnapLiveTime * val;
        this.m_SnapShotsMesh.Add(snap);
    }

    override protected void RecordTransform()
    {
        this.m_RecordTrans.localPosition = m_skinnedRender.transform.localPosition;
        this.m_RecordTrans.localRotation = m_skinnedRender.transform.localRotation;
        this.m_RecordTrans.localScale = m_skinnedRender.transform.localScale;
        this.m_RecordTrans.position = m_skinnedRender.transform.position;
        this.m_RecordTrans.rotation = m_skinnedRender.transform.rotation;
    }

    /// <summary>
    /// Reuses an existing component on the object, so repeated starts never add a second one.
    /// </summary>
    static public SkinMeshSnapShot AttachTo(GameObject gobj)
    {
        SkinMeshSnapShot component = gobj.GetComponent<SkinMeshSnapShot>() as SkinMeshSnapShot;
        if (component != null)
            return component;

        return gobj.AddComponent<SkinMeshSnapShot>() as SkinMeshSnapShot;
    }
}
