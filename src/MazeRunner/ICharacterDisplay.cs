/*
 * Shows one character at a time, reports which one is shown and can clear it.
 */
namespace MazeRunner 
{
	public interface ICharacterDisplay {
		Character CurrentCharacter { get; }
		void DisplayCharacter (Character character);
		void Clear ();
	}
}
