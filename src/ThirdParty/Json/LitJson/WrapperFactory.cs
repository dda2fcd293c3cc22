/*
 * Parameterless factory delegate that produces an IJsonWrapper instance.
 */
namespace ThirdParty.Json.LitJson {
	public delegate IJsonWrapper WrapperFactory ();
}
