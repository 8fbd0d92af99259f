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
			SetupActivies();
		}
		
		void OnDestroy()
		{


		}
		
		public void Init(UIScrollView scrollView,UIGrid uiGrid)
		{
			_scrollView = scrollView;
			_uiGrid = uiGrid;
		}

		public void SetupActivies()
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

				DailyActivitiesPlate tempPlate = plateGo.GetComponent<DailyActivitiesPlate>();
				tempPlate.Init(dai);

				tempPlate.GetComponent<UIDragScrollView>().scrollView = _scrollView;
				plates.Add(tempPlate);
			}
			
			_uiGrid.Reposition();
			
			_scrollView.panel.bottomAnchor.absolute = ScrollBottomOffset;
			
			_scrollView.ResetPosition();
		}
		
	}

}
