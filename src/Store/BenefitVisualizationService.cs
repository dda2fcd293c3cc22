/*
 * How the benefits of a transaction's next tier for the wallet are shown: each commodity's icon
 * with its amount formatted as costs are.
 */
using System.Collections.Generic;
using System.Linq;
using MazeRunner;
using Sticky.Utils.Services;

namespace Store
{
	public class BenefitVisualizationService : IService
	{
		private readonly CommoditySpriteLibrary spriteLibrary;
		private readonly CostVisualizationService costVisualization;

		public BenefitVisualizationService(CommoditySpriteLibrary spriteLibrary, CostVisualizationService costVisualization)
		{
			this.spriteLibrary = spriteLibrary;
			this.costVisualization = costVisualization;
		}

		public List<SpriteStringPair> GetVisualizations(Transaction transaction, Wallet wallet)
		{
			return transaction.GetBenefits(wallet).Select(benefit => new SpriteStringPair(spriteLibrary.GetSprite(benefit.Type), costVisualization.GetFormattedQuantity(benefit))).ToList();
		}
	}

	public class BenefitVisualizationServiceFactory : IServiceFactory<BenefitVisualizationService>
	{
		public BenefitVisualizationService Construct(IServiceLocator serviceLocator)
		{
			return new BenefitVisualizationService(serviceLocator.Get<CommoditySpriteLibrary>(), serviceLocator.Get<CostVisualizationService>());
		}
	}
}
