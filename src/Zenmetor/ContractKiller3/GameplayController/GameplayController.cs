using UnityEngine;

// The game level's controller: Present while a mission scene is loaded, active while it is being played.
public class GameplayController : MonoBehaviour
{
	private static GameplayController _instance;

	public static bool Present
	{
		get { return _instance != null; }
	}

	public static bool isGameplayActive
	{
		get { return _instance != null && _instance.enabled; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}
}
