/// <summary>
/// The kinds of looping sound RepeatSoundManager keeps, one kind stopped at a time.
/// </summary>
public enum LoopSoundType
{
	SceneBackgrounMusic,
	BossBattleMusic,
	OperaLoopMusic,
}
