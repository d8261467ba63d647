/*
 * Connects the game to the vivo SDK, calling a Java class through JNI for init, login, exit and
 * the final payment step. Payment takes two stages. First, pay looks up the stone and starts a
 * coroutine on BackgroundWorker that posts a signed order to the vivo trade endpoint. Only when
 * the reply carries respCode 200 does it hand the orderNumber and accessKey to the Java payment
 * call. m_corOrderPush is non-null while that coroutine runs, which blocks a second pay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Platforms.SdkWrapper
{
    public class VivoSdkWrapper : IPlatformSdkWrapper
    {
        public static VivoSdkWrapper Me;

        #region vivo_constants
        public const string viAppId = "YOUR_VIVO_APP_ID";
        public const string viCP_Id = "YOUR_VIVO_CP_ID";
        public const string viCP_Key = "YOUR_VIVO_CP_KEY";

        public const string vivoOrderPushUri = "https://pay.vivo.com.cn/vcoin/trade";

        /// <summary>
        /// Handle of the running order coroutine, null when no order request is in flight. Every
        /// exit path of vivoRequestAccessKeyAndPay resets it.
        /// </summary>
        Coroutine m_corOrderPush = null;
        #endregion

        #region  sdk_jni

        AndroidJavaClass _SdkJavaClass;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public AndroidJavaClass SdkJavaClass
        {
            get
            {
                if (null == _SdkJavaClass)
                {
                    _SdkJavaClass = new AndroidJavaClass("com.ObbeLia.vivosdk.VivoGameSdk");
                }
                return _SdkJavaClass;
            }
        }
        
        /// <summary>
        /// Any exception from the Java call is logged and swallowed, so callers get no signal of
        /// failure.
        /// </summary>
        void callSdkApi(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");

            try
            {
                SdkJavaClass.CallStatic(apiName, args);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns default(T) (false, 0 or null) when the Java call throws.
        /// </summary>
        T callSdkApiT<T>(string apiName, params object[] args)
        {
            Debug.Log("callSdkApi( " + apiName + " )");
            try
            {
                return SdkJavaClass.CallStatic<T>(apiName, args);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return default(T);
        }
        #endregion ;	// end sdk_jni

        override public int PlatformID { get { return (int)PlatformsID.Vivo; } }

        override public void initSdk()
        {
            Me = this;
            // Me is set before the Java init call and before the callback component is added.
            callSdkApi("initSdk", viAppId);
            MainObject.Me.gameObject.AddComponent<VivoSdkCallbackComponent>();
        }

        override public void exitSdk()
        {
            callSdkApi("exitSdk");
        }

        override public void pay(string orderId, uint stone_id)
        {
            // A pay request made while an order coroutine is still running is dropped, not queued.
            if (null != m_corOrderPush)
                return;
            BuyStarStone bss = RCD.BuyStarStone(stone_id);
            if (bss == null)
            {
                return;
            }
            m_corOrderPush = BackgroundWorker.Me.StartCoroutine(vivoRequestAccessKeyAndPay(orderId, bss));
        }

        private string m_OpenId = "";

        override public void login(LoginMethod method = LoginMethod.LoginMethod_0)
        {
            m_OpenId = "";
            // The base class uid and token are cleared together with the open id, so values from a
            // previous account do not survive a new login attempt.
            m_UID = 0;
            m_Token = null;
            callSdkApi("login");
        }

        public override bool logined
        {
            get { return !string.IsNullOrEmpty(m_OpenId); }
        }

        override public void logout()
        {
            m_OpenId = "";
            m_UID = 0;
            m_Token = null;
        }

        override public string getSid()
        {
            return m_OpenId;
        }

        override public void LoginSucceed(string sid, uint uid, byte[] token)
        {
            base.LoginSucceed(sid, uid, token);
            m_OpenId = sid;

            if (null != LoginPanel.Me && null != LoginPanel.Me.SubPanelSdkLogin)
            {
                LoginPanel.Me.SubPanelSdkLogin.EnableSdkEnterBtn();
            }
        }

        /// <summary>
        /// Builds local time as a decimal number: each step multiplies by 100 and adds the next
        /// field. Two digits per field after a four-digit year give a 14-digit value.
        /// </summary>
        static long yyyyMMddHHmmss_now()
        {
            System.DateTime now = System.DateTime.Now;
            long ret = now.Year;
            ret = ret * 100 + now.Month;
            ret = ret * 100 + now.Day;
            ret = ret * 100 + now.Hour;
            ret = ret * 100 + now.Minute;
            ret = ret * 100 + now.Second;
            return ret;
        }

        void _sdk_payment(string transNo, string accessKey, string goodsName, int money, string orderId)
        {
            callSdkApi("payment", transNo, accessKey, goodsName, money, orderId);
        }

        void vivoRequestAccessKeyFailure(string respCode)
        {
        }

        public IEnumerator vivoRequestAccessKeyAndPay(string orderId, BuyStarStone bss)
        {
            // Price is multiplied before the cast, so a price of 6.5 becomes 650 in the smallest
            // unit.
            int money = (int)(bss.Price * 100);
            string goodsName = bss.Name;
            string orderDesc = orderId;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("version", "1.0.0");
            dic.Add("cpId", viCP_Id);
            dic.Add("appId", viAppId);
            dic.Add("cpOrderNumber", orderId);
            dic.Add("notifyUrl", PlatformInfo.PayNotifyUri);
            dic.Add("orderTime", yyyyMMddHHmmss_now().ToString());
            dic.Add("orderAmount", money.ToString());
            dic.Add("orderTitle", goodsName);
            dic.Add("orderDesc", bss.Desc);
            dic.Add("extInfo", orderDesc);
            // The signature covers only the fields added so far. signMethod and signature are
            // added afterwards, so moving those two lines above this call would change what is
            // signed.
            string sign = VivoSdkSignUtil.getVivoSign(dic, viCP_Key);

            dic.Add("signMethod", "MD5");
            dic.Add("signature", sign);

            WWWForm f = new WWWForm();
            foreach (var kv in dic)
            {
                f.AddField(kv.Key, kv.Value);
            }
            WWW w_order = new WWW(vivoOrderPushUri, f);

            // Waits for the POST to finish. On a transport error the failure hook gets an empty
            // code and the guard is cleared so pay can be called again.
            yield return w_order;
            if (w_order.error != null)
            {
                Debug.LogError(w_order.error);
                vivoRequestAccessKeyFailure("");
                m_corOrderPush = null;
            }
            else
            {
                string text = w_order.text;
                w_order.Dispose();
                w_order = null;
                Debug.Log("cpOrderId := " + orderId + " , sign := " + sign + " , ===== " + text);

                JsonData jsobj = null;
                try
                {
                    jsobj = JsonMapper.ToObject(text);
                    string respCode = "";
                    // A reply without respCode leaves it empty, which fails the 200 check the same
                    // way an explicit error code does.
                    if (jsobj.Keys.Contains("respCode"))
                    {
                        respCode = jsobj["respCode"].ToString();
                    }
                    if (false == "200".Equals(respCode))
                    {
                        vivoRequestAccessKeyFailure(respCode);
                        m_corOrderPush = null;
                        yield break;
                    }
                    // A missing orderNumber or accessKey throws here; the catch below logs it and
                    // the payment call is skipped.
                    _sdk_payment(jsobj["orderNumber"].ToString(), jsobj["accessKey"].ToString(), goodsName, money, orderId);
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }

                // Reached after a successful hand-off or a caught exception, so the guard is
                // released in both cases.
                m_corOrderPush = null;
            }
        }

    }

}
