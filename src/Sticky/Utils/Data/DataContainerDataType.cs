/*
 * Tags the kind of value a data container entry holds: nothing, a scalar, a nested container, or
 * an array of one of these.
 */
namespace Sticky.Utils.Data
{
	public enum DataContainerDataType
	{
		None = 0,
	
		String = 1,
		Bool,
		Double,
		DataContainer,
	
		String_Array,
		Bool_Array,
		Double_Array,
		DataContainer_Array,
	}
}
