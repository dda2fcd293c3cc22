/*
 * Grants one ad request per Start while the service runs; while stopped, every request is granted.
 */
using Sticky.Utils.Services;
using Sticky.Utils;

namespace Ads
{
    public class AdLimiter : BasicRunnableService
    {
        private bool limit;
        private bool active;
        
        public AdLimiter()
        {
        
        }
        
        public override void Start()
        {
            base.Start();
            limit = false;
            active = true;
        }
        
        public override void Stop()
        {
            base.Stop();
            limit = false;
            active = false;
        }

        public bool RequestLimitedAd()
        {
            // Inactive means never limited. Before Start or after Stop each call returns true,
            // though it still sets limit.
            if (limit && active) return false;
            limit = true;
            return true;
        }
    }
}
