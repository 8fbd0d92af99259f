/*
 * Base class for one tutorial step, exposing Prepare, Start, Update, Completed and Finish as
 * wrappers around the subclass hooks. Start marks the step as started only after OnStart returns,
 * so Update does nothing and Completed reports false until then. SetHUDProvider must be called
 * before any HUD helper runs, and Localize before Start if the step reads LocalizedText. The HUD
 * region gives subclasses presets that show, hide and lock TutorialElements item types.
 */
using System;
using UnityEngine;

using Zenmetor.ContractKiller3.Game.Server;

namespace Zenmetor.ContractKiller3
{
    public abstract class TutorialStep
    {
        private ITutorialHUDProvider _hudProvider;
        private readonly TutorialData.Step _type;
        private bool _started;
        private string _localizedText;

        public TutorialData.Step Type { get { return _type; } }

        /// <summary>
        /// A step built without a type is tagged Interim.
        /// </summary>
        public TutorialStep() : this(TutorialData.Step.Interim) {}

        public TutorialStep(TutorialData.Step stepType)
        {
            _type = stepType;
            _started = false;
        }

        protected TutorialHUD hud { get { return _hudProvider.hud; } }
        protected string LocalizedText { get { return _localizedText; } }

        // Used to setup classes that should do their job only when tutorial is in progress
        protected virtual void OnPrepare(){}
        // Called when tutorial enters this step
        protected abstract void OnStart();
        // Called when tutorial leaves this step
        protected abstract void OnFinish();
        // Called everyframe while this step is active
        protected virtual void OnUpdate() {}
        // If this method return non-null will display this text to the user
        protected virtual string Text() { return null; }
        // Called when step detects that tutorial should enter next step
        protected abstract bool IsComplete();

        public void Prepare()
        {
            OnPrepare();
        }

        public void Start()
        {
            OnStart();
            _started = true;
        }

        public void Finish()
        {
            OnFinish();
        }

        /// <summary>
        /// False before Start, so IsComplete is never consulted before OnStart has run. Finish does
        /// not reset the started flag.
        /// </summary>
        public bool Completed()
        {
            return _started && IsComplete();
        }

        public void Update()
        {
            if(_started)
                OnUpdate();
        }

        public void SetHUDProvider(ITutorialHUDProvider hudProvider)
        {
            _hudProvider = hudProvider;
        }

        /// <summary>
        /// Text() is called once here and its localized form is cached. When Text() returns null
        /// nothing is stored, so LocalizedText stays null or keeps an earlier value.
        /// </summary>
        public void Localize(ITutorialLocalizer localizer)
        {
            var text = Text();
            if (text != null)
                _localizedText = localizer.Localize(text);
        }


#region HUD

        /// <summary>
        /// Order matters: the blanket hide-and-lock runs first and the per-type calls then override
        /// it. Only the health bar, its background and the weapon end up visible and unlocked. The
        /// medkit button and mana bar stay hidden and locked.
        /// </summary>
        protected void HideAll()
        {
            hud.Hands.Hide();
            hud.Arrow.Hide();

            if (hud.Message != null)
                hud.Message.HideImmediate();
			
            hud.Elements.SetAllVisible(false);
            hud.Elements.SetAllLocked(true);
            Hide(TutorialElements.ItemType.MedkitButton);
            Hide(TutorialElements.ItemType.ManaBar);
            ShowAndUnlock(TutorialElements.ItemType.HealthBar);
            ShowAndUnlock(TutorialElements.ItemType.HealthManaBarsBackground);
            ShowAndUnlock(TutorialElements.ItemType.Weapon);
        }

        /// <summary>
        /// Shows and unlocks everything, then hides the medkit button and mana bar again. Those two
        /// stay unlocked but invisible.
        /// </summary>
        protected void ShowAll()
        {
            hud.Hands.Hide();
            hud.Arrow.Hide();

            if (hud.Message != null)
                hud.Message.HideImmediate();
		
            hud.Elements.SetAllVisible(true);
            hud.Elements.SetAllLocked(false);
            Hide(TutorialElements.ItemType.MedkitButton);
            Hide(TutorialElements.ItemType.ManaBar);
        }
        protected void LockAll()
        {
            hud.Elements.SetAllLocked(true);
        }
        protected void HideConsumables()
        {
            Hide(TutorialElements.ItemType.LawRocketButton);
            Hide(TutorialElements.ItemType.KnifeButon);
            Hide(TutorialElements.ItemType.StickyButon);
        }

        protected void HideCovers()
        {
            Hide(TutorialElements.ItemType.ChangeCoverLeft);
            Hide(TutorialElements.ItemType.ChangeCoverRight);
            Hide(TutorialElements.ItemType.ChangeCoverForward);
        }

        protected void HideScope()
        {
            Hide(TutorialElements.ItemType.ZoomButton);
        }

        protected void HideWeaponSwitch()
        {
            Hide(TutorialElements.ItemType.SwitchWeaponButton);
        }

        protected void Show(TutorialElements.ItemType itemType)
        {
            hud.Elements.SetVisible(itemType, true);
        }

        /// <summary>
        /// Changes visibility only and leaves the lock state as it was.
        /// </summary>
        protected void Hide(TutorialElements.ItemType itemType)
        {
            hud.Elements.SetVisible(itemType, false);
        }
        protected void ShowAndUnlock(TutorialElements.ItemType itemType)
        {
            hud.Elements.SetVisible(itemType, true);
            hud.Elements.SetLocked(itemType, false);
        }
        protected void ShowAndLock(TutorialElements.ItemType itemType)
        {
            hud.Elements.SetVisible(itemType, true);
            hud.Elements.SetLocked(itemType, true);
        }

        protected void LockRotation()
        {
            hud.TouchInput.SetLocked(false);
        }

        protected void UnlockRotation()
        {
			hud.TouchInput.SetLocked(true);
        }
#endregion
    }
}
