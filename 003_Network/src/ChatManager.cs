/*
 * Keeps the client's chat state. Incoming messages get NGUI color and hyperlink tags, are stored
 * per channel and in one arrival-ordered list, are capped per channel, and are pushed to the chat
 * and HUD panels. Outgoing text goes through ChatMessageAccept, which checks the channel, empty
 * input and the per-channel cooldown, masks words found by the filter trie, then either hands "//"
 * lines to the GM panel or sends a chat command. Item messages are packed into a binary payload on
 * send and unpacked on receipt into text with clickable item links, whose timestamp and index
 * pairs IdToClientItemData resolves later. Init must run first because it creates the cooldown
 * table and sets IsReady, which many methods check before doing any work.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using trie.AlgoLib;
using UnityEngine;

/// <summary>
/// Builds chat link text as TYPE:param;param. For example, TYPE "ChatItem" with PARAMS {"123","4"}
/// gives "ChatItem:123;4", and HyperlinkHandler splits the same separators apart again.
/// </summary>
public sealed class HyperLinkFormatBuilder
{
	public string ToHyperLinkFormatString()
	{
		// Without a TYPE the link body is empty, whatever PARAMS holds.
		if ("" == TYPE)
		{
			return "";
		}

		return TYPE + ":" + string.Join( ";", PARAMS.ToArray() );
	}

	public string TYPE = "";
	public List<string> PARAMS = new List<string>();	

	//[u] [url=type:param;param1] text link [/url] [/u]
	public string ToNGUIHyperLinkString( String nguiColor, string text, bool underline )
	{
		// Wraps the link in an NGUI url tag: an optional [u] pair goes around everything, the
		// color tag comes before [url=...], and the visible text sits inside it.
		StringBuilder sb = new StringBuilder();
		if( underline )
			sb.Append( "[u]" );
		if( !String.IsNullOrEmpty( nguiColor ) )
			sb.Append( nguiColor );
		sb.Append("[url="); sb.Append(ToHyperLinkFormatString()); sb.Append("]");
		sb.Append(text);
		sb.Append("[/url]");
		if (String.IsNullOrEmpty(nguiColor))
			sb.Append("[-]");
		if( underline )
			sb.Append( "[/u]" );
		return sb.ToString();
	}
};

/// <summary>
/// Sits beside a UILabel; on click it finds the link under the pointer and passes it first to
/// subscribers, then to HyperLinkDefaultProcess.
/// </summary>
internal class HyperlinkHandler : MonoBehaviour
{ 
	public event OnHyperLinkClicked HyperLinkClicked
	{
		add
		{
			this.m_handler += value;
		}
		remove
		{
			this.m_handler -= value;
		}
	} 
	void OnClick()
	{
		UILabel lb = GetComponent<UILabel>();
		if ( null == lb )
		{
			return;
		}
		// Only a non-null url at the last click position is dispatched.
		string url = lb.GetUrlAtPosition (UICamera.lastWorldPosition);
		if (url != null) {
			_OnHyperLinkClicked (url);
		}
	}

	public void _OnHyperLinkClicked( string url )
	{
		// Splits at the first ':' only, so "a:b:c" gives type "a" and parameter text "b:c"; ';'
		// then separates the parameters and empty ones are dropped.
		string[] items = url.Split( new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries );
		if ( items.Length < 1 )
		{
			return;
		}

		string type = items[ 0 ];
		string[] param = null;
		if( items.Length > 1 )
		{
			param = items[ 1 ].Split( new char[]{ ';' }, StringSplitOptions.RemoveEmptyEntries );
		}

		if ( m_handler != null )
		{
			// Each subscriber is invoked on its own and its exceptions are swallowed, so one
			// failing handler cannot stop the rest or the default processing below.
			foreach( OnHyperLinkClicked handler in m_handler.GetInvocationList() )
			{
				try
				{
					handler( type, param );
				}
				catch ( Exception )
				{
				}
			}
		}

		// Runs after every subscriber, whether or not any of them handled the link.
		HyperLinkDefaultProcess( type, param );
	}

	/// <summary>
	/// Fallback for link types: only "website" acts, opening its first parameter; "Item" and "Npc"
	/// are accepted but do nothing, and a missing first parameter ends the call.
	/// </summary>
	public virtual void HyperLinkDefaultProcess( string type, string[] param )
	{
		if( param == null || param[ 0 ] == null || "" == param[ 0 ] )
		{
			return;
		}

		switch ( type )
		{
		case "Item":
		case "Npc":
			break;
		case "website":
			Application.OpenURL( param[ 0 ] );
			break;	
		}
	}

	/// <summary>
	/// Backing delegate for HyperLinkClicked; it is null while nobody is subscribed.
	/// </summary>
	OnHyperLinkClicked m_handler;

}

public class ChatManager : TSingleton<ChatManager>
{
	public void Init()
	{
		// Created here rather than at its declaration, so the cooldown methods rely on their
		// IsReady guard to avoid using it before Init.
		mLastChannelMessageTimeStampDic = new Dictionary<uint, string>();

		// Panels that are already assigned are kept; otherwise the current singletons are cached.
		if ( this.m_ChattingPanel == null ) {
			this.m_ChattingPanel = ChatPanel.Me;
		} 
		if ( this.m_HudPanel == null ) {
			this.m_HudPanel = HUDPanel.Me;
		}

		SetCurChatChannel( CHAT_CHANNEL.CC_WORLD );

		IsReady = true;
	    // On re-login, OnPlayerReloginClear wipes all stored messages, the chat panel and the
	    // name-to-id table.
	    TSingletonX<UtilGlobalEvent>.Me.RegisterEvent(GlobalEvent.LoginHandler_Enter, OnPlayerReloginClear);
	}

	public void InitFilterStringList()
	{
		var wordListDB = RCD.m_Filters;  
	    foreach (var data in wordListDB.Values)
	    {
	        // Words are stored lowercase as both key and value, so ChatFilter can match a
	        // lowercased message and learn the matched word's length; duplicates left after
	        // lowercasing are skipped.
	        var lowerWord = data.Word.ToLower();
	        if (!mFilterStringList.ContainsKey(lowerWord))
	            mFilterStringList.Add(lowerWord, lowerWord);
	    }
    }

    //发送物品聊天相关函数
    public ClientItemData IdToClientItemData( long timestamp, int idx)
    {
        // Finds an item from a received item message by the timestamp and index pair carried in
        // its ChatItem link. Only messages whose data is a SendItem array, as AcceptItemMessage
        // sets it, are searched, and null means no match.
        foreach (List<CCMessageInfo> list in m_MessageQueue.Values)
        {
            foreach (CCMessageInfo info in list)
            {
                try
                {
                    ChatPanel.SendItem[] array = info.data as ChatPanel.SendItem[];
                    if( array == null )
                    {
                        continue;
                    }

                    foreach( ChatPanel.SendItem item in array )
                    {
                        if ( item.timestamp == timestamp && item.itemIndex == idx )
                        {
                            return item.clientData;
                        }
                    }
                }
                catch (Exception)
                {
                    break;
                }
            }
        }
        return null;
    }


	public void OnPlayerReloginClear( object obj )
	{
		ChatManager.Me.ClearMessageInfoList ();
	}

	public void AddChannelMessageSendTimestamp( uint ccType )
	{
		if (!IsReady)
			return;

		// Stored as text in the current culture's default format, which keeps whole seconds only;
		// GetChatChannelMessageSendBufferRemain parses it back.
		String nowTimeStr = DateTime.Now.ToString();

		if ( mLastChannelMessageTimeStampDic.ContainsKey( ccType ) ) {
			mLastChannelMessageTimeStampDic [ccType] = nowTimeStr;		
		} else {
			mLastChannelMessageTimeStampDic.Add( ccType, nowTimeStr );		
		}
	}

	public String GetChannelMessageSendTimestamp ( uint ccType )
	{
		String ret = String.Empty;
		if (!IsReady)
			return ret;

		// A channel that was never sent on leaves ret null, which DateTime.TryParse rejects, so it
		// counts as having no cooldown.
		mLastChannelMessageTimeStampDic.TryGetValue ( ccType, out ret );

		return ret;
	}

	public int GetChatChannelMessageSendBufferRemain( uint ccType )
	{
		// Returns the whole seconds left before ccType may send again. Only value 8 has a
		// cooldown, 2000 ms: with 500 ms elapsed since the parsed time, 1500 ms remain and
		// Mathf.CeilToInt(1.5) gives 2. Every other value returns 0.
		int sendBuffer = 0; 
		DateTime lastMessageSendTime;
		bool found = false;
		found = DateTime.TryParse( GetChannelMessageSendTimestamp ( ccType ), out lastMessageSendTime );

		float remainTime = 0.0f;
		switch ( ccType ) {
		case 8:
			sendBuffer = 2000;
			break;
		case 64:
			sendBuffer = 0;
			break;
		default:
			sendBuffer = 0;
			break;
		}

		if (!found) {
			remainTime = 0.0f;
		} else {
			TimeSpan span = DateTime.Now - lastMessageSendTime;
			remainTime = ( ( span.TotalMilliseconds >= ( double )sendBuffer ) ? 0 : sendBuffer - ( float )( span.TotalMilliseconds ) );
		}

		return Mathf.CeilToInt( remainTime / 1000.0f );
	}
		
	public void AddSystemChannelMessage(String messageText)
	{
		// Shows the text on the broadcast panel only; nothing goes into chat history.
		if (BroadcastPanel.Me != null)
		{
			BroadcastPanel.Me.AddBroadcastText(messageText);
		}
	}

	public void AddNormalChannelMessage(CHAT_CHANNEL ccType, UInt32 showSection, String sayerName, String messageText, bool isSendMessageMySelf, int mCamp, uint playerId, System.Object extraData)
	{
		if (!IsReady)
			return;

		// presentation check
		if ( ( showSection & (UInt32)CHANNEL_SECTION_MASK.right_corner ) == 0 &&
			( showSection & (UInt32)CHANNEL_SECTION_MASK.notice ) == 0  &&
			( showSection & (UInt32)CHANNEL_SECTION_MASK.broadcast ) != 0 &&
			BroadcastPanel.Me != null )
		{
			// When the broadcast bit is set and the right_corner and notice bits are clear, the
			// text also goes to the broadcast panel. This runs before the channel check, so
			// channels that are not stored still get it.
			BroadcastPanel.Me.AddBroadcastText("[C9AC80]" + messageText);
		}

		// Channels outside CheckChannelAllowed are not stored; house-channel text goes only to the
		// multiplayer prepare panel, and only when that panel exists.
		if ( !CheckChannelAllowed( ccType ) )
		{
			if( ccType == CHAT_CHANNEL.CC_HOUSE  && MulPlayerPreparePanel.Me ) 
			{
				MulPlayerPreparePanel.Me.AddChatMessage( sayerName, messageText );
			}
			return ;
		}

		// isSendMessageMySelf decides whether the sayer name in the head is plain text or a
		// clickable ChatPlayer link.
		string headString = GetChannelHeadString( ccType, sayerName, isSendMessageMySelf );
		string channelColor = GetChannelColor( ccType );

		CCMessageInfo info = new CCMessageInfo();
		info.channelType = ccType;
		info.showSection = showSection;
		// stringMessage is the full tagged line, while messageText keeps the raw body.
		info.stringMessage = headString + channelColor + messageText;
		info.playerid = playerId;
		info.name = sayerName;
		info.messageText = messageText;
		info.data = extraData;
		info.isSendByMySelf = isSendMessageMySelf;

		// Keeps the latest id per name so ChatPlayerId can resolve a name seen in chat; an id of 0
		// or an empty name is not recorded.
		if( playerId != 0 && !String.IsNullOrEmpty( sayerName ) )
		{
			ChatPlayerDic[ sayerName ] = playerId;
		}

		AppendChatSectionMessage ( isSendMessageMySelf, info );
	}
		
	private void CheckCountOutAndDelete( CHAT_CHANNEL ccType )
	{
		List<CCMessageInfo> list = null;
		// Runs before each append. With MAX_MESSAGE_STOREAGE at 50 and 50 stored, the oldest is
		// removed to leave 49, so the list is back to 50 after the add. Each removed message also
		// leaves the panel grid (by uniId) and the all-channel list.
		m_MessageQueue.TryGetValue( ccType, out list );
		if ( list == null ) {
			return;
		}
		if ( list.Count < MAX_MESSAGE_STOREAGE ) {
			return;
		}
		while ( list.Count >= MAX_MESSAGE_STOREAGE ) {	
			CCMessageInfo deleteInfo = list [0];
			m_ChattingPanel.RemoveFirstGrid( deleteInfo.uniId );
			list.RemoveAt ( 0 );
			m_cachedAllChannelMessage.Remove(deleteInfo);
		}
		// Rebuilt from the messages that remain, so names whose messages were all evicted no
		// longer resolve.
		UpdateChatPlayerDic();
	}

	public void AddWisperChannelMessage( UInt32 showSection, bool isSayer, String name, String messageText, bool isSendMessageMySelf, uint playerId )
	{
		if (!IsReady)
			return;
		// isSayer picks the head layout: the local player whispering to name, or name whispering
		// to the local player.
		string headString = GetChannelHeadString( CHAT_CHANNEL.CC_WHISPER, name, isSayer );
		string channelColor = GetChannelColor( CHAT_CHANNEL.CC_WHISPER );

		CCMessageInfo info = new CCMessageInfo();
		info.channelType = CHAT_CHANNEL.CC_WHISPER;
		info.showSection = showSection;
		info.stringMessage = headString + channelColor + messageText;
		info.playerid = playerId;
		info.name = name;
		info.messageText = messageText;
		info.isSendByMySelf = isSendMessageMySelf;

		// After this client sends a whisper, the echo of that whisper resets the chat input;
		// SendChannelMessage sets the flag and SetCurChatChannel clears it.
		if( IsSendWhisper )
		{
			// auto reset
			if ( isSayer == true && ChatPanel.Me )
			{
				ChatPanel.Me.ResetInputStatus( );
			}
		}

		if( playerId != 0 && !String.IsNullOrEmpty( name ) ){
			ChatPlayerDic [ name ] = playerId;
		}

		AppendChatSectionMessage( isSendMessageMySelf, info );
	}

	public void AppendChatSectionMessage( bool isSendMySelf, CCMessageInfo msgInfo )
	{
		CheckCountOutAndDelete( msgInfo.channelType );

		if( !IsReady )
			return;

		

		List<CCMessageInfo> list = null;
		// Channel lists are created on first use. Both stores must receive the same messages so
		// that eviction and clearing keep them consistent.
		m_MessageQueue.TryGetValue( msgInfo.channelType, out list );
		if ( list == null ) {
			list = new List<CCMessageInfo> ();
			m_MessageQueue [msgInfo.channelType] = list;
		}

		list.Add ( msgInfo );
		m_cachedAllChannelMessage.Add(msgInfo);

		// The NGUI string is built after storing and before the panel sees the message.
		msgInfo.nguiString = LocalStringParser.AnalysisLocalStringToNGUIString(msgInfo.stringMessage, -1);

		// The panel's return value decides whether its list table is laid out again.
		if ( m_ChattingPanel && m_ChattingPanel.AppendChatMessage( msgInfo, isSendMySelf ) )
		{
			m_ChattingPanel.ResetMessageListTable ( );
		}

		if ( HUDPanel.Me ) {
			HUDPanel.Me.SetChatContent ( );
		}
		
		
	}

	//切换场景的时候清理混入消息
	//切换角色的时候清理混入消息
	public void ClearMessageInfoList()
	{
		if (!IsReady)
			return;

		// Both stores, the panel and the name table are cleared together; the panel is used
		// without a null check, so Init must have set it.
		m_MessageQueue.Clear ();
		m_cachedAllChannelMessage.Clear();
		m_ChattingPanel.ClearChatPanel ( );
		ChatPlayerDic.Clear ();
	}

	public List< CCMessageInfo > GetLastMessage ( int count )
	{
		List<CCMessageInfo> emptyResult = new List<CCMessageInfo>(); 

		// Walks back from the newest entry: with 5 cached messages and count 3, positions 4, 3 and
		// 2 are taken, and the reversal returns them oldest first. A count above the total returns
		// everything, and a count of 0 or less returns an empty list.
		for (int i = 1; i <= count; ++i )
		{
			int pos = m_cachedAllChannelMessage.Count - i;
			if ( pos < 0 )
				break;
			emptyResult.Add( m_cachedAllChannelMessage[pos] );
		}

		emptyResult.Reverse ();
		return emptyResult;
	}
		
	public void SetChatting( bool isEnable )
	{
		if ( !IsReady )
			return;

		m_ChattingModel = isEnable;
	}

	public string ChatFilter( string mInputMessage )
	{
		if (string.IsNullOrEmpty(mInputMessage))
			return string.Empty;

		// Matching runs on a lowercased copy while masking writes into the original characters, so
		// unmatched text keeps its case.
		var chars = mInputMessage.ToCharArray();
		var mLowerMessage = mInputMessage.ToLower();

		int i = 0;
		while (i < chars.Length)
	    {
			string fWord = "";
	        // At each position the trie is asked for a filter word in the text from i onward. On a
	        // hit, that many characters become '*' and scanning resumes after them; otherwise it
	        // moves on one character. If the trie returns "bad" at i = 1 of "Xbad!", the result is
	        // "X***!".
	        if (mFilterStringList.TryGetValueEx(mLowerMessage.Substring(i), ref fWord))
	        {
	            for (int k = 0; k < fWord.Length; k++)
	                chars[k + i] = '*';
	            i += fWord.Length;
	        }
	        else
	            i++;
	    }
	    return new string(chars);
	}

	public bool GetChattingStatus()
	{
		return m_ChattingModel;
	}

	public List<CCMessageInfo> GetMessageByChannel(CHAT_CHANNEL channel)
	{
		// CC_NONE returns the all-channel list itself rather than a copy; a channel with no
		// messages yet returns null.
		if(channel == CHAT_CHANNEL.CC_NONE)
		{
			return m_cachedAllChannelMessage;
		}

		List<CCMessageInfo> messageList = null;
		m_MessageQueue.TryGetValue( channel, out messageList );
		return messageList;
	}

	public static string GetChannelColor( CHAT_CHANNEL ccType )
	{
		string ret = "";
		// World, guild, whisper and system each have their own color tag; any other channel uses
		// the system tag.
		switch( ccType )
		{
		case CHAT_CHANNEL.CC_WORLD:
			ret = "[00D100]";
			break;
		case CHAT_CHANNEL.CC_GUILD:
			ret = "[FFBE21]";
			break;
		case CHAT_CHANNEL.CC_WHISPER:
			ret = "[B700B5]";
			break;
		case CHAT_CHANNEL.CC_SYSTEM:
			ret = "[C32900]";
			break;
		default:
			ret = "[C32900]";
			break;
		}
		return ret;
	}
		
	public static string GetPlayerColorString()
	{
		return ColorStringUtil.GetColorByColorType( ColorType.Blue.ToString() );
	}

	public string GetChannelNameKey( UInt32 ccType )
	{
		string ret = "";
		// Maps raw channel numbers to localization keys; unknown values fall back to the world
		// key.
		switch( ccType )
		{
		case 64:
			ret = "ChatChannelWorld";
			break;
		case 512:
			ret = "ChatChannelSystem";
			break;
		case 32:
			ret = "ChatChannelWhisper";
			break;
		case 8:
			ret = "ChatChannelGuild";
			break;
		default:
			ret = "ChatChannelWorld";
			break;
		}
		return ret;
	}

	//等待输入冷却时间
	public void DisableInputStatus()
	{
		if ( !IsReady )
			return;

		// Chatting mode and the panel input are switched off together; EnableInputStatus does the
		// reverse.
		SetChatting( false );
		m_ChattingPanel.EnableInputStatus( false );
	}

	public void EnableInputStatus()
	{
		if ( !IsReady )
			return;

		SetChatting( true );
		m_ChattingPanel.EnableInputStatus( true );
	}

	public int GetChatChannelCustom()
	{
		return m_chatChannelCustom;
	}

	public bool CheckChatChannelCustom( uint channel )
	{
		return true;
	}
		
	public void SetChatChannelCustom( int channel )
	{
		m_chatChannelCustom = channel;
	}

	public void SetCurChatChannel( CHAT_CHANNEL channel )
	{
		// Any call clears IsSendWhisper, even when the channel stays the same.
		IsSendWhisper = false;
		if ( (UInt32)channel == m_curChatChannel ) {
			return;
		}

		m_curChatChannel = (UInt32)channel;
	}

	public void SetCurShowChannel( )
	{
	}

	public void SendChatMessage( string message, bool filter )
	{
		String sayerName = "";
		// On value 32, which SendChannelMessage treats as the whisper channel, the name sent is
		// the whisper target in m_whisperName. Other channels send the local player's EntityName
		// and give up silently when the player, its component or the name is missing.
		if ( m_curChatChannel == 32 ) {
			sayerName = m_whisperName;
		} else {

			if ( EntityManager.Me.GetPlayer() ==null)
			{
				return;
			}
			EntityBaseComponent playerEntityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
			if ( null == playerEntityBase ) {
				return;
			}
			string userName = playerEntityBase.GetValueT<string>("EntityName",string.Empty);
			if ( string.IsNullOrEmpty( userName ) ) {
				return;
			}
			sayerName = userName;
		}

		// The cooldown clock starts here, before the command is built.
		AddChannelMessageSendTimestamp( m_curChatChannel );
		SendChannelMessage( m_curChatChannel, (UInt32)CHANNEL_SECTION_MASK.show_on_chat_window, sayerName, message );
	}

	public void SendChannelMessage( UInt32 ccType, UInt32 showSection, String name, String message )
	{
		// Whispers go out as a named command, with the target's entity id looked up by name;
		// IsSendWhisper is then set so that the echoed whisper resets input.
		if ( ccType == 32 )
		{
			CommonNameChatClientCmd whisper = new CommonNameChatClientCmd();
			whisper.type = ccType;
			whisper.user_id = EntityUtil.GetEntityId( EntityManager.Me.GetEntityIdByName( name ) );
			if( String.IsNullOrEmpty( name ) )
			{
				return ;
			}

			whisper.SetUserName( name );
			whisper.SetMessage( message );
			Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_NAME_CHAT_CLIENTCMD_CS, whisper);
			IsSendWhisper = true;
			return;
		}
		CommonChatClientCmd sendMessage = new CommonChatClientCmd();
		sendMessage.type = (ushort)ccType;
		sendMessage.camp = 0;
		sendMessage.Message = message;
		// The section mask is cast to a byte, so only its low eight bits are sent.
		sendMessage.pos = (byte) showSection;
		Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS, sendMessage);

		m_ChattingPanel.ResetInputStatus( );
	}

	public void ChatMessageAccept( string chatMessage, bool tips = true )
	{
		// Checks run in order: the channel may send, the text is not empty, the cooldown has
		// passed (skipped when tips is false), then filtering, then a GM command or a chat send.
		// The first three failures post a broadcast tip and stop.
		if ( !IsReady )
			return;
		//cant chat to current channel
		if ( !ChanelCanSend( m_curChatChannel ) ) {
			var tryAgainString = "[C9AC80]" + Localization.Get("ChatCantTalkTips");
			if ( String.IsNullOrEmpty(tryAgainString) ) {
				return;
			}
			if (BroadcastPanel.Me != null)
			{
                BroadcastPanel.Me.AddBroadcastText (tryAgainString); 
			}
			return; 
		}

		if (string.IsNullOrEmpty(chatMessage)) {
			var tipMsg = "[C9AC80]" + Localization.Get("ChatWhisper_Tips");
			if ( String.IsNullOrEmpty(tipMsg) ) {
				return;
			}
			if (BroadcastPanel.Me != null)
			{
                BroadcastPanel.Me.AddBroadcastText (tipMsg);
			}
			return;
		}

		int bufferRemainRes = GetChatChannelMessageSendBufferRemain( m_curChatChannel );
		if ( tips && bufferRemainRes != 0 )
		{
			var tryAgainString = "[C9AC80]" + Localization.Get("ChatMessageSendLimit");
			// The localized template takes the remaining seconds as its first format argument.
			tryAgainString = String.Format ( tryAgainString, bufferRemainRes );
			if ( String.IsNullOrEmpty(tryAgainString) ) {
				return;
			}
			if (BroadcastPanel.Me != null)
			{
                BroadcastPanel.Me.AddBroadcastText (tryAgainString);
			}
			return;
		}

		bool needFilter = false;
		var filterMsg = ChatFilter(chatMessage);
		// needFilter records whether masking changed anything.
		if (filterMsg != chatMessage) needFilter = true;
		if (string.IsNullOrEmpty(filterMsg)) return;

		//如果消息开头为2个/则作为gm指令发送  
		if (filterMsg.Length > 2 && filterMsg.StartsWith("//"))
		{
			// The prefix test runs on the filtered text, and "//" on its own is too short, so it
			// goes out as chat.
			SendGMMessage(filterMsg);
			return;
		}

		SendChatMessage( filterMsg, needFilter );
	}

	public string GetNormalChannelHeadString( UInt32 ccType, String sayerName )
	{
		return string.Empty;
	}

	public string GetWhisperChannelHeadString( UInt32 ccType, String name, bool isSayer )
	{
		return string.Empty;
	}

	public void SendGMMessage( string message )
	{
		// "//command parameters" goes out as the GM panel's command: the name up to the first space,
		// the rest as its parameters.
		string line = message.Substring(2);
		int pos = line.IndexOf(' ');
		ClientGMHelperPanel.Me.SendGMCommand(pos < 0 ? line : line.Substring(0, pos), pos < 0 ? "" : line.Substring(pos + 1));
	}

	public static String GetChannelHeadString( CHAT_CHANNEL ccType, String sayerName,bool isSayer )
	{
		// World and guild: the name (plain for the local sayer, otherwise a ChatPlayer link), a
		// [000000] color tag, then a full-width colon if there is a name. Whisper: the localized
		// me marker, the whisper word in the whisper color and the other player's link, in one
		// order for the sayer and reversed otherwise. Other channels get an empty head.
		string ret = "";
		const string mask = "000000";
		StringBuilder info = new StringBuilder();
		switch( ccType )
		{
		case CHAT_CHANNEL.CC_GUILD:
		case CHAT_CHANNEL.CC_WORLD:
			info.Append( GetPlayerColorString() );
			if (isSayer)
			{
				info.Append(sayerName);
			}
			else
			{
				info.Append( NameToHyperLink( sayerName ) );
			}
		
			info.Append( "[" + mask + "]" );

			if (!string.IsNullOrEmpty(sayerName))
				info.Append("：");
			break;
		case CHAT_CHANNEL.CC_WHISPER:
			if (isSayer)
			{
				info.Append(GetPlayerColorString());
				string me1 = Localization.Get("ChatWhisper_Me");
				info.Append("[" + me1 + "]");
				info.Append(GetChannelColor(ccType));
				string w = Localization.Get("ChatWhisper_W");
				info.Append(w);
				info.Append(GetPlayerColorString());
				info.Append(NameToHyperLink(sayerName));
				info.Append("[" + mask + "]");
				info.Append("：");
			}
			else
			{
				info.Append(GetPlayerColorString());
				info.Append(NameToHyperLink(sayerName));
				string w1 = Localization.Get("ChatWhisper_W");
				info.Append(GetChannelColor(ccType));
				info.Append(w1);
				info.Append(GetPlayerColorString());
				string me2 = Localization.Get("ChatWhisper_Me");
				info.Append("[" + me2 + "]");
				info.Append("[" + mask + "]");
				info.Append("：");
			}
			break;
		default:
			break;
		}
		ret = info.ToString();
		return ret;
	}

	static string NameToHyperLink( string name )
	{
		// Empty names give no link. For example, "abc" becomes [u], the player color tag,
		// [url=ChatPlayer:abc]abc[/url], [/u].
		if ( string.IsNullOrEmpty( name ) )
		{
			return string.Empty;
		}
		HyperLinkFormatBuilder builder = new HyperLinkFormatBuilder();
		builder.TYPE = "ChatPlayer";
		builder.PARAMS.Add( name );

		string playerNameColor = GetPlayerColorString();

		String linkString = builder.ToNGUIHyperLinkString( playerNameColor, name, true );

		return linkString;
	}

	bool IsShowOnSystemTips( UInt32 ccType, UInt32 showSection )
	{
		return false;
	}

	string GetFormatForSystemTips( UInt32 ccType )
	{
		return string.Empty;
	}

	bool ChanelCanSend( UInt32 ccType )
	{
		// CC_NONE and CC_SYSTEM cannot be sent on; every other value can.
		switch( (CHAT_CHANNEL)ccType )
		{
		case  CHAT_CHANNEL.CC_NONE:
		case  CHAT_CHANNEL.CC_SYSTEM:
			return false;
		default:
			break;
		}
		return true;
	}

    public void ChatWhiperOffLine(string name)
    {
        var tryAgainString = "[C9AC80]" + Localization.Get("ChatWhisperOffLine");
        if (String.IsNullOrEmpty(tryAgainString))
        {
            return;
        }
		// A null name leaves the localized template unformatted; otherwise the name is inserted in
		// square brackets.
		if (name != null) {
			tryAgainString = String.Format (tryAgainString, "[" + name + "]");
		}
		if (BroadcastPanel.Me != null)
		{
            BroadcastPanel.Me.AddBroadcastText ( tryAgainString ); 
		}
    }

	bool CheckChannelAllowed( CHAT_CHANNEL channel )
	{
		// Only these four channels are kept in chat history.
		switch ( channel ) {
		case CHAT_CHANNEL.CC_GUILD:
		case CHAT_CHANNEL.CC_WHISPER:
		case CHAT_CHANNEL.CC_WORLD:
		case CHAT_CHANNEL.CC_SYSTEM:
			return true;
		default:
			return false;
		}
	}


	private void UpdateChatPlayerDic()
	{
		ChatPlayerDic.Clear();
		foreach (List<CCMessageInfo> list in m_MessageQueue.Values)
        {
            foreach (CCMessageInfo info in list)
            {
				if( info.playerid != 0 && !String.IsNullOrEmpty( info.name ) ){
					ChatPlayerDic [ info.name ] = info.playerid;
				}
            }
        }
		return;
	}

	public UInt32 ChatPlayerId( string name )
	{
		uint pid = 0;
		// Unknown names give 0.
		ChatPlayerDic.TryGetValue( name, out pid );
		return pid;
	}

	public void SendItemMessage( String message, List<ChatPanel.SendItem> sendItem, CHAT_CHANNEL channel )
	{
		// Payload layout, read back by AcceptItemMessage: an int32 byte length and the UTF-8
		// message, an int32 item count, one int32 itemIndex per item, then each item's serialized
		// data in the same order.
		MemoryStream stream = new MemoryStream( Network.Message.s_capacity - 128 );
		BinaryWriter bw = new BinaryWriter( stream );

		byte[] msgBytesArray = Utf8Util.Bytes(message);
		bw.Write( msgBytesArray.Length );
		bw.Write( msgBytesArray );

		ClientItemData[] sendData = new ClientItemData[ sendItem.Count ];
		bw.Write( sendItem.Count );
		for ( int index = 0, itemCount = sendItem.Count; index < itemCount; ++index )
		{
			sendData[ index ] = sendItem[ index ].clientData;
			bw.Write( sendItem[ index ].itemIndex );
		}

		byte[] tByte = _ItemArrayToBytes( sendData );
		// An empty item list yields null, so nothing is sent; serialized items that do not fit in
		// the stream's remaining capacity are logged and dropped.
		if ( tByte == null || tByte.Length > stream.Capacity - (int)stream.Position )
		{
			Debug.LogError( "Message overflowing in SendItemMessage" );
			return;
		}
		bw.Write( tByte );
		tByte = stream.ToArray();

		EntityBaseComponent playerEntityBase = EntityManager.Me.GetPlayerComponent<EntityBaseComponent>();
		if (null == playerEntityBase)
		{
			return;
		}
		string userName = playerEntityBase.GetValueT<string>("EntityName", string.Empty);

		CommonChatClientCmd sendMessage = new CommonChatClientCmd();
		sendMessage.type = (ushort)(int)channel;
		sendMessage.camp = 0;
		// Data carries the payload and num its byte length; the flag marks the command as an item
		// message.
		sendMessage.num = (ushort)(int)tByte.Length;
		sendMessage.Data = tByte;
		sendMessage.flag = (uint)ChatMessageType.Condition_Send_Item;
		sendMessage.pos = (byte)CHANNEL_SECTION_MASK.show_on_chat_window;

		Network.Message.SendCommand(ClientCmdFirstNumber.CHAT_CLIENTCMD, chat_command.COMMON_CHAT_CLIENTCMD_CS, sendMessage);

		m_ChattingPanel.ResetInputStatus();
	}

	public void AcceptItemMessage( CHAT_CHANNEL channel, String name, bool isSendMessageSelf, uint pid, byte[] data )
	{
		int itemCount = 0;
		ChatPanel.SendItem[] itemData = null;
		String chatMessageSource = "";
		try
		{
			// Reads the SendItemMessage layout; any read or slicing error is logged and the
			// message is dropped.
			MemoryStream stream = new MemoryStream( data );
			BinaryReader br = new BinaryReader( stream );
			int msgLen = br.ReadInt32();
			byte[] tByte = new byte[msgLen];
			Network.Message.ReadArray( br, tByte );
			string msgString = Utf8Util.String( tByte );

			itemCount = br.ReadInt32();
			itemData = new ChatPanel.SendItem[ itemCount ];
			for ( int index = 0; index < itemCount; ++index )//对物品数据数组
			{
				itemData[ index ] = new ChatPanel.SendItem();
				itemData[ index ].itemIndex = br.ReadInt32();
			}

			// Item data follows all the indices, in the order the items were written.
			_BytesToItemArray( br, itemData );

			int readPos = 0;
			//拼装聊天消息
			for ( int i = 0; i < itemCount; ++i )
			{	
				// itemIndex is the character position in the message where the item's link goes:
				// "look here" with one item at 5 gives "look " plus the link, then the world color
				// tag and "here". Indices must not decrease and must lie within the text, or
				// Substring throws into the catch below.
				chatMessageSource += msgString.Substring( readPos, itemData[ i ].itemIndex - readPos );
				chatMessageSource += _HyperLinkOneItem( itemData[ i ] );
				readPos = itemData[ i ].itemIndex;
			}

			if ( readPos < msgString.Length )
			{
				chatMessageSource += ChatManager.GetChannelColor( CHAT_CHANNEL.CC_WORLD ) + msgString.Substring( readPos );
			}

		}
		catch ( Exception error )
		{
			Debug.LogError( "Item Message read error" + error.ToString());
			return;
		}

		// itemData becomes the message's data, which IdToClientItemData searches by timestamp and
		// index.
		AddNormalChannelMessage( channel, (uint)CHANNEL_SECTION_MASK.show_on_chat_window, name, chatMessageSource, isSendMessageSelf, 0, pid, itemData );
	}

	byte[] _ItemArrayToBytes( ClientItemData[] data )
	{
		// Items are written back to back with no count of their own; the reader depends on the
		// item count written earlier.
		if ( data == null || data.Length == 0 )
		{
			return null;
		}

		MemoryStream stream = new MemoryStream( Network.Message.s_capacity );
		BinaryWriter writer = new BinaryWriter( stream );
		for ( int index = 0, size = data.Length; index < size; ++index )
		{
			ClientItemData itemData = data[ index ];
			ItemSerialize tSerialize = new ItemSerialize();
			itemData.ServerData.Serialize( tSerialize );

			Network.Message.WriteClass( writer, tSerialize );
		}

		byte[] resultArray = stream.ToArray();

		return resultArray;
	}

	void _BytesToItemArray( BinaryReader bw, ChatPanel.SendItem[] sendItem )
	{
		if (  sendItem == null || sendItem.Length == 0 )
		{
			return;
		}
		for ( int index = 0, size = sendItem.Length; index < size; ++index )
		{
			ItemSerialize tSerialize = new ItemSerialize();
			// ReadClass runs before the entry check, so an item whose baseid has no ItemDataEntry
			// still consumes its bytes and the following items stay aligned.
			Network.Message.ReadClass( bw, tSerialize );

			ItemDataEntry tEntry = RCD.ItemDataEntry( tSerialize.base_data.baseid );
			if ( tEntry != null )
			{
				ClientItemData itemData = new ClientItemData();
				itemData.Init( tSerialize );
				sendItem[ index ].clientData = itemData;
				// This timestamp and itemIndex together form the key that the ChatItem link
				// carries to IdToClientItemData.
				sendItem[ index ].timestamp = DateTime.Now.Ticks;
			}
		}
	}

	string _HyperLinkOneItem( ChatPanel.SendItem data )
	{
		HyperLinkFormatBuilder builder = new HyperLinkFormatBuilder();
		builder.TYPE = "ChatItem";
        // Parameters are the timestamp, then itemIndex, giving "ChatItem:<timestamp>;5"; the
        // visible text is the item name in "[ ]", colored by quality.
        builder.PARAMS.Add( data.timestamp.ToString() );
		builder.PARAMS.Add( data.itemIndex.ToString() );

		string itemNameColor = ColorStringUtil.GetColorByPropQualityType( (ItemQualityType)( data.clientData.ClientData.Quality ) );
		String linkString = builder.ToNGUIHyperLinkString( itemNameColor, "[ " + data.clientData.ClientData.Name + " ]", true );

		return linkString;
	}

	/// <summary>
	/// Per-channel history; each list runs oldest first and is capped at MAX_MESSAGE_STOREAGE.
	/// </summary>
	Dictionary< CHAT_CHANNEL,List< CCMessageInfo > > m_MessageQueue = new Dictionary<CHAT_CHANNEL, List<CCMessageInfo>>();
	/// <summary>
	/// Every stored message across all channels in arrival order; its entries are the same objects
	/// as in m_MessageQueue.
	/// </summary>
	List<CCMessageInfo> m_cachedAllChannelMessage = new List<CCMessageInfo>();  

	StringTrie mFilterStringList = new StringTrie();
	/// <summary>
	/// Latest player id seen for each sayer name.
	/// </summary>
	Dictionary<string, uint> ChatPlayerDic = new Dictionary<string, uint>();

	public class CCMessageInfo
	{
		public CCMessageInfo()
		{
			// Creation time in ticks; the chat panel removes grids by this value.
			uniId = System.DateTime.Now.Ticks;  
		}

		public long uniId;
		public CHAT_CHANNEL channelType;
		public UInt32 showSection;
		public String name = "";
		public String messageText = "";
		public String stringMessage ="";
		public String nguiString ="";
		public UInt32 playerid = 0;
		public object data = null;
		public bool isSendByMySelf = false;
	}

	public const int MAX_MESSAGE_STOREAGE = 50;
	//聊天模式启动-可以打字模式
	private bool m_ChattingModel = false;

	private int m_chatChannelCustom = 0;

	/// <summary>
	/// Raw CHAT_CHANNEL value that SendChatMessage sends on.
	/// </summary>
	private UInt32 m_curChatChannel = 0;

	private String m_whisperName = "";

	private ChatPanel m_ChattingPanel;
	private HUDPanel m_HudPanel;

	private bool mIsReady = false;
	public bool IsReady
	{
		get {
			return mIsReady;
		}
		set
		{
			if( value != mIsReady )
			{
				mIsReady = value;
			}
		}
	}

	public string WhisperName
	{
		get
		{
			return m_whisperName;
		}
		set
		{
			m_whisperName = value;
		}
	}

	public CHAT_CHANNEL CurChatChannel
	{
		get
		{
			return ( CHAT_CHANNEL )m_curChatChannel;
		}
	}

	/// <summary>
	/// Last send time per raw channel value, as text; null until Init.
	/// </summary>
	Dictionary< uint, string > mLastChannelMessageTimeStampDic;

	/// <summary>
	/// True from a whisper send until SetCurChatChannel runs.
	/// </summary>
	bool IsSendWhisper = false;
}
