using System;
using System.Collections.Generic;

/// <summary>
/// Holds one UI layout's atlas list and load batch; getAtlasList splits AtlasList on ';' into a new
/// list.
/// </summary>
public class UILayoutLoadConfig
{
    public string id;
    public string AtlasList = "";
    public Int32 batch;

    public List<String> getAtlasList()
    {
        // Empty segments are dropped, so "a;;b;" yields ["a", "b"].
        String[] itemsStr = AtlasList.Split(new char[]{';'}, StringSplitOptions.RemoveEmptyEntries);
        List<String> tmp = new List<string>();
        if (itemsStr != null && itemsStr.Length > 0)
        {
            tmp.AddRange(itemsStr);
        }
        return tmp;
    }
}
