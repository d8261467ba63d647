/// <summary>
/// Carries the uint id of the movie that finished playing.
/// </summary>
public struct FinishPlayMovieClientCmd
{
	public uint movie_id;
}
