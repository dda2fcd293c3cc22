/*
 * Sends a named analytics event together with a map of parameter values that implement
 * IConvertible.
 */
using System;
using System.Collections.Generic;

namespace Sticky.Utils.Analytics {
	public interface IAnalyticsService {
		void SendEvent(string eventName, Dictionary<string, IConvertible> parameters);
	}
}
