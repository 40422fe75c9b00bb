/*
 * Publishes Unity's internet reachability through a reactive property whose first value is read at
 * construction. Initialize, which Zenject calls for IInitializable bindings, starts an endless
 * coroutine on the host that rewrites the value every frame. Subscribers hear only actual changes.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using Zenject;

namespace MelvoRio.CantWaitToLearn.Network
{
	/// <summary>
	/// Checks the device's reachability each frame, on a coroutine of the host object.
	/// </summary>
	public class OnlineStatusChecker : IOnlineStatusChecker, IInitializable
	{
		private readonly MonoBehaviour _host;

		public OnlineStatusChecker(MonoBehaviour host)
		{
			_host = host;
		}

		public IReactiveProperty<bool> IsInternetReachable { get; } = new ReactiveProperty<bool>(IsReachable());

		public void Initialize()
		{
			_host.StartCoroutine(UpdateCoroutine());
		}

		private static bool IsReachable() => Application.internetReachability != NetworkReachability.NotReachable;

		private IEnumerator UpdateCoroutine()
		{
			while (true)
			{
				IsInternetReachable.Value = IsReachable();

				yield return null;
			}
		}
	}
}
