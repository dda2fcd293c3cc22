#region Header
/**
 * ImporterFunc.cs
 *   Delegate for custom importer functions
 **/
#endregion



namespace ThirdParty.Json.LitJson {
	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson,TValue> (TJson input);
}
