/*
 * Context group whose nodes are new TContextNode instances, made without using the anchor; with no
 * GroupMatcher it accepts every identifier, and the base runs its updates synchronously on a
 * default list.
 */
using System;

namespace FenraNo.ContextFx
{
	public class SiCContextGroup<TContextNode> : SiCContextGroupBase where TContextNode : SiCContextNode, new()
	{
		protected override SiCContextNode CreateContextNode(SiIContextAnchor anchor)
		{
			return new TContextNode();
		}

		public override bool IsMatch(object identifier)
		{
			if (GroupMatcher != null)
				return GroupMatcher(identifier);
			else
				return true;
		}

		public Func<object, bool> GroupMatcher
		{
			get { return _GroupMatcher; }
			set { _GroupMatcher = value; }
		}

		protected override void UpdateNodeAttribution()
		{
		}

		public SiCContextGroup()
			: base(null, false)
		{
		}

		private Func<object, bool> _GroupMatcher;
	}
}
