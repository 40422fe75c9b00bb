/*
 * Fetches a user's saved progress in one programme from users/{guid}/progress/{programmeId} under
 * the API address. A 404 answer maps to null, and any other successful body is deserialized.
 */
using System;
using System.Net;
using System.Net.Http;
using ALVERIX.Utils;
using Cysharp.Threading.Tasks;
using MelvoRio.CantWaitToLearn.Utils;

namespace MelvoRio.CantWaitToLearn.User.Providers
{
	public class RemoteRepository : IRemoteRepository
	{
		private static readonly HttpClient Http = new HttpClient();

		private readonly string _apiUrl;

		public RemoteRepository(string apiUrl)
		{
			_apiUrl = apiUrl;
		}

		public async UniTask<UserProgress> GetUserProgress(Guid userGuid, Programme.Model.Programme programme)
		{
			using var response = await Http.GetAsync(UrlUtils.UrlCombine(_apiUrl, "users", userGuid.ToString(), "progress", programme.Id));
			// Only 404 means there is no saved progress. Other error statuses throw from
			// EnsureSuccessStatusCode, and a failed connection throws from GetAsync without being
			// wrapped.
			if (response.StatusCode == HttpStatusCode.NotFound)
			{
				return null;
			}

			(await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync()).TryFromJson(out UserProgress progress);
			return progress;
		}
	}
}
