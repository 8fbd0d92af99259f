using UnityEngine;

// The China build's version gate: whether this build must be updated and whether chapter 4 is open yet.
public class GlucnUpdate
{
	private static GlucnUpdate _instance;

	public static GlucnUpdate Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GlucnUpdate();
			return _instance;
		}
	}

	public bool Update { get; private set; }
	public string UpdateUrl { get; private set; }
	public bool OpenChapter4 { get; private set; }

	private GlucnUpdate()
	{
		UpdateUrl = string.Empty;
	}

	// Without a connection there is no online file: no update is demanded and chapter 4 stays closed.
	public void CheckOnlineFile()
	{
		if (!Env.Online)
		{
			Update = false;
			OpenChapter4 = false;
		}
		Debug.Log("GlucnUpdate.CheckOnlineFile: update=" + Update + " chapter4=" + OpenChapter4);
	}
}
