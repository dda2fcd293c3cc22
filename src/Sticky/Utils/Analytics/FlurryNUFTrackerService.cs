/*
 * A runnable service with no members beyond its base class.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace Sticky.Utils.Analytics {
	public class FlurryNUFTrackerService : BasicRunnableService {
	}
}
