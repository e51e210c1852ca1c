using System.Windows;

namespace FenraNo.ContextFx
{
	/// <summary>
	/// An element a context node is attached to: it knows its node, which keys it answers to and
	/// where it sits relative to the root visual.
	/// </summary>
	public interface SiIContextAnchor
	{
		SiCContextNode ContextNode { get; set; }

		bool IsKeyMatches(object key, bool recursive);

		Point GetAnchorPositionToRoot();
	}
}
