/// <summary>
/// Quality levels 0 to 3; Quality_SelfAdapt follows Quality_High as 3.
/// </summary>
public enum VideoQuality
{
	Quality_Low,
	Quality_Mid,
	Quality_High,
	Quality_SelfAdapt,
}
