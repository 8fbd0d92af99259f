/*
 * Base for script tests that report through Succeeded whether they currently hold.
 */
using UnityEngine;
using Zenmetor.ContractKiller3.Model;

namespace SS
{
	public abstract class Condition : Element
	{
		public abstract bool Succeeded();
	}
}
