/*
 * Sends a message to Debug.Log only when Debug.isDebugBuild is true.
 */
using UnityEngine;

/// <summary>
/// 開発ビルドの時だけログを出す
/// </summary>
public static class MyDebug
{
	public static void Log(object message)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(message);
		}
	}
}
