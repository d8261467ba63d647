/// <summary>
/// A button answer of the notice dialog (ok or cancel).
/// </summary>
public delegate void NoticeDelegate();
