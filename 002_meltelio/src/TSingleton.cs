/*
 * Provides two generic singleton holders, with one static instance per type T. TSingleton builds
 * its instance lazily on the first read of Me. TSingletonX builds it only in CreateSingleton and
 * clears it in DestroySingleton, so its Me is null outside that span.
 */
using UnityEngine;

/// <summary>
/// 通用单件模板.
/// 将单件化逻辑内聚实现, 其他类通过继承和模板参数化完成各自的单件.
/// </summary>
public class TSingleton<T> where T : class,new()
{
	private static T ms_instance = default(T);

	public static T Me
	{
		get
		{
			if (null == ms_instance)
			{
				ms_instance = new T();
			}
			return ms_instance;
		}
	}
}


/// <summary>
/// 通用单件模板.
/// 将单件化逻辑内聚实现, 其他类通过继承和模板参数化完成各自的单件.
/// </summary>
public class TSingletonX<T> where T : class, new()
{
	private static T ms_instace = default(T);

	public static void CreateSingleton()
	{
		if (null == ms_instace)
		{
			ms_instace = new T();

		}
	}

	public static void DestroySingleton()
	{
		if (null != ms_instace)
		{
			ms_instace = null;
		}
	}

	public static T Me { get { return ms_instace; } }
}
