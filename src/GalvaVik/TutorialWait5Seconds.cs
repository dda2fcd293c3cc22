/*
 * A tutorial condition that becomes valid once a five-second timer, started in Initalize, has
 * expired.
 */
using UnityEngine;
using Sticky.Utils;

namespace GalvaVik
{
	public class TutorialWait5Seconds : ITutorialCondition
	{
		public bool IsValid
		{
			get
			{
				return this.timer.expired;
			}
		}

		public void Initalize(Component component)
		{
			this.timer = new Timer(5f, false);
		}

		public void Consume()
		{
		}

		private const float WAIT_TIME = 5f;

		private Timer timer;
	}
}
