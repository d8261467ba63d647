/// <summary>
/// Listener of one entity property: called with the property's ID and its old and new value.
/// </summary>
public delegate void UtilPropertyOnValueChanged(string PropertyID, object oldValue, object newValue);
