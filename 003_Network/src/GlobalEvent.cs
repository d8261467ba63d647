/// <summary>
/// Global event ids. Client events run 0 to 53, and negative values from -499 upward are server
/// instance events. EffectTrackerDestroy is -102, the same number as in EntityEvent, so both enums
/// give the same int for it.
/// </summary>
public enum GlobalEvent
{
    None = 0,

    OnStatic_Record_DataLoaded = 1,

    OnSetDragDropData = 2,
    OnClrDragDropData = 3,

    PanelStackCleared = 4,

    MoviePanelStartScene = 5,
    OnEntityShutDown = 6,

    OnNpcTalkBubble = 7,

    OnStoryNpcLoaded = 8,

    // 物品事件
    ItemManager_AddItem = 9,
    ItemManager_RemovingItem = 10,
    ItemManager_RemovedItem = 11,
    ItemManager_CleanItem = 12,
    ItemManager_MovingItem = 13,
    ItemManager_MovedItem = 14,
    ItemManager_UpdateItem = 15,
    ItemManager_RefreshMoney = 16,
    ItemManager_RefreshPackageGrid = 17,

    DragonSoulInfoChanged = 18,
    DragonSoulInfoChangeEffect = 19,

    /// 登陆
    LoginHandler_Enter = 20,
    /// 副本场景管理
    RunHandler_Enter = 21,
    /// 副本场景管理
    RunHandler_Leave = 22,

    /// 玩家角色头像
    PlayerHead_Message = 23,
    /// 虚拟控制杆
    JoyStickArrowClick = 24,
    /// 快捷栏
    ShortCutKeyClicked = 25,
    /// 升级技能
    OnUpgradeSkill = 26,
    /// 获得新技能
    OnLearnNewSkill = 27,
    /// 伤害(治疗)显示
    ShowDamageDisplayInfo = 28,
    /// 主角死亡
    OnMainPlayerDeath = 29,
    /// 快捷栏刷新
    OnMainPlayerShotcutChanged = 30,
    /// 副本结算
    OnInstanceResult = 31,
    /// 实例状态
    OnSyncInstanceStatus = 32,
    /// 实例状态结束动画
    OnInstanceAniEnd = 33,
    /// 实例丢钱
    OnInstanceLostMoney = 34,
    /// 实例丢物品
    OnInstanceLostItem = 35,
    /// 服务器实例结束
    OnInstanceEnd = 36,

    /// 玩家升级
    OnMainPlayerLevelUp = 37,
    /// 玩家Exp变化
    OnMainPlayerExpChange = 38,

    /// 客户端副本超时
    OnInstanceTimeoutClient = 39,
    /// 重生点菜单响应
    OnRelivePlayerDeathReliveClientCmd = 40,

    /// 请求刷新NPC头顶标记
    OnRequestFreshNpc = 41,

    /// 玩家死亡
    OnPlayerDeadGlobal = 42,
    /// 玩家复活
    OnPlayerReliveGlobal = 43,

    /// 剧情字幕
    OnOperaSetSubtitleEntityId = 44,
    OnOperaSubtitleNext = 45,
    OnOperaSubtitleClose = 46,
    OnOperaClickToNext = 47,

    /// 剧情结束
    OnOperaTimelineDestroy = 48,

    /// 匹配结束
    OnAutoMatchEnd = 49,

    /// 打断匹配
    OnInterruptAutoMatch = 50,

    /// 首刷副本
    OnSingleInsFirstPass = 51,

    /// 对话角色按钮 (arg: slot 0-3)
    OnTriggerTalkChar = 52,

    /// 主角进入 (before the map loads)
    OnMainPlayerEnter = 53,

    EffectTrackerDestroy = -102,

    /// <summary>
    /// Server instance events count up from -499 to -494, below the client range.
    /// </summary>
    OnServerGameInstanceEnterScene = -499,
    OnServerGameInstanceLeaveScene = -498,
    OnServerGameInstanceActive = -497,
    OnServerGameInstanceDestroy = -496,
    OnServerGameInstanceConfirmFinish = -495,
    OnBossWillBirth = -494,
}
