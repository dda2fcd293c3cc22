/*
 * A service whose constructor takes a ButtonLibrary but keeps no fields and exposes no members.
 */
using UnityEngine;
using Sticky.Utils.Services;

namespace Store
{
	public class TransactionButtonService : IService
	{
		public TransactionButtonService(ButtonLibrary buttonLibrary)
		{
		}
	}
}
