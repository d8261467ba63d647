/// <summary>
/// One named value of an entity. Setting a different value tells the listeners at once and marks
/// the property dirty in its container, whose observe groups are told once in its next Update.
/// </summary>
public class UtilProperty
{
    public UtilProperty(IUtilPropertyContainer container, string PropertyID, object value)
    {
        m_Container = container;
        m_PropertyID = PropertyID;
        m_Value = value;
    }

    public string PropertyID
    {
        get { return m_PropertyID; }
    }

    public object Value
    {
        get { return m_Value; }
        set
        {
            if (Equals(m_Value, value))
                return;
            object oldValue = m_Value;
            m_Value = value;
            ForceSetDirty();
            if (m_OnValueChanged != null)
                m_OnValueChanged(m_PropertyID, oldValue, value);
        }
    }

    public T GetT<T>()
    {
        return (T)m_Value;
    }

    public void SetT<T>(T value)
    {
        Value = value;
    }

    public void Connect(UtilPropertyOnValueChanged conn)
    {
        m_OnValueChanged -= conn;
        m_OnValueChanged += conn;
    }

    public void Disconnect(UtilPropertyOnValueChanged conn)
    {
        m_OnValueChanged -= conn;
    }

    public void DisconnectAll()
    {
        m_OnValueChanged = null;
    }

    public void ForceSetDirty()
    {
        if (m_Container != null)
            m_Container._AddDirtyProperty(this);
    }

    /// <summary>
    /// Tells the listeners and the observe groups again, with the current value as old and new.
    /// </summary>
    public void ForceEmitValueChanged()
    {
        ForceSetDirty();
        if (m_OnValueChanged != null)
            m_OnValueChanged(m_PropertyID, m_Value, m_Value);
    }

    IUtilPropertyContainer m_Container;
    string m_PropertyID;
    object m_Value;
    UtilPropertyOnValueChanged m_OnValueChanged;
}
