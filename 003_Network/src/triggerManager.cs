/*
 * TSingleton-based singleton that declares no members of its own.
 */
using UnityEngine;

public class TriggerManager : TSingleton<TriggerManager> 
{
}
