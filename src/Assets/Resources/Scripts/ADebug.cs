/*
 * Sets the debug-log permission once, in Init. It is true in a debug build, or when a file or
 * folder named .gludebug exists under a root taken from the external files path. The log methods
 * take messages but have empty bodies.
 */
using UnityEngine;
using System;
using System.IO;

public static class ADebug
{
	private static string _rootPath = (AJavaTools.GameInfo.GetExternalFilesPath()).Replace("Android/data/com.zenmetor.contractkiller3/files", string.Empty) + ".gludebug";
	
	static bool _allowDebugLogs { get; set; }
	
	public static void Init()
	{
		_allowDebugLogs = Debug.isDebugBuild || File.Exists(_rootPath) || Directory.Exists(_rootPath);
	}
	
	public static void Log (string message)
	{
	}
	
	public static void Warning (string message)
	{
	}
	
	public static void LogError (string message)
	{
	}
}
