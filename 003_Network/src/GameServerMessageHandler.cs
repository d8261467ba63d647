/*
 * Delegate type for handlers that each receive one Network.Message.
 */
using Network;
using UnityEngine;

public delegate void GameServerMessageHandler(Network.Message message);
