/*
 * Resolves its IDs through the container at each Emit, so the observer gets the property objects
 * current then, not ones captured at construction.
 */
using System.Collections.Generic;

/// <summary>
/// A set of property IDs watched together: Emit hands the observer the group's current properties.
/// </summary>
public class UtilObserveGroup
{
    public delegate void GroupChanged(ICollection<UtilProperty> properties);

    public UtilObserveGroup(ICollection<string> properties, GroupChanged observor, IUtilPropertyContainer container)
    {
        // A copy: later edits to the caller's collection leave the group unchanged.
        m_ObserveProperties = new List<string>(properties);
        m_Observor = observor;
        m_Container = container;
    }

    public List<string> ObserveProperties
    {
        get { return m_ObserveProperties; }
    }

    public GroupChanged Observor
    {
        get { return m_Observor; }
    }

    public void Emit()
    {
        List<UtilProperty> props = new List<UtilProperty>();
        foreach (string id in m_ObserveProperties)
        {
            UtilProperty property = m_Container.GetProperty(id);
            // Unresolved IDs are dropped, so the list may be shorter than ObserveProperties, even
            // empty; the observer is still called.
            if (property != null)
                props.Add(property);
        }
        m_Observor(props);
    }

    List<string> m_ObserveProperties;
    GroupChanged m_Observor;
    IUtilPropertyContainer m_Container;
}
