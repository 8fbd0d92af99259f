using System;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3.Model
{
	public interface IReference
	{
		T Get<T>(string id) where T : class;
		T Find<T>(string id) where T : class;
		List<T> GetAll<T>() where T : class;

		string GetOverrideOrDefault(string id, string propertyName, string defaultValue);
		int GetOverrideOrDefault(string id, string propertyName, int defaultValue);
		float GetOverrideOrDefault(string id, string propertyName, float defaultValue);
		bool GetOverrideOrDefault(string id, string propertyName, bool defaultValue);
		DateTime GetOverrideOrDefault(string id, string propertyName, DateTime defaultValue);
		List<string> GetOverrideOrDefault(string id, string propertyName, List<string> defaultValue);

		int GetInitBaseTier(List<string> baseUpgrades);
		float GetInitBaseParameter(BaseUpgradeRef.Type parameterType, int tier, List<string> baseUpgrades);
		string GetCurrentBaseRoomSetGroupId(List<string> baseUpgrades);
	}
}
