/*
 * Holds one help text entry: title, body and font size.
 */
using System;

public class AssistText
{
    public UInt32 Id;
    public String Title = "";
    public String Content = "";
    public UInt32 FontSize;
}
