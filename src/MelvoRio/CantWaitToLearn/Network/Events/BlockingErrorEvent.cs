/*
 * Event data for an error that blocks the user: a title key, a message key, and whether a retry is
 * offered.
 */
namespace MelvoRio.CantWaitToLearn.Network.Events
{
	public class BlockingErrorEvent
	{
		public BlockingErrorEvent(string titleKey, string messageKey, bool canRetry)
		{
			TitleKey = titleKey;
			MessageKey = messageKey;
			CanRetry = canRetry;
		}

		public string TitleKey { get; }

		public string MessageKey { get; }

		public bool CanRetry { get; }
	}
}
