using System;
using UnityEngine;
using Xunit;
using Zenmetor.ContractKiller3;
using Zenmetor.ContractKiller3.Model;
using PlayerController = Zenmetor.ContractKiller3.GameplayController.PlayerController;

namespace AssemblyCSharp.Tests
{
	// A player's finger on the mission HUD (issue 16): what NGUI's UICamera sends to the touched button, OnPress when the
	// finger lands and when it lifts, then OnClick; a locked button (its collider off) takes no touch. And the plays made of it.
	internal static class HUDPlay
	{
		public static GameObject Button(string name)
		{
			GameObject button = GameRun.Find("HUD/" + name);
			Assert.True(button != null, "no " + name);
			return Touchable(button);
		}

		// A shown button that is not locked.
		private static GameObject Touchable(GameObject button)
		{
			Assert.True(IsShown(button), button.name + " is not shown");
			Assert.True(button.GetComponent<Collider>() == null || button.GetComponent<Collider>().enabled, button.name + " is locked");
			return button;
		}

		public static bool IsShown(GameObject button)
		{
			Zenmetor.ContractKiller3.HUD.HUDElementVisibility visibility = button.GetComponent<Zenmetor.ContractKiller3.HUD.HUDElementVisibility>();
			return button.activeInHierarchy && (visibility == null || visibility.Visible);
		}

		public static bool IsTouchable(GameObject button)
		{
			return button != null && IsShown(button) && (button.GetComponent<Collider>() == null || button.GetComponent<Collider>().enabled);
		}

		public static void Tap(string name)
		{
			Tap(Button(name));
		}

		public static void Tap(GameObject button)
		{
			Hold(Touchable(button), 0, () => false);
		}

		// The finger stays on the button for some frames, or until done.
		public static void Hold(string name, int frames, Func<bool> done = null)
		{
			Hold(Button(name), frames, done ?? (() => false));
		}

		private static void Hold(GameObject button, int frames, Func<bool> done)
		{
			button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			for (int i = 0; i < frames && !done(); i++)
				GameRun.RunFrames(1);
			button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			GameRun.RunFrames(1);
		}

		// A tap on the world behind the HUD at a point of the screen.
		public static void TapScreen(Vector2 point)
		{
			UICamera.lastTouchPosition = point;
			Tap("TouchArea");
		}

		// Fires the weapon in hand as it is fired (an automatic one held, a charged one held to its full charge, another one
		// tapped at its fire rate), healing with a medkit when low, reading on when a story shows and tapping what a tutorial's
		// arrow points at, until done.
		public static void FireUntil(Func<bool> done, int maxFrames = 3000)
		{
			for (int frame = 0; frame < maxFrames && !done(); frame += 30)
			{
				if (GameRun.Find("StoryDialog/Button") != null)
					GameRun.Tap("StoryDialog/Button");
				TutorialHUD hud = UnityEngine.Object.FindObjectOfType<TutorialHUD>();
				if (hud != null && hud.Arrow.Visible)
					Tap(hud.Arrow.Target.gameObject);
				Protagonist player = PlayerController.Protagonist;
				if (player.hp < player.maxHP * 0.35f && Env.play.rules.GetAmount(CountableItem.Type.medkit) > 0 && IsTouchable(GameRun.Find("HUD/ButtonMedkit")))
					Tap("ButtonMedkit");
				PlayerWeapon weapon = PlayerController.WeaponController.CurrentWeapon;
				if (weapon is ChargingPlayerWeapon)
					Hold("ButtonFire", (int)Math.Ceiling(30f * weapon.Ref.max_charges / weapon.Ref.charges_per_second) + 1);
				else if (weapon.Ref.fire_type == FireType.auto)
					Hold("ButtonFire", 30, done);
				else
				{
					Tap("ButtonFire");
					GameRun.RunFrames((int)Math.Ceiling(30f / weapon.Ref.fire_rate));
				}
			}
			Assert.True(done(), "the firing did not get there");
		}
	}
}
