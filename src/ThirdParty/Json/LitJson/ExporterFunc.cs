#region Header
/**
 * ExporterFunc.cs
 *   Delegate for custom export functions
 **/
#endregion



namespace ThirdParty.Json.LitJson {
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
