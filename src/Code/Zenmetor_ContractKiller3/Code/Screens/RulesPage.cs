/*
 * Declares a component with no fields or methods of its own.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class RulesPage : MonoBehaviour
	{
	}
}
