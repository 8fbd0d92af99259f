/*
 * A price button showing an amount in one of three currencies. Init stores the currency, amount
 * and receiver and sets up the visuals. OnPressed then passes that same pair to the receiver, and
 * SetLocked swaps the amount label for a locked text and back.
 */
using zenmetor.Gluon;
using Zenmetor;
using Zenmetor.ContractKiller3;
using guid = System.Guid;
using NGUIControlsLibrary;
using Zenmetor.ContractKiller3.Server;
using Zenmetor.ContractKiller3.Game.WatchdogReference;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.ContractKiller3.Game.Server;
using Zenmetor.Localization;
using Zenmetor.UIAnimation;
using zenmetor.Gluon.Game;
using UnityEngine;
using message = zenmetor.Gluon.Message;
using UnityEngine.SocialPlatforms;
using System;

namespace Zenmetor
{
	namespace ContractKiller3
	{
		public class ButtonBuy
			: MonoBehaviour
		{
			/// <summary>
			/// Receives the currency and amount that were given to Init.
			/// </summary>
			public interface IReceiver
			{
				void OnBuyButtonPressed(CountableItem.Type currency, int number);
			}
			public LabelLocalization Number;
			public GameObject SCIcon;
			public GameObject HCIcon;
			public GameObject TCIcon;
			public GameObject SCBackground;
			public GameObject HCBackground;
			public GameObject TCBackground;

			private CountableItem.Type _currency;
			private int _number;
			public IReceiver _receiver;

				public void Init(CountableItem.Type currency, int number, IReceiver receiver)
			{
				_currency = currency;
				_number = number;
				_receiver = receiver;

				SetCurrency(_currency);
				SetNumber(_number);
			}

			/// <summary>
			/// Needs Init first: the receiver is called with no null check.
			/// </summary>
			public void OnPressed()
			{
				_receiver.OnBuyButtonPressed(_currency, _number);
			}

			/// <summary>
			/// Changes only the label. OnPressed still forwards the purchase while the button is
			/// locked.
			/// </summary>
			public void SetLocked(bool locked)
			{
				if(locked)
				{
					Number.nonLocalizedText = Strings.GetString("LID_LOCKED");
				}
				else
				{
					SetNumber(_number);
				}
			}

			/// <summary>
			/// Shows the icon and background pair for sc, hc or tc. Any other currency type hides
			/// all six.
			/// </summary>
			private void SetCurrency(CountableItem.Type currency)
			{
				SCIcon.SetActive(currency == CountableItem.Type.sc);
				HCIcon.SetActive(currency == CountableItem.Type.hc);
				TCIcon.SetActive(currency == CountableItem.Type.tc);
				SCBackground.SetActive(currency == CountableItem.Type.sc);
				HCBackground.SetActive(currency == CountableItem.Type.hc);
				TCBackground.SetActive(currency == CountableItem.Type.tc);
			}

			private void SetNumber(int number)
			{
				// The "n0" format gives a grouped whole number, for example 12500 becomes "12,500"
				// in an English culture.
				Number.nonLocalizedText = number.ToString("n0");
			}
		}
	}
}
