using System.Collections.Generic;
using UnityEngine;

public static partial class RCD
{

    //! 这里存储了策划配置表的数据
    //! 简单起见，在RCD Class 里面使用了 static field 来保存配置表的数据
    //! 对每一个 static field 声明正确的 RCDAutoLoadAttribute，RCD Class 可以 自动加载csv
    //! 对一个需要加载的容器，RCD Class 使用反射添加一些信息，如 加载文件名，容器索引关键字名字，等等
    //! 针对这些附加的信息，添加了 自定义标签类，这样 容器的定义就变得非常清晰和人性化。


    [RCDAutoLoadAttribute("", "SysString_cn")]
    [RCDNotCsvAttribute]
    public static Dictionary<uint, SysString> m_SysStrings = new Dictionary<uint, SysString>();

    //! 翻译注释：s场景名称的配置
    [RCDNotCsvAttribute]         //! 自动加载禁用标签类。 预留
    [RCDAutoLoadAttribute("scene", "SceneEnvConfig")]        //! 自动加载标签类。 容器，字符串键值，文件名SceneEnvConfig.csv
    public static Dictionary<string, SceneEnvConfig> m_SceneEnvConfig = new Dictionary<string, SceneEnvConfig>();

    //! 翻译注释：实体显示信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名EntityDisplayInfo.csv
    public static Dictionary<int, EntityDisplayInfo> m_EntityDisplayInfos = new Dictionary<int, EntityDisplayInfo>();

    //! 翻译注释：物品数据
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ItemDataEntry.csv
    public static Dictionary<uint, ItemDataEntry> m_ItemDataEntry = new Dictionary<uint, ItemDataEntry>();

    //! 翻译注释：地图数据
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名MapData.csv
    public static Dictionary<uint, MapData> m_MapData = new Dictionary<uint, MapData>();

    //! 翻译注释：包含图标路径的资源
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名IconSource.csv
    public static Dictionary<uint, IconSource> m_IconSource = new Dictionary<uint, IconSource>();
    //! 翻译注释：技能图标路径
    [RCDAutoLoadAttribute("", "SkillIconSource")]        //! 自动加载标签类。 容器，int键值，文件名SkillIconSource.csv
    public static Dictionary<uint, IconSource> m_SkillIconSource = new Dictionary<uint, IconSource>();
    //! 副本图标路径
    [RCDAutoLoadAttribute("","InstanceIconSource")]
    public static Dictionary<uint, IconSource> m_InstanceIconSource = new Dictionary<uint, IconSource>();

    //! 翻译注释：技能信息
    [RCDAutoLoadMergeKeyAttribute]        //! 自动加载标签类。 容器，int键值，文件名SkillEntry.csv
    public static Dictionary<uint, SkillEntry> m_SkillEntry = new Dictionary<uint, SkillEntry>();

    //! 翻译注释：技能表现数据
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名Spell.csv
    public static Dictionary<uint, Spell> m_Spell = new Dictionary<uint, Spell>();

    //! 翻译注释：角色创建，初始属性
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名InitAttributeEntry.csv
    public static List<InitAttributeEntry> m_InitAttributeEntry = new List<InitAttributeEntry>();

    //! 翻译注释：技能状态数据
    [RCDAutoLoadMergeKeyAttribute]        //! 自动加载标签类。 容器，合并键值，文件名SkillStatusEntry.csv
    public static Dictionary<uint, SkillStatusEntry> m_SkillStatusEntry = new Dictionary<uint, SkillStatusEntry>();

    //! 翻译注释：技能状态特效
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名SkillStatusEffect.csv
    public static Dictionary<int, SkillStatusEffect> m_SkillStatusEffect = new Dictionary<int, SkillStatusEffect>();

    //! 翻译注释：物品属性展示
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，index名，文件名ItemShowProperty.csv
    public static Dictionary<string, ItemShowProperty> m_ItemShowProperty = new Dictionary<string, ItemShowProperty>();

    //! 翻译注释：NPC 的属性
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名NpcProperty.csv
    public static Dictionary<int, NpcProperty> m_NpcProperty = new Dictionary<int, NpcProperty>();

    //! 翻译注释：NPC属性等级相关
    [RCDAutoLoadMergeKeyAttribute("Level","NpcType")]        //! 自动加载标签类。 容器，int键值，文件名NpcLevelProperty.csv
    public static Dictionary<uint, NpcLevelProperty> m_NpcLevelProperty = new Dictionary<uint,NpcLevelProperty>();
    //! 装备数据
    [RCDAutoLoadAttribute]        
    public static Dictionary<uint, EquipDataEntry> m_EquipDataEntry = new Dictionary<uint, EquipDataEntry>();

    //! 翻译注释：商城
    [RCDAutoLoadMergeKeyAttribute("id", "GoodsID")]        //! 自动加载标签类。 容器，int键值，文件名Shop.csv
    public static Dictionary<uint, Shop> m_Shop = new Dictionary<uint, Shop>();

    //! 翻译注释：副本记录
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名InstanceEntry.csv
    public static Dictionary<ushort, InstanceEntry> m_InstanceEntry = new Dictionary<ushort, InstanceEntry>();

    //! 翻译注释：副本npc数据
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名InstanceNpcEntry.csv
    public static Dictionary<int, InstanceNpcEntry> m_InstanceNpcEntry = new Dictionary<int, InstanceNpcEntry>();

    //! 翻译注释：副本组
    [RCDAutoLoadAttribute("GroupID")]        //! 自动加载标签类。 容器，int键值，文件名InstanceGroupEntry.csv
    public static Dictionary<ushort, InstanceGroupEntry> m_InstanceGroup = new Dictionary<ushort, InstanceGroupEntry>();

    //! 翻译注释：镖车
    public static Dictionary<ushort, DartLike> m_DartLike = new Dictionary<ushort, DartLike>();

    //! 翻译注释：职业默认技能
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ProfessionDefaultSkill.csv
    public static Dictionary<int, ProfessionDefaultSkill> m_ProfessionDefaultSkill = new Dictionary<int, ProfessionDefaultSkill>();

    //! 翻译注释：龙魂信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名DragonSoulEntry.csv
    public static Dictionary<int, DragonSoulEntry> m_DragonSoulEntry = new Dictionary<int, DragonSoulEntry>();

    //! 翻译注释：龙魂技能id转换
    [RCDAutoLoadMergeKeyAttribute("id", "OriginalSkillId")]        //! 自动加载标签类。 容器，int键值，文件名DragonSoulSkillChange.csv
    public static Dictionary<uint, DragonSoulSkillChange> m_DragonSoulSkillChange = new Dictionary<uint, DragonSoulSkillChange>();

    //! 翻译注释：装备强化消耗配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名EquipStrengthen.csv
    public static Dictionary<uint, EquipStrengthen> m_EquipStrengthen = new Dictionary<uint, EquipStrengthen>();

    //! 翻译注释：公会参数配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名GuildParam.csv
    public static Dictionary<ushort, GuildParam> m_GuildParam = new Dictionary<ushort, GuildParam>();

    //! 翻译注释：日常任务信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名QuestDaily.csv
    public static Dictionary<int, QuestDaily> m_QuestDaily = new Dictionary<int, QuestDaily>();

    //! 翻译注释：悬赏任务信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名QuestAward.csv
    public static Dictionary<int, QuestAward> m_QuestAward = new Dictionary<int, QuestAward>();

    //! 翻译注释：传送任务信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名QuestLegend.csv
    public static Dictionary<int, QuestLegend> m_QuestLegend = new Dictionary<int, QuestLegend>();

    //! 翻译注释：公会等级要求配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名GuildConfig.csv
    public static Dictionary<ushort, GuildConfig> m_GuildConfig = new Dictionary<ushort, GuildConfig>();

    //! 翻译注释：公会商店物品配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名GuildShopConfig.csv
    public static Dictionary<ushort, GuildShopConfig> m_GuildShopConfig = new Dictionary<ushort, GuildShopConfig>();

    //! 翻译注释：剧情对话内容
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名OperaSubtitleContent.csv
    public static Dictionary<int, OperaSubtitleContent> m_OperaSubtitleContent = new Dictionary<int, OperaSubtitleContent>();

    //! 翻译注释：剧情配置信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名OperaEntry.csv
    public static Dictionary<int, OperaEntry> m_OperaEntry = new Dictionary<int, OperaEntry>();

    //! 翻译注释：功能等级
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ActiveFunction.csv
    public static Dictionary<int, ActiveFunction> m_ActiveFunction = new Dictionary<int, ActiveFunction>();

    //! 翻译注释：技能
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名SkillCombo.csv
    public static List<SkillCombo> m_SkillCombo = new List<SkillCombo>();

    //! 翻译注释：同个快捷栏连击技能，最后一击的id
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ComboSkillInSameShortcut.csv
    public static Dictionary<ushort, ComboSkillInSameShortcut> m_ComboSkillInSameShortcut = new Dictionary<ushort, ComboSkillInSameShortcut>();

    //! 翻译注释：字体特效信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名FontEffect.csv
    public static Dictionary<ushort, FontEffect> m_FontEffect = new Dictionary<ushort, FontEffect>();

    //! 翻译注释：与服务器同步的字体特效信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名NewFontEffect.csv
    public static Dictionary<ushort, NewFontEffect> m_NewFontEffect = new Dictionary<ushort, NewFontEffect>();

    //! 翻译注释：NPC谈话内容
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名NpcTalkContent.csv
    public static Dictionary<uint, NpcTalkContent> m_NpcTalkContent = new Dictionary<uint, NpcTalkContent>();

    //! 翻译注释：副本其他信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名InstanceRateEntry.csv
    public static Dictionary<byte, InstanceRateEntry> m_InstanceRateEntry = new Dictionary<byte, InstanceRateEntry>();

    //! 翻译注释：多资源合一
    [RCDAutoLoadAttribute("Package", "MultiEffectInOnePackage")]        //! 自动加载标签类。 容器，索引 打包的字符串名字
    public static Dictionary<string, MultiResourceInOnePackage> m_MutliEffectInOnePackage = new Dictionary<string, MultiResourceInOnePackage>();
    
    //! 翻译注释：龙魂变化参数显示
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，字符串键值
    public static Dictionary<string, DragonSoulShowInfo> m_DragonSoulShowInfo = new Dictionary<string, DragonSoulShowInfo>();

    //! 翻译注释：NPC出场特效列表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名NpcExhibitEffect.csv
    public static Dictionary<uint, NpcExhibitEffect> m_NpcExhibitEffect = new Dictionary<uint, NpcExhibitEffect>();

    //! 翻译注释：音效列表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名SoundClipEntry.csv
    public static Dictionary<int, SoundClipEntry> m_SoundClipEntry = new Dictionary<int, SoundClipEntry>();
    
    //! 翻译注释：公告系统
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名SysPlacardCfg.csv
    public static Dictionary<ushort, SysPlacardCfg> m_SysPlacardCfg = new Dictionary<ushort, SysPlacardCfg>();

    //! 翻译注释：VIP特权
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名VIP.csv
    public static Dictionary<uint, VIP> m_Vip = new Dictionary<uint, VIP>();

    //! 翻译注释：服务器系统消息
    [RCDAutoLoadAttribute]            //! 自动加载标签类。 容器，int键值，文件名SysInfo.csv
    public static Dictionary<uint, SysInfo> m_SysInfo = new Dictionary<uint, SysInfo>();

    //! 翻译注释：技能小分类
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，索引 技能小分类
    public static Dictionary<int, SubSkillType> m_SubSkillType = new Dictionary<int, SubSkillType>();

    //! 翻译注释：场景音效
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名SceneSoundConfig.csv
    public static List<SceneSoundConfig> m_SceneSoundConfig = new List<SceneSoundConfig>();

    //! 翻译注释：场景特效
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名SceneEffectConfig.csv
    public static List<SceneEffectConfig> m_SceneEffectConfig = new List<SceneEffectConfig>();


    //! 翻译注释：GM系统
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名GMCommand.csv
    public static List<GMCommand> m_GMCommand = new List<GMCommand>();

    //! 游戏其他参数
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名GameSet.csv
    public static List<GameSet> m_GameSet = new List<GameSet>();

    //! 装备初始属性随机配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名EquipRandEntry.csv
    public static Dictionary<byte, EquipRandEntry> m_EquipRandEntry = new Dictionary<byte, EquipRandEntry>();

    //! 积分奖励
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ScoreGift.csv
    public static Dictionary<ushort, ScoreGift> m_ScoreGift = new Dictionary<ushort, ScoreGift>();

    //! 累计消费活动
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名SumConsume.csv
    public static Dictionary<ushort, SumConsume> m_SumConsume = new Dictionary<ushort, SumConsume>();

    //! 累计充值活动
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名SumRecharge.csv
    public static Dictionary<ushort, SumRecharge> m_SumRecharge = new Dictionary<ushort, SumRecharge>();

    //! 等级礼包
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名LevelGift.csv
    public static Dictionary<ushort, LevelGift> m_LevelGift = new Dictionary<ushort, LevelGift>();

    //! 翻译注释：字体css控制
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，字符串键值，文件名FontCss.csv
    public static Dictionary<string, FontCss> m_FontCss = new Dictionary<string, FontCss>();

    //! 翻译注释：龙塔
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名DragonTower.csv
    public static Dictionary<ushort, DragonTower> m_DragonTower = new Dictionary<ushort, DragonTower>();

    //某个支持新手引导的功能的配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名Some.csv
    public static List<Some> m_Some = new List<Some>();
    //新手引导
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名NewPlayerGuide.csv
    public static Dictionary<int, NewPlayerGuide> m_NewPlayerGuide = new Dictionary<int, NewPlayerGuide>();

    //! 翻译注释：公会战
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名GuildPvp.csv
    public static List<GuildPvp> m_GuildPvp = new List<GuildPvp>();

    //! 翻译注释：公会战配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名GuildPvpConfig.csv
    public static List<GuildPvpConfig> m_GuildPvpConfig = new List<GuildPvpConfig>();

    //! 翻译注释：模仿移动怪物列表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ImitateMove.csv
    public static Dictionary<int, ImitateMove> m_ImitateMove = new Dictionary<int, ImitateMove>();

    //! 翻译注释：龙魂技能
    [RCDAutoLoadMergeKeyAttribute]
    public static Dictionary<uint, DragonSkill> m_dragonSkill = new Dictionary<uint, DragonSkill>();

    //! 翻译注释：龙魂石
    [RCDAutoLoadMergeKeyAttribute]
    public static Dictionary<long, DragonSoulStone> m_dragonSoulStone = new Dictionary<long, DragonSoulStone>();

    //! 翻译注释：龙魂石启灵槽信息
    [RCDAutoLoadAttribute]
    public static Dictionary<int, DragonSoulStoneProcedu> m_dragonSoulStoneProcedu = new Dictionary<int, DragonSoulStoneProcedu>();

    //! 翻译注释：龙塔宝箱配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名InstanceBoxEntry.csv
    public static Dictionary<ushort, InstanceBoxEntry> m_InstanceBoxEntry = new Dictionary<ushort, InstanceBoxEntry>();

    //! 翻译注释：控件权限
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名UIControlEnable.csv
    public static Dictionary<int, UIControlEnable> m_UIControlEnable = new Dictionary<int, UIControlEnable>();

    //购买回生石配置表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名BuyStarStone.csv
    public static Dictionary<uint, BuyStarStone> m_BuyStarStone = new Dictionary<uint, BuyStarStone>();

    //! 翻译注释：字幕头像配置
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，字符串键值，文件名SubtitleHeadConfig.csv
    public static Dictionary<string, SubtitleHeadConfig> m_SubtitleHeadConfig = new Dictionary<string, SubtitleHeadConfig>();

    //! 翻译注释：孵化丹
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名DragonSoulExpItem.csv
    public static Dictionary<uint, DragonSoulExpItem> m_DragonSoulExpItem = new Dictionary<uint, DragonSoulExpItem>();

    //! 翻译注释：任务参数
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名QuestParam.csv
    public static Dictionary<int, QuestParam> m_QuestParam = new Dictionary<int, QuestParam>();

    //! 翻译注释：阵营
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名CampRelationEntry.csv
    public static Dictionary<int, CampRelationEntry> m_CampRelationEntry = new Dictionary<int, CampRelationEntry>();

    //! 翻译注释：ai技能
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名AISkill.csv
    public static Dictionary<int, AISkill> m_AISkill = new Dictionary<int, AISkill>();

    //! 翻译注释：活跃度
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名Activeness.csv
    public static List<Activeness> m_Activeness = new List<Activeness>();

    //! 翻译注释：福利
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名Welfare.csv
    public static List<Welfare> m_Welfare = new List<Welfare>();

    //! 翻译注释：遗失物品列表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ItemLostListEntry.csv
    public static Dictionary<int, ItemLostListEntry> m_ItemLostListEntry = new Dictionary<int, ItemLostListEntry>();

    //! 翻译注释：主线任务直接给经验
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名MainQuestExtraAward.csv
    public static Dictionary<int, MainQuestExtraAward> m_MainQuestExtraAward = new Dictionary<int, MainQuestExtraAward>();

    //! 翻译注释：怪物默认移动速度
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名EntityMoveBaseSpeed.csv
    public static List<EntityMoveBaseSpeed> m_EntityMoveBaseSpeed = new List<EntityMoveBaseSpeed>();

    //! 翻译注释：龙魂碎片
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名DragonSoulChip.csv
    public static List<DragonSoulChip> m_DragonSoulChip = new List<DragonSoulChip>();

    //! 翻译注释：灵神龛
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名Well.csv
    public static List<Well> m_Well = new List<Well>();

    //! 翻译注释：装备定制
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名EquipCustomization.csv
    public static List<EquipCustomization> m_EquipCustomization = new List<EquipCustomization>();

    //! 翻译注释：元宝商城
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名MallItem.csv
    public static List<MallItem> m_MallItem = new List<MallItem>();

    //! 翻译注释：组队加成
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名TeamInstance.csv
    public static Dictionary<int, TeamInstance> m_TeamInstance = new Dictionary<int, TeamInstance>();

    //! 翻译注释：武器绑定特效参数
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，字符串键值，文件名WeaponBindEffect.csv
    public static Dictionary<string, WeaponBindEffect> m_WeaponBindEffect = new Dictionary<string, WeaponBindEffect>();

    //! 翻译注释：首冲礼包
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名FirstChargeGift.csv
    public static List<FirstChargeGift> m_FirstChargeGift = new List<FirstChargeGift>();

    //! 翻译注释：礼包
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名GiftDataEntry.csv
    public static List<GiftDataEntry> m_GiftDataEntry = new List<GiftDataEntry>();

    //! 翻译注释：激活码
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名ActivationKey.csv
    public static List<ActivationKey> m_ActivationKey = new List<ActivationKey>();

    //! 翻译注释：屏蔽字
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名Filters.csv
    public static Dictionary<uint, Filters> m_Filters = new Dictionary<uint, Filters>();

    //! 翻译注释：外挂挂机技能
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名AutoFightSkill.csv
    public static Dictionary<ushort, AutoFightSkill> m_AutoFightSkill = new Dictionary<ushort, AutoFightSkill>();

    //! 翻译注释：多优惠界面
    [RCDAutoLoadAttribute("Id", "FirstCharge1Panel")]        //! 自动加载标签类。 容器，int键值，文件名FirstCharge1Panel.csv
    public static Dictionary<int, FirstCharge1Record> m_FirstCharge1 = new Dictionary<int, FirstCharge1Record>();

    //! 翻译注释：道具活动途径信息表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名ItemFastGotRecord.csv
    public static Dictionary<int, ItemFastGotRecord> m_ItemFastGotRecord = new Dictionary<int, ItemFastGotRecord>();
   
    //! 翻译注释：游戏辅助文本
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名AssistText.csv
    public static List<AssistText> m_AssistText = new List<AssistText>();

    //! 翻译注释：龙碎片兑换
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名DragonFragmentShop.csv
    public static List<DragonFragmentShop> m_DragonFragmentShop = new List<DragonFragmentShop>();

    //! 翻译注释：龙魂祭星配置表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名DragonSacrifice.csv
    public static List<DragonSacrifice> m_DragonSacrifice = new List<DragonSacrifice>();

    //! 翻译注释：任务给的剧情配置信息
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表，文件名MovieInfo.csv
    public static List<MovieInfo> m_MovieInfo = new List<MovieInfo>();

    //! 翻译注释：UI加载配置表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，字符串键值
    public static Dictionary<string, UILayoutLoadConfig> m_UILayoutLoadConfig = new Dictionary<string, UILayoutLoadConfig>();

    //! 翻译注释：AUTO TALK文本表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 文本库
    public static List<AutoTalk> m_AutoTalk = new List<AutoTalk>();

    //! 翻译注释：平台联运
    [RCDAutoLoadAttribute("", "SdkPlatfromsInfo")]        //! 自动加载标签类。 容器，int键值，文件名SdkPlatfromsInfo.csv
    public static Dictionary<int, GamePlatformInfo> m_GamePlatformInfo = new Dictionary<int, GamePlatformInfo>();

    //! 翻译注释：GiftItem
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表
    public static List<GiftItem> m_GiftItem = new List<GiftItem>();

    //! 翻译注释：活动配置文件
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表
    public static List<ActivityConfig> m_ActivityConfig = new List<ActivityConfig>();

    //! 翻译注释：称号数据
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名Title.csv
    public static Dictionary<uint, Title> m_Title = new Dictionary<uint, Title>();

    //! 翻译注释：大摸结果
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名DaMoResult.csv
    public static Dictionary<uint, DaMoResult> m_DaMoResult = new Dictionary<uint, DaMoResult>();

    //! 翻译注释：幻境成就奖励
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表
    public static List<ShadowAchievementPrise> m_ShadowAchievementPrise = new List<ShadowAchievementPrise>();

    //! 翻译注释：神域抢购
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表
    public static List<ShopConfig> m_ShopConfig = new List<ShopConfig>();

    //! 翻译注释：幻境排名奖励
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表
    public static List<ShadowPrise> m_ShadowPrise = new List<ShadowPrise>();

    //! 翻译注释：技能书内容
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 记录列表
    public static List<DragonSkillBook> m_DragonSkillBook = new List<DragonSkillBook>();

    //! 翻译注释：奇遇商店列表
    [RCDAutoLoadAttribute]        //! 自动加载标签类。 容器，int键值，文件名QiYuShangDian.csv
    public static Dictionary<int, QiYuShangDian> m_QiYuShangDian = new Dictionary<int, QiYuShangDian>();
    
}
