/*
 * Wraps a Java SDK class reached through AndroidJavaClass, passing the five application constants
 * to initSDK at start-up and choosing the QQ or WX login flow from the LoginMethod argument. The
 * session id is cached in m_Sid, which login and logout clear and which callback_setSid or
 * LoginSucceed fill, so logined and getSid both reflect the last id delivered. Calls go to
 * SdkJavaClass.CallStatic directly, so a Java exception reaches the caller.
 */
using UnityEngine;

namespace Platforms.SdkWrapper
{
    /// <summary>
    /// 腾讯MSDK包装
    /// </summary>
    public class MSdkWrapper : Platforms.IPlatformSdkWrapper
    {     
        //qq 应用 id
        public const string qqAppId = "1102507352";
        //qq 应用 key
        public const string qqAppKey = "M1M3scKUdcluxQnS";
        //wx 应用 id
        public const string wxAppId = "wx1f7a8ec0d87b26d3";
        //wx 应用 key
        public const string wxAppKey = "971189cbc798708b0a375b3219796c56";
        //米大师 应用 key

        public const string offerId = "1448493";

        UnityEngine.AndroidJavaClass _SdkJavaClass;

        /// <summary>
        /// The Java class handle is created on first use and reused afterwards.
        /// </summary>
        public UnityEngine.AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (_SdkJavaClass == null)
                {
                    _SdkJavaClass = new UnityEngine.AndroidJavaClass("com.tencent.msdk.u3d.MSdkGameSdk");
                }
                return _SdkJavaClass;
            }
        }

        public override int PlatformID
        {
            get { return (int)PlatformsID.Tencent; }
        }

        public override void initSdk()
        {
            SdkJavaClass.CallStatic("initSDK", qqAppId,
                                                                   qqAppKey,
                                                                   wxAppId,
                                                                   wxAppKey,
                                                                   offerId);
        }

        public override void exitSdk()
        {
            Application.Quit();
        }

        public override void pay(string orderId, uint stone_id)
        {
        }

        public override void login(Platforms.LoginMethod method = Platforms.LoginMethod.LoginMethod_0)
        {
            // The cached sid is cleared on every call, even for LoginMethod_0, so logined is false
            // before any branch runs.
            m_Sid = "";
            // LoginMethod_0 starts no SDK login, LoginMethod_1 calls LoginQQ, LoginMethod_2 calls
            // LoginWX, and any other value does nothing beyond clearing the sid.
            if ((int)method == (int)Platforms.LoginMethod.LoginMethod_0)
            {
                return;
            }            
            else if (Platforms.LoginMethod.LoginMethod_1 == method)
            {
                SdkJavaClass.CallStatic("LoginQQ");
            }
            else if (Platforms.LoginMethod.LoginMethod_2 == method)
            {
                SdkJavaClass.CallStatic("LoginWX");
            }
        }

        public override void relogin()
        {
        }

        public override bool logined
        {
            get
            {
                return !string.IsNullOrEmpty(m_Sid);
            } 
        }

        public override void logout()
        {
            // The bool returned by Logout is discarded; the sid is cleared whatever it reports.
            SdkJavaClass.CallStatic<bool>("Logout");
            m_Sid = "";
        }
       	  
        public override string getSid()
        {
            return m_Sid;
        }
		
        /// <summary>
        /// msdk代码使用， 用于设置 sid 值
        /// </summary>
        /// <param name="sid"></param>
        public void callback_setSid(string sid)
        {
            // A non-empty sid set here makes logined true without LoginSucceed being called.
            m_Sid = sid;
        }

        public override void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);

            m_Sid = sid;
        }
		
        string m_Sid = "";
    }
}
