/*
 * Singleton manager for popups and the loading overlay. On awake it clears the overlay and
 * subscribes to the popup event types, all funnelled into one handler that queues them on
 * PopupPanel. The static Show helpers only publish events, so their popups reach the screen
 * through those subscriptions. BlockUi and UnblockUi drive the overlay, tip and progress bar
 * directly, and disk-space events are throttled before they become a popup.
 */
using NUtility;
using System;
using ThePit.Logic.Events;
using Brarator.Unity;
using Brarator.Unity.Purchasing;

using UnityEngine;

using TMPro;

public class PopupManager : SbManager<PopupManager>
{
    /// <summary>
    /// Static, so the warning count and the next allowed time persist across manager instances.
    /// </summary>
    private static int _diskSpaceWarnings;
    private static float _nextDiskSpaceWarning;

    [Header("UI")]
    public GameObject BlockingOverlay;
    public TextMeshProUGUI BlockingOverlayText;
    public TextMeshProUGUI TipText;
    public GameObject TipBackground;
    public UiBar ProgressBar;
    public TextMeshProUGUI ProgressBarText;
    
    protected override void OnManagerAwake()
    {
        UnblockUi();
        MessageManager.Subscribe<ShowPopupEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowAcceptDeclineEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ClientAcceptDeclineEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowNotEnoughMoneyPopupEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowNewFighterEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<ShowNewItemEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<PurchasingPopupEventArgs>(this, OnPopupEvent);
        MessageManager.Subscribe<OutOfDiskSpaceEventArgs>(this, ShowDiskSpaceWarning);
    }
    protected override void OnManagerStart()
    {
    }
    protected override void OnManagerDestroy()
    {
    }
    protected override void OnManagerUpdate()
    {
    }

    private static void OnPopupEvent(object e)
    {
        if (e is ShowPopupEventArgs a)
        {
            var config = SbConfigManager.GetConfig();
            // A plain popup whose lower-cased title is in the config's HiddenPopups becomes a
            // toast instead, so list entries must be lower case to match.
            if (config != null && config.HiddenPopups.Contains(a.Title.ToLower()))
            {
                UiManager.ShowToast(a.Title, a.Text);
                return;
            }
        }

        // Other events, and plain popups that are not hidden, are added to the panel's queue.
        var panel = PanelManager.ShowPanel<PopupPanel>();
        panel.Enqueue(e);
    }
    
    public static void Show(string title, string text)
    {
        var e = new ShowPopupEventArgs(title, text);
        MessageManager.Publish(e);
    }
    public static void ShowAcceptDecline(int cost, string title, string text, Action onAccept, Action onDecline, string acceptText = null, string declineText = null)
    {
        var e = new ClientAcceptDeclineEventArgs(cost, title, text, onAccept, onDecline, acceptText, declineText);
        MessageManager.Publish(e);
    }

    public static void BlockUi(string text, string tip = null, 
        string progressBarText = null, float progressPercent = -1)
    {
        // Calls made before the manager exists are ignored.
        if (Instance == null)
            return;

        Instance.BlockingOverlay.Enable(false);
        Instance.BlockingOverlayText.text = text;
        Instance.TipText.text = tip;
        Instance.TipBackground.SetEnabled(!string.IsNullOrEmpty(tip));

        // The bar shows only with a non-negative percent and non-empty text. The defaults (-1,
        // null) hide it, and so does BlockUi(text, null, null, 0).
        if (progressPercent >= 0 && (!string.IsNullOrEmpty(progressBarText)))
        {
            Instance.ProgressBar.gameObject.Enable(false);
            Instance.ProgressBarText.text = progressBarText;
            Instance.ProgressBar.Percent = progressPercent;
        }
        else
        {
            Instance.ProgressBar.gameObject.Disable();
        }
    }
    public static void UnblockUi()
    {
        if (Instance == null)
            return;

        // The progress bar object is left as it is; the next BlockUi sets its visibility.
        Instance.BlockingOverlay.Disable();
        Instance.BlockingOverlayText.text = string.Empty;
        Instance.TipText.text = string.Empty;
        Instance.ProgressBarText.text = string.Empty;
    }

    

    private static void ShowDiskSpaceWarning(OutOfDiskSpaceEventArgs obj)
    {
        ShowDiskSpaceWarning();
    }
    public static void ShowDiskSpaceWarning()
    {
        // At most three warnings per run, at least 60 seconds of game time apart. For example,
        // events at 10s, 30s and 75s show warnings at 10s and 75s only.
        if (_diskSpaceWarnings >= 3)
            return;

        if (Time.time < _nextDiskSpaceWarning)
            return;

        _nextDiskSpaceWarning = Time.time + 60f;
        _diskSpaceWarnings++;

        Show("Storage Space Warning",
            "Your device is out of storage space!\nYou need 100mb available to download content!\n\nFree up more disk space OR THE GAME WILL CRASH!");
    }
}
