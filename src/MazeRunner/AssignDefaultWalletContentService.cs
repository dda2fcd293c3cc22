/*
 * Gives the player the runners every player starts with (the catalogue's default runners) that the
 * wallet does not hold yet, and seats each in the party's first free slot. Done once, when the
 * service is made.
 */
using System;
using System.Linq;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
	public class AssignDefaultWalletContentService : IService
	{
		public AssignDefaultWalletContentService(Wallet wallet, Catalog catalog, PartyService party)
		{
			foreach (Transaction runner in catalog.FindTransactions(Tags.CharacterTag, Tags.DefaultTag))
			{
				if (wallet.GetCommodityInstanceByType(runner.Identifier).Any())
				{
					continue;
				}
				wallet.AttemptBuyNewInstance(runner, (inventory, transaction, result) =>
				{
					if (!result.HasErrors)
					{
						PartyService.Slots free = Enum.GetValues(typeof(PartyService.Slots)).Cast<PartyService.Slots>().First(slot => party.GetCharacterAtSlot(slot) == null);
						party.AddCharacter((CommodityInstance)inventory, free);
					}
				});
			}
		}
	}

	public class AssignDefaultWalletContentServiceFactory : IServiceFactory<AssignDefaultWalletContentService>
	{
		public AssignDefaultWalletContentService Construct(IServiceLocator serviceLocator)
		{
			return new AssignDefaultWalletContentService(serviceLocator.Get<Wallet>(), serviceLocator.Get<Catalog>(), serviceLocator.Get<PartyService>());
		}
	}
}
