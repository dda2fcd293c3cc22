/*
 * Each RunnerBeginEvent starts a coroutine that copies a Timer's time into CurrentValue every
 * frame while the timer evaluates true. After that it sets CurrentValue to TotalValue and
 * completes.
 */
using Sticky.Utils;
using Sticky.Utils.Services;

namespace Objectives
{
    public class SurviveObjective : Objective
    {
        public override bool IsSingleRunObjective { get { return true; } }

        protected override void TrackObjective()
        {
            globalEvents.Subscribe<RunnerBeginEvent>(OnBegin, true);
        }

        protected override void StopTracking()
        {
            // The coroutine started for this objective is stopped here, along with the
            // subscription.
            var service = ServiceLocator.Instance.Get<CoroutineService>();
            service.StopContext(this);
            globalEvents.Unsubscribe<RunnerBeginEvent>(OnBegin);
        }

        private void OnBegin(RunnerBeginEvent evt)
        {
            var service = ServiceLocator.Instance.Get<CoroutineService>();
            // Stopping earlier coroutines first keeps a new run from adding a second tracking
            // loop.
            service.StopContext(this);
            service.StartCoroutine(TrackGame(), this);
        }

        private System.Collections.IEnumerator TrackGame()
        {
            var t = new Timer(TotalValue);
            // The Timer is tested through its boolean conversion.
            while (t)
            {
                CurrentValue = t.time;
                yield return null;
            }

            CurrentValue = TotalValue;
            Completed = true;
        }
    }
}
