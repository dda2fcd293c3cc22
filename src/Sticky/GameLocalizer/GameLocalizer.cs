/*
 * The localisation vocabulary for the game. The language and country enums both use 0 for Unknown.
 * A localized item yields a value of type T, and a handle carries a validity flag and an error
 * message that is set through SetError.
 */
namespace Sticky.GameLocalizer {
public enum Language
{
	Unknown = 0,
	Chinese,
	Dutch,
	English,
	French,
	German,
	Portuguese,
	Russian,
	Spanish,
	Thai,
	Hungarian,
	Japanese,
	Greek,
	Finnish,
	Italian,
	Danish,
	Czech,
	Korean,
	Romanian,
	Norwegian,
	Swedish,
	Polish,
	Turkish,
	Galician,
	/// <summary>
	/// Base is the last member, so adding a language above it changes Base's number.
	/// </summary>
	Base,
}

public enum Country
{
	Unknown = 0,
	USA,
	HongKong,
	Belgium,
	Germany,
	Brazil,
	Russia,
	Spain,
	Thailand,
	Hungary,
	Japan,
	Netherlands,
	Greece,
	Finland,
	Italy,
	LatinAmerica,
	Denmark,
	CzechRepublic,
	Korea,
	Romania,
	Norway,
	Sweden,
	Poland,
	Turkey,
	Australia,
	Taiwan,
	Mexico,
	NewZealand,
	GreatBritain,
	France,
	Portugal,
	India,
	China,
}

public interface LocalizedItem<T>
{
	T Value { get; }
}

public interface IHandle
{
	bool isValid { get; }
	bool hasError { get; }
	string error { get; }

	void SetError (string error);
}

}
