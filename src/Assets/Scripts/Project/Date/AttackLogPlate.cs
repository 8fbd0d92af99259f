using UnityEngine;
using Zenmetor.ContractKiller3.Game.Server;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
	// A battle log row of an attack the player made: the defender, when, the result and the loot.
	public class AttackLogPlate : BaseLogPlate
	{
		public static AttackLogPlate Create(Transform parent, MailMessage message, UIScrollView scrollView)
		{
			GameObject plateGO = Utils.LoadAndInstantiate(Config.ATTACK_LOG_PLATE_PATH);
			Utils.PlaceUnderAndApplyLayer(plateGO, parent);

			AttackLogPlate plate = plateGO.GetComponent<AttackLogPlate>();
			RewardData data = Zenmetor.JSON.JSONCodec.Decode<AttackBody>(message.body).data;
			plate.InitCommon(message.fromPlayerInfo.nickName, message.createDate.ToUniversalTime(), data.Win, data.VictoryPoints, data.ThirdCurrencyVault + data.ThirdCurrencySupply, scrollView);
			return plate;
		}
	}
}
