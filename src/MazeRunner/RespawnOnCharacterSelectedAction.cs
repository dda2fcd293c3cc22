/*
 * Flow action of the game: when the next living runner has been selected after a lost run
 * (CharacterSelected on the layer's channel), the game respawns with that runner. It does so on the
 * next frame, as the canvas follows a link on an event, so that the Lose the selection answers is
 * handled to its end (GameService keeps the result) before the respawn clears it. The respawn goes on
 * when the same link leaves the action's state.
 */
using System.Collections;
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
			ServiceLocator.Instance.Get<CoroutineService>().StartCoroutine(Respawn(), this);
		}

		private IEnumerator Respawn()
		{
			yield return null;
			ServiceLocator.Instance.Get<GameService>().Respawn(true);
		}
	}
}
