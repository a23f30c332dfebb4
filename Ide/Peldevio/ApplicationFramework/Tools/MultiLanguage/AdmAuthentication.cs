/*
 * Obtains a short-lived access token by posting an empty body with a subscription-key header to a
 * fixed token endpoint, and caches it for reuse. The first GetAccessToken call fetches the token
 * and arms a one-shot timer. When the timer fires nine minutes later it clears the cached token,
 * so the next call fetches a fresh one and re-arms the same timer.
 */
using System;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	[DataContract]
	class AdmAccessToken
	{
		[DataMember]
		public string access_token { get; set; }
		[DataMember]
		public string token_type { get; set; }
		[DataMember]
		public string expires_in { get; set; }
		[DataMember]
		public string scope { get; set; }
	}

	class AdmAuthentication
	{
		/// <summary>
		/// Minutes until the cached token is dropped; passed through TimeSpan.FromMinutes.
		/// </summary>
		private const int REFRESH_TOKEN_DURATION = 9;
		private const string DATA_MARKETPLACE_OAUTH_URL = @"https://api.cognitive.microsoft.com/sts/v1.0/issueToken";
		private readonly string subscriptionKey;

		private AdmAccessToken admToken;
		private Timer accessTokenRenewer;

		public AdmAuthentication(string subscriptionKey)
		{
			this.subscriptionKey = subscriptionKey;
		}

		/// <summary>
		/// The whole response body becomes access_token and the other fields stay null. If the
		/// request fails, WebClient throws and the exception propagates, leaving the cached token
		/// and timer unchanged.
		/// </summary>
		private AdmAccessToken HttpPost(string url, string subscriptionKey)
		{
			AdmAccessToken result;

			using (WebClient webClient = new WebClient())
			{
				webClient.Headers[HttpRequestHeader.ContentType] = "text/xml";
				webClient.Headers.Add(@"Ocp-Apim-Subscription-Key", subscriptionKey);

				string response = webClient.UploadString(url, string.Empty);
				result = new AdmAccessToken { access_token = response };
			}

			return result;
		}

		/// <summary>
		/// Gets the AdmAccessToken
		/// </summary>
		public AdmAccessToken GetAccessToken()
		{
			if (admToken == null)
			{
				RenewAccessToken();
			}

			return admToken;
		}

		private void RenewAccessToken()
		{
			admToken = HttpPost(DATA_MARKETPLACE_OAUTH_URL, subscriptionKey);
			StartTokenTimer();
		}

		private void OnTokenExpiredCallback(object stateInfo)
		{
			admToken = null;
			StopTokenTimer();
		}

		private void StopTokenTimer()
		{
			accessTokenRenewer.Change(-1, -1);
		}

		private void StartTokenTimer()
		{
			// A period of -1 ms makes the timer fire only once; a later renewal reuses it by
			// resetting the due time.
			if (accessTokenRenewer == null)
			{
				accessTokenRenewer = new Timer(
					OnTokenExpiredCallback,
					this,
					TimeSpan.FromMinutes(REFRESH_TOKEN_DURATION),
					TimeSpan.FromMilliseconds(-1)
				);
			}
			else
			{
				accessTokenRenewer.Change(
					TimeSpan.FromMinutes(REFRESH_TOKEN_DURATION),
					TimeSpan.FromMilliseconds(-1));
			}
		}
	}
}
