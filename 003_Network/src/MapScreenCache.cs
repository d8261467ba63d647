/*
 * Holds map players that arrived when they could not be shown yet, and adds them to the scene
 * later. The list keeps at most one entry per map_entry_base.id, and a newer entry replaces the
 * older one and moves to the end. processMapPlayer runs only in the run handler. It empties the
 * list and adds each entry whose sceneid equals the current map: robots through
 * ShadowMsg.DoAddRobotPlayer, all others through MapScreenMsg. Entries for other maps are dropped.
 */
using System.Collections.Generic;

using Network;
using Network.MsgDataHolder;

public class MapScreenCache : TSingleton<MapScreenCache>
{
    public void cacheMapPlayer(MapPlayer player)
    {
        if (player == null)
        {
            return;
        }

        // The old entry with the same id is removed before the new one is added, which keeps ids
        // unique in the list.
        for (int index = 0; index < m_MapPlayerList.Count; index++)
        {
            if (m_MapPlayerList[index].map_entry_base.id == player.map_entry_base.id)
            {
                m_MapPlayerList.RemoveAt(index);
                break;
            }
        }

        m_MapPlayerList.Add(player);
    }

    public void removeCachePlayer(uint id)
    {
        for (int index = 0; index < m_MapPlayerList.Count; index++)
        {
            if (m_MapPlayerList[index].map_entry_base.id == id)
            {
                m_MapPlayerList.RemoveAt(index);
                return;
            }
        }
    }

    public void processMapPlayer()
    {
        if (HandlerManager.CurrentHandlerType != HandlerType.RUNHANDLER)
        {
            return;
        }

        // The list is copied and then cleared before the loop, so a player cached again during the
        // loop lands in the emptied list instead of the one being walked.
        List<MapPlayer> tmpMapPlayerList = new List<MapPlayer>(this.m_MapPlayerList);
        this.m_MapPlayerList.Clear();

        foreach (MapPlayer curMapPlayer in tmpMapPlayerList)
        {
            // An entry whose sceneid does not match is discarded, not put back in the cache.
            if (curMapPlayer.sceneid == RunHandler.CurrentMapId)
            {
                if (ClientPlayerLogicType.ClientPlayerLogicType_Robot == curMapPlayer.LogicType)
                {
                    ShadowMsg.DoAddRobotPlayer(curMapPlayer);
                }
                else
                {
                    MapScreenMsg.DoAddMapPlayer(curMapPlayer);
                }
            }     
        }
    }

    private List<MapPlayer> m_MapPlayerList = new List<MapPlayer>();

}
