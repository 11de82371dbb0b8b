using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ANMiniJSON;
using UnityEngine;

/// <summary>
/// Singleton component that fetches and caches an app-only Twitter bearer token; callers start
/// RetrieveToken and wait for Completed.
/// </summary>
public class BearerTokenProvider : MonoSingleton<BearerTokenProvider>
{
        private const string BearerTokenKey = "bearer_token_key";

        private string cachedBearerToken;

        private Dictionary<string, string> headers = new Dictionary<string, string>();

        /// <summary>
        /// Starts with an empty delegate so Invoke never throws when nobody has subscribed.
        /// </summary>
        public event Action Completed = delegate { };

        public string BearerToken
        {
                get
                {
                        // Lazily loads a token saved by an earlier run; stays null if none was
                        // ever stored.
                        if (this.cachedBearerToken == null && PlayerPrefs.HasKey(BearerTokenKey))
                        {
                                this.cachedBearerToken = PlayerPrefs.GetString(BearerTokenKey);
                        }
                        return this.cachedBearerToken;
                }
        }

        private void Awake()
        {
                // Survives scene loads so the running coroutine and the cached token are not lost.
                UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        }

        public void RetrieveToken()
        {
                base.StartCoroutine(this.Load());
        }

        private IEnumerator Load()
        {
                string requestUrl = "https://api.twitter.com/oauth2/token";
                // Consumer key and secret joined by a colon, then Base64-encoded below for HTTP
                // Basic auth.
                byte[] payloadBytes = Encoding.UTF8.GetBytes(SocialPlatfromSettings.Instance.TWITTER_CONSUMER_KEY + ":" + SocialPlatfromSettings.Instance.TWITTER_CONSUMER_SECRET);
                string encodedPayload = Convert.ToBase64String(payloadBytes);

                // Cleared first because Dictionary.Add throws on a duplicate key when Load runs
                // again.
                this.headers.Clear();
                this.headers.Add("Content-Type", "application/x-www-form-urlencoded;charset=UTF-8");
                this.headers.Add("Authorization", "Basic " + encodedPayload);

                WWWForm form = new WWWForm();
                form.AddField("grant_type", "client_credentials");

                WWW request = new WWW(requestUrl, form.data, this.headers);
                yield return request;

                // On an error the previously cached token is left unchanged.
                if (request.error == null)
                {
                        Dictionary<string, object> response = Json.Deserialize(request.text) as Dictionary<string, object>;
                        this.cachedBearerToken = response["access_token"] as string;
                        PlayerPrefs.SetString(BearerTokenKey, this.cachedBearerToken);
                }

                // Raised on success and failure alike, so listeners must check BearerToken
                // themselves.
                this.Completed.Invoke();
        }
}
