/*
 * Switches the screen's sleep timeout between never sleeping and the system setting.
 */
using UnityEngine;

namespace MelvoRio.CantWaitToLearn.AppSupport
{
	public class AppScreenService
	{
		public void SetScreenNeverSleep(bool neverSleep)
		{
			Screen.sleepTimeout = neverSleep ? SleepTimeout.NeverSleep : SleepTimeout.SystemSetting;
		}
	}
}
