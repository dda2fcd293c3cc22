/*
 * Lets an implementer expose, as an enumerable sequence, the runnable services it requires.
 */
using System.Collections;
using System.Collections.Generic;
using Sticky.Utils.Services;

namespace Sticky.Utils.Services
{
    public interface IRunnableServiceRequester
	{
		IEnumerable<IRunnableService> RunnableServices { get; }
	}	
}
