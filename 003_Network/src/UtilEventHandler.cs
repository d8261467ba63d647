/// <summary>
/// Handler of an event sent through UtilGlobalEvent or an entity's EntityEventComponent. arg is
/// whatever the sender passed, often null.
/// </summary>
public delegate void UtilEventHandler(object arg);
