/*
 * Debug-filtered game event that carries a popup's title and text. The log line joins them as
 * "[POPUP] Title: Text", so the title "Loot" with the text "+5" logs "[POPUP] Loot: +5".
 */
namespace ThePit.Logic.Events
{
	using ThePit.Logic.Client;

	public class ShowPopupEventArgs : GameEventArgs
	{
		public readonly string Title;
		public readonly string Text;

		public override ChatFilterType Filter
		{
			get { return ChatFilterType.Debug; }
		}

		public ShowPopupEventArgs(string title, string text)
		{
			this.Title = title;
			this.Text = text;
		}

		public override void GetLogMessage(IPitClient client, IGameEventStringBuilder sb)
		{
			sb.Append("[POPUP] ");
			sb.Append(this.Title);
			sb.Append(": ");
			sb.Append(this.Text);
		}
	}
}
