/*
 * Manages the UI panels. Each panel prefab is registered under its concrete component type, and
 * one instance per type is created the first time that panel is shown, under PanelContainer. The
 * last active child of that container counts as the top panel, and it receives keyboard handling
 * in Update. Update also does two jobs that other calls request through shared static fields:
 * rebuilding the content size fitters and refreshing every canvas at the end of the frame. The
 * static methods forward to Instance, and they do nothing or return null when no instance exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using NUtility.Shared;

namespace Brarator.Unity {
    public class PanelManager : SbManager<PanelManager> {
        public SbPanel              StartPanel;
        public GameObject           PanelContainer;
        /// <summary>
        /// The start panel is appended here during awake if missing; entries are keyed by runtime
        /// type, so if two prefabs share a type the later one wins.
        /// </summary>
        public List<SbPanel>        PanelPrefabs        = new List<SbPanel>();
        /// <summary>
        /// Copied onto every ScrollRect inside a panel once, when that panel is instantiated;
        /// changing it later does not affect existing panels.
        /// </summary>
        public float                ScrollWheelSensitivity = 50;
        /// <summary>
        /// Invoked with the top panel only when hotkeys are allowed, no text input is active,
        /// SbKeyInput.CanTestKeys accepts the panel, and no Escape, Enter or Tab press was handled
        /// this frame.
        /// </summary>
        public Action<SbPanel>      OnTestTopPanelKeyInputs   = null;

        /// <summary>
        /// Fitters are rebuilt on every frame number divisible by this value, e.g. frames 63, 126,
        /// 189 at the default.
        /// </summary>
        public int UpdateFittersFrameCount = 63;

        /// <summary>
        /// Static and initially true, so the first Update always schedules one canvas refresh.
        /// </summary>
        private static bool _queueCanvasRefresh = true;
        /// <summary>
        /// Zero means no forced rebuild is pending; otherwise it holds the frame at or after which
        /// the rebuild runs.
        /// </summary>
        private static int  _nextRebuildSizeFittersFrame;

        private readonly Dictionary<Type, SbPanel> _panelPrefabs	    = new Dictionary<Type, SbPanel>();
        /// <summary>
        /// One live instance per panel type; a destroyed instance stays in the map but compares
        /// equal to null under Unity's overloaded equality.
        /// </summary>
        private readonly Dictionary<Type, SbPanel> _panels			    = new Dictionary<Type, SbPanel>();
        /// <summary>
        /// Panels deactivated by InternalTemporaryHideAll, remembered so they can be reactivated
        /// together.
        /// </summary>
        private readonly HashSet<SbPanel>          _temporaryHidden     = new HashSet<SbPanel>();

        #region instance methods

        /// <summary>
        /// Walks children from last to first, so the frontmost panel is yielded first. The
        /// enumeration is lazy, and callers that hide or destroy copy it with ToArray first,
        /// because changing the children while iterating would shift the indices.
        /// </summary>
        public IEnumerable<SbPanel> GetAllPanels(bool includeDisabled) {
            var containerXform = PanelContainer.transform;
            for ( int i = containerXform.childCount - 1 ; i >= 0 ; i-- ) {
                var child = containerXform.GetChild(i);
                var obj = child.gameObject;
                if ( !includeDisabled && !obj.activeSelf )
                    continue;
                var panel = obj.GetComponent<SbPanel>();
                if ( panel != null )
                    yield return panel;
            }
        }

        /// <summary>
        /// Same back-to-front walk as GetAllPanels, stopping at the first child carrying an
        /// SbPanel; returns null for an empty container or when nothing qualifies.
        /// </summary>
        private SbPanel InternalGetTopPanel(bool includeDisabled) {
            var containerXform = PanelContainer.transform;
            for ( int i = containerXform.childCount - 1 ; i >= 0 ; i-- ) {
                var child = containerXform.GetChild(i);
                if ( child == null )
                    continue;
                var obj = child.gameObject;
                if ( !includeDisabled && !obj.activeSelf )
                    continue;
                var panel = obj.GetComponent<SbPanel>();
                if ( panel != null )
                    return panel;
            }
            return null;
        }

        protected override void OnManagerAwake() {
            if (StartPanel != null && !PanelPrefabs.Contains(StartPanel))
                PanelPrefabs.Add(StartPanel);
            for ( int i = 0 ; i < PanelPrefabs.Count ; i++ ) {
                var prefab = PanelPrefabs[i];
                if ( prefab == null )
                    throw new Exception("NULL Panel Prefab in PanelManager (Index " + i + ")");
                // Keyed by GetType(), so ShowPanel<T> finds a prefab only when T is the exact
                // concrete type.
                _panelPrefabs[prefab.GetType()] = prefab;
            }
        }

        protected override void OnManagerStart() {
            if (StartPanel != null)
                InternalShowPanel<SbPanel>(StartPanel.GetType());
        }

        private void InternalDestroyAll(SbPanel exclude = null) {
            QueueCanvasRefresh();
            var panels = GetAllPanels(true).ToArray();
            foreach ( var p in panels )
                if (p != exclude) {
                    p.Destroy();
                    // Dropping destroyed panels from the set keeps UnhideAllTemporaryHidden from
                    // touching them.
                    _temporaryHidden.Remove(p);
                }
        }

        public void HideAllPanels(SbPanel exclude = null) {
            QueueCanvasRefresh();
            // Only active panels are hidden; panels that are already inactive are left alone.
            var panels = GetAllPanels(false).ToArray();
            foreach ( var p in panels )
                if (p != exclude)
                    p.Hide();
        }

        protected override void OnManagerDestroy() {
            InternalDestroyAll();
        }

        protected override void OnManagerUpdate() {
            // Runs either when a forced rebuild is due or on the periodic frame; e.g.
            // ForceRebuildSizeFitters at frame 100 sets 101, which fires at frame 101 even though
            // 101 % 63 is not 0.
            if ( ( _nextRebuildSizeFittersFrame != 0 && Time.frameCount >= _nextRebuildSizeFittersFrame ) || Time.frameCount % UpdateFittersFrameCount == 0 ) {
                // Cleared before rebuilding, so ForceRebuildSizeFitters can schedule the next one.
                _nextRebuildSizeFittersFrame = 0;
                foreach ( var panel in GetAllPanels(false) ) {
                    var sizers = panel.GetComponentsInChildren<UnityEngine.UI.ContentSizeFitter>();
                    foreach ( var sizer in sizers ) {
                        if (sizer.isActiveAndEnabled)
                            UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(sizer.transform as RectTransform);
                    }
                }
            }
            if (_queueCanvasRefresh) {
                // Cleared before starting, so one request produces one coroutine even if
                // QueueCanvasRefresh was called several times this frame.
                _queueCanvasRefresh = false;
                StartCoroutine(RefreshCanvasCoroutine());
            }
            TestKeyInputs();
        }

        private IEnumerator RefreshCanvasCoroutine() {
            // Waits until the frame's hierarchy changes and rendering are done before toggling the
            // canvases.
            yield return new WaitForEndOfFrame();
            _queueCanvasRefresh = false;
            var canvases = FindObjectsOfType<Canvas>();
            if (canvases == null)
                yield break;
            foreach ( var canvas in canvases ) {
                if ( canvas != null ) {
                    // Disabling and re-enabling each canvas in the same step makes it redraw
                    // without a visible off frame.
                    canvas.enabled = false;
                    canvas.enabled = true;
                }
            }
        }

        /// <summary>
        /// An active text input takes priority: Escape only deactivates it, and the top panel sees
        /// Escape only when no input is active.
        /// </summary>
        public void OnEscapePressed() {
            var activeInput = SbKeyInput.ActiveInput;
            var topPanel = GetTopPanel(false);
            if ( activeInput != null )
                activeInput.DeactivateInput();
            else if ( topPanel != null )
                topPanel.OnEscapePressed();
        }

        /// <summary>
        /// At most one key action is handled per frame, in the order Escape, Enter, Tab, hotkeys.
        /// Tab and hotkeys also require a top panel.
        /// </summary>
        private void TestKeyInputs() {
            var activeInput = SbKeyInput.ActiveInput;
            var topPanel = GetTopPanel(false);
            if ( SbKeyInput.GetEscapeKeyDown(this) ) {
                OnEscapePressed();
                return;
            }

            if ( SbKeyInput.GetEnterDown(this) ) {
                if ( activeInput != null ) {
                    // Enter on an empty input does nothing, and the input stays active.
                    if (!String.IsNullOrEmpty(activeInput.Text))
                        activeInput.Submit();
                }
                else if ( topPanel != null ) {
                    // With no active input, Enter focuses the top panel's first active
                    // SbTextInput; only a panel without one gets OnEnterPressed.
                    var textInputs = topPanel.GetComponentsInChildren<SbTextInput>(false);
                    if ( textInputs.Length > 0 ) {
                        var first = textInputs[0];
                        first.ActivateInput(first.Text);
                    }
                    else {
                        topPanel.OnEnterPressed();
                    }
                }
                return;
            }

            if ( topPanel == null )
                return;

            if ( SbKeyInput.GetTabDown(this) ) {
                topPanel.OnTabPressed(activeInput);
                return;
            }

            if ( SbKeyInput.HotkeysAllowed && activeInput == null && OnTestTopPanelKeyInputs != null && SbKeyInput.CanTestKeys(topPanel) ) {
                OnTestTopPanelKeyInputs(topPanel);
                return;
            }
        }

        private T InternalShowPanel<T>(Type type, bool callPanelShow = true) where T : SbPanel {
            var activeInput = SbKeyInput.ActiveInput;
            // Any text input being edited is closed before the panel changes, so typing does not
            // carry into the new panel.
            if ( activeInput != null )
                activeInput.DeactivateInput();
            QueueCanvasRefresh();

            SbPanel panel;
            _panels.TryGetValue(type, out panel);
            // Covers both a missing entry and a destroyed instance, so a destroyed panel is
            // re-created from its prefab.
            if ( panel == null ) {
                SbPanel prefab;
                if ( _panelPrefabs.TryGetValue(type, out prefab) ) {
                    panel = Instantiate(prefab);
                    _panels[type] = panel;
                    // worldPositionStays false keeps the prefab's local RectTransform values under
                    // the container.
                    panel.transform.SetParent(PanelContainer.transform, false);
                    ApplyUiSettings(panel);
                } else
                    Debug.LogError("PanelManager.ShowPanel: No prefab found for panel of type '"+type.Name+"'");
            }

            if ( panel != null && callPanelShow )
                panel.InternalShow();

            // Yields null if the instance is not a T.
            return panel as T;
        }

        private void ApplyUiSettings(SbPanel panel) {
            var scrollRects = panel.gameObject.GetComponentsInChildren<ScrollRect>(true);
            foreach ( var scrollRect in scrollRects ) {
                scrollRect.scrollSensitivity = ScrollWheelSensitivity;
            }

            var inputFields = panel.gameObject.GetComponentsInChildren<InputField>(true);
            foreach ( var inputField in inputFields ) {
                // Registered once per instantiation; since instances are cached per type, a
                // panel's fields get one handler unless it is re-created.
                inputField.onValidateInput += (obj, index, c) => { 
                    return ValidateCharAlphaNumericSpaceSpecial(c);
                };
            }
        }

        /// <summary>
        /// Keeps the character when RegexHelper.IsAlphaNumeric accepts it with these flags;
        /// otherwise returns '\0', which InputField treats as rejecting the character.
        /// </summary>
        static char ValidateCharAlphaNumericSpaceSpecial(char charToValidate) { return RegexHelper.IsAlphaNumeric(charToValidate, true, true, false) ? charToValidate : '\0'; }

        private T InternalGetPanel<T>(Type type) where T : SbPanel {
            SbPanel panel;
            _panels.TryGetValue(type, out panel);
            return panel as T;
        }

        /// <summary>
        /// Deactivates objects directly instead of calling Hide, so the panels' own hide logic does
        /// not run and they can be restored as they were.
        /// </summary>
        private void InternalTemporaryHideAll(SbPanel exclude = null) {
            QueueCanvasRefresh();
            var panels = GetAllPanels(false).ToArray();
            foreach ( var p in panels ) {
                if ( p.gameObject.activeSelf && p != exclude ) {
                    _temporaryHidden.Add(p);
                    p.gameObject.SetActive(false);
                }
            }
        }

        private void InternalUnhideAllTemporaryHidden() {
            // Reactivates every remembered panel, then forgets them all, so a second call does
            // nothing.
            foreach ( var panel in _temporaryHidden )
                panel.gameObject.SetActive(true);
            _temporaryHidden.Clear();
        }

        #endregion

        #region static methods

        public static SbPanel GetTopPanel(bool includeDisabled = false) {
            return Instance == null ? null : Instance.InternalGetTopPanel(includeDisabled);
        }

        public static void QueueCanvasRefresh() {
            _queueCanvasRefresh = true;
        }

        public static void HideAll(SbPanel exclude = null) {
            if ( Instance != null )
                Instance.HideAllPanels(exclude);
        }

        public static T ShowPanel<T>() where T : SbPanel {
            if ( Instance == null )
                return null;
            var panel = Instance.InternalShowPanel<T>(typeof(T));
            return panel;
        }

        public static T GetPanel<T>() where T : SbPanel {
            return Instance == null ? null : Instance.InternalGetPanel<T>(typeof(T));
        }

        public static void TemporaryHideAll(SbPanel exclude = null) {
            if ( Instance != null )
                Instance.InternalTemporaryHideAll(exclude);
        }

        public static void UnhideAllTemporaryHidden() {
            if ( Instance != null )
                Instance.InternalUnhideAllTemporaryHidden();
        }

        public static void DestroyAll(SbPanel exclude = null) {
            if ( Instance != null )
                Instance.InternalDestroyAll(exclude);
        }

        public static void HideNonCriticalPanels() {
            if ( Instance == null )
                return;
            var panels = Instance.GetAllPanels(false).ToArray();
            foreach ( var panel in panels ) {
                if ( !panel.IsCriticalPanel )
                    panel.Hide();
            }
        }

        /// <summary>
        /// Only the frontmost active panel is checked; a null top fails the type test and returns
        /// false.
        /// </summary>
        public static bool TryHideIfOnTop<T>() where T : SbPanel {
            var top = GetTopPanel(false);
            if ( top is T ) {
                top.Hide();
                return true;
            }
            return false;
        }

        public static bool TryHidePanel<T>() where T : SbPanel {
            var panel = GetPanel<T>();
            // Fails when the panel was never created, was destroyed, or is currently inactive.
            if ( panel == null || !panel.isActiveAndEnabled )
                return false;
            panel.Hide();
            return true;
        }

        public static void ForceRebuildSizeFitters() {
            // Calls within the same frame schedule a single rebuild for the next frame; a pending
            // request is not pushed back.
            if ( _nextRebuildSizeFittersFrame <= 0 )
                _nextRebuildSizeFittersFrame = Time.frameCount+1;
        }

        #endregion
    }
}
