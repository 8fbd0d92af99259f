using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The landing screen's limited-time offer badge (a prefab part; the screen calls nothing on it).
	public class LimitedTimeOfferPlate : MonoBehaviour
	{
	}
}
