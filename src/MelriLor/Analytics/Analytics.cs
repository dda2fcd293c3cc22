/*
 * Collects game analytics as AnalyticEvent objects and passes each one to every AnalyticsProvider
 * registered on the Analytics singleton. The one concrete provider here turns each event into an
 * AWS Mobile Analytics custom or monetization event. Callers build an event with Analytics.Event
 * and the chained Add methods, then call Send, which goes through Analytics.Send to each provider
 * in list order. Session pause and resume follow Unity focus changes. The provider builds its
 * Cognito credentials and analytics manager lazily on first use, so its configuration fields must
 * be set before any event, session or purchase call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;


namespace MelriLor.Analytics
{
    /// <summary>
    /// The configuration fields below are read only once, when the manager is first created, so
    /// changing them afterwards does not affect the existing manager.
    /// </summary>
    public class AmazonAnalyticsProvider : AnalyticsProvider
    {
        /// <summary>
        /// Null until the first call to CreateManagerIfNeeded, then shared by every later call.
        /// </summary>
        private Amazon.MobileAnalytics.MobileAnalyticsManager.MobileAnalyticsManager m_manager;

        public string AccountIdentifier = "YOUR_AWS_ACCOUNT_ID";
        // The ID of the app installed in the Amazon MA Console.
        public string MobileAnalyticsApplicationIdentifier = string.Empty;
        // The ID of the Cognito Identity Pool from your client's Amazon Account.
        public string IdentityPoolIdentifier = string.Empty;
        // The name of the IAM role that determines what AWS resources publishing is allowed.
        public string UnauthenticatedRole = string.Empty;
        public string AuthenticatedRole = string.Empty;
        // The AWS Region that contains your Amazon Cognito identity pool
        public Amazon.RegionEndpoint CognitoRegion = Amazon.RegionEndpoint.USEast1;
        // The AWS Region that is used for Amazon Mobile Analytics.
        public Amazon.RegionEndpoint MobileAnalyticsRegion = Amazon.RegionEndpoint.USEast1;

        /// <summary>
        /// Every public method calls this first. It makes sure an AWS Unity initializer exists,
        /// attaching one to the Analytics singleton's GameObject if needed, before building the
        /// credentials and the manager.
        /// </summary>
        private void CreateManagerIfNeeded()
        {
            if (Amazon.UnityInitializer.Instance == null)
            {
                Singleton<Analytics>.Instance.gameObject.AddComponent<Amazon.UnityInitializer>();
            }

            if (m_manager == null)
            {
                var credentials = new Amazon.CognitoIdentity.CognitoAWSCredentials(AccountIdentifier, IdentityPoolIdentifier, UnauthenticatedRole, AuthenticatedRole, CognitoRegion);

                m_manager = Amazon.MobileAnalytics.MobileAnalyticsManager.MobileAnalyticsManager.GetOrCreateInstance(credentials, MobileAnalyticsRegion, MobileAnalyticsApplicationIdentifier);
            }
        }

        public override void ResumeSession()
        {
            CreateManagerIfNeeded();
            if (m_manager != null)
                m_manager.ResumeSession();
        }
        public override void PauseSession()
        {
            CreateManagerIfNeeded();
            if (m_manager != null)
                m_manager.PauseSession();
        }

        public override void Send(AnalyticEvent analyticEvent)
        {
            CreateManagerIfNeeded();

            if (m_manager == null)
                return;

            Amazon.MobileAnalytics.MobileAnalyticsManager.CustomEvent amazonEvent = new Amazon.MobileAnalytics.MobileAnalyticsManager.CustomEvent(analyticEvent.Name);

            // Each attribute is routed by its runtime type code. Integer and floating types become
            // numeric metrics, strings go through AddEventString, and anything else is recorded as
            // its ToString text, for example bool, byte or decimal. So an int 3 becomes metric
            // 3.0, and true becomes attribute "True".
            foreach (var In in analyticEvent.Attributes)
            {
                switch (In.Value.GetTypeCode())
                {
                    case System.TypeCode.Int32:
                    case System.TypeCode.Single:
                    case System.TypeCode.Double:
                    case System.TypeCode.Int16:
                    case System.TypeCode.Int64:
                    case System.TypeCode.UInt16:
                    case System.TypeCode.UInt32:
                    case System.TypeCode.UInt64:
                        amazonEvent.AddMetric(In.Key, (double)In.Value.ToDouble(null));
                        break;

                    case System.TypeCode.String:
                        AddEventString(amazonEvent, In.Key, In.Value.ToString());
                        break;

                    default:
                        amazonEvent.AddAttribute(In.Key, In.Value.ToString());
                        break;
                }
            }

            m_manager.RecordEvent(amazonEvent);
        }

        /// <summary>
        /// A null or empty value is replaced by a single space before it is recorded. A key named
        /// "Receipt" is split into 255-character pieces named Receipt0, Receipt1 and so on, while
        /// every other key is added as one attribute. A null event or an empty name adds nothing.
        /// </summary>
        private void AddEventString(Amazon.MobileAnalytics.MobileAnalyticsManager.CustomEvent amazonEvent, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                value = " ";

            if (amazonEvent != null && !string.IsNullOrEmpty(name))
            {
                switch (name)
                {
                    case "Receipt":
                        {
                            // Split long strings - max attribute string length is 255 characters
                            var index = 0;
                            // For a 600-character receipt the loop runs for index 0, 1 and 2, with
                            // starts 0, 255 and 510, and stops at 765. That gives pieces of 255,
                            // 255 and 90 characters. Math.Min keeps the last Substring inside the
                            // string.
                            for (; index * 255 < value.Length; index++)
                            {
                                var start = (index * 255);
                                amazonEvent.AddAttribute(string.Format("Receipt{0}", index), value.Substring(start, Math.Min(255, value.Length - start)));
                            }
                        }
                        break;

                    default:
                        amazonEvent.AddAttribute(name, value);
                        break;
                }
            }
        }

        /// <summary>
        /// Records a purchase with the SDK's monetization event type; price and quantity are
        /// widened to double.
        /// </summary>
        public override void MonetisationEvent(string product, float price, string currency_code, string localised_price, int quantity)
        {
            CreateManagerIfNeeded();
            if (m_manager != null)
            {
                var amazonEvent = new Amazon.MobileAnalytics.MobileAnalyticsManager.MonetizationEvent();
                amazonEvent.ItemPrice = (double)price;
                amazonEvent.ProductId = product;
                amazonEvent.ItemPriceFormatted = localised_price;
                amazonEvent.Quantity = (double)quantity;
                amazonEvent.Currency = currency_code;

                m_manager.RecordEvent(amazonEvent);
            }
        }
    }

    /// <summary>
    /// Attribute values are kept as IConvertible so the provider can switch on their type code.
    /// Keys are unique, so adding the same name again overwrites the earlier value.
    /// </summary>
    public class AnalyticEvent
    {
        public AnalyticEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public Dictionary<string, System.IConvertible> Attributes = new Dictionary<string, IConvertible>();

        /// <summary>
        /// Null or empty strings are logged and skipped, so the attribute is absent rather than
        /// blank.
        /// </summary>
        public AnalyticEvent AddString(string name, string Value)
        {
            if (string.IsNullOrEmpty(Value))
            {
                Log.Error("{0} value was null - Ignoring", name);
                return this;
            }

            Attributes[name] = Value;
            return this;
        }

        public AnalyticEvent AddInt(string name, int Value)
        {
            Attributes[name] = Value;
            return this;
        }

        public AnalyticEvent AddFloat(string name, float Value)
        {
            Attributes[name] = Value;
            return this;
        }

        /// <summary>
        /// For string T, a null or empty value is logged and skipped, as in AddString. For value
        /// types the null branch never runs. For other reference types a null value is stored as
        /// default(T), which is null.
        /// </summary>
        public AnalyticEvent Add<T>(string name, T value) where T : System.IConvertible
        {
            if (typeof(T) == typeof(string))
            {
                if (value == null || value.ToString() == string.Empty)
                {
                    Log.Error("{0} value was null", name);
                    return this;
                }
            }

            if (value == null)
            {
                Attributes[name] = default(T);
                return this;
            }

            Attributes[name] = value;
            return this;
        }

        /// <summary>
        /// Null values are only logged here; the event is still passed on to every provider.
        /// </summary>
        public void Send()
        {
            foreach (var at in Attributes)
            {
                if (at.Value == null)
                {
                    Log.Error("{0} had a null value.", at.Key);
                }
            }
            Analytics.Send(this);
        }
    }

    /// <summary>
    /// All static members go through Instance, so they need the singleton to exist. With an empty
    /// Providers list every call does nothing.
    /// </summary>
    public class Analytics : Singleton<Analytics>
    {
        public List<AnalyticsProvider> Providers = new List<AnalyticsProvider>();

        private void Awake()
        {
        }

        void Start()
        {
        }

        /// <summary>
        /// Gaining focus resumes sessions on every provider, and losing it pauses them.
        /// </summary>
        private void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                ResumeSession();
            }
            else
            {
                PauseSession();
            }
        }

        public static void ResumeSession()
        {
            foreach (var instance in Analytics.Instance.Providers)
            {
                instance.ResumeSession();
            }
        }

        public static void PauseSession()
        {
            foreach (var instance in Analytics.Instance.Providers)
            {
                instance.PauseSession();
            }
        }

        /// <summary>
        /// Returns the event unsent; the caller must call Send on it.
        /// </summary>
        public static AnalyticEvent UserInfoEvent()
        {
            return Analytics.Event("User Info")
                .Add("Platform", Core.Parameters.OS)
                .Add("OS", Core.Parameters.OsVersion)
                .Add("Version", Core.Parameters.AppVersion)
                .Add("VersionCode", Core.Parameters.AppVersionCode)
                .Add("Language", Core.Parameters.Language)
                .Add("Locale", Core.Parameters.Locale)
                .Add("Device", Core.Parameters.DeviceName)
                .Add("DeviceType", Core.Parameters.DeviceType)
                .Add("Carrier", Core.Parameters.Carrier)
                .Add("UDID", Core.Parameters.UDID)
                ;
        }

        /// <summary>
        /// With an empty or null product_id nothing is recorded. Otherwise each provider first
        /// records a monetization event with quantity 1. A "Real Purchase Success" custom event
        /// then carries the details: Amount and Price become metrics, and the provider splits
        /// Receipt into pieces. Returns the singleton so calls can be chained.
        /// </summary>
        public static Analytics ProductPurchasedEvent(string product_id, string category, float price, string localised_price, string currency_code, bool verified, string receipt)
        {
            if (!string.IsNullOrEmpty(product_id))
            {
                foreach (var instance in Analytics.Instance.Providers)
                {
                    instance.MonetisationEvent(product_id, price, currency_code, localised_price, 1);
                }

                AnalyticEvent purchaseEvent = Analytics.Event("Real Purchase Success")
                    .Add("Type", product_id)
                    .Add("Category", category)
                    .Add("Amount", 1)
                    .Add("Price", price)
                    .Add("CurrencyCode", currency_code)
                    .Add("LocalisedPrice", localised_price)
                    .Add("Receipt", receipt)
                    .Add("Verified Status", "Unknown")
                    ;

                purchaseEvent.Send();
            }

            return Analytics.Instance;
        }

        public static AnalyticEvent Event(string name)
        {
            return new AnalyticEvent(name);
        }

        public static void Send(AnalyticEvent analyticEvent)
        {
            foreach (var provider in Analytics.Instance.Providers)
            {
                provider.Send(analyticEvent);
            }
        }
    }

    /// <summary>
    /// Contract that every analytics back end implements. Deriving from ScriptableObject lets
    /// providers be created as Unity assets and placed in the Providers list.
    /// </summary>
    public abstract class AnalyticsProvider : UnityEngine.ScriptableObject
    {
        public abstract void ResumeSession();
        public abstract void PauseSession();
        public abstract void Send(AnalyticEvent analyticEvent);
        public abstract void MonetisationEvent(string type, float price, string currency_code, string formatted_price, int quantity);
    }

}
