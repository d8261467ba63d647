/// <summary>
/// Holds one compile-time constant whose value is the language name "Chinese".
/// </summary>
public static class DEFAULT_LANGUAGE { 
	public const string LANGUAGE = "Chinese"; 
}
