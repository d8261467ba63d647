/// <summary>
/// Internal struct with a byte pk_value, so values range from 0 to 255.
/// </summary>
internal struct UpdatePlayerPkVaueClientCmd
{
	public byte pk_value;
}
