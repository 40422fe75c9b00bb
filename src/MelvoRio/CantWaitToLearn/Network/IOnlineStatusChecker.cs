/*
 * Exposes internet reachability as a reactive boolean that can be observed.
 */
using UniRx;

namespace MelvoRio.CantWaitToLearn.Network
{
	public interface IOnlineStatusChecker
	{
		IReactiveProperty<bool> IsInternetReachable { get; }
	}
}
