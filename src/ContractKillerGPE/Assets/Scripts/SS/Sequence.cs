using System.Collections.Generic;

namespace SS
{
	// A scripted sequence: while active it polls its child conditions each frame; once all succeed it
	// performs its child actions in order and switches itself off (Action_SequenceState can re-enable it).
	// Only its conditions are released then: a delayed action still runs after the sequence is off.
	public class Sequence : Element
	{
		private List<Condition> _conditions;
		private List<Action> _actions;

		private void OnEnable()
		{
			Init();
		}

		private void OnDisable()
		{
			Release();
		}

		public override void Init()
		{
			base.Init();
			_conditions = GetChildrenOfType<Condition>(transform);
			_actions = GetChildrenOfType<Action>(transform);
			foreach (Element element in _conditions)
			{
				element.Init();
			}
			foreach (Element element in _actions)
			{
				element.Init();
			}
		}

		public override void Release()
		{
			if (_conditions != null)
			{
				foreach (Element element in _conditions)
				{
					element.Release();
				}
			}
			_conditions = null;
			_actions = null;
			base.Release();
		}

		private void Update()
		{
			if (_conditions == null)
			{
				return;
			}
			foreach (Condition condition in _conditions)
			{
				if (!condition.Succeeded())
				{
					return;
				}
			}
			foreach (Action action in new List<Action>(_actions))
			{
				action.Perform();
			}
			gameObject.SetActive(false);
		}
	}
}
