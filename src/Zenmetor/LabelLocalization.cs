using UnityEngine;
using Zenmetor.Localization;

namespace Zenmetor
{
	// Sits beside a UILabel and sets its text, either as given (nonLocalizedText) or from a string
	// id of the string table (localizedText).
	public class LabelLocalization : MonoBehaviour
	{
		private UILabel _label;
		private LocalizedString _localizedText;

		public UILabel label
		{
			get
			{
				if (_label == null)
				{
					_label = GetComponent<UILabel>();
					if (_label == null)
					{
						_label = gameObject.AddComponent<UILabel>();
					}
				}
				return _label;
			}
		}

		public string nonLocalizedText
		{
			get { return label.text; }
			set
			{
				_localizedText = null;
				label.text = value;
			}
		}

		public LocalizedString localizedText
		{
			get { return _localizedText; }
			set
			{
				_localizedText = value;
				label.text = value != null ? value.ToString() : string.Empty;
			}
		}
	}
}
