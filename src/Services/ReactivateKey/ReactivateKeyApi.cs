/*
 * Asks the reactivation service over HTTP GET to reactivate a key for a machine and turns its JSON
 * reply into a ReactivateResponse. Every failure, whether a null reply or an exception, comes back
 * as a failed response with DaysBeforeNextActivation set to -1 and a message, so this method does
 * not throw.
 */
using System;
using Common.Interfaces;
using Common.Tools;
using Monetization.Model;
using Newtonsoft.Json;


namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyApi : IReactivateKeyApi
    {
        private readonly IWebClient _client;
        private readonly IEnvironmentProvider _environmentProvider;
        private string ReactivationHostName
        {
            get
            {
                // Only the Production environment uses the production host; every other value
                // picks staging.
                if (_environmentProvider.GetEnvironment() == ApplicationEnvironment.Production)
                    return "https://activation.example";
                return "https://staging-activation.example";
            }
        }

        public ReactivateKeyApi(IWebClient client, IEnvironmentProvider environmentProvider)
        {
            _client = client;
            _environmentProvider = environmentProvider;
        }

        public ReactivateResponse ReactivateKeyForMachine(string key, string guid)
        {
            try
            {
                // The guid is lowercased; a null guid throws here and ends up in the catch below.
                var url = new Uri(string.Format("{0}/Reactivation/reactivate.php?key={1}&guid={2}", ReactivationHostName, key, guid.ToLower()));
                ReactivateResponse result = JsonConvert.DeserializeObject<ReactivateResponse>(_client.GetString(url));
                // A reply that deserializes to null, such as the JSON literal null, becomes a
                // failure response.
                if (result == null)
                {
                    result = new ReactivateResponse();
                    result.IsSuccess = false;
                    result.DaysBeforeNextActivation = -1;
                    result.Message = "Error in url responce!";
                }
                return result;
            }
            catch (Exception ex)
            {
                return new ReactivateResponse() { IsSuccess = false, DaysBeforeNextActivation = -1, Message = ex.Message };
            }
        }
    }
}
