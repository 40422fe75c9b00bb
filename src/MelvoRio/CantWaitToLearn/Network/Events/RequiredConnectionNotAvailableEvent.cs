/*
 * An event with no data; the dispatcher matches by type, so its type is the whole signal.
 */
namespace MelvoRio.CantWaitToLearn.Network.Events
{
	public class RequiredConnectionNotAvailableEvent
	{
	}
}
