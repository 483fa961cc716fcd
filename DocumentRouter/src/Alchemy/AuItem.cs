/*
 * Pairs an integer item identifier with its title as one value.
 */
namespace Alchemy
{
	public struct AuItem
	{
		public int ItemId;
		public string Title;

		public AuItem(int nItemId, string sTitle)
		{
			ItemId = nItemId;
			Title = sTitle;
		}
	}
}
