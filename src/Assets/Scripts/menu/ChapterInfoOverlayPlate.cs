/*
 * Shows an overlay for a chapter whose content still needs downloading, whose unlock mission is
 * not completed, or which is flagged as promo, and drives the download of its outstanding packs.
 * Init decides whether the overlay is visible, fills its texts, and records each pack that is not
 * up to date, with its size in megabytes. Update then polls the chapter status every frame and
 * rewrites the progress label while loading, and OnButtonPressed queues the missing packs.
 * UpdateStatus maps the chapter status to the visible widgets, and it fires the download callback
 * once when the chapter becomes up to date. Init must run first, since the other methods read the
 * state it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DLC;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
	public class ChapterInfoOverlayPlate : MonoBehaviour
	{
		public LabelLocalization Title;
		public LabelLocalization MainText;
		public LabelLocalization StatusLabel;
		public Transform ImageOffset;

		public GameObject LoadingBarPlate;
		public LabelLocalization LoadingLabel;
		public GameObject WarningSign;
		public GameObject Button;
		public LabelLocalization ButtonLabel;

		private ChapterRef _chapter;
		/// <summary>
		/// Parallel to _packsSizes: entry i of that list is the size in megabytes of _packs[i].
		/// Both lists hold only packs that were not up to date when Init ran.
		/// </summary>
		private List<string> _packs;
		private List<float> _packsSizes;
		/// <summary>
		/// Last status applied to the widgets. UpdateStatus(true) compares against it, so widgets
		/// are rebuilt only when the status changes.
		/// </summary>
		private AssetBundlePack.Status _status;
		/// <summary>
		/// Set to -1 in Init so the first loading frame always writes the label, because real
		/// progress is clamped to zero or more.
		/// </summary>
		private float _cachedProgress;
		private bool _locked;
		private bool _promo;
		/// <summary>
		/// Total megabytes of the outstanding packs, and the upper bound for shown progress.
		/// </summary>
		private float _loadingSize;
		/// <summary>
		/// Kept only when a download was needed, and cleared after it is invoked once.
		/// </summary>
		private Action _onDownloaded;

		private void Update()
		{
			// Does nothing before Init, or when no pack is outstanding, so an overlay shown only
			// for locked or promo chapters is never polled.
			if (_chapter == null || _packs == null || _packs.Count <= 0) return;

			UpdateStatus(true);

			if (_status == AssetBundlePack.Status.Loading)
			{
				float value = GetLoadedPacksSize();
				// The label is rewritten only when progress moves, producing text such as "12.50 /
				// 40.00mb".
				if (_cachedProgress != value)
				{
					_cachedProgress = value;
					LoadingLabel.nonLocalizedText = string.Format("{0:0.00} / {1:0.00}mb", value, _loadingSize);
				}
			}
		}

		public void Init(ChapterRef chapter, Action onDownloaded)
		{
			// Hidden first, so stale content from a previous chapter does not show while it is
			// recomputed.
			gameObject.SetActive(false);

			_chapter = chapter;
			_status = AssetBundlePack.Status.Unknown;
			_cachedProgress = -1;

			bool needDownload = Env.props.UseAssetBundles && chapter.GetStatus() != AssetBundlePack.Status.UpToDate;
			// Locked only when an unlock mission is named and that mission is not completed.
			_locked = !string.IsNullOrEmpty(chapter.unlock_after_mission) && !Env.play.rules.IsMissionCompleted(chapter.unlock_after_mission);
			_promo = chapter.Get_promo();
			_onDownloaded = needDownload ? onDownloaded : null;

			// Clears the previous chapter image before a new one may be placed.
			ImageOffset.DestroyChilds();

			if (needDownload || _locked || _promo)
			{
				gameObject.SetActive(true);

				// The chapter with the highest order below this one. For the first chapter it is
				// null, and the locked message gets an empty name.
				ChapterRef prevChapter = Env.play.reference.GetAll<ChapterRef>().Where(c => c.order < chapter.order).OrderBy(c => c.order).LastOrDefault();

				Title.nonLocalizedText = Strings.GetString(chapter.lid_episode);
				// This episode-4 check takes priority over the promo, locked and download texts;
				// UpdateStatus also hides the controls for the same condition.
				if (chapter.episode_id == 4 && !GlucnUpdate.Instance.OpenChapter4)
				{
					MainText.nonLocalizedText = GlucnTextOnline.Instance.OpenChapter4Message;
				}
				else if (_promo)
				{
					MainText.nonLocalizedText = Strings.GetString("LID_REGION_COMING_SOON");
				}
				else if (_locked)
				{
					MainText.nonLocalizedText = Strings.GetStringFormat("LID_KILL_TARGET_IN_REGION_TO_PLAY", prevChapter != null ? Strings.GetString(prevChapter.lid_episode) : string.Empty);
				}
				else if (needDownload)
				{
					MainText.nonLocalizedText = Strings.GetString("LID_DOWNLOAD_REGION_TO_PLAY");
				}

				_packs = new List<string>();
				_packsSizes = new List<float>();
				_loadingSize = 0;
				// Only packs that are not up to date are counted. For example, outstanding packs
				// of 1048576 and 3145728 bytes store sizes 1.0 and 3.0, and their 4194304-byte
				// total becomes 4.0 below.
				for (int i = 0; i < chapter.packs.Length; i++)
				{
					if (Env.dlc.dlc.GetPackStatus( chapter.packs[i]) != AssetBundlePack.Status.UpToDate)
					{
						PackRef p = Env.play.reference.Get<PackRef>(chapter.packs[i]);
						_packs.Add(chapter.packs[i]);
						_packsSizes.Add(p.size * 9.53674316e-7f); // byte->mb coef
						_loadingSize += p.size;
					}
				}
				_loadingSize = _loadingSize * 9.53674316e-7f; // byte->mb coef

				if (!string.IsNullOrEmpty(chapter.chapter_image_path))
				{
					GameObject image = Utils.LoadAndInstantiate(chapter.chapter_image_path);
					Utils.PlaceUnder(image, ImageOffset);
				}


				// Passing false applies the widgets even though _status already equals the Unknown
				// value set above.
				UpdateStatus(false);

				if (needDownload)
				{
					GlucnDebug.LogError(string.Concat(Env.dlc.mState, " ", _status));
					// The restart dialog appears only when the DLC manager is in its start state,
					// the chapter status is not NotPresent, and the game is online.
					if(Env.dlc.mState == DLCMenuManager.State.STATE_START &&_status != AssetBundlePack.Status.NotPresent && Env.Online)
						Env.ShowRestartDialog();
				}
			}
			else
			{
				gameObject.SetActive(false);
			}
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}

		public void OnButtonPressed()
		{
			// Stops here whenever Env.CheckOnlineRestart returns true.
			if (Env.CheckOnlineRestart()) return;

			// A second press while packs are loading does nothing.
			if (_status == AssetBundlePack.Status.Loading) return;

			for (int i = 0; i < _packs.Count; i++)
			{
				var s = Env.dlc.dlc.GetPackStatus(_packs[i]);
				// Queues only packs that are neither up to date nor already loading, and calls
				// Load after each pack it queues.
				if (s != AssetBundlePack.Status.UpToDate && s != AssetBundlePack.Status.Loading)
				{
					Env.dlc.dlc.AddPackToLoad(_packs[i]);
					Env.dlc.dlc.Load(null);
				}
			}

			UpdateStatus(true);
		}

		/// <summary>
		/// Weights each pack's loading progress by its size and sums them. For example, 0.5 of a
		/// 2.0 MB pack plus all of a 1.0 MB pack gives 2.0. The result is clamped to the range from
		/// 0 to _loadingSize.
		/// </summary>
		private float GetLoadedPacksSize()
		{
			float retValue = 0;
			for (int i = 0; i < _packs.Count; i++)
			{
				retValue += Env.dlc.dlc.GetLoadingProgress(_packs[i]) * _packsSizes[i];
			}
			return Mathf.Clamp(retValue, 0, _loadingSize);
		}

		/// <summary>
		/// withCheckLastStatus false forces the widgets to be reapplied even when the status is
		/// unchanged.
		/// </summary>
		private void UpdateStatus(bool withCheckLastStatus)
		{
			AssetBundlePack.Status s = _chapter.GetStatus();
			if (s == _status && withCheckLastStatus) return;

			_status = s;

			switch (_status)
			{
				case AssetBundlePack.Status.Loading:
					{
						Button.SetActive(false);
						LoadingBarPlate.SetActive(true);
						StatusLabel.gameObject.SetActive(false);
						WarningSign.SetActive(false);
						break;
					}
				case AssetBundlePack.Status.NotPresent:
				case AssetBundlePack.Status.Outdated:
					{
						Button.SetActive(true);
						// The button reads "preload" for locked or promo chapters and "download"
						// otherwise.
						ButtonLabel.nonLocalizedText = (_locked || _promo) ? Strings.GetString("LID_PRELOAD") : Strings.GetString("LID_DOWNLOAD");
						LoadingBarPlate.SetActive(false);
						StatusLabel.gameObject.SetActive(true);
						StatusLabel.nonLocalizedText = _promo ? Strings.GetString("LID_MAP_IS_COMING_SOON_PRELOAD_NOW") :  _locked ? Strings.GetString("LID_MAP_IS_NOT_UNLOCKED_YET") : Strings.GetString("LID_MAP_IS_NOT_LOADED_YET");
						WarningSign.SetActive(false);
						break;
					}
				case AssetBundlePack.Status.Unknown:
					{
						Button.SetActive(true);
						ButtonLabel.nonLocalizedText = Strings.GetString("LID_RETRY");
						LoadingBarPlate.SetActive(false);
						StatusLabel.nonLocalizedText = Strings.GetString("LID_CHECK_YOUR_CONNECTION");
						StatusLabel.gameObject.SetActive(true);
						WarningSign.SetActive(true);
						break;
					}
				case AssetBundlePack.Status.UpToDate:
					{
						Button.SetActive(false);
						LoadingBarPlate.SetActive(false);
						StatusLabel.nonLocalizedText = _promo ? Strings.GetString("LID_MAP_IS_COMING_SOON") : Strings.GetString("LID_MAP_IS_NOT_UNLOCKED_YET");
						StatusLabel.gameObject.SetActive(true);
						WarningSign.SetActive(false);
						// The callback is nulled after use, so it fires only once even if UpToDate
						// is applied again.
						if (_onDownloaded != null)
						{
							_onDownloaded.Invoke();
							_onDownloaded = null;
						}

						break;
					}
			}

			// Runs after the switch so that it overrides whatever the switch has just shown.
			if (_chapter.episode_id == 4 && !GlucnUpdate.Instance.OpenChapter4)
			{
				Button.SetActive(false);
				StatusLabel.gameObject.SetActive(false);
				WarningSign.SetActive(false);
			}
		}
	}
}
