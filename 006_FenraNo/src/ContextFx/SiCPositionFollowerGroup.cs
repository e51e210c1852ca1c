using FenraNo.ContextFx;

namespace FenraNo.Position
{
	/// <summary>
	/// Context group of the anchors that are position keys, so that an element following a
	/// position finds that anchor's node and its AnchorPosition.
	/// </summary>
	public class SiCPositionFollowerGroup : SiCContextGroupBase
	{
		protected override SiCContextNode CreateContextNode(SiIContextAnchor anchor)
		{
			return new SiCContextNode();
		}

		public override bool IsMatch(object identifier)
		{
			return identifier is SiIPositionKey;
		}

		protected override void UpdateNodeAttribution()
		{
		}
	}
}
