/*
 * Describes an item by name, type and progress string.
 */
namespace CNBEventLgger
{
	public class CNBPropItemModel
	{
		public string item_name; 
		public CNBPropItemType item_type;
		public string progress;
	}
}
