using UnityEngine;

namespace Brarator.Unity
{
    /// <summary>
    /// Panel Shown.
    /// Fired after <see cref="SbPanel.OnPanelShow"/> is called.
    /// </summary>
    public class UiPanelShowEventArgs : SbUnityEventArgs
    {
        /// <summary>
        /// The panel that was shown. SbPanel.InternalShow publishes this after OnPanelShow has run.
        /// </summary>
        public readonly SbPanel Source;

        public UiPanelShowEventArgs(SbPanel source)
        {
            Source = source;
        }
    }

    /// <summary>
    /// Panel Hid
    /// </summary>
    public class UiPanelHideEventArgs : SbUnityEventArgs
    {
        /// <summary>
        /// Published by SbPanel.Hide after OnPanelHide, and before a DestroyOnHide panel is
        /// destroyed.
        /// </summary>
        public readonly SbPanel Source;

        public UiPanelHideEventArgs(SbPanel source)
        {
            Source = source;
        }
    }
}
