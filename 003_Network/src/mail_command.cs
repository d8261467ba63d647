/// <summary>
/// Maps mail messages to one-byte codes from 17 to 27 without gaps; codes 1 to 16 are not used in
/// this class.
/// </summary>
public static class mail_command {
	/// <summary>
	/// Requests and their replies sit at adjacent codes: 17 and 18, 20 and 21, 22 and 23, 24 and
	/// 25, and 26 and 27. Code 19 stands alone as a server notice.
	/// </summary>
	public const byte REQUEST_MAILLIST_CLIENTCMD_C = 17;
	//客户端请求邮件列表 

	public const byte REPOND_MAILLIST_CLIENTCMD_S = 18;
	//服务器回复邮件列表  

	public const byte NOTICE_NEWMAIL_CLIENTCMD_S = 19;
	//服务器有新邮件到达  

	public const byte REQUEST_MAILINFO_CLIENTCMD_C = 20;
	//客户端请求读取邮件  

	public const byte REPOND_MAILINFO_CLIENTCMD_S = 21;
	//服务器回复读取邮件  

	public const byte REQUEST_DELETEMAIL_CLIENTCMD_C = 22;
	//客户端请求删除邮件  

	public const byte REPOND_DELETEMAIL_CLIENTCMD_S = 23;
	//服务器回复删除邮件  

	public const byte REQUEST_GETMAILITEM_CLIENTCMD_C = 24;
	//客户端请求提取物品  

	public const byte REPOND_GETMAILITEM_CLIENTCMD_S = 25;
	//服务器回复提取物品  

	public const byte REQUEST_SENDMAIL_CLIENTCMD_C = 26;
	//客户端请求发送邮件  

	public const byte RESULT_SENDMAIL_CLIENTCMD_S = 27;
	//告诉客户端发送结果  
}
