/*
 * Holds AI transition tables parsed from XML: each child of the root becomes one table with an id,
 * a name, an initial state, per-state lists mapping events to next states, and a global list.
 * LoadFromXml rebuilds the static TableList, GetStateTable finds a table by id, and GetNextState
 * resolves an event against the current state's list before falling back to the global list.
 * Tables are stored in document order, and lookup returns the first with a matching id.
 */
using System;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class AIStateTable
{
    public struct StateTransmit
    {
        public AIEventEnum _event;
        public AIStateEnum _out;
    }

    /// <summary>
    /// LoadFromXml clears this list before reading, so tables fetched earlier stay usable as
    /// objects but no longer appear in lookups.
    /// </summary>
    public static List<AIStateTable> TableList = new List<AIStateTable>();

    public int id;
    public string name = "";
    public AIStateEnum initstate;
    public List<StateTransmit> @global = new List<StateTransmit>();
    public Dictionary<AIStateEnum, List<StateTransmit>> transmit = new Dictionary<AIStateEnum, List<StateTransmit>>();

    public static void LoadFromXml(string xml)
    {
        TableList.Clear();

        Mono.Xml.SecurityParser parser = new Mono.Xml.SecurityParser();
        parser.LoadXml(xml);
        SecurityElement root = parser.ToXml();

        foreach (SecurityElement element in root.Children)
        {
            AIStateTable table = new AIStateTable();
            // A table that throws while loading is still added, holding whatever fields were read
            // before the exception.
            try
            {
                table.loadFromXml(element);
            }
            catch (Exception)
            {
            }
            TableList.Add(table);
        }
    }

    void TransmitFromXml(SecurityElement trans, List<StateTransmit> list)
    {
        if (trans == null || trans.Children == null)
        {
            return;
        }

        // An exception inside one entry, such as an unknown enum name passed to Enum.Parse, is
        // logged and ends reading of this list; entries added before it are kept.
        try
        {
            foreach (SecurityElement element in trans.Children)
            {
                if (element == null)
                {
                    continue;
                }

                StateTransmit st = new StateTransmit();

                string evt = element.Attribute("event");
                // An entry missing either attribute is skipped rather than added with a default
                // value.
                if (string.IsNullOrEmpty(evt))
                {
                    continue;
                }
                st._event = (AIEventEnum)Enum.Parse(typeof(AIEventEnum), evt);

                string outState = element.Attribute("out");
                if (string.IsNullOrEmpty(outState))
                {
                    continue;
                }
                st._out = (AIStateEnum)Enum.Parse(typeof(AIStateEnum), outState);

                list.Add(st);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
    }

    void loadFromXml(SecurityElement ai)
    {
        // A missing or non-numeric id leaves id at 0, because TryParse writes 0 when it fails.
        int.TryParse(ai.Attribute("id"), out id);
        name = ai.Attribute("name");

        foreach (SecurityElement element in ai.Children)
        {
            if (element.Tag == "state")
            {
                AIStateEnum state = (AIStateEnum)Enum.Parse(typeof(AIStateEnum), element.Attribute("name"));
                List<StateTransmit> list = new List<StateTransmit>();
                TransmitFromXml(element, list);
                // Dictionary.Add throws on a repeated state name, which ends loading of this table
                // at the catch in LoadFromXml.
                transmit.Add(state, list);
            }
            else if (element.Tag == "initstate")
            {
                initstate = (AIStateEnum)Enum.Parse(typeof(AIStateEnum), element.Attribute("name"));
            }
            else if (element.Tag == "global")
            {
                TransmitFromXml(element, @global);
            }
        }
    }

    public static AIStateTable GetStateTable(int id)
    {
        foreach (AIStateTable table in TableList)
        {
            if (table.id == id)
            {
                return table;
            }
        }
        return null;
    }

    /// <summary>
    /// The first entry whose event matches wins; a null list or no match gives AS_NULL.
    /// </summary>
    static AIStateEnum EventToOut(List<StateTransmit> list, AIEventEnum evt)
    {
        if (list == null)
        {
            return AIStateEnum.AS_NULL;
        }

        foreach (StateTransmit st in list)
        {
            if (st._event == evt)
            {
                return st._out;
            }
        }
        return AIStateEnum.AS_NULL;
    }

    /// <summary>
    /// With curr AS_NULL only the global list is searched. Otherwise a match in the current state's
    /// list wins over a global entry for the same event, and a state with no list or no match falls
    /// back to the global list; AS_NULL means neither list matched.
    /// </summary>
    public AIStateEnum GetNextState(AIStateEnum curr, AIEventEnum evt)
    {
        List<StateTransmit> list = null;
        transmit.TryGetValue(curr, out list);

        if (AIStateEnum.AS_NULL == curr)
        {
            return EventToOut(@global, evt);
        }

        AIStateEnum next = EventToOut(list, evt);
        if (AIStateEnum.AS_NULL == next)
        {
            return EventToOut(@global, evt);
        }
        return next;
    }
}
