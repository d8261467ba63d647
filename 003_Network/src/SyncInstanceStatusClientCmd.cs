/// <summary>
/// Mixes uint fb_id and leave_time with the byte-sized deaded_times, fb_type and fb_step.
/// </summary>
public struct SyncInstanceStatusClientCmd
{
	public uint fb_id;

	public uint leave_time;

	public byte deaded_times;

	public bool is_finish_step;

	public byte fb_type;

	public byte fb_step;
}
