/*
 * Hosts the dragon soul inheritance screen. On attach it adds a selection sub-panel and an
 * inheritance sub-panel to two child objects, and gives the inheritance sub-panel a reference to
 * the selection one so it can open it. Each enable shows the inheritance view and hides the
 * selection view, and closing hides the selection view again.
 */
using UnityEngine;


/// <summary>
/// These values double as integer tags stored in UI user data, telling the base slot apart from the
/// inherit slot.
/// </summary>
public enum DragonSoulInheritType
{
    BASE,
    INHERIT,
    MAX_LENGTH
}


public class DragonSoulInheritPanel : PanelBase
{

    public static DragonSoulInheritPanel Me;

    GameObject m_SelectSubPanel;

    GameObject m_SubPanelInherit;
    SubPanelDragonSoulInherit SubPanelInherit = null;
    SubPanelDragonSoulInheritSelect SubPanelSelect = null;

    public DragonSoulInheritPanel()
    {
        Me = this;
    }

    protected override void OnPanelAttach()
    {
        IsNeedAdjustPanelDepth = true;
        IsNeedCullColliderEvent = true;
        IsCoverPanelStack = true;

        base.OnPanelAttach();

        m_SelectSubPanel = CoreUtility.findGameObject(gameObject, "SelectSubPanel");
        SubPanelSelect = m_SelectSubPanel.AddComponent<SubPanelDragonSoulInheritSelect>();
        SubPanelSelect.Parent = this;

        m_SubPanelInherit = CoreUtility.findGameObject(gameObject, "SubPanelInherit");
        SubPanelInherit = m_SubPanelInherit.AddComponent<SubPanelDragonSoulInherit>();
        SubPanelInherit.Parent = this;
        SubPanelInherit.SelectPanel = SubPanelSelect;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        m_SubPanelInherit.SetActive(true);
        m_SelectSubPanel.SetActive(false);
    }

    public override void ShowPanel()
    {
        // Opening is refused when the player fails the function's level check, and a broadcast
        // message names the required level.
        UIControlEnable ctrol = RCD.UIControlEnable((int)Function_IDs.FUNCID_DRAGONSOULINHERIT);
        if (!ctrol.CheckLevelValid())
        {
            BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + string.Format(Localization.Get("Text_DragonSoulInheritLimit"), ctrol.Level));
            return;
        }

        base.ShowPanel();
    }

    public override void ClosePanel()
    {
        base.ClosePanel();

        if (null == gameObject)
        {
            return;
        }

        m_SelectSubPanel.SetActive(false);
    }

    /// <summary>
    /// Scans the children of the selection list content and returns the name of the first one whose
    /// user data integer equals the id. Returns an empty string when nothing matches or the panel
    /// has no object.
    /// </summary>
    public string GetDragonSoulInheritSelectGridByThisId(int this_id)
    {
        if (null == gameObject)
        {
            return "";
        }
        GameObject content = CoreUtility.findGameObjectX(SubPanelSelect.gameObject, "ClipPanel.TableContent");
        foreach (Transform item in content.transform)
        {
            NGUIX_UIUserData data = item.GetComponent<NGUIX_UIUserData>();

            if (data.IntValue == this_id)
            {
                return data.name;
            }
        }

        return "";
    }

}
