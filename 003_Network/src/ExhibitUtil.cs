/// 特殊处理类
/// 处理类需要在尽可能少的地方不经意间调用即可
public static class ExhibitUtil{
	//____________________________________________________________________________
	//ids
	public const ulong Editor_EffectCasterId = 10000000001;
	public const ulong Editor_EffectTargetId = 20000000001;	//不在场景中的只有编辑器下构造,运行中忽略

	/// 配置特殊处理
	public static void SetExhibitHandler(){
		//代理持续特效SDEffectAgent1,SDSubSkillAgent1
		SDEntityLikeEffectAgent1.onStart = SDEntityLikeEffectAgent1Handler.Agent1StartCallbackHandler;
		// These are static members, so every SDEntityLikeEffectAgent1 shares these handlers;
		// calling again just reassigns them.
		SDEntityLikeEffectAgent1.onDestroy = SDEntityLikeEffectAgent1Handler.Agent1DestroyCallbackHandler;
		
	}
}
