/*
 * Assembles a ReactivateKeyService from fixed concrete parts; only analytics and the environment
 * provider can be set, through chained With calls.
 */
using Analytics;
using Common;
using Common.DravotoDialogs;
using Common.Tools;
using Common.Tools.HashCalculators;


namespace Monetization.Services.ReactivateKey
{
    public class ReactivateKeyServiceFactory
    {
        private IAnalytics _analytics;
        private IEnvironmentProvider _environmentProvider;

        public ReactivateKeyServiceFactory WithAnalytics(IAnalytics analytics)
        {
            _analytics = analytics;
            return this;
        }

        public ReactivateKeyServiceFactory WithEnvironment(IEnvironmentProvider environmentProvider)
        {
            _environmentProvider = environmentProvider;
            return this;
        }

    	/// <summary>
    	/// Each call builds fresh collaborators, and any With call that was skipped leaves its
    	/// field to be passed on as null.
    	/// </summary>
    	public IReactivateKeyService Create()
        {
            return new ReactivateKeyService(
                new DravotoDialogShower(), 
                new ReactivateKeyApi(new WebClient(), _environmentProvider),
                new SoftwareHashCalculator(),
                new ReactivateKeyTextProvider(),
                _analytics);
        }
    }
}
