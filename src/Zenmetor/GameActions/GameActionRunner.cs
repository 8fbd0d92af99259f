// The maker's action sequencing: the hidden object whose Update ticks every started GameAction.
using UnityEngine;

public class GameActionRunner : MonoBehaviour
{
	static GameActionRunner instance;

	readonly CachedList<GameAction> actions = new CachedList<GameAction>();

	internal static void Register(GameAction action)
	{
		if (instance == null)
		{
			var go = new GameObject("GameActionRunner");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<GameActionRunner>();
		}
		if (action.runner != instance)
		{
			action.runner = instance;
			instance.actions.Add(action);
		}
	}

	void Update()
	{
		actions.Lock();
		for (int i = 0; i < actions.Count; i++)
		{
			GameAction action = actions[i];
			if (action.actionState == ActionState.Started && action.runner == this)
			{
				action.Tick();
			}
			if (action.actionState != ActionState.Started && action.runner == this)
			{
				action.runner = null;
				actions.Remove(action);
			}
		}
		actions.Unlock();
	}
}
