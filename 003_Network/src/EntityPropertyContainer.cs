/*
 * Stores an entity's named UtilProperty values and batches change notifications to observe groups
 * once per frame. _AddDirtyProperty records a property ID as changed. On each Update, every group
 * watching at least one dirty ID is emitted once, and then the dirty set is cleared. Single
 * callbacks attach to a property through Connect and Disconnect, apart from the groups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EntityPropertyContainer : MonoBehaviour, IUtilPropertyContainer
{
    /// <summary>
    /// Only updates existing properties: unknown IDs are ignored, and SetAddProperty is the way to
    /// create one.
    /// </summary>
    public void SetProperty(string PropertyID, object value)
    {
        UtilProperty property = GetProperty(PropertyID);
        if (property is UtilProperty)
            property.Value = value;
    }

    /// <summary>
    /// Null or empty IDs are ignored; otherwise it updates the property or creates it with this
    /// container as owner.
    /// </summary>
    public void SetAddProperty(string PropertyID, object value)
    {
        if (string.IsNullOrEmpty(PropertyID))
            return;
        UtilProperty property = GetProperty(PropertyID);
        if (property is UtilProperty)
            property.Value = value;
        else
            m_Properties.Add(PropertyID, new UtilProperty(this, PropertyID, value));
    }

    /// <summary>
    /// Returns the removed property, or null if absent. Observe groups and dirty entries naming the
    /// ID are left as they are.
    /// </summary>
    public UtilProperty RemoveProperty(string PropertyID)
    {
        UtilProperty property = null;
        m_Properties.TryGetValue(PropertyID, out property);
        m_Properties.Remove(PropertyID);
        return property;
    }

    /// <summary>
    /// A null ID throws, as Dictionary lookups do; an unknown ID returns null.
    /// </summary>
    public UtilProperty GetProperty(string PropertyID)
    {
        UtilProperty property = null;
        m_Properties.TryGetValue(PropertyID, out property);
        return property;
    }

    public object GetPropertyValue(string PropertyID)
    {
        UtilProperty property = GetProperty(PropertyID);
        if (null != property)
        {
            return property.Value;
        }
        return null;
    }

    public T GetValueT<T>(string PropertyID, T defaultValue)
    {
        object obj = GetPropertyValue(PropertyID);
        // A missing property or a stored null yields defaultValue. A stored value of another type
        // makes the cast throw: a boxed int 5 read as GetValueT<long> fails, since unboxing needs
        // the exact type.
        return (T)(obj ?? defaultValue);
    }

    public void SetValueT<T>(string PropertyID, T value)
    {
        // Goes through SetProperty, so it does nothing for an ID not yet added.
        SetProperty(PropertyID, value);
    }

    public bool Connect(string PropertyID, UtilPropertyOnValueChanged conn)
    {
        // Returns false when the property doesn't exist yet, so it must be added before
        // connecting.
        UtilProperty property = GetProperty(PropertyID);
        if (property is UtilProperty)
        {
            property.Connect(conn);
            return true;
        }
        return false;
    }

    public void Disconnect(string PropertyID, UtilPropertyOnValueChanged conn)
    {
        UtilProperty property = GetProperty(PropertyID);
        if (property is UtilProperty)
        {
            property.Disconnect(conn);
        }
    }

    public void DisconnectAll(string PropertyID)
    {
        UtilProperty property = GetProperty(PropertyID);
        if (property is UtilProperty)
        {
            property.DisconnectAll();
        }

    }

    public UtilObserveGroup CreateObserveGroup(System.Collections.Generic.ICollection<string> properties, UtilObserveGroup.GroupChanged observor)
    {
        // Registers nothing and returns null for a null or empty list or a null observer.
        if (properties == null || properties.Count == 0 || observor == null)
        {
            return null;
        }
        UtilObserveGroup group = new UtilObserveGroup(properties, observor, this);
        m_ObserveGroups.Add(group);
        return group;
    }

    public void RemoveObserveGroup(UtilObserveGroup group)
    {
        m_ObserveGroups.Remove(group);
    }

    public void RemoveObserveGroup(UtilObserveGroup.GroupChanged observor)
    {

        // Removes only the first group with this observer. Changing the list inside foreach works
        // here only because the loop breaks right after.
        foreach (UtilObserveGroup obj in m_ObserveGroups)
        {
            if (obj.Observor == observor)
            {
                m_ObserveGroups.Remove(obj);
                break;
            }
        }
    }

    public void RemoveAllObserveGroup()
    {
        m_ObserveGroups.Clear();
    }
    
    protected void _UpdateProperties()
    {
        // Returning early skips all group work on frames where nothing changed.
        if (m_DirtyProperties.Count == 0)
        {
            return;
        }

        foreach (UtilObserveGroup observGroup in m_ObserveGroups)
        {
            System.Collections.Generic.List<string> observProperties = observGroup.ObserveProperties;
            // The break makes a group watching several dirty properties emit once per frame, not
            // once per property. Anything marked dirty during Emit is also wiped by the Clear
            // below.
            foreach (string propName in observProperties)
            {
                if (m_DirtyProperties.ContainsKey(propName))
                {
                    observGroup.Emit();
                    break;
                }
            }
        }
        // 处理完了清除掉dirty
        m_DirtyProperties.Clear();
    }

    public void _AddDirtyProperty(UtilProperty property)
    {
        // Marking the same property twice in a frame records it once.
        if (!m_DirtyProperties.ContainsKey(property.PropertyID))
        {
            m_DirtyProperties.Add(property.PropertyID, null);
        }
    }

    public void ForeachProperty(FroeachPropertyExec exec)
    {
        foreach (UtilProperty property in m_Properties.Values)
        {
            exec.Invoke(property);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Update runs only while the component is enabled, so group notifications pause while it
        // is disabled.
        _UpdateProperties();
    }

    /// <summary>
    /// The properties stay stored; only their connections, the groups and pending dirty marks are
    /// dropped.
    /// </summary>
    public void OnShutDown()
    {
        m_DirtyProperties.Clear();
        m_ObserveGroups.Clear();
        foreach (UtilProperty propertys in m_Properties.Values)
        {
            propertys.DisconnectAll();
        }
    }

    Dictionary<string, UtilProperty> m_Properties = new Dictionary<string, UtilProperty>();
    List<UtilObserveGroup> m_ObserveGroups = new List<UtilObserveGroup>();

    /// <summary>
    /// Used as a set: only the keys are read, and the values are always null.
    /// </summary>
    Dictionary<string, object> m_DirtyProperties = new Dictionary<string, object>();
}
