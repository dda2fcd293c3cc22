/*
 * Flow action of the game: when the next living runner has been selected after a lost run
 * (CharacterSelected on the layer's channel), the game respawns with that runner.
 */
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;

namespace MazeRunner
{
	public class RespawnOnCharacterSelectedAction : FlowAction, ICommunicant
	{
		private IEventDispatcher eventDispatcher;

		public void RegisterCommunicationChannel(IEventDispatcher dispatcher)
		{
			eventDispatcher = dispatcher;
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			eventDispatcher.Subscribe<CharacterSelected>(OnCharacterSelected);
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();
			eventDispatcher.Unsubscribe<CharacterSelected>(OnCharacterSelected);
		}

		private void OnCharacterSelected(CharacterSelected evt)
		{
			ServiceLocator.Instance.Get<GameService>().Respawn(true);
		}
	}
}
