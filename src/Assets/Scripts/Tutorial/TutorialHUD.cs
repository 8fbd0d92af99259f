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

		// The mission HUD's buttons that the tutorials point at.
		private static readonly TutorialElements.ItemType[] MISSION_ITEMS =
		{
			TutorialElements.ItemType.HealthBar, TutorialElements.ItemType.ManaBar, TutorialElements.ItemType.HealthManaBarsBackground,
			TutorialElements.ItemType.Weapon, TutorialElements.ItemType.Fire, TutorialElements.ItemType.PauseButton,
			TutorialElements.ItemType.ZoomButton, TutorialElements.ItemType.SwitchWeaponButton, TutorialElements.ItemType.MedkitButton,
			TutorialElements.ItemType.StickyButon, TutorialElements.ItemType.KnifeButon, TutorialElements.ItemType.LawRocketButton,
			TutorialElements.ItemType.ChangeCoverLeft, TutorialElements.ItemType.ChangeCoverRight, TutorialElements.ItemType.ChangeCoverForward
		};

		private bool _active;

		// The tutorial overlay of the mission being played: the game level has no HUD of its own, so it is made from its
		// prefab with the HUD buttons under it the first time it is asked for.
		public static TutorialHUD InMission()
		{
			TutorialHUD hud = FindObjectOfType<TutorialHUD>();
			if (hud == null && global::GameplayController.Present)
			{
				hud = Utils.Instantiate(Resources.Load("HUD/TutorialHUD")).GetComponent<TutorialHUD>();
				foreach (TutorialElements.ItemType type in MISSION_ITEMS)
				{
					GameObject button = new GameObject(type.ToString(), typeof(UISprite));
					button.transform.parent = hud.Elements.ElementsParent.transform;
					button.AddComponent<BoxCollider>();
					button.AddComponent<TutorialElement>().ItemType = type;
				}
				hud.Activate();
			}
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
