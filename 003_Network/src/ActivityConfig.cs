/*
 * Holds one activity's configuration: name, time strings, preheat, retain, tips, two parameters
 * and a display flag.
 */
using System;


public class ActivityConfig
{
    public UInt32 Id;
    public String Name = "";
    public String BeginTime = "";
    public String EndTime = "";
    public String Preheat = "";
    public String Retain = "";
    public String Tips = "";
    public String Param1 = "";
    public String Param2 = "";
    public Byte Isdisplay;
}
