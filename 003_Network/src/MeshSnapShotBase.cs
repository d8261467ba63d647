/*
 * Base behaviour for mesh trail effects that spawn short-lived ghost copies of a mesh while
 * snapping is on. Update spawns a batch every m_fBirthInterval seconds and removes ghosts whose
 * expiry time has passed. When angle or position interpolation is enabled, SnapShot fills the gap
 * since the last recorded transform with several ghosts spread between the old and current pose,
 * then records the new pose. Subclasses supply AddSnap, which builds one ghost for a blend factor
 * and appends its record, and RecordTransform, which stores the pose that ghosts blend from.
 */
using UnityEngine;
using System.Collections.Generic;

public class MeshSnapShotBase : MonoBehaviour
{
    /// <summary>
    /// Pose captured by RecordTransform; AddSnap blends from it toward the current transform.
    /// </summary>
    public class TransformKeep
    {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale;
        public Vector3 position;
        public Quaternion rotation;
    }
    /// <summary>
    /// One spawned ghost: its GameObject and the Time.time after which it is destroyed.
    /// </summary>
    public class SnapShotRecord
    {
        public GameObject ins = null;
        public float disTime = 0.0f;
    }

    /// <summary>
    /// Lifetime in seconds of a ghost spawned at blend factor 1; ghosts at smaller factors live
    /// proportionally shorter.
    /// </summary>
    public float m_fSnapLiveTime = 0.16f;
    public float m_fBirthInterval = 0.03f;
    /// <summary>
    /// Thresholds for CalculateMaxRate: each multiple of this angle in degrees, or of this
    /// distance, moved since the last record adds roughly one more ghost.
    /// </summary>
    public float m_fMinAngle = 10.0f; 
    public float m_fMinPosition = 1.0f;

    public bool m_bAddByAngle = false;
    public bool m_bAddByPosition = false;
    public Material m_Material = null;

    protected List<SnapShotRecord> m_SnapShotsMesh = new List<SnapShotRecord>();
    protected TransformKeep m_RecordTrans = new TransformKeep();

    virtual public Material SnapMaterial
    { 
        set
        {
            m_Material = value;
        }
        get
        {
            return null;
        }
    }

    private bool m_SnapStart = false;
    private float m_LastBirth = 0;
    /// <summary>
    /// m_LastBirth starts at 0, so the first batch is spawned on the first frame after
    /// StartSnapShot where Time.time exceeds the interval. Expired ghosts are cleaned up every
    /// frame, even after snapping stops.
    /// </summary>
    virtual public void Update()
    {
        if(m_SnapStart && Time.time > m_LastBirth + m_fBirthInterval)
        {
            m_LastBirth = Time.time;
            SnapShot();
        }
        DestroyUnliveSnapShot();
    }

    /// <summary>
    /// 根据最大边界值来计算插入pic的个数
    /// </summary>
    private void SnapShot()
    {
        // Example: the object turned 25 degrees with m_fMinAngle 10, so the rate is 2.5 and the
        // gap is 0.4. The loop adds ghosts at 1.0, 0.6 and 0.2, then stops at -0.2. A rate below
        // 0.99 gives a gap just above 1, so only one ghost is added, at 1.0.
        if (m_bAddByAngle || m_bAddByPosition)
        {
            float MaxApartRate = CalculateMaxRate();
            float InsertGap = 1.0f / Mathf.Max(0.99f, MaxApartRate);

            float slerpVal = 1.0f;
            while (slerpVal > 0.0f)
            {
                AddSnap(slerpVal);
                slerpVal -= InsertGap;
            }

            RecordTransform();
        }
        else
        {
            // Without interpolation the recorded pose is never refreshed, so every ghost sits at
            // the current pose.
            AddSnap(1.0f);
        }
    }
    virtual protected void AddSnap(float val)
    {

    }

    /// <summary>
    /// A disabled criterion stays at float.MinValue, so dividing it by a positive threshold gives a
    /// huge negative value and Max returns the enabled criterion's rate.
    /// </summary>
    float CalculateMaxRate()
    {
        float AngleRate = float.MinValue;
        if (m_bAddByAngle)
            AngleRate = Quaternion.Angle(m_RecordTrans.rotation, this.transform.rotation);

        float PosRate = float.MinValue;
        if (m_bAddByPosition)
            PosRate = Vector3.Distance(m_RecordTrans.position, this.transform.position);

        return Mathf.Max(AngleRate / m_fMinAngle, PosRate / m_fMinPosition);
    }

    /// <summary>
    /// Removes expired ghosts from the front only and stops at the first one still alive, so
    /// entries behind it wait until that front entry expires.
    /// </summary>
    private void DestroyUnliveSnapShot()
    {
        while (m_SnapShotsMesh.Count > 0)
        {
            // 可以去除
            if (m_SnapShotsMesh[0].disTime < Time.time)
            {
                _DestroySnapShot(m_SnapShotsMesh[0]);
                m_SnapShotsMesh.RemoveAt(0);
            }
            else
            {
                return;
            }
        }
    }

    virtual protected void RecordTransform()
    {
        this.m_RecordTrans.localPosition = this.transform.localPosition;
        this.m_RecordTrans.localRotation = this.transform.localRotation;
        this.m_RecordTrans.localScale = this.transform.localScale;
        this.m_RecordTrans.position = this.transform.position;
        this.m_RecordTrans.rotation = this.transform.rotation;
    }

    void OnDestroy()
    {
        //Self destruct the snaps that are still alive
        StopSnapShot(true);
    }

    public virtual void StartSnapShot()
    {
        m_SnapStart = true;
    }

    /// <summary>
    /// With immediate false, only spawning stops and existing ghosts fade out through Update. With
    /// immediate true, every ghost is destroyed now and the list is emptied.
    /// </summary>
    public virtual void StopSnapShot(bool immediate)
    {
        m_SnapStart = false;
        if (immediate)
        {
            foreach (SnapShotRecord snap in m_SnapShotsMesh)
            {
                this._DestroySnapShot(snap);
            }
            this.m_SnapShotsMesh.Clear();
        }
    }

    /// <summary>
    /// Destroys the ghost's mesh through its MeshFilter as well as the GameObject, so baked meshes
    /// are released along with the ghost.
    /// </summary>
    private void _DestroySnapShot(SnapShotRecord record)
    {
        if (record != null && record.ins != null)
        {
            MeshFilter MF = record.ins.GetComponent<MeshFilter>();

            if (MF != null)
                Destroy(MF.mesh);

            Destroy(record.ins);
        }
    }
}
