/*
 * A UI element setting identified by an Id string, plus a typed variant that accepts its data
 * through SetData.
 */
namespace MazeRunner 
{
	public interface IUIElementSetting 
	{
		string Id { get; }
	}

	public interface IUIElementSetting<DataType> : IUIElementSetting
	{
		void SetData (DataType data);
	}
}
