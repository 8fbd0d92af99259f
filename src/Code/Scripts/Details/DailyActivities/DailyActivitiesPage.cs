/*
 * Fills a scroll view's grid with one DailyActivitiesPlate per visible activity each time the page
 * is enabled.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Zenmetor.ContractKiller3
{
	public class DailyActivitiesPage : MonoBehaviour 
	{
		public int ScrollBottomOffset;
		private UIScrollView _scrollView;
		private UIGrid _uiGrid;

		void OnEnable()
		{
			SetupActivities();
		}
		
		void OnDestroy()
		{


		}
		
		/// <summary>
		/// Must be called before the page is enabled, because OnEnable rebuilds at once using these
		/// references.
		/// </summary>
		public void Init(UIScrollView scrollView,UIGrid uiGrid)
		{
			_scrollView = scrollView;
			_uiGrid = uiGrid;
		}

		/// <summary>
		/// Old plates are destroyed first so that repeated enables do not stack duplicates, and
		/// hidden activities get no plate. After the grid lays out the plates, the bottom anchor
		/// offset is applied and the scroll position is reset again.
		/// </summary>
		public void SetupActivities()
		{
			UnityExtensions.DestroyChilds(_uiGrid.transform);

			_scrollView.ResetPosition();

			var plates = new List<DailyActivitiesPlate>();

			foreach(DailyActivitiesItem dai in DailyActivitiesManager.Instance.activities)
			{
				if(dai.IsHidden)
				{
					continue;
				}
				GameObject plateGo = (GameObject)Instantiate(Resources.Load("ChinaAndroid/Prefabs/DailyActivities/DailyActivitiesPlate"));
				plateGo.transform.parent = _uiGrid.transform;
				plateGo.transform.localPosition = Vector3.zero;
				plateGo.transform.localScale = Vector3.one;

				DailyActivitiesPlate plate = plateGo.GetComponent<DailyActivitiesPlate>();
				plate.Init(dai);

				plate.GetComponent<UIDragScrollView>().scrollView = _scrollView;
				plates.Add(plate);
			}
			
			_uiGrid.Reposition();
			
			_scrollView.panel.bottomAnchor.absolute = ScrollBottomOffset;
			
			_scrollView.ResetPosition();
		}
		
	}

}
