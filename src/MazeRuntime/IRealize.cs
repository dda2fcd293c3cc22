/*
 * Something that can be constructed, prepared and destructed, can sync its shaders and can realize
 * the values of a blendable.
 */
namespace MazeRuntime
{
	public interface IRealize 
	{
		void Construct ();
		void Destruct();
		void Prepare();
		void SyncShaders ();

		void Realize (IBlendable blendable);
	}
}
