/*
 * Forwards pointer events from a UI element to its owning panel, passing its own game object so
 * the panel can tell buttons apart. A press with the left or right button arms a long-press timer
 * in Update, and any click, release, enter, exit or disable cancels it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Brarator.Unity {
    public class SbButton : SbBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
        public SbPanel              MyPanel;
        public float                LongPressTimeSeconds = 1f;
        
        private PointerEventData    _longPressEventData;
        private float               _longPressTime;

        #region instance methods

        private void Update() {
            // Time accumulates only while a press is armed; at 60 fps with the default of one
            // second it fires after about 60 frames.
            if ( _longPressEventData != null ) {
                _longPressTime += Time.deltaTime;
                if ( _longPressTime >= LongPressTimeSeconds ) {
                    DireAudioManager.OnButtonClick();
                    if (MyPanel != null)
                        MyPanel.OnSbButtonLongPress(_longPressEventData, gameObject);
                    // Disarming after firing makes one hold produce a single long press.
                    _longPressEventData = null;
                    _longPressTime = 0;
                }
            }
            else
                _longPressTime = 0;
        }

        /// <summary>
        /// A press does not survive the button being deactivated.
        /// </summary>
        private void OnDisable() {
            _longPressEventData = null;
            _longPressTime = 0;
        }

        public void OnPointerClick(PointerEventData e) {
            // Only the left and right buttons count; other buttons are ignored for click, down and
            // up.
            switch ( e.button ) {
                case PointerEventData.InputButton.Left:
                case PointerEventData.InputButton.Right:
                    break;
                default:
                    return;
            }
            if (MyPanel != null)
                MyPanel.OnSbButtonClick(e, gameObject);
            _longPressEventData = null;
        }

        public void OnPointerDown(PointerEventData e) {
            switch ( e.button ) {
                case PointerEventData.InputButton.Left:
                case PointerEventData.InputButton.Right:
                    break;
                default:
                    return;
            }
            if (MyPanel != null)
                MyPanel.OnSbButtonDown(e, gameObject);
            // Storing the event arms the long-press timer.
            _longPressEventData = e;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            if (MyPanel != null)
                MyPanel.OnSbButtonEnter(eventData, gameObject);
            _longPressEventData = null;
        }

        public void OnPointerExit(PointerEventData e) {
            if (MyPanel != null)
                MyPanel.OnSbButtonExit(e, gameObject);
            // Moving the pointer off the button cancels a pending long press.
            _longPressEventData = null;

        }

        public void OnPointerUp(PointerEventData e) {
            switch ( e.button ) {
                case PointerEventData.InputButton.Left:
                case PointerEventData.InputButton.Right:
                    break;
                default:
                    return;
            }
            if (MyPanel != null)
                MyPanel.OnSbButtonUp(e, gameObject);
            _longPressEventData = null;
        }

        #endregion
    }
}
