/*
 * Holds the treasure-chest state of one world-map group: its group id, current chest ids and the
 * chest ids already claimed.
 */
using System.Collections.Generic;

//  世界地图里面副本宝箱状态

public class WorldMapBoxGetStatus
{
	public ushort GroupId = 0;
	public ushort CurrentBoxId = 0;
	public ushort CurrentWillGetBoxId = 0;
	public List<uint> BoxIdGot = new List<uint>();
}
