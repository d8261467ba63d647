/*
 * Holds one filtered word with its id.
 */
using System;

public class Filters 
{
    public UInt32 Id;
    public String Word = "";
}
