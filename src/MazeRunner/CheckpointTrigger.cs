/*
 * A checkpoint that registers itself with CheckpointRegistrationService while enabled and
 * unregisters when disabled. The first time a runner enters it, it unregisters and hands itself to
 * CheckpointService as the active checkpoint.
 */
using UnityEngine;
using Sticky.Utils.Services;
using SLinq;

namespace MazeRunner
{
	public class CheckpointTrigger : PlayerTrigger
	{
		#region [protected data]

		protected CheckpointService checkpointService;

		#endregion
		#region [private data]
		private CheckpointRegistrationService registrationService;
		private bool wasTriggered;

		#endregion
		#region [Unity Method]

		/// <summary>
		/// Unity runs Awake before OnEnable, so registrationService is set by the time Register is
		/// called.
		/// </summary>
		protected virtual void Awake()
		{
			IServiceLocator serviceLocator = ServiceLocator.Instance;
			checkpointService = serviceLocator.Get<CheckpointService>();
			registrationService = serviceLocator.Get<CheckpointRegistrationService>();
		}
		
		protected void OnEnable()
		{
			registrationService.Register(this);
		}

		protected void OnDisable()
		{
			registrationService.Unregister(this);
		}
		#endregion

		#region Event Handler implementations and Helper Functions

        protected override void OnRunnerEnter(Collider other)
		{
            // wasTriggered latches after the first entry, so later entries never re-register or
            // reactivate this checkpoint.
            if (!wasTriggered)
            {
                registrationService.Unregister(this);
                checkpointService.ActivateCheckpoint(this);
                wasTriggered = true;
            }
		}

		#endregion

	}
}
