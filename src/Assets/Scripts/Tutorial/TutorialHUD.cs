using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The tutorial overlay of a screen (or of the mission HUD): hands, arrow, message, elements, focus and touch lock.
	public class TutorialHUD : MonoBehaviour, ITutorialEntity
	{
		public TutorialHands Hands;
		public TutorialArrow Arrow;
		public TutorialMessage Message;
		public TutorialElements Elements;
		public TutorialFocus Focus;
		public TutorialTouchInput TouchInput;

		private bool _active;

		// The tutorial overlay of the mission being played: the mission HUD's own, over the HUD's buttons.
		public static TutorialHUD InMission()
		{
			TutorialHUD hud = global::GameplayController.Present ? FindObjectOfType<TutorialHUD>() : null;
			if (hud != null && !hud._active)
				hud.Activate();
			return hud;
		}

		public bool IsActive { get { return _active; } }

		public void Activate()
		{
			gameObject.SetActive(true);
			if (Focus != null)
				Focus.SetElements(Elements);
			foreach (ITutorialEntity entity in GetEntities())
				entity.Activate();
			_active = true;
		}

		public void Deactivate()
		{
			if (Focus != null)
				Focus.ClearFocus();
			foreach (ITutorialEntity entity in GetEntities())
				entity.Deactivate();
			_active = false;
		}

		private List<ITutorialEntity> GetEntities()
		{
			List<ITutorialEntity> entities = new List<ITutorialEntity>();
			foreach (MonoBehaviour part in new MonoBehaviour[] { Elements, Focus, Hands, Arrow, Message, TouchInput })
			{
				if (part != null)
					entities.Add((ITutorialEntity)part);
			}
			return entities;
		}
	}
}
