/*
 * Handles the result strings that the AnySDK user and payment plugins pass in, and builds purchase
 * requests. Each handler parses its string into a dictionary and switches on the numeric "code".
 * For the user plugin, init success starts login. Login success pulls a game-server token out of
 * "msg" and hands it to AnySdkWrapper with the user id. Payment results are only logged. The
 * nested PayForProductInfo collects purchase fields in a string dictionary, prefilled with the
 * player's role id and last zone id, and then passes the whole dictionary to AnySDKIAP.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using Platforms.SdkWrapper;

using anysdk;

public class AnySDKAgentComponent : MonoBehaviour
{

    private const String appKey = "YOUR_APP_KEY";
    private const String appSecret = "YOUR_APP_SECRET";
    private const String privateKey = "YOUR_PRIVATE_KEY";

    /// <summary>
    /// Set in Awake to the most recently awakened instance, so a second component in the scene
    /// would replace the first.
    /// </summary>
    public static AnySDKAgentComponent Me;
    void Awake()
    {
        Me = this;
    }

    void UserExternalCall(string msg)
    {
        Debug.Log("UserExternalCall(" + msg + ")");
        String userID = AnySDKUser.getInstance().getUserID();
        Debug.Log("-------------UserId = " + userID + "------------");
        String channelId = AnySDK.getInstance().getChannelId();
        Debug.Log("-------------ChannelId = " + channelId + "------------");

        //解析字符串
        Dictionary<String, String> dict = AnySDKUtil.stringToDictionary(msg);

        //code 状态码
        int code = Convert.ToInt32(dict["code"]);
        // msg 内容
        String pluginMessage = dict["msg"];

        // The two dictionary lookups above throw KeyNotFoundException if the parsed string lacks
        // "code" or "msg", and Convert.ToInt32 throws on a non-numeric code, so a malformed string
        // stops before any case runs.
        switch (code)
        {
            case (int)UserActionResultCode.kInitSuccess:
                Debug.Log("InitSuccess");
                // Login is requested only here, so it always waits for the user plugin to report a
                // successful init.
                AnySDKUser.getInstance().login();
                break;

            case (int)UserActionResultCode.kInitFail:
                Debug.Log("InitFail");
                break;

            case (int)UserActionResultCode.kLoginSuccess:
                {
                    Debug.Log("LoginSuccess");
                    // Only a success message that contains "login:" is treated as carrying a
                    // token; any other success message falls through to break and nothing happens.
                    if (pluginMessage.Contains("login:"))
                    {
                        // The split is at the first colon in the whole message. For "login:
                        // abc123" pos is 5, Substring(6) gives " abc123", and Trim leaves
                        // "abc123".
                        int pos = pluginMessage.IndexOf(':');
                        string gameServerTokenString = pluginMessage.Substring(pos + 1).Trim();
                        Debug.Log("GameServer Token received");

                        byte[] gameServerToken = Network.MsgDataHolder.LoginMsg.GameServerTokenStringToByte(gameServerTokenString);

                        // TryParse sets userId to 0 when the SDK id is not a valid unsigned 32-bit
                        // number, so the wrapper then gets 0 next to the raw string id.
                        UInt32 userId = 0;
                        UInt32.TryParse(AnySDKUser.getInstance().getUserID(), out userId);

                        AnySdkWrapper.Me.LoginSucceed(userID, userId, gameServerToken);
                    }
                    break;
                }

            case (int)UserActionResultCode.kLoginNetworkError:
                Debug.Log("LoginNetworkError");
                break;

            case (int)UserActionResultCode.kLoginFail:
                Debug.Log("LoginFail");
                break;

            case (int)UserActionResultCode.kLoginCancel:
                Debug.Log("LoginCancel");
                break;

            case (int)UserActionResultCode.kLogoutSuccess:
                Debug.Log("LogoutSuccess");
                break;
            default:
                break;
        }
    }
 
    /// <summary>
    /// Each payment result code only produces a log line; no purchase state is changed here.
    /// </summary>
    void IAPExternalCall(string msg)
    {
        Debug.Log("IAPExternalCall(" + msg + ")");

        //解析字符串
        Dictionary<String, String> dict = AnySDKUtil.stringToDictionary(msg);

        //code 状态码
        int code = Convert.ToInt32(dict["code"]);
        // msg 内容
        String pluginMessage = dict["msg"];

        switch (code)
        {
            case (int)PayResultCode.kPaySuccess:      //支付成功
                Debug.Log("PaySuccess");
                break;
            case (int)PayResultCode.kPayFail:         //支付失败
                Debug.Log("PayFail");
                break;
            case (int)PayResultCode.kPayCancel:       //支付取消
                Debug.Log("PayCancel");
                break;
            case (int)PayResultCode.kPayNetworkError: //支付超时
                Debug.Log("PayNetworkError");
                break;
            case (int)PayResultCode.kPayProductionInforIncomplete://道具信息不完整
                Debug.Log("PayProductionInforIncomplete");
                break;
            case (int)PayResultCode.kPayNowPaying:    //支付处理中
                Debug.Log("PayNowPaying");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fill it in this order: construct it, set fields through the indexer, optionally call
    /// SetPayForExtra, then call PayForProduct.
    /// </summary>
    public class PayForProductInfo
    {
        public const String Product_Price = "Product_Price";    //价格
        public const String Product_Id = "Product_Id";          //道具ID
        public const String Product_Name = "Product_Name";      //道具名字
        public const String Server_Id = "Server_Id";            //区服ID
        public const String Product_Count = "Product_Count";    //道具数量
        public const String Role_Id = "Role_Id";                //角色ID
        public const String Role_Name = "Role_Name";            //角色名字
        public const String Role_Grade = "Role_Grade";          //角色等级
        public const String Role_Balance = "Role_Balance";      //角色余额或虚拟币
        public const String EXT = "EXT";

        private Dictionary<String, String> products = new Dictionary<String, String>();

        /// <summary>
        /// Price, id, name and role fields start as empty strings. Product_Count and EXT are not
        /// preset, so they exist only if set later through the indexer or SetPayForExtra.
        /// </summary>
        public PayForProductInfo()
        {
            products[Product_Price] = "";
            products[Product_Id] = "";
            products[Product_Name] = "";
            products[Role_Name] = "";
            products[Role_Grade] = "";
            products[Role_Balance] = "";
            // Reads the current player and the last login zone, so the object can only be built
            // once EntityManager and LoginSystem hold those values.
            products[Role_Id] = EntityUtil.GetEntityId(EntityManager.Me.GetPlayerId()).ToString();
            products[Server_Id] = TSingleton<LoginSystem>.Me.LastZoneId.ToString();

            Debug.Log("Uid = " + products[Role_Id]);
            Debug.Log("ServerId = " + products[Server_Id]);
        }

        /// <summary>
        /// The indexer is write-only. Any key is accepted: a new key is added and an existing one
        /// is overwritten, including the preset role and server ids.
        /// </summary>
        public string this[string param]
        {
            set
            {
                products[param] = value;
            }
        }

        public void PayForProduct()
        {
            // Sends the whole dictionary as it stands, so any field still empty goes out empty.
            AnySDKIAP.getInstance().payForProduct(products, "");
        }

        /// <summary>
        /// A null array leaves EXT as it was. Otherwise the bytes are turned into a string by
        /// Utf8Util and stored under EXT.
        /// </summary>
        public void SetPayForExtra(byte[] data)
        {
            if (null != data)
            {
                products[EXT] = Utf8Util.String(data);
            }
        }
    }
}
