using System;
using Cysharp.Threading.Tasks;

namespace MelvoRio.CantWaitToLearn.User.Providers
{
	public interface IRemoteRepository
	{
		/// <summary>
		/// Null when the server holds no progress of the user in the programme.
		/// </summary>
		UniTask<UserProgress> GetUserProgress(Guid userGuid, Programme.Model.Programme programme);
	}
}
