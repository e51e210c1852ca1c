// Stands in for the C++ marshalling support library (msclr/marshal.h): the base class of the
// context nodes and the marshal_context that owns the conversions made through it. Only what the
// handles in 004_msclr use is here.
using System;

namespace msclr.interop {
	/// <summary>
	/// Base class of every context node.
	/// </summary>
	public class context_node_base {
	}

	/// <summary>
	/// Conversion context of a handle. Nothing converts through it here, so Dispose has nothing to
	/// release.
	/// </summary>
	public sealed class marshal_context : IDisposable {
		public void Dispose() {
		}
	}
}
