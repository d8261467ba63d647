namespace Platforms
{
    /// <summary>
    /// Ids are grouped by range: 1 to 6 for debug and release builds, 10 to 29 for direct channels,
    /// and 100 and above for toolkit channels. Keep new direct channels below 100 so they never run
    /// into the toolkit ids.
    /// </summary>
    public static class PlatformsID
    {
        /// <summary>
        /// 0 is the value an unset int field already holds, so it also stands for no channel
        /// chosen.
        /// </summary>
        public const int None = 0;

        // debug and release define
        public const int Null_Debug = 1;
        public const int Null_Release = 2;
        public const int Null_Release1 = 3;
        public const int Null_Release2 = 4;
        public const int Null_Release3 = 5;
        public const int Null_Release4 = 6;

        //国内手机游戏渠道
        public const int QiHoo = 10;
        public const int Uc = 11;
        public const int XiaoMi = 12;
        public const int HuaWei = 13;
        public const int Baidu = 14;
        public const int Oppo = 15;
        public const int Vivo = 16;
        public const int Tencent = 17;
        public const int WanDouJia = 18;
        public const int GuoPan = 19;
        public const int M4399 = 20;
        public const int MuMaYi = 21;
        public const int Lenovo = 22;
        public const int YingYongHui = 23;
        public const int MainShangDian = 24;
        public const int ShunWang = 25;
        public const int DownJoy = 26;
        public const int KuaiYong7659 = 27;
        public const int SoGou = 28;
        public const int YuMi = 29;

        //sdk channel
        public const int AnySdk = 100;
        public const int YiJie = 200;
        public const int QuickSdk = 300;
        public const int LieBaoParty = 501;
    }
}

namespace anysdk
{
    /// <summary>
    /// No explicit values, so MALE is 0 and UNKNOWN is 2. Inserting or reordering members renumbers
    /// every later one.
    /// </summary>
    public enum AccountGender
    {
        MALE,
        FEMALE,
        UNKNOWN
    }

    /** @enum AccountOperate
     @brief The operation of account
     */
    public enum AccountOperate
    {
        /// <summary>
        /// Implicit values 0 to 2, so order is the numbering: append only.
        /// </summary>
        LOGIN,
        LOGOUT,
        REGISTER
    }

    /** @enum AccountType
     @brief The type of account
     */
    public enum AccountType
    {
        /// <summary>
        /// Values are explicit. Casting an unlisted number to this enum still succeeds without
        /// error, so check results against the names.
        /// </summary>
        ANONYMOUS = 0,
        /* 匿名 */
        REGISTED = 1,
        /* 普通，未实名 */
        SINA_WEIBO = 2,
        /* 新浪微博 */
        TENCENT_WEIBO = 3,
        /* 腾讯微博 */
        QQ = 4,
        /* QQ */
        QQ_WEIBO = 5,
        /* 腾讯微博 */
        ND91 = 6,
        /* 九一 */
    }

    /** @enum AdsPos
     @brief enumerator for position of Ads
     */
    public enum AdsPos
    {
        /// <summary>
        /// kPosCenter is 0, so an unset position means centre.
        /// </summary>
        kPosCenter = 0,
        kPosTop = 1,
        kPosTopLeft = 2,
        kPosTopRight = 3,
        kPosBottom = 4,
        kPosBottomLeft = 5,
        kPosBottomRight = 6,
    }

    /** @enum AdsResultCode
     @brief enumerator for result code of AdsCallback
     */
    public enum AdsResultCode
    {
        /// <summary>
        /// Values run 0 to 7 without gaps. kAdsReceived is 0, so an unset field reads as received.
        /// </summary>
        kAdsReceived = 0,
        kAdsShown = 1,
        kAdsDismissed = 2,
        kPointsSpendSucceed = 3,
        /* 扣除积分成功 */
        kPointsSpendFailed = 4,
        /* 扣除积分失败 */
        kNetworkError = 5,
        /* 没有网络 */
        kUnknownError = 6,
        kOfferWallOnPointsChanged = 7,
        /* 积分墙积分改变 */
    }

    /** @enum AdsType
     @brief enumerator for type of Ads
     */
    public enum AdsType
    {
        /// <summary>
        /// Implicit values 0 to 3; keep the order.
        /// </summary>
        AD_TYPE_BANNER,
        AD_TYPE_FULLSCREEN,
        AD_TYPE_MOREAPP,
        AD_TYPE_OFFERWALL
    }

    /**
     @brief Where AnySDK module type
     */
    public enum AnySDKType
    {
        /// <summary>
        /// Starts at 1, so 0 is no module type.
        /// </summary>
        Ads = 1,
        Analytics = 2,
        IAP = 3,
        Share = 4,
        User = 5,
        Social = 6,
        Push = 7,
    }

    /** @enum TO_PAY_RESULT_CODE
     @brief enumerator for result codes of payment callback
     */
    public enum PayResultCode
    {
        /// <summary>
        /// kPaySuccess is 0, so an unset field reads as success rather than failure.
        /// </summary>
        kPaySuccess = 0,
        /* 支付成功 */
        kPayFail = 1,
        /* 支付失败 */
        kPayCancel = 2,
        /* 支付取消 */
        kPayNetworkError = 3,
        /* 网络错误 */
        kPayProductionInforIncomplete = 4,
        kPayInitSuccess = 5,
        /* 支付初始化成功 */
        kPayInitFail = 6,
        /* 支付初始化失败 */
        kPayNowPaying = 7,
        /* 支付进行中 */
        kPayRechargeSuccess = 8,
        /* 充值成功 */
    }

    /** @enum PUSH_ACTION_RESULT_CODE
     @brief enumerator for the result code of Action callback
     */
    public enum PushActionResultCode
    {
        kPushReceiveMessage = 0,
        /* 消息 */
    }

    /** @enum REQUEST_CODE
     @brief enumerator for the result code of Request callback
     */
    public enum RequestResultCode
    {
        /// <summary>
        /// Values start at 31000 rather than 0, so the default of this enum is not a named member.
        /// </summary>
        kRequestSuccess = 31000,
        /* 请求服务器成功 */
        kRequestFail = 31001,
        /* 请求服务器失败 */
    }

    /** @enum TO_SHARE_RESULT_CODE
     @brief enumerator for result codes of Share callback
     */
    public enum ShareResultCode
    {
        /// <summary>
        /// kShareSuccess is 0, so an unset field reads as success.
        /// </summary>
        kShareSuccess = 0,
        /* 分享成功 */
        kShareFail = 1,
        /* 分享失败 */
        kShareCancel = 2,
        /* 分享取消 */
        kShareNetworkError = 3,
        /* 网络错误 */
    }

    /** @enum SocialRetCode
     @brief enumerator for the result code of callback
     */
    public enum SocialRetCode
    {
        /// <summary>
        /// Starts at 1, so an unset field of 0 matches none of the names.
        /// </summary>
        kScoreSubmitSucceed = 1,
        kScoreSubmitfail = 2,
        kAchUnlockSucceed = 3,
        kAchUnlockFail = 4,
        kSocialSignInSucceed = 5,
        kSocialSignInFail = 6,
        kSocialSignOutSucceed = 7,
        kSocialSignOutFail = 8,
    }

    /** @enum TaskType
     @brief The type of task
     */
    public enum TaskType
    {
        GUIDE_LINE = 0,
        /* 引导任务 */
        MAIN_LINE = 1,
        /* 主线任务 */
        BRANCH_LINE = 2,
        /* 支线任务 */
        DAILY = 3,
        /* 日常任务 */
        ACTIVITY = 4,
        /* 活动任务 */
        OTHER = 5,
        /* 其他任务 */
    }

    /** @enum ToolBarPlace
     @brief enumerator for position of tool bar
     */
    public enum ToolBarPlace
    {
        /// <summary>
        /// Positions start at 1, so 0 names no place.
        /// </summary>
        kToolBarTopLeft = 1,
        kToolBarTopRight = 2,
        kToolBarMidLeft = 3,
        kToolBarMidRight = 4,
        kToolBarBottomLeft = 5,
        kToolBarBottomRight = 6,
    }

    /** @enum USER_ACTION_RESULT_CODE
     @brief enumerator for result codes of user callback
     */
    public enum UserActionResultCode
    {
        /// <summary>
        /// Values run 0 to 17 without gaps. kInitSuccess is 0, so an unset field reads as a
        /// successful init.
        /// </summary>
        kInitSuccess = 0,
        /* 初始化成功 */
        kInitFail = 1,
        /* 初始化失败 */
        kLoginSuccess = 2,
        /* 登录成功 */
        kLoginNetworkError = 3,
        /* 网络错误 */
        kLoginNoNeed = 4,
        /* 已经登录 */
        kLoginFail = 5,
        /* 登录失败 */
        kLoginCancel = 6,
        /* 登录取消 */
        kLogoutSuccess = 7,
        /* 注销成功 */
        kLogoutFail = 8,
        /* 注销失败 */
        kPlatformEnter = 9,
        /* 平台中心进入 */
        kPlatformBack = 10,
        /* 平台中心退出 */
        kPausePage = 11,
        /* 暂停界面 */
        kExitPage = 12,
        /* 退出游戏 */
        kAntiAddictionQuery = 13,
        /* 防沉迷查询回调 */
        kRealNameRegister = 14,
        /* 实名认证回调 */
        kAccountSwitchSuccess = 15,
        /* 切换账号成功 */
        kAccountSwitchFail = 16,
        /* 切换账号失败 */
        kOpenShop = 17,
        /*充值开始*/
    }
}

namespace quicksdk
{
    /// <summary>
    /// UNDEFINED is 0, so an unset field means no function.
    /// </summary>
    public enum FuncType
    {
        QUICK_SDK_FUNC_TYPE_UNDEFINED = 0,
        /** 打开BBS界面 */
        QUICK_SDK_FUNC_TYPE_ENTER_BBS = 1,
        /** 打开会员中心界面 */
        QUICK_SDK_FUNC_TYPE_ENTER_USER_CENTER = 2,
        /** 显示悬浮工具栏 */
        QUICK_SDK_FUNC_TYPE_SHOW_TOOLBAR = 3,
        /** 隐藏悬浮工具栏 */
        QUICK_SDK_FUNC_TYPE_HIDE_TOOLBAR = 4,
        /** 切换账号 */
        QUICK_SDK_FUNC_TYPE_SWITCH_ACCOUNT = 5,
        /** 暂停游戏时需要调用此方法,调用平台暂停界面 */
        QUICK_SDK_FUNC_TYPE_PAUSED_GAME = 6,
        /** 用外部浏览器打开url(Android),用WebView全屏打开(iOS) */
        QUICK_SDK_FUNC_TYPE_OPEN_URL = 7,
        /** 实名认证 */
        QUICK_SDK_FUNC_TYPE_REAL_NAME_REGISTER = 8,
        /** 防沉迷查询 */
        QUICK_SDK_FUNC_TYPE_ANTI_ADDICTION_QUERY = 9,
        /** 分享(planId=palet_default方式分享,不会触发选择分享平台界面) */
        QUICK_SDK_FUNC_TYPE_SHARE = 10,
    }

    /// <summary>
    /// Uses the same numbers, 1 to 6 for the same six positions, as anysdk.ToolBarPlace. 0 is no
    /// member.
    /// </summary>
    public enum ToolbarPlace
    {
        QUICK_SDK_TOOLBAR_TOP_LEFT = 1,
        /** 头左 */
        QUICK_SDK_TOOLBAR_TOP_RIGHT = 2,
        /** 头右 */
        QUICK_SDK_TOOLBAR_MID_LEFT = 3,
        /** 中左 */
        QUICK_SDK_TOOLBAR_MID_RIGHT = 4,
        /** 中右 */
        QUICK_SDK_TOOLBAR_BOT_LEFT = 5,
        /** 底左 */
        QUICK_SDK_TOOLBAR_BOT_RIGHT = 6,
        /** 底右 */
    }

    namespace SimpleJSON
    {
        /// <summary>
        /// Tags begin at 1, so a zero read as a tag matches no member.
        /// </summary>
        public enum JSONBinaryTag
        {
            Array = 1,
            Class = 2,
            Value = 3,
            IntValue = 4,
            DoubleValue = 5,
            BoolValue = 6,
            FloatValue = 7,
        }
    }

}
