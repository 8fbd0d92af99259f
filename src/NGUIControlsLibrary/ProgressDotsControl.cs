using System.Collections.Generic;
using UnityEngine;

namespace NGUIControlsLibrary
{
	// A centred row of dots made from DotPrefab, Offset apart: marks progress up to a dot
	// (Mark) or the one dot nearest a 0..1 position (UpdateForProgress, page indicator).
	public class ProgressDotsControl : MonoBehaviour
	{
		public GameObject DotPrefab;
		public int Offset = 20;

		public readonly List<ProgressDot> Dots = new List<ProgressDot>();

		public void Create(int count)
		{
			foreach (ProgressDot dot in Dots)
			{
				if (dot != null)
				{
					Destroy(dot.gameObject);
				}
			}
			Dots.Clear();
			for (int i = 0; i < count; i++)
			{
				GameObject go = (GameObject)Instantiate(DotPrefab);
				go.SetActive(true);
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = new Vector3((i - (count - 1) * 0.5f) * Offset, 0f, 0f);
				ProgressDot dot = go.GetComponent<ProgressDot>();
				if (dot == null)
				{
					dot = go.AddComponent<ProgressDot>();
				}
				dot.SetMarked(false);
				Dots.Add(dot);
			}
		}

		public void Mark(int index)
		{
			for (int i = 0; i < Dots.Count; i++)
			{
				Dots[i].SetMarked(i <= index);
			}
		}

		public void UpdateForProgress(float progress)
		{
			int index = Mathf.RoundToInt(Mathf.Clamp01(progress) * (Dots.Count - 1));
			for (int i = 0; i < Dots.Count; i++)
			{
				Dots[i].SetMarked(i == index);
			}
		}
	}
}
