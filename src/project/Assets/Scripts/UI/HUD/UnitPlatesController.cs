/*
 * Keeps a pool of HUD plates shown over destructible actors and hands them out in response to
 * messenger events. Awake creates thirty inactive plates under the UI root and then subscribes. A
 * visible part update gives an actor a plate the first time one is needed and draws that part. A
 * remove message or a HUD reset returns plates to the free stack. Each actor maps to at most one
 * plate, and a plate is either in the dictionary or on the stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmetor.Actor;

namespace Zenmetor.ContractKiller3.HUD
{
    public class UnitPlatesController : MonoBehaviour, Message.ISubscriber, MessageHUDReset.ISubscriber,
        MessageUnitPlatePart.ISubscriber, MessageUnitPlateRemove.ISubscriber
    {
        /// <summary>
        /// This is only the starting pool size: AssignPlate creates extra plates when the stack is
        /// empty, and releasing them later grows the stack past this count.
        /// </summary>
        private const int MAX_PLATES = 30;

        private const string PLATE_PREFAB_PATH = "GUI/HUD/Prefabs/UnitPlate";
        
        private Stack<UnitPlate> _freePlates = new Stack<UnitPlate>(MAX_PLATES);
        private Dictionary<DestructibleActor, UnitPlate> _activePlates = new Dictionary<DestructibleActor, UnitPlate>();

        private void Awake()
        {
            var hudRoot = NGUITools.FindInParents<UIRoot>(gameObject).transform;

            var prefab = Utils.Load(PLATE_PREFAB_PATH);
            
            for (var i = 0; i < MAX_PLATES; ++i)
            {
                var plate = InstantiatePlate(prefab, hudRoot);
                _freePlates.Push(plate);
            }

            SubscribeToEvents();
        }

        private void OnDestroy()
        {
            UnsubscribeFromEvents();
        }
        
        private UnitPlate InstantiatePlate(UnityEngine.Object prefab, Transform hudRoot)
        {
            var go = Utils.Instantiate(prefab);
            Utils.PlaceUnderAndApplyLayer(go, hudRoot);

            var plate = go.GetComponent<UnitPlate>();
            plate.Reset();

            return plate;
        }

        private UnitPlate AssignPlate(DestructibleActor actor)
        {
            // When the stack is empty, a new plate is created, which loads the prefab and finds
            // the UI root again on each such call.
            var plate = _freePlates.Count > 0 ? _freePlates.Pop() : InstantiatePlate(Utils.Load(PLATE_PREFAB_PATH), NGUITools.FindInParents<UIRoot>(gameObject).transform);
            plate.Init(actor);
            // Add throws on a duplicate actor, so callers must first make sure the actor has no
            // plate.
            _activePlates.Add(actor, plate);

            return plate;
        }
        
        private void ReleasePlate(DestructibleActor actor)
        {
            // The indexer throws if the actor has no plate, which is why OnUnitPlateRemove checks
            // ContainsKey first.
            var plate = _activePlates[actor];
            plate.Reset();
            _freePlates.Push(plate);
            _activePlates.Remove(actor);
        }

        private void SubscribeToEvents()
        {
            GameMessenger.Get<MessageUnitPlateRemove>().Subscribe(this);
            GameMessenger.Get<MessageUnitPlatePart>().Subscribe(this);
            GameMessenger.Get<MessageHUDReset>().Subscribe(this);
        }

        private void UnsubscribeFromEvents()
        {
            GameMessenger.Get<MessageUnitPlateRemove>().Unsubscribe(this);
            GameMessenger.Get<MessageUnitPlatePart>().Unsubscribe(this);
            GameMessenger.Get<MessageHUDReset>().Unsubscribe(this);
        }
        
        public void OnUnitPlatePartUpdated(UnitPlate.PlateType plateType, bool visible, DestructibleActor actor)
        {
            UnitPlate plate = null;
            // A missing actor leaves plate null; hiding a part of an actor that has no plate does
            // nothing rather than assigning one.
            _activePlates.TryGetValue(actor, out plate);

            if (visible)
            {
                if (plate == null)
                {
                    plate = AssignPlate(actor);
                }

                plate.DrawPart(plateType);
            }
            else if (plate != null)
            {
                plate.HidePart(plateType);
            }
        }

        public void OnUnitPlateRemove(DestructibleActor actor)
        {
            if (_activePlates.ContainsKey(actor))
            {
                ReleasePlate(actor);
            }
        }

        public void OnHUDReset()
        {
            // The keys are copied to a list because ReleasePlate removes entries, and changing a
            // dictionary while enumerating it throws.
            foreach (var actor in new List<DestructibleActor>(_activePlates.Keys))
            {
                ReleasePlate(actor);
            }
        }
    }

}
