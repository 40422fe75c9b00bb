/*
 * Wraps the failure, kept as the inner exception, when the server cannot be reached.
 */
using System;

namespace MelvoRio.CantWaitToLearn.Network
{
	public class RequiredConnectionNotAvailableException : Exception
	{
		public RequiredConnectionNotAvailableException(Exception inner) : base("The server cannot be reached.", inner)
		{
		}
	}
}
