using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	// The dialogs' manager as the dialogs call it: the level's ModalDialogsParent under other names
	// (AddDialog = Add, ...). A level without one gets a plain one with its shadow.
	public class Singleton
	{
		private static readonly Singleton _instance = new Singleton();
		private ModalDialogsParent _parent;

		public static Singleton Instance
		{
			get { return _instance; }
		}

		private ModalDialogsParent Parent
		{
			get
			{
				if (_parent == null)
				{
					_parent = Object.FindObjectOfType<ModalDialogsParent>();
				}
				if (_parent == null)
				{
					GameObject go = new GameObject("ModalDialogsParent");
					go.SetActive(false);
					_parent = go.AddComponent<ModalDialogsParent>();
					GameObject shadow = new GameObject("Shadow");
					shadow.transform.parent = go.transform;
					shadow.SetActive(false);
					_parent.Shadow = shadow;
					go.SetActive(true);
				}
				return _parent;
			}
		}

		public void AddDialog(ModalDialog dialog)
		{
			Parent.Add(dialog);
		}

		public void RemoveDialog(ModalDialog dialog)
		{
			Parent.Remove(dialog);
		}

		public void ShowDialog(ModalDialog dialog)
		{
			Parent.Show(dialog);
		}

		public void HideDialog(ModalDialog dialog)
		{
			Parent.Hide(dialog);
		}

		public bool AreAnyDialogs()
		{
			return _parent != null && _parent.AreAny;
		}
	}
}
