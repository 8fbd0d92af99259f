/*
 * Base class for screens that show a tree of TreeNodeRef entries as plates. Populate clears the
 * old plates, creates one plate per reachable node level by level from the roots, positions them,
 * sets their states, and then clears the selection. Subclasses supply the refs, the coordinates,
 * the earned and locked tests, and the reaction to a selection. A selection change raises
 * SelectionChangedEvent before the subclass hook runs.
 */
using System;
using System.Collections.Generic;
using Zenmetor.ContractKiller3.Common;
using Zenmetor.ContractKiller3.Model;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public abstract class TreeNodesScreen : BaseScreen
    {
        public TreeNodePlate NodePlatePrefab;
        public Transform NodesParent;
        public UIScrollView ScrollView;
		
		/// <summary>
		/// Plates in creation order. CreatePlates keeps at most one plate per ref.
		/// </summary>
		protected List<TreeNodePlate> _plates = new List<TreeNodePlate>();
        private IReference _reference;
        
        public event Action SelectionChangedEvent;

        public void ForEachPlate(Action<TreeNodePlate> action)
        {
            foreach (var plate in _plates)
            {
                action.Invoke(plate);
            }   
        }

        /// <summary>
        /// By default a click selects the plate.
        /// </summary>
        public virtual void OnPlateClicked(TreeNodePlate plate)
        {
            SetSelection(plate);
        }

        public virtual void OnPlatePressed(TreeNodePlate plate, bool pressed)
        {
        }

        protected virtual void Populate()
        {
            // Plates must exist before UpdatePlates can position them. SetSelection(null) then
            // leaves every plate unselected.
            ClearAll();
            var rootNodes = GetRootNodeRefs();
            CreatePlates(rootNodes);
            UpdatePlates();
            SetSelection(null);
        }

        protected void ClearAll()
        {
            _plates.ForEach(DestroyPlate);
            _plates.Clear();
        }

        
        #region MonoBehaviour
        
        void OnDestroy()
        {
            // Drops all subscribers so they are not kept alive by the destroyed screen.
            SelectionChangedEvent = null;
        }
        
        #endregion
        

        /// <summary>
        /// Builds plates level by level. The HashSet queues a shared child only once, and a ref
        /// that already has a plate is skipped together with its children. When roots A and B both
        /// list C, C is created once, and a cycle stops at nodes that already have plates.
        /// </summary>
        protected virtual void CreatePlates(IEnumerable<TreeNodeRef> refs)
        {
            var queue = new HashSet<TreeNodeRef>();

            foreach (var nodeRef in refs)
            {
                var existed = _plates.Find(p => p.Ref == nodeRef);
                if (existed == null)
                {
                    CreatePlate(nodeRef);
                    foreach (var child in nodeRef.Children)
                    {
                        queue.Add(child);
                    }
                }
            }

            if (queue.Count > 0)
                CreatePlates(queue);
        }

        protected virtual TreeNodePlate CreatePlate(TreeNodeRef nodeRef)
        {
            var plate = Instantiate(NodePlatePrefab) as TreeNodePlate;
            Utils.PlaceUnder(plate.gameObject, NodesParent);
            // The plate gets this screen so it can report clicks and presses back.
            plate.Init(this, nodeRef);
            _plates.Add(plate);
            return plate;
        }

        protected virtual void DestroyPlate(TreeNodePlate plate)
        {
            Destroy(plate.gameObject);
        }

        protected abstract void OnSelectionChanged(TreeNodePlate selectedPlate);

        protected IReference Reference
        {
            // Cached on first use.
            get
            {
                if (_reference == null)
                {
                    _reference = Env.play.reference;
                }
                return _reference;
            }
        }

        protected void SetSelection(TreeNodePlate selectedPlate)
        {
            // Exactly the given plate ends up selected. Passing null deselects all.
            foreach (var plate in _plates)
            {
                plate.SetSelection(plate == selectedPlate);
            }
            LangUtils.InvokeEvent(SelectionChangedEvent);
            OnSelectionChanged(selectedPlate);
        }

        protected abstract bool IsRefEarned(string id);

        protected abstract bool IsRefLocked(string id);

        protected virtual void UpdatePlates()
        {
            foreach (var plate in _plates)
            {
                plate.transform.localPosition = GetNodeCoords(plate.Ref);

                // Earned wins over locked, and locked over available.
                if (IsRefEarned(plate.Ref.id))
                {
                    // Only AVAILABLE to EARNED plays the earned animation, and only LOCKED to
                    // AVAILABLE plays the unlock animation. LOCKED straight to EARNED plays
                    // neither.
                    var playedBefore = plate.State == TreeNodePlateState.AVAILABLE;
                    plate.SetState(TreeNodePlateState.EARNED);
                    if (playedBefore)
                        plate.PlayEarnedAnimation();
                }
                else if (IsRefLocked(plate.Ref.id))
                {
                    plate.SetState(TreeNodePlateState.LOCKED);
                }
                else
                {
                    var playedBefore = plate.State == TreeNodePlateState.LOCKED;
                    plate.SetState(TreeNodePlateState.AVAILABLE);
                    if (playedBefore)
                        plate.PlayUnlockedAnimation();
                }

                //force visible/invisible labels after texture changes
                plate.gameObject.SetActive(false);
                plate.gameObject.SetActive(true);
            }
        }

        protected abstract Vector3 GetNodeCoords(TreeNodeRef nodeRef);

        protected abstract List<TreeNodeRef> GetRefs();

        private List<TreeNodeRef> GetRootNodeRefs()
        {
            // Roots are refs with no parents. A tree with none of them gets no plates.
            return GetRefs().FindAll(node => node.Parents.Count == 0);
        }
    }
}
