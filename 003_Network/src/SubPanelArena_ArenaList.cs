/*
 * Each time it is enabled, compares the player's level with the open levels in the RCD.Some() row.
 * For each of three entries it shows a lock mark with the formatted "Some_OpenLevel" text when the
 * player is below that level and hides the mark otherwise.
 */
using UnityEngine;

public class SubPanelArena_ArenaList : SubPanelBase
{
    public override void Awake()
    {
        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        InitLevelLimit();
    }

    public void InitLevelLimit()
    {
        EntityBaseComponent	basecontext	= EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
        // Without a player component or a config row, the marks keep their previous state.
        if ( null == basecontext ) return ;
 
        Some rowData                = RCD.Some();
        if ( null == rowData ) return;

        uint level                  = basecontext.GetValueT<uint>("Level", 0);

        // 环神塔
        GameObject tempObj = CoreUtility.findGameObject(this.gameObject, "OpenMark_2");
        // A missing mark object is skipped, not treated as an error.
        if ( null != tempObj ) {
            // Example: level 20 against AcientOpenLevel 25 shows the mark with 25 formatted in; at
            // exactly 25 the mark is hidden.
            if( level < rowData.AcientOpenLevel )
            {
                tempObj.SetActive(true);
                string levelLimit           = Localization.Get("Some_OpenLevel");
                levelLimit                  = string.Format(levelLimit, rowData.AcientOpenLevel);
                UIControlUtil.SetLabelText(tempObj, "Label", levelLimit );
            } else {
                tempObj.SetActive(false);
            }
        }

        // 1V1
        tempObj = CoreUtility.findGameObject(this.gameObject, "OpenMark_1");
        if ( null != tempObj ) {
            if ((level < rowData.SingleOpenLevel))
            {
                tempObj.SetActive(true);
                string levelLimit = Localization.Get("Some_OpenLevel");
                levelLimit = string.Format(levelLimit, rowData.SingleOpenLevel);
                UIControlUtil.SetLabelText(tempObj, "Label", levelLimit);
            }
            else
            {
                tempObj.SetActive(false);
            }
        }

        // 3V3
        tempObj = CoreUtility.findGameObject(this.gameObject, "OpenMark_3");
        if( null != tempObj ) {
            if ( (level < rowData.ArenaThreeOpenLevel) )
            {
                tempObj.SetActive(true);
                string  levelLimit          = Localization.Get("Some_OpenLevel");
                        levelLimit          = string.Format(levelLimit, rowData.ArenaThreeOpenLevel);
                UIControlUtil.SetLabelText(tempObj, "Label", levelLimit );
            } else {
                tempObj.SetActive(false);
            }
        }
    }
}
