/*
 * Plain data row of the camp table: an id and a name, one integer for each named camp column and
 * each spare column, and default NPC and monster values.
 */
using UnityEngine;

// 阵营表
public class CampRelationEntry
{
    public int id;
	public string Name = "";
	public int ZhiShen;
	public int XiShenShiZu;
	public int Animal;
	public int FaShen;
	public int BanRenMaZu;
	public int MuShen;
	public int YeMo;
	public int GuangHuiYiHui;
	public int AnYingYiHui;
	public int YuLiu1;
	public int YuLiu2;
	public int YuLiu3;
	public int YuLiu4;
	public int YuLiu5;
	public int YuLiu6;
	public int YuLiu7;
	public int YuLiu8;
	public int YuLiu9;
	public int DefaultNpc;
	public int DefaultMonster;
	public int YaTanCountry;
}
