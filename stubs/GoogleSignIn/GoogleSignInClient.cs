/*
 * Plain stand-in for Google's sign-in, which needs a phone and Google's servers. It answers at once
 * for the account named by the environment variable SOLVAVAN_GOOGLE_ACCOUNT, or reports a cancel
 * when that is unset. Its token is plain text, "google:" + account + ":" + client id, which the
 * backend stand-in (stubs/ApiServer) accepts as that account's Google identity. No crypto.
 */
using System;
using System.Threading.Tasks;

namespace GoogleSignIn
{
    public class GoogleSignInResult
    {
        public bool IsCanceled { get; set; }
        public string IdToken { get; set; }
    }

    public static class GoogleSignInClient
    {
        public static Task<GoogleSignInResult> SignInAsync(string clientId, string redirectUrl)
        {
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(redirectUrl))
                throw new ArgumentException("A client id and a redirect URL are needed to sign in with Google");

            var account = Environment.GetEnvironmentVariable("SOLVAVAN_GOOGLE_ACCOUNT");
            return Task.FromResult(string.IsNullOrEmpty(account)
                ? new GoogleSignInResult { IsCanceled = true }
                : new GoogleSignInResult { IdToken = "google:" + account + ":" + clientId });
        }
    }
}
