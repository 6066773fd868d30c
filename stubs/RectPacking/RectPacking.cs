// Stand-in for the RectPacking namespace: src imports it (ObjMenuSelectMode.cs) but uses nothing from it,
// so it holds one placeholder type to make the namespace exist.
namespace RectPacking
{
	public static class RectPackingPlaceholder
	{
	}
}
