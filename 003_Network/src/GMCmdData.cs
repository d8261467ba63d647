/*
 * Fixed-size character buffers for a command and its accompanying data text.
 */
using UnityEngine;


public class GMCmdData
{
    public char[] command = new char[32];
    public char[] data = new char[5000];
};
