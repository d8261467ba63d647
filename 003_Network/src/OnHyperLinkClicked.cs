/// <summary>
/// Called with the type and parameters of a chat hyperlink that was clicked ("type:p0;p1").
/// </summary>
public delegate void OnHyperLinkClicked(string type, string[] param);
