/*
 * Connects a runner's collisions and damage to its character. Initialize must supply the
 * character, event hub, maze view and state provider before Start subscribes to the provider's
 * collision event. Kill kills the character unless the shield ability is active and raises a
 * runner-died event either way; DealDamage only signals a stumble.
 */
using Sticky.Utils;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class DamageManager : MonoBehaviour, ILiving
	{
		private const float FREQUENCY = 0.05f;

		private const float MIN_TIME_BETWEEN_DAMAGE = 0.2f;

		private Character character;

		private GlobalEvents globalEvents;

		private MazeMovement.MazeView mazeView;

		private Timer hitTimer;

		private MazeMovement.CharacterStateProvider stateProvider;

		public bool IsAlive
		{
			get
			{
				return character.IsAlive;
			}
		}

		public void Resurrect()
		{
			character.Resurrect();
		}

		public void Initialize(Character character, GlobalEvents globalEvents, MazeMovement.MazeView mazeView, MazeMovement.CharacterStateProvider stateProvider)
		{
			this.character = character;
			this.globalEvents = globalEvents;
			this.mazeView = mazeView;
			this.stateProvider = stateProvider;
		}

		// Running into an obstacle kills, at most once in the time between damage.
		private void Start()
		{
			stateProvider.Collision += OnCollision;
		}

		private void OnCollision(CollisionFlags flags, Collider collider)
		{
			if (!hitTimer)
			{
				// The timer is only replaced when the check above passes, so it gates how often a
				// collision reaches Kill.
				hitTimer = new Timer(MIN_TIME_BETWEEN_DAMAGE);
				Kill(DamageReason.Collision);
			}
		}

		public bool DealDamage(DamageReason reason, DamageType type)
		{
			// Reason and type are ignored and the result is always true.
			stateProvider.SignalStumble();
			return true;
		}

		public void Kill(DamageReason reason)
		{
			ShieldAbility shieldAbility = ServiceLocator.Instance.Get<ShieldAbility>();
			if (!shieldAbility.AbilityActive)
			{
				character.Kill(reason);
			}
			globalEvents.Invoke(new RunnerDiedEvent(reason, mazeView.CurrentSegment));
		}
	}
}
