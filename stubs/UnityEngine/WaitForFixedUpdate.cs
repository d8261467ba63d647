// Stand-in for the Unity engine: WaitForFixedUpdate, resumes a coroutine after the next fixed step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
