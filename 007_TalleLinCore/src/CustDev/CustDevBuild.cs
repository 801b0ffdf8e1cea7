/*
 * Decides whether the app may start by looking up an embedded key in a remote record list and
 * checking that the record's expiration date is still ahead. CanRunApp drives the flow:
 * ValidateKey trims the key, GetRemoteKey downloads and parses the list, and MinutesToExpire
 * measures the time left against the local clock. Any failure along the way is logged, shown in a
 * message box and turned into a refusal. NonCustDevBuild is the alternative that always permits
 * starting.
 */
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TalleLin.Core.CustDev
{
    public class CustDevBuild : ICustDev
    {
        private readonly IDialogCreator _dialogCreator;

        private const string RestApiKey = "YOUR_REST_API_KEY";
        private const string AppId = "YOUR_APPLICATION_ID";

        private const string RestApiUrl = "https://parseapi.back4app.com/classes/CustDevRecord";

        private const string CustDevKeyFile = "custdev_key.txt";

        /// <summary>
        /// Read again from the entry assembly's embedded resources on every access, including the
        /// second read that builds the error message.
        /// </summary>
        private static string CustDevKey => Assembly.GetEntryAssembly().ReadFileFromAssembly(CustDevKeyFile);

        public CustDevBuild(IDialogCreator dialogCreator)
        {
            _dialogCreator = dialogCreator.OrThrowIfNull(nameof(dialogCreator));
        }

        public bool CanRunApp()
        {
            try
            {
                var (isValid, message) = ValidateKey(CustDevKey);

                if (!isValid)
                {
                    _dialogCreator.MessageBox.Show(message);
                }

                // A success message is built, but only failures are shown to the user.
                return isValid;
            }
            catch (Exception e)
            {
                Log.Error(e);
                // Network, JSON and resource errors all end here, so a failed check blocks the app
                // instead of letting it run.
                _dialogCreator.MessageBox.Show(CustDevKey + " failed to check");
                return false;
            }
        }

        private static (bool isValid, string message) ValidateKey(string custdevKey)
        {
            // Only the local key is trimmed; the remote Key must match it exactly and
            // case-sensitively.
            var remoteKey = GetRemoteKey(custdevKey.Trim());

            if (remoteKey == null)
            {
                return (isValid: false, message: $"{custdevKey} not found");
            }

            var minutesRemain = MinutesToExpire(remoteKey);

            // The test is strictly positive: a record expiring now or earlier is expired, while
            // one 30 minutes ahead gives 30 and passes.
            return minutesRemain > 0
                ? (isValid: true, message: $"{custdevKey} is valid")
                : (isValid: false, message: $"{custdevKey} expired");
        }

        private static CustDevRecord GetRemoteKey(string custdevKey)
        {
            // Fetches the whole record collection in one GET and filters it locally; if keys
            // repeat, the first matching record wins.
            using var webResponse = (HttpWebResponse)CreateRequest().GetResponse();
            using var webStream = webResponse.GetResponseStream();
            using var reader = new StreamReader(webStream);

            var result = reader.ReadToEnd();

            var data = JsonSerializer.Deserialize<CustDevDataModel>(result);
            return data.Results.FirstOrDefault(item => item.Key == custdevKey);
        }

        private static WebRequest CreateRequest()
        {
            var webRequest = WebRequest.Create(RestApiUrl);

            webRequest.Headers.Add("X-Parse-Application-Id", AppId); // Add the Application Id
            webRequest.Headers.Add("X-Parse-REST-API-Key", RestApiKey); // Add the REST API Key
            webRequest.Headers.Add(HttpRequestHeader.ContentType, "application/json");

            return webRequest;
        }

        private static double MinutesToExpire(CustDevRecord key)
        {
            // Subtracts the local current time, so fractional minutes count: half a minute left
            // still passes.
            var minutesRemain = (key.ExpirationDate.Iso - DateTime.Now).TotalMinutes;
            return minutesRemain;
        }
    }

    public class CustDevDataModel
    {
        [JsonPropertyName("results")]
        public System.Collections.Generic.List<CustDevRecord> Results { get; set; }
    }

    public class ExpirationDate
    {
        [JsonPropertyName("__type")]
        public string Type { get; set; }

        [JsonPropertyName("iso")]
        public DateTime Iso { get; set; }
    }

    public class CustDevRecord
    {
        [JsonPropertyName("objectId")]
        public string ObjectId { get; set; }

        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("expirationDate")]
        public ExpirationDate ExpirationDate { get; set; }

        [JsonPropertyName("info")]
        public string Info { get; set; }

        [JsonPropertyName("createdAt")]
        public DateTime CreatedAt { get; set; }

        [JsonPropertyName("updatedAt")]
        public DateTime UpdatedAt { get; set; }
    }

    public class NonCustDevBuild : ICustDev
    {
        public bool CanRunApp()
        {
            return true;
        }
    }
}
