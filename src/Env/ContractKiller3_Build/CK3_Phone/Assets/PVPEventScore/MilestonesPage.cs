/*
 * Shows PvP event milestone progress with a slider filled by the player's AP, a tick line at each
 * reward's progress, and a grid of reward plates. Init must run before the page is enabled. It
 * keeps only rewards with a positive score, in reversed order, stores the scroll view and grid,
 * destroys old tick lines and builds the slider. OnEnable rebuilds the plates each time the page
 * opens, and Start repositions the grid and scroll view once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    public class MilestonesPage : MonoBehaviour
    {
        public  LabelLocalization   PointsLabel;
        public  UISlider            Slider;

        public Transform            LinesParent;
        public GameObject           ScoreLinePrefab;
        public GameObject           RewardsPlatePrefab;

        List<PVPEventRewardRef>     _rewards;
        List<GameObject>            _plates;
        UIScrollView                _scrollView;
        UIGrid                      _uiGrid;


        // Unity methods

        void Start()
        {
            _uiGrid.Reposition();           // Need for correct content size
            _scrollView.ResetPosition();    // As grid position can be changed after filling
        }

        void OnEnable()
        {
            var apEarned = Env.play.rules.gameState.AP;

            _uiGrid.transform.DestroyChilds();
            for (int i = 0; i < _rewards.Count; i++)
            {
                // The first reward in the list, i == 0, is the one marked as grand.
                CreateRewardsPlate(_rewards[i], i == 0, apEarned);
                _uiGrid.Reposition();
            }

            _scrollView.ResetPosition();
        }

        // Public methods

        public void Init(string id, UIScrollView scrollView, UIGrid uiGrid)
        {
            _rewards = Env.play.rules.GetRewardsForEvent(id).FindAll(r => r.score > 0);
            // InitSlider expects this list to run from highest to lowest score. Then Find gives
            // the highest milestone already reached, and FindLast gives the lowest one not yet
            // reached.
            _rewards.Reverse();

            _scrollView = scrollView;
            _uiGrid = uiGrid;

            // Update references
            if (_plates != null)
            {
                // Tick lines from a previous Init are destroyed before new ones are made.
                while (_plates.Count > 0)
                {
                    var plate = _plates[0].gameObject;
                    GameObject.DestroyImmediate(plate);
                    _plates.RemoveAt(0);
                }
            }
            else
            {
                _plates = new List<GameObject>();
            }

            InitSlider();
        }

        /// <summary>
        /// Set slider position according with current score
        /// </summary>
        private void InitSlider()
        {
            var apEarned = Env.play.rules.gameState.AP;
            PointsLabel.nonLocalizedText = Strings.GetStringFormat("LID_AP_EARNED_DIGIT", apEarned);

            PVPEventRewardRef previous = _rewards.Find(g => g.score <= apEarned);
            PVPEventRewardRef next = _rewards.FindLast(g => g.score > apEarned);

            // If no milestone is left to reach, the slider stays full.
            float sliderPosition = 1;
            if (next != null)
            {
                float previousProgress = 0.0f;
                long previousScores = 0;    // Default value for "first" milestone
                if (previous != null)
                {
                    previousScores = previous.score;
                    previousProgress = previous.progress;
                }

                float nextProgress = next.progress;
                long nextScore = next.score;

                // For example, with a previous milestone of 100 at progress 0.2, a next one of 300
                // at 0.6 and AP of 200, InverseLerp gives 0.5, so the slider sits at 0.4. With no
                // previous milestone, the start is score 0 at progress 0.
                sliderPosition = Mathf.Lerp(previousProgress, nextProgress, Mathf.InverseLerp(previousScores, nextScore, apEarned));
            }
            Slider.value = sliderPosition;

            foreach (var reward in _rewards)
            {
                _plates.Add(CreateScoreLineAt(reward.progress));
            }
        }

        // Private methods

        private GameObject CreateScoreLineAt(float progress)
        {
            GameObject line = Utils.Instantiate(ScoreLinePrefab);
            {
                var lineTransform = line.transform;
                lineTransform.parent = LinesParent;

                var position = Vector3.zero;
                // The x position is the offset from the slider centre. For example, a width of 400
                // and progress 0.75 place the line at 100.
                position.x = Mathf.RoundToInt(Slider.foregroundWidget.width * (progress - 0.5f));

                lineTransform.localPosition = position;
                lineTransform.localScale = Vector3.one;
            }

            return line;
        }

        private void CreateRewardsPlate(PVPEventRewardRef reward, bool grand, long apEarned)
        {
            var milestone = reward.score;
            // A milestone counts as complete once AP is equal to or above its score.
            var isComplete = apEarned >= milestone;

            GameObject plateObj = Utils.Instantiate(RewardsPlatePrefab);
            Utils.PlaceUnderAndApplyLayer(plateObj, _uiGrid.transform);

            PVPEventScoreRewardsPlate plate = plateObj.GetComponent<PVPEventScoreRewardsPlate>();

            plate.Init(reward.store_item_ids, isComplete, grand, milestone, _scrollView);
        }
    }
}
