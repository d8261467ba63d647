/*
 * Forwards Unity enable and disable callbacks to the assigned PanelBase, updating guide controls
 * for it first on enable. Nothing happens while PanelHandle is unassigned.
 */
using UnityEngine;

/// <summary>
/// 界面行为逻辑作用的MonoBehaviour
/// </summary>
public class PanelBehaviour : MonoBehaviour 
{
	public PanelBase PanelHandle;

    private void OnEnable()
    {
        if (PanelHandle)
        {
            NewPlayerGuideUtil.UpdateUIControl_Enable1(PanelHandle);
            NewPlayerGuideUtil.UpdateUIControl_Visible1(PanelHandle);
            PanelHandle.OnEnable();            
        }
    }

    private void OnDisable()
    {
        if (PanelHandle)
        {
            PanelHandle.OnDisable();
        }
    }
    
	
	
}
