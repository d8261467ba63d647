/*
 * Every virtual member here does nothing or returns an empty default, so a wrapper that overrides
 * none reports platform None, an empty sid and no login.
 */
namespace Platforms
{
    /// <summary>
    /// The platform SDK every wrapper overrides: sign-in, payment and role reports. The base keeps
    /// the uid and game server token LoginSucceed hands it.
    /// </summary>
    public abstract class IPlatformSdkWrapper
    {
        /// <summary>
        /// 0 means not signed in, and logined tests it, so a LoginSucceed with uid 0, as the SDK
        /// callback components pass, leaves logined false unless a subclass overrides it.
        /// </summary>
        protected uint m_UID = 0;
        protected byte[] m_Token = null;

        public virtual int PlatformID
        {
            get { return PlatformsID.None; }
        }

        public virtual GamePlatformInfo PlatformInfo
        {
            // The row is looked up by PlatformID, so overriding PlatformID alone changes it.
            get { return RCD.SelectDic<int, GamePlatformInfo>(PlatformID); }
        }

        public byte[] GameServerOauthToken
        {
            get { return m_Token; }
        }

        public virtual void initSdk() { }
        public virtual void exitSdk() { }
        public virtual void pay(string orderId, uint stone_id) { }
        public virtual void submit_extend_data() { }
        public virtual void login(LoginMethod method = LoginMethod.LoginMethod_0) { }
        public virtual void relogin() { }
        public virtual void logout() { }

        public virtual bool logined
        {
            get { return 0 != m_UID; }
        }

        public virtual string getSid()
        {
            return "";
        }

        /// <summary>
        /// The sid is not kept here, and a null token replaces any earlier one.
        /// </summary>
        public virtual void LoginSucceed(string sid, uint uid, byte[] token)
        {
            m_UID = uid;
            m_Token = token;
        }
    }
}
