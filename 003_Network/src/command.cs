/// <summary>
/// FIRST_NULL and SECOND_NULL are both 0, while SERVER_NULL is 200 and CLIENT_NULL is 201.
/// </summary>
public static class command
{
	public const byte FIRST_NULL = 0;

	public const byte SECOND_NULL = 0;

	public const byte SERVER_NULL = 200;

	public const byte CLIENT_NULL = 201;
}
