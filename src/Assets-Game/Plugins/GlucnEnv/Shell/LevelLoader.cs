using UnityEngine;

public enum Level
{
	BootLevel = 0,
	MenuLevel = 1,
	GameLevel = 2
}

// Switches between the boot level, the menu level and the mission level.
public static class LevelLoader
{
	public static void LoadBoot()
	{
		LoadLevel(Level.BootLevel);
	}

	public static void LoadMenu()
	{
		LoadLevel(Level.MenuLevel);
	}

	public static void Load()
	{
		LoadLevel(Level.GameLevel);
	}

	private static void LoadLevel(Level level)
	{
		Zenmetor.ContractKiller3.LoadingLogger.Info("LevelLoader: " + level);
		Application.LoadLevel((int)level);
	}
}
