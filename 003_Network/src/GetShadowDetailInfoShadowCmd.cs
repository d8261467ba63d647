/// <summary>
/// Names a character by m_char_id and a shadow by m_shadow_id, both uint.
/// </summary>
public struct GetShadowDetailInfoShadowCmd
{
	public uint m_char_id;
	public uint m_shadow_id;
}
