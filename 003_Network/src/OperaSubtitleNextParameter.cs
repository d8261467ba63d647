/*
 * Holds a subtitle step's text and its left and right picture names.
 */
using UnityEngine;

public class OperaSubtitleNextParameter
{
    public string text = "";
    public string LeftPic = "";
    public string RightPic = "";
}
