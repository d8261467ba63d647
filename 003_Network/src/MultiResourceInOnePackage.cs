/*
 * Maps a package name to a ';'-separated resource list. AllResources splits the list on first
 * access, drops empty entries and caches the result. Later changes to ResourceList are not seen.
 */
using System;
using System.Collections.Generic;

public class MultiResourceInOnePackage
{
    public string Package = "";

    public string ResourceList = "";

    private List<string> _all_resources;
    public List<string> AllResources
    {
        get
        {
            if (_all_resources == null)
                _all_resources = new List<string>(ResourceList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
            return _all_resources;
        }
    }
}
