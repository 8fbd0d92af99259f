/*
 * Runs a cutscene as an ActionSequence made of the given actions plus one final call, and owns the
 * fade and camera components it adds to the main object. onFinish is called at most once: with
 * false when the sequence reaches its end, and with true when Terminate runs first. Both paths
 * then remove the added components.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class CutsceneSequence
	{
		private Action<bool> _onFinish;
		private GameAction cutsceneSequence;

		public FadeToBlackController fadeToBlack { get; private set;}
		public CutsceneCameraController cameraController  { get; private set;}

	
		public CutsceneSequence(GameObject mainObject)
		{
			fadeToBlack = mainObject.AddComponent<FadeToBlackController>();
			cameraController = mainObject.AddComponent<CutsceneCameraController>();
			fadeToBlack.Init();
			cameraController.Init();
		}
		
		public void StartSequence(GameAction[] commands, Action<bool> onFinish)
		{
			_onFinish = onFinish;
			// The commands are copied into a new list, so appending the final call leaves the
			// caller's array unchanged.
			var sequenceActionList = new List<GameAction>(commands);
			sequenceActionList.Add(new ActionCall(() =>
			{
				if (_onFinish != null)
				{
					_onFinish(false);
					// The callback is cleared after it runs, so a later Terminate or finish cannot
					// call it a second time.
					_onFinish = null;
				}
				DestroyCutscene();
			}));
			cutsceneSequence = new ActionSequence(sequenceActionList);
			cutsceneSequence.Start();
		}

		public void Terminate()
		{
			if (cutsceneSequence != null)
			{
				cutsceneSequence.Terminate();
			}

			if (_onFinish != null)
			{
				_onFinish(true);
				_onFinish = null;
			}
			DestroyCutscene();
		}

		/// <summary>
		/// Each member is checked for null before use, so calling this more than once only destroys
		/// the components once.
		/// </summary>
		private void DestroyCutscene()
		{
			if (cutsceneSequence != null)
			{
				cutsceneSequence.Terminate();
				cutsceneSequence = null;
			}

			if (fadeToBlack != null)
			{
				MonoBehaviour.Destroy(fadeToBlack);
				fadeToBlack = null;
			}

			if (cameraController != null)
			{
				MonoBehaviour.Destroy(cameraController);
				cameraController = null;
			}
		}
	}
}
