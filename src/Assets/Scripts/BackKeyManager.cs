/*
 * Maps the Escape key, which is the Android back key, to one response. It checks which named UI
 * objects exist in the scene right now. The response is one of three: run a control's onClick
 * handlers, set an Env flag that other code reads, or show the exit prompt. Checks run in a fixed
 * order and the first match wins, so the order decides which dialog takes the key. BackKeyManager
 * is a lazily created singleton.
 */
using System;
using UnityEngine;

public class BackKeyManager
{
	private static BackKeyManager _instance;
	private GameObject _mainMenu;
	
	public static BackKeyManager Instance
	{
		get
		{
			return _instance;
		}
	}
	
	public static void Init ()
	{
		if (_instance == null)
		{
			_instance = new BackKeyManager ();
		}
	}
	
	
	public void CheckBackKey ()
	{
		// GetKeyUp is true only in the frame the key is released, so CheckBackKey has to be called
		// every frame. While a LoadingIndicator object exists, the key is ignored.
		if (Input.GetKeyUp (KeyCode.Escape) && GameObject.Find ("LoadingIndicator") == null)
		{
			Debug.Log("DDD: Backkey pressed");
			// ButtonPause means the gameplay screen. The tutorial loading screen is checked first,
			// then a generic Button, then ButtonResume, then the tutorial forfeit flag. If none
			// matches, the game pauses.
			if(GameObject.Find("ButtonPause")){
				if(GameObject.Find("TutorialLoadingScreen(Clone)")){
					Env.isTutorialText=true;
				}else if(GameObject.Find("Button")){
					EventTrigger("Button");
				}else if(GameObject.Find("ButtonResume")){
					// A visible ButtonResume means the game is already paused, so back clears
					// isPause. pauseAction marks that the state changed.
					Env.isPause=false;
					Env.pauseAction=true;
				}else if(Zenmetor.ContractKiller3.TutorialProps.HideForfeitInPause){
					AJavaTools.UI.ShowExitPrompt("","");
				}else{
					Env.isPause=true;
					Env.pauseAction=true;
				}
			}else if(GameObject.Find("TutorialArrow(Clone)")){
				if(GameObject.Find("Button") &&
		   	   	GameObject.Find("StoryDialog(Clone)")){
					Env.isContinue=true;
				}else if(GameObject.Find("ButtonBack")){
					EventTrigger("ButtonBack");
				}else if(GameObject.Find("ButtonOK") &&
			    		GameObject.Find("StandardDialog(Clone)")){
					EventTrigger("ButtonOK");
				}else {
					AJavaTools.UI.ShowExitPrompt("","");
				}
			}else if(GameObject.Find("Button") && 
		   		GameObject.Find("StoryDialog(Clone)")){
				Env.isContinue=true;
			}else if(GameObject.Find("Button") && 
			    	GameObject.Find("NewBattleLogDialog(Clone)")){
				Env.isBattleLog=true;
			}else if(GameObject.Find("ButtonRestart") && 
			    	GameObject.Find("NetworkErrorDialog(Clone)")){
				ButtonTrigger("ButtonRestart");
			}else if(GameObject.Find("ButtonContinue") && 
			    	GameObject.Find("UpgradeCompletedWideDialog(Clone)")){
				EventTrigger("ButtonContinue");
			}else if(GameObject.Find("ButtonContinue") && 
			    	GameObject.Find("UpgradeCompletedDialog(Clone)")){
				EventTrigger("ButtonContinue");
			}else if(GameObject.Find("CVADialog(Clone)")){
				if(GameObject.Find("ButtonClose")){
					EventTrigger("ButtonClose");
				}else if(GameObject.Find("ButtonOkay")){
					EventTrigger("ButtonOkay");
				}else if(GameObject.Find("ButtonClaim")){
					EventTrigger("ButtonClaim");
				}
			}else if(GameObject.Find("ButtonRetry") && 
			    	GameObject.Find("NetworkErrorDialog(Clone)")){
				ButtonTrigger("ButtonRetry");
			}else if(GameObject.Find("ButtonExit") && 
			    	GameObject.Find("OneTimeOfferDialogItem(Clone)")){
				ButtonTrigger("ButtonExit");
			}else if(GameObject.Find("ButtonOK") && GameObject.Find("LimitedTimeOfferDialog(Clone)")){
				EventTrigger("ButtonOK");
			}else if(GameObject.Find("DetailsButton") && GameObject.Find("VIPEventStartedDialog(Clone)")){
				ButtonTrigger("DetailsButton");
			}else if(GameObject.Find("Button") && GameObject.Find("VIPEventDetailsDialog(Clone)")){
				Env.isVIPText=true;
			}else if(GameObject.Find("ButtonClaim") && GameObject.Find("VIPEventRewardDialog(Clone)")){
				EventTrigger("ButtonClaim");
			}else if(GameObject.Find("OkButton")){
				EventTrigger("OkButton");
			}else if(GameObject.Find("ButtonExit") && GameObject.Find("VIPEventWeaponDetailsDialog(Clone)")){
				ButtonTrigger("ButtonExit");
			}else if(GameObject.Find("ButtonNo") && GameObject.Find("StandardDialog(Clone)")){
				EventTrigger("ButtonNo");
			}else if(GameObject.Find("ButtonOK") && GameObject.Find("StandardDialog(Clone)")){
				EventTrigger("ButtonOK");
			}else if(GameObject.Find("ButtonOK") && GameObject.Find("IAPPurchaisedDialog(Clone)")){
				ButtonTrigger("ButtonOK");
			}else if(GameObject.Find("ButtonOK") && GameObject.Find("DailyBonusReceivedDialog(Clone)")){
				ButtonTrigger("ButtonOK");
			}else if(GameObject.Find("ButtonOK")){
				EventTrigger("ButtonOK");
			}else if(GameObject.Find("CloseButton") && GameObject.Find("CurrencyConversionDialog(Clone)")){
				ButtonTrigger("CloseButton");
			}else if(GameObject.Find("CloseButton")){
				Env.isBankOpen = true;
			}else if(GameObject.Find("ButtonBack")){
				EventTrigger("ButtonBack");
			}else if(GameObject.Find("6. ButtonCampaign")){
				EventTrigger("6. ButtonCampaign");
			}else if(CheckSidePanel()){
				Env.isSidePanel = true;
			}else if(GameObject.Find("LeaveButton")){
				EventTrigger("LeaveButton");
			}else{
				// If no known control is on screen, back offers to exit the app.
				AJavaTools.UI.ShowExitPrompt("","");					
			}
		}
	}
		
		/// <summary>
		/// Scans every GameObject that FindObjectsOfType returns and reports true at the first name
		/// containing "SidePanel". Inactive objects are not returned, so a hidden panel does not
		/// count.
		/// </summary>
		public bool CheckSidePanel(){
			UnityEngine.GameObject[] allGameObjects = UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject)) as UnityEngine.GameObject[];
			for (int i = 0; i < allGameObjects.Length; i++) {
				if(allGameObjects[i].name.Contains("SidePanel")){
					return true;
				}
			}
			return false;
		}

	/// <summary>
	/// Runs the onClick delegates of the UIEventTrigger on the named object, as a tap would.
	/// GameObject.Find returns one active object with that name. If that object has no
	/// UIEventTrigger, t is null and the call fails.
	/// </summary>
	private void EventTrigger(string name)
	{
		UIEventTrigger t = GameObject.Find (name).GetComponent<UIEventTrigger> ();
		EventDelegate.Execute (t.onClick);
	}

	/// <summary>
	/// Same as EventTrigger, but uses the UIButton component's onClick list. It is used for dialogs
	/// whose buttons are UIButton rather than UIEventTrigger.
	/// </summary>
	private void ButtonTrigger(string name)
	{
		UIButton t = GameObject.Find (name).GetComponent<UIButton> ();
		EventDelegate.Execute (t.onClick);
	}
	
}
