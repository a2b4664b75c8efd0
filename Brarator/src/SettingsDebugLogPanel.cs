/*
 * Copies the log manager's entries into a pool of text lines, newest at the bottom, refreshing
 * once every 60 frames. It can also dump the log to a file and jump the scroll view to either end.
 */
using System.Collections.Generic;
using System.Linq;
using Brarator.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDebugLogPanel : DirePanelBase {
    public ScrollRect Scroll;
    public GameObject TextContainer;
    public TextMeshProUGUI ChatLinePrefab;

    private readonly List<TextMeshProUGUI> _linePool = new List<TextMeshProUGUI>();
    /// <summary>
    /// Size of the line pool; at most this many of the latest entries are shown.
    /// </summary>
    public int MaxLines = 500;

    protected override void OnPanelAwake() {}

    protected override void OnPanelStart() {}

    protected override void OnPanelDestroy() {}

    protected override void OnPanelShow() {}

    protected override void OnPanelHide() {}

    protected override void OnPanelUpdate() {
        // Skips the refresh unless the frame count is a multiple of 60, for example frames 60, 120
        // and 180.
        if (Time.frameCount % 60 != 0) {
            return;
        }
        if (Brarator.Unity.SbManager<SbLogManager>.Instance == null ||
            Brarator.Unity.SbManager<SbLogManager>.Instance.Entries == null) {
            return;
        }

        // The pool is filled up to MaxLines on the first refresh that gets past the checks above.
        while (_linePool.Count < MaxLines) {
            var newLine = Instantiate(ChatLinePrefab);
            newLine.transform.SetParent(TextContainer.transform, false);
            _linePool.Add(newLine);
        }

        var entries = Brarator.Unity.SbManager<SbLogManager>.Instance.Entries.ToArray();
        int entryIndex = entries.Length - 1;
        int lineIndex = MaxLines - 1;
        while (entryIndex >= 0 && lineIndex >= 0) {
            var line = _linePool[lineIndex];
            var entry = entries[entryIndex];
            entryIndex--;
            lineIndex--;

            line.text = entry.ToString();
            // Errors and exceptions are drawn in red and all other entries in white.
            line.color = entry.logType == LogType.Error || entry.logType == LogType.Exception ? Color.red : Color.white;

            Brarator.Unity.SbBehaviour.Enable(line.gameObject, false);
        }

        for (; lineIndex >= 0; lineIndex--) {
            Brarator.Unity.SbBehaviour.Disable(_linePool[lineIndex].gameObject);
        }
    }

    /// <summary>
    /// Shows the path returned by DumpLogToFile in a popup, or an error popup when the manager or
    /// its entries are null.
    /// </summary>
    public void OnClick_DumpLog() {
        if (Brarator.Unity.SbManager<SbLogManager>.Instance != null &&
            Brarator.Unity.SbManager<SbLogManager>.Instance.Entries != null) {
            string dumpLocation = Brarator.Unity.SbManager<SbLogManager>.Instance.DumpLogToFile();
            PopupManager.Show("Log File Dump", dumpLocation);
        } else {
            PopupManager.Show("File Dump Error", "SbLogManager.Instance NULL or had NULL Entries!");
        }
    }

    public void OnClick_ScrollToBottom() {
        // A normalized position of 0 is the bottom of the view, and 1 is the top.
        Scroll.verticalNormalizedPosition = 0;
    }

    public void OnClick_ScrollToTop() {
        Scroll.verticalNormalizedPosition = 1;
    }
}
