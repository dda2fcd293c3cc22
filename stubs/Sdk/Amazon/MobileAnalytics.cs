// Stand-in for the AWS Mobile SDK for Unity (UnityInitializer, RegionEndpoint, CognitoAWSCredentials, Mobile Analytics):
// no network; the analytics manager logs the sessions and events it is given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Amazon
{
    public class UnityInitializer : MonoBehaviour
    {
        public static UnityInitializer Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }
    }

    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast1 = new RegionEndpoint("us-east-1");

        private readonly string systemName;

        private RegionEndpoint(string systemName)
        {
            this.systemName = systemName;
        }

        public override string ToString()
        {
            return systemName;
        }
    }
}

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials
    {
        private readonly string identityPoolId;
        private readonly RegionEndpoint region;

        /// <summary>
        /// Only the pool and region are kept, for the log. The real credentials obtain AWS
        /// credentials from Cognito; this stub never does.
        /// </summary>
        public CognitoAWSCredentials(string accountId, string identityPoolId, string unAuthRoleArn, string authRoleArn, RegionEndpoint region)
        {
            this.identityPoolId = identityPoolId;
            this.region = region;
        }

        public override string ToString()
        {
            return identityPoolId + " (" + region + ")";
        }
    }
}

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class MobileAnalyticsManager
    {
        private static readonly Dictionary<string, MobileAnalyticsManager> instances = new Dictionary<string, MobileAnalyticsManager>();

        private readonly string appId;

        private MobileAnalyticsManager(string appId)
        {
            this.appId = appId;
        }

        /// <summary>
        /// Credentials and region serve only the log. One manager is kept per appId, and later
        /// calls return it whatever their arguments.
        /// </summary>
        public static MobileAnalyticsManager GetOrCreateInstance(Amazon.CognitoIdentity.CognitoAWSCredentials credentials, RegionEndpoint region, string appId)
        {
            MobileAnalyticsManager manager;
            if (!instances.TryGetValue(appId, out manager))
            {
                manager = new MobileAnalyticsManager(appId);
                instances[appId] = manager;
                manager.Log("Created in " + region + " with identity pool " + credentials);
            }
            return manager;
        }

        public void ResumeSession()
        {
            Log("Session resumed");
        }

        public void PauseSession()
        {
            Log("Session paused");
        }

        /// <summary>
        /// Only logs the event, where the real manager sends it to the Mobile Analytics service.
        /// </summary>
        public void RecordEvent(CustomEvent customEvent)
        {
            Log("Event " + customEvent);
        }

        private void Log(string message)
        {
            Debug.Log("[Mobile Analytics " + appId + "] " + message);
        }
    }

    public class CustomEvent
    {
        private readonly string name;
        private readonly Dictionary<string, string> attributes = new Dictionary<string, string>();
        private readonly Dictionary<string, double> metrics = new Dictionary<string, double>();

        public CustomEvent(string name)
        {
            this.name = name;
        }

        public void AddAttribute(string attributeName, string value)
        {
            attributes[attributeName] = value;
        }

        public void AddMetric(string metricName, double value)
        {
            metrics[metricName] = value;
        }

        public override string ToString()
        {
            return name + " " + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value).Concat(metrics.Select(m => m.Key + "=" + m.Value)));
        }
    }

    public class MonetizationEvent : CustomEvent
    {
        public MonetizationEvent() : base("purchase")
        {
        }

        public string ProductId
        {
            set { AddAttribute("ProductId", value); }
        }

        public string ItemPriceFormatted
        {
            set { AddAttribute("ItemPriceFormatted", value); }
        }

        public string Currency
        {
            set { AddAttribute("Currency", value); }
        }

        public double ItemPrice
        {
            set { AddMetric("ItemPrice", value); }
        }

        public double Quantity
        {
            set { AddMetric("Quantity", value); }
        }
    }
}
