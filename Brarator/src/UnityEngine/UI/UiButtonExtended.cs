/*
 * A Button that, on every click, also publishes a message naming its own game object through the
 * message manager.
 */
using Brarator.Unity;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	public class UIButtonExtended : Button
	{
		protected override void Awake()
		{
			base.Awake();

			onClick.AddListener(OnClick);
		}

		private void OnClick()
		{
			MessageManager.Publish(new UiButtonClickEventArgs(gameObject));
		}
	}
}
