/*
 * A factory that builds the TransactionButtonService from the ButtonLibrary resolved through the
 * locator, so the library must be resolvable before this runs.
 */
using System;
using Store;
using Sticky.Utils;
using Sticky.Utils.Services;
using Object = UnityEngine.Object;


namespace MazeRunner
{
	public class TransactionButtonServiceFactory : IServiceFactory<TransactionButtonService>
	{
		public TransactionButtonService Construct (IServiceLocator serviceLocator) {
			ButtonLibrary library = serviceLocator.Get<ButtonLibrary>();
			return new TransactionButtonService(library);
		}
	}
}
