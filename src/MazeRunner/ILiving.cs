/*
 * Something that reports whether it is alive, can be killed for a damage reason and can be
 * resurrected.
 */
namespace MazeRunner 
{
	public interface ILiving
	{
		bool IsAlive { get; }
		void Resurrect ();
		void Kill (DamageReason reason);
	}
}
