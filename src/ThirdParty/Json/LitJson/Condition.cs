#region Header
/**
 * Condition.cs
 *   Simple lexer/parser condition
 **/
#endregion



namespace ThirdParty.Json.LitJson {
	/// <summary>
	/// Internal states for array, object, property, non-property and value contexts.
	/// </summary>
	internal enum Condition {
    InArray,
    InObject,
		NotAProperty,
    Property,
    Value
	}
}
