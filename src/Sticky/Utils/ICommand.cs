/*
 * A command that is run with Execute and released with Destroy.
 */
namespace Sticky.Utils 
{

public interface ICommand
{
	void Execute ();
	void Destroy ();
}

}
