using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace M4.oAuth
{
    /// <summary>
    /// Sends OAuth 1.0a signed (HMAC-SHA1) requests to Twitter with the user's access token.
    /// </summary>
    public class oAuthTwitter
    {
        public enum Method { GET, POST }

        public string Token { get; set; } = "";
        public string TokenSecret { get; set; } = "";
        public string ConsumerKey { get; set; } = "";
        public string ConsumerSecret { get; set; } = "";

        /// <summary>Percent-encodes a value as OAuth requires (RFC 3986 unreserved characters kept).</summary>
        public string UrlEncode(string value)
        {
            var result = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                // Each UTF-8 byte is checked alone, so 'é' becomes %C3%A9; X2 gives upper-case hex
                // digits.
                var c = (char)b;
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || "-._~".IndexOf(c) >= 0)
                    result.Append(c);
                else
                    result.Append('%').Append(b.ToString("X2"));
            }
            return result.ToString();
        }

        /// <summary>Sends the request with its OAuth header; postData is "name=encodedvalue&amp;...".</summary>
        public string oAuthWebRequest(Method method, string url, string postData)
        {
            // Format N gives 32 hex digits without hyphens, so the nonce needs no encoding.
            var parameters = new[]
            {
                "oauth_consumer_key=" + UrlEncode(ConsumerKey),
                "oauth_nonce=" + Guid.NewGuid().ToString("N"),
                "oauth_signature_method=HMAC-SHA1",
                "oauth_timestamp=" + (long)(DateTime.UtcNow - Global.UnixBaseTime).TotalSeconds,
                "oauth_token=" + UrlEncode(Token),
                "oauth_version=1.0"
            };
            // Post parameters join the oauth ones in the signed text, ordered by the ordinal order
            // of each whole name=value; their values must already be encoded.
            var all = parameters.Concat((postData ?? "").Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)).OrderBy(p => p, StringComparer.Ordinal);
            var baseString = method + "&" + UrlEncode(url) + "&" + UrlEncode(string.Join("&", all));
            string signature;
            // The key is both encoded secrets joined by '&', which stays even when TokenSecret is
            // empty.
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(UrlEncode(ConsumerSecret) + "&" + UrlEncode(TokenSecret))))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
            }
            // Only the oauth parameters go in the header; their values hold no '=', so each split
            // gives exactly a name and a value.
            var header = "OAuth " + string.Join(", ", parameters.Select(p => p.Split('=')).Select(p => p[0] + "=\"" + p[1] + "\""))
                         + ", oauth_signature=\"" + UrlEncode(signature) + "\"";

            // A GET sends postData as its query, the same text that was signed.
            var request = (HttpWebRequest)WebRequest.Create(method == Method.GET && !string.IsNullOrEmpty(postData) ? url + "?" + postData : url);
            request.Method = method.ToString();
            request.Headers.Add("Authorization", header);
            if (method == Method.POST)
            {
                request.ContentType = "application/x-www-form-urlencoded";
                var body = Encoding.ASCII.GetBytes(postData ?? "");
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
