using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Brarator.Unity
{
    /// <summary>
    /// Base class for UI panels. Subclasses fill in the OnPanel hooks. The input handlers do
    /// nothing by default, except Escape, which hides the panel.
    /// </summary>
    public abstract class SbPanel : SbBehaviour
    {
        /// <summary>
        /// The font scale cycles within this range in steps of 0.1 and wraps past either end.
        /// </summary>
        private const float FONT_SCALE_MIN = 0.7f;
        private const float FONT_SCALE_MAX = 1.1f;

        public static float FontScale
        {
            get { return SbConfigManager.GetFontScale(); }
        }

        public bool AlwaysOnBottom;
        public bool DestroyOnHide;                  // destroy this object on hide
        public bool HideStatusBar;
        public bool CloseOnDisconnect;
        public bool IsCriticalPanel;

        /// <summary>
        /// Over the first tenth of a second after this UI panel has been displayed,
        /// increase the scale of the specified panels from 0.0 to 1.0
        /// to apply a "pop-up" animation effect.
        /// </summary>
        public GameObject[] ScaleInOnShow;

        private float _scaleProgress;                // sometimes used to show an animation when this panel is shown.

        /// <summary>
        /// Reads the object's own active flag, so a panel under an inactive parent still counts as
        /// visible.
        /// </summary>
        public bool IsVisible
        {
            get { return gameObject.activeSelf; }
        }

        public void Awake()
        {
            PanelManager.QueueCanvasRefresh();
            Debug.Log("SbPanel.Awake " + GetType().Name);
            OnPanelAwake();
        }

        public void Start()
        {
            PanelManager.QueueCanvasRefresh();
            Debug.Log("SbPanel.Start " + GetType().Name);
            OnPanelStart();
        }

        public void OnDestroy()
        {
            PanelManager.QueueCanvasRefresh();
            Debug.Log("SbPanel.Destroy " + GetType().Name);
            OnPanelDestroy();
        }

        public void Update()
        {
            UpdateScaleIn();
            OnPanelUpdate();
        }

        private void UpdateScaleIn()
        {
            if (ScaleInOnShow == null || ScaleInOnShow.Length <= 0 || _scaleProgress >= 1.0f)
                return;
            // The factor of 10 makes the pop-in last about 0.1 s. At 60 fps each frame adds about
            // 0.167, so the scale reaches 1 in six frames.
            _scaleProgress += UnityEngine.Time.deltaTime * 10.0f;

            if (_scaleProgress >= 1.0f)
            {
                // Snaps to exactly 1 so that no overshoot remains on the targets.
                foreach (GameObject go in ScaleInOnShow)
                    if (go != null) go.transform.localScale = Vector3.one;
            }
            else
            {
                ApplyScaleProgress();
            }
        }


        private void ApplyScaleProgress()
        {
            // Z stays at 1, so only width and height grow.
            Vector3 v = new Vector3(_scaleProgress, _scaleProgress, 1.0f);
            foreach (GameObject go in ScaleInOnShow)
                if (go != null) go.transform.localScale = v;
        }
        
        internal void InternalShow()
        {
            // Setting progress below 1 re-arms UpdateScaleIn, and the targets shrink at once,
            // before the panel is enabled.
            _scaleProgress = 0.01f;
            ApplyScaleProgress();
            PanelManager.QueueCanvasRefresh();
            Debug.Log("SbPanel.Show " + GetType().Name);
            // Order matters here. The panel is enabled and reordered before OnPanelShow, so
            // subclasses see an active object in its final sibling position. Event listeners then
            // see the panel after its own setup.
            Enable();
            if (AlwaysOnBottom)
                SendToBack();
            else
                BringToFront();
            OnPanelShow();
            // broadcast
            UiPanelShowEventArgs args = new UiPanelShowEventArgs(this);
            MessageManager.Publish(args);
            PanelManager.ForceRebuildSizeFitters();
        }

        public void Hide()
        {
            PanelManager.QueueCanvasRefresh();
            Debug.Log("SbPanel.Hide " + GetType().Name);
            Disable();
            // OnPanelHide runs after the object has been disabled.
            OnPanelHide();

            // broadcast
            UiPanelHideEventArgs args = new UiPanelHideEventArgs(this);
            MessageManager.Publish(args);
            
            // Destroy is deferred to the end of the frame, so the size-fitter rebuild below still
            // runs.
            if (DestroyOnHide)
                Destroy(gameObject);
            PanelManager.ForceRebuildSizeFitters();
        }

        #region Input
        /// <summary>
        /// By default Escape closes the panel. Override this to keep the panel open.
        /// </summary>
        internal virtual void OnEscapePressed()
        {
            Hide();
        }

        internal virtual void OnEnterPressed()
        {
        }

        internal virtual void OnTabPressed(SbTextInput activeInput)
        {
        }

        internal virtual void OnSbButtonClick(PointerEventData e, GameObject buttonObj)
        {
        }

        internal virtual void OnSbButtonDown(PointerEventData e, GameObject buttonObj)
        {
        }

        internal virtual void OnSbButtonEnter(PointerEventData e, GameObject buttonObj)
        {
        }

        internal virtual void OnSbButtonExit(PointerEventData e, GameObject buttonObj)
        {
        }

        internal virtual void OnSbButtonUp(PointerEventData e, GameObject buttonObj)
        {

        }

        internal virtual void OnSbButtonLongPress(PointerEventData e, GameObject buttonObj)
        {

        }
        #endregion Input


        #region Protected methods
        /// <summary>
        /// called when this UI object is shown for the first time
        /// </summary>
        protected abstract void OnPanelAwake();

        protected abstract void OnPanelStart();

        /// <summary>
        /// called when this UI object is destroyed
        /// </summary>
        protected abstract void OnPanelDestroy();

        /// <summary>
        /// called after this UI object is shown via <see cref="InternalShow"/>
        /// Use this chance to initialize the object if needed
        /// </summary>
        protected abstract void OnPanelShow();

        /// <summary>
        /// called after this UI object is hidden.
        /// use this chance to unload any heavy assets so that Unity can clean them from the memory.
        /// </summary>
        protected abstract void OnPanelHide();

        protected abstract void OnPanelUpdate();
        #endregion Protected methods



        public void ScaleFontSizeUp()
        {
            ClientConfig config = SbConfigManager.GetConfig();
            // Steps up by 0.1 and wraps from 1.1 or above back to 0.7. The value is saved at once
            // and layouts are rebuilt.
            config.FontScale = (config.FontScale >= FONT_SCALE_MAX)
                ? FONT_SCALE_MIN
                : config.FontScale + 0.1f;
            SbConfigManager.Save();
            PanelManager.ForceRebuildSizeFitters();
        }

        public void ScaleFontSizeDown()
        {
            ClientConfig config = SbConfigManager.GetConfig();
            // Steps down by 0.1 and wraps from 0.7 or below up to 1.1. The value is saved and
            // layouts are rebuilt.
            config.FontScale = (config.FontScale <= FONT_SCALE_MIN)
                ? FONT_SCALE_MAX
                : config.FontScale - 0.1f;
            SbConfigManager.Save();
            PanelManager.ForceRebuildSizeFitters();
        }
    }
}
