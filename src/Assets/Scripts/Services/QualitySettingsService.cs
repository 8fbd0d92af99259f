/*
 * Instantiates the quality-settings prefab at startup and exposes its GraphicsQuality component
 * through Quality, which stays null until StartUp runs.
 */
using Zenmetor.ContractKiller3;
using UnityEngine;

namespace Services
{
	public class QualitySettingsService : Service
	{
		private GraphicsQuality _qualitySettings;
		
		public QualitySettingsService() {}

		public GraphicsQuality Quality
		{
			get
			{
				return _qualitySettings;
			}
		}
		
		public override void StartUp()
		{
			base.StartUp();
			_qualitySettings = Utils.LoadAndInstantiate("Utils/Prefabs/QualitySettings").GetComponent<GraphicsQuality>();
			// The object survives scene loads, so Quality stays usable across scenes.
			GameObject.DontDestroyOnLoad(_qualitySettings);
		}

		public override void ShutDown()
		{
			base.ShutDown();
		}
	}
}
