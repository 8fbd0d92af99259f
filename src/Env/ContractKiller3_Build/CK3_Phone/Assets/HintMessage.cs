/*
 * Shows a text hint with show and hide clips played on the required Animation component. When a
 * new message arrives while a hint is active, the old one animates out before the new one animates
 * in. While a clip plays, Update copies _alpha onto the label and background and keeps the clips
 * at real-time speed. With AutoHide, the hint hides itself after ShowTime seconds of unscaled time
 * once the clips stop. OnHideAnimationCompleted either starts the queued message or deactivates
 * the object.
 */
using UnityEngine;
using System.Text;
using Zenmetor.UIAnimation;
using Zenmetor.ContractKiller3.Model;
using Zenmetor.Localization;

namespace Zenmetor.ContractKiller3
{
    [RequireComponent(typeof(Animation))]
    public class HintMessage : MonoBehaviour
    {
        private const string ANIM_SHOW = "HintMessageShow";
        private const string ANIM_HIDE = "HintMessageHide";

        public LabelLocalization Label;
        public UISprite Background;
        public bool AutoHide = false;
        public float ShowTime = 0.0f;

        /// <summary>
        /// The background multiplies this value by its initial alpha, so a value of 1 restores the
        /// background's authored alpha.
        /// </summary>
        [HideInInspector]
        public float _alpha;
        float _backgroundInitialAlpha;
        float _activeTime;
        UILabel _uiLabel;
        Animation _anim;
        string _newMessage;
        object _activeElement;

        public void ShowLocalized(string messageId, object activeElement)
        {
            // Repeated calls for the same element are ignored, so the hint is not restarted.
            // HideImmediate clears the element so it can be shown again.
            if( _activeElement != activeElement )
            {
                _activeElement = activeElement;
                Show(Strings.GetString(messageId));
            }            
        }

        public void Show(string message)
        {
            if(!gameObject.activeSelf)
            {
                StartShowSequence(message);
            }
            else
            {
                HideAndShowNew(message);
            }
        }

        public void Hide()
        {
            // This guard stops a second Hide from restarting the hide clip. Clearing _newMessage
            // means the completion callback deactivates the object instead of showing a queued
            // message.
            if(!_anim.IsPlaying(ANIM_HIDE))
            {
                _newMessage = null;
                StartHideSequence();
            }
        }

        public void HideAndShowNew(string message)
        {
            _newMessage = message;
            StartHideSequence();
        }

        public void HideImmediate()
        {
            _anim.Stop();
            gameObject.SetActive(false);
            _activeElement = null;
        }

        // Unity events

        void Awake()
        {
            _anim = GetComponent<Animation>();
            _uiLabel = Label.GetComponent<UILabel>();
            _backgroundInitialAlpha = Background.alpha;

            _alpha = 0f;
            AdjustAlpha();
        }

        void Update()
        {
            if(_anim.isPlaying)
            {
                AdjustAlpha();
                AdjustAnimationsSpeed();
            }
            else if(AutoHide)
            {
                // Unscaled time keeps the countdown running even when the game's time scale is
                // zero.
                _activeTime -= Time.unscaledDeltaTime;
                if(_activeTime <= 0f)
                {
                    Hide();
                }
            }
        }

        // Animation events

        public void OnHideAnimationCompleted()
        {
            if( _newMessage != null )
            {
                StartShowSequence(_newMessage);
            }
            else
            {                
                HideImmediate();
            }
        }

        // Aux

        void StartShowSequence(string message)
        {
            Debug.Log(message);
            

            Label.nonLocalizedText = message;
            gameObject.SetActive(true);
            _anim.Play(ANIM_SHOW);
            _activeTime = ShowTime;
        }

        void StartHideSequence()
        {
            _anim.Play(ANIM_HIDE);
        }

        void AdjustAlpha()
        {
            _uiLabel.alpha = _alpha;
            Background.alpha = _alpha * _backgroundInitialAlpha;
        }

        void AdjustAnimationsSpeed()
        {
            if(Time.timeScale > float.Epsilon)
            {
                // The speed makes clips play at real-time rate; for example, timeScale 0.5 gives
                // speed 2. The check skips a zero time scale, which would otherwise divide by
                // zero.
                _anim[ANIM_HIDE].speed = 1.0f / Time.timeScale;
                _anim[ANIM_SHOW].speed = 1.0f / Time.timeScale;
            }
        }
    }
}
