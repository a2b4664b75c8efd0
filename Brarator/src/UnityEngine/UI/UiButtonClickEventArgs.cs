/*
 * Message that carries the game object of a clicked button; UIButtonExtended publishes it.
 */
using Brarator.Unity;
using UnityEngine;

namespace UnityEngine.UI
{
	public class UiButtonClickEventArgs : SbUnityEventArgs
	{
		public readonly GameObject Source;

		public UiButtonClickEventArgs(GameObject source)
		{
			Source = source;
		}
	}
}
