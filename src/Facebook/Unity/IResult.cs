/*
 * The common result of a Facebook call, with an error, a parsed dictionary, the raw text and a
 * cancelled flag. The internal form adds the id of the callback.
 */
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	internal interface IInternalResult : IResult
	{
		string CallbackId { get; }
	}
}
