/*
 * Wraps native objects so managed code can release them either when Dispose() is called or during
 * finalization. Each class pairs one native pointer, toPtr, with a marshal_context and follows the
 * dispose pattern. Dispose() calls Dispose(true), which frees the native object, then disposes the
 * context in a finally block, and then suppresses finalization. If Dispose() is never called, the
 * finalizer calls Dispose(false), which frees only the native object. The FreeNative methods in
 * this file release the object in one of two ways: a single Delete call that receives the pointer
 * and 1u, or a Destroy call on the object followed by Module1.delete. Both skip a null pointer and
 * clear it afterwards.
 */
using System;
using System.Runtime.ExceptionServices;

namespace msclr.interop {
	/// <summary>
	/// Owns one native shade colour info object and a marshal_context. Dispose() releases both,
	/// while the finalizer releases only the native object.
	/// </summary>
	internal class ShadeColorInfoHandle : context_node_base, IDisposable {
		/// <summary>
		/// Null means there is nothing to release. FreeNative sets it back to null after releasing,
		/// so later calls do nothing.
		/// </summary>
		private unsafe SiSShadeColorInfo* toPtr;
		private readonly marshal_context context;

		private unsafe void FreeNative() {
			// The null test and the release both act on this local copy of the field.
			SiSShadeColorInfo* native = toPtr;
			if (native != null) {
				// The whole release is one DeleteShadeColorInfo call that receives the pointer and
				// 1u. No Module1.delete follows, unlike the Destroy-then-delete holders further
				// down.
				Module1.DeleteShadeColorInfo(native, 1u);
				// Clearing the field means a second FreeNative, from a repeated Dispose or from
				// the finalizer, skips the release instead of passing the freed pointer again.
				toPtr = null;
			}
		}

		/// <summary>
		/// The attribute marks this method as one that may observe corrupted-state exceptions, such
		/// as access violations, which native release code can raise.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			// disposing is true only on the Dispose() path, where other managed objects such as
			// context may still be used. The finalizer passes false.
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Placed in finally so the context is still disposed when FreeNative throws.
					// The exception then continues to the caller.
					context.Dispose();
				}
			} else {
				// On the finalizer path only native memory is freed. The runtime does not define
				// the order in which managed objects are finalized, so context may already have
				// been finalized.
				FreeNative();
			}
		}

		/// <summary>
		/// Trace: on the first call FreeNative releases the object and stores null, context.Dispose
		/// runs, and finalization is suppressed. On a second call FreeNative finds null and skips
		/// the release, but context.Dispose is called again.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			// This line is skipped if Dispose(true) throws, which leaves the finalizer registered
			// as a later chance to free the native object.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs only if Dispose() was never called or threw before reaching SuppressFinalize.
		/// </summary>
		~ShadeColorInfoHandle() {
			Dispose(false);
		}
	}

	internal partial class StateHandle : context_node_base, IDisposable {
		/// <summary>
		/// Pointer to the native record. FreeNative releases it on both the explicit and the
		/// finalizer path.
		/// </summary>
		private unsafe Padded32Record069* toPtr;
		/// <summary>
		/// Disposed only when disposing is true. The finalizer path leaves it untouched.
		/// </summary>
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Runs even when the native release throws, so the context is not left open on
					// failure.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Prevents the finalizer from running FreeNative again after Dispose(true) has
			// finished.
			GC.SuppressFinalize(this);
		}

		~StateHandle() {
			Dispose(false);
		}
	}

	internal class RecentFileInfoHandle : context_node_base, IDisposable {
		/// <summary>
		/// Owned native recent-file record. Null means it has already been released or was never
		/// set.
		/// </summary>
		private unsafe SiSRecentFileInfo* toPtr;
		private readonly marshal_context context;

		private unsafe void FreeNative() {
			SiSRecentFileInfo* native = toPtr;
			if (native != null) {
				// DestroyRecentFileInfo is called on the object before delete frees its memory. The order matters:
				// calling it after delete would pass a pointer to released memory.
				Module1.DestroyRecentFileInfo(native);
				Module1.delete(native);
				// Storing null after delete means a later Dispose or finalizer run cannot delete
				// the same memory twice.
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Still disposed if DestroyRecentFileInfo or delete throws.
					context.Dispose();
				}
			} else {
				// Frees only native memory here, because the context may already have been
				// finalized by the time this runs.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~RecentFileInfoHandle() {
			Dispose(false);
		}
	}

	internal partial class CameraHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer that FreeNative releases whichever way disposal starts.
		/// </summary>
		private unsafe Padded32Record061* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The finally block ties context disposal to the explicit path, regardless of
					// whether the native release succeeds.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// After this call the finalizer no longer runs for this object.
			GC.SuppressFinalize(this);
		}

		~CameraHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a tooth selector item and its conversion context. The release order
	/// matches RecentFileInfoHandle: DestroyToothSelectorItemInfo first, then delete, then the pointer is cleared.
	/// </summary>
	internal class ToothSelectorItemHandle : context_node_base, IDisposable {
		private unsafe SiSToothSelectorItemInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Example: with toPtr set, the first call destroys and deletes the object and stores null.
		/// A second call sees null and returns without touching memory.
		/// </summary>
		private unsafe void FreeNative() {
			SiSToothSelectorItemInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyToothSelectorItemInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is released whether or not the tooth selector release succeeded.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ToothSelectorItemHandle() {
			Dispose(false);
		}
	}

	internal partial class ModelHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned by this holder and released through FreeNative.
		/// </summary>
		private unsafe Padded32Record090* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// The context is not disposed from the finalizer, since its own finalization may
				// already have happened.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ModelHandle() {
			Dispose(false);
		}
	}

	internal partial class DragDropResponseHandle : context_node_base, IDisposable {
		/// <summary>
		/// Owned native drag-drop response object, released through FreeNative.
		/// </summary>
		private unsafe SiSDragDropResponseInfo* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Runs after the native release, including when that release throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~DragDropResponseHandle() {
			Dispose(false);
		}
	}

	internal partial class SceneHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer. Dispose(bool) releases it on both paths.
		/// </summary>
		private unsafe Padded32Record022* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// Finalizer path: the native object is freed and the managed context is left to
				// its own finalization.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~SceneHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a config language info object. DestroyConfigLanguageInfo runs on the object before delete
	/// releases it.
	/// </summary>
	internal class ConfigLanguageHandle : context_node_base, IDisposable {
		private unsafe SiSConfigLanguageInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Reads toPtr once. A null value means no Destroy or delete call is made.
		/// </summary>
		private unsafe void FreeNative() {
			SiSConfigLanguageInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyConfigLanguageInfo(native);
				Module1.delete(native);
				// Clearing the pointer turns a repeated release into a no-op.
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is disposed even if DestroyConfigLanguageInfo or delete throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ConfigLanguageHandle() {
			Dispose(false);
		}
	}

	internal partial class TextureHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record that this object owns until FreeNative releases it.
		/// </summary>
		private unsafe Padded32Record010* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Suppressing finalization here keeps the finalizer from repeating work that
			// Dispose(true) has already done.
			GC.SuppressFinalize(this);
		}

		~TextureHandle() {
			Dispose(false);
		}
	}

	internal partial class LayerHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer, released by FreeNative from either Dispose path.
		/// </summary>
		private unsafe Padded32Record077* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The finally block guarantees the context is disposed on the explicit path
					// even when native release fails.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~LayerHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a stack job info object. DestroyStackJobInfo runs before delete, and the pointer is
	/// cleared so that no second free is possible.
	/// </summary>
	internal class StackJobHandle : context_node_base, IDisposable {
		private unsafe SiSStackJobInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Dispose and the finalizer both reach this method. The null check and the reset make the
		/// second arrival harmless.
		/// </summary>
		private unsafe void FreeNative() {
			SiSStackJobInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyStackJobInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Disposed after the stack job release, including when that release throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~StackJobHandle() {
			Dispose(false);
		}
	}

	internal partial class BufferHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned here and released through FreeNative.
		/// </summary>
		private unsafe Padded32Record075* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// Only native memory is touched from the finalizer, because the context's
				// finalization order relative to this object is undefined.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~BufferHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a stack legend info object. DestroyStackLegendInfo runs before delete.
	/// </summary>
	internal class StackLegendHandle : context_node_base, IDisposable {
		private unsafe SiSStackLegendInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Skips all work when toPtr is null, for example after an earlier Dispose.
		/// </summary>
		private unsafe void FreeNative() {
			SiSStackLegendInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyStackLegendInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is disposed whether or not DestroyStackLegendInfo or delete
					// succeeded.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~StackLegendHandle() {
			Dispose(false);
		}
	}

	internal partial class ProfileHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer released by FreeNative.
		/// </summary>
		private unsafe Padded32Record076* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Called only after Dispose(true) returns normally.
			GC.SuppressFinalize(this);
		}

		~ProfileHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a model generation legend info object. DestroyModelGenLegendInfo runs before delete.
	/// </summary>
	internal class ModelGenLegendHandle : context_node_base, IDisposable {
		private unsafe SiSModelGenLegendInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Destroy runs before delete, and the pointer is reset, so later calls do nothing.
		/// </summary>
		private unsafe void FreeNative() {
			SiSModelGenLegendInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyModelGenLegendInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Placed in finally so that a failed native release does not prevent the
					// context from being disposed.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ModelGenLegendHandle() {
			Dispose(false);
		}
	}

	internal partial class MeshHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned by this holder until FreeNative releases it.
		/// </summary>
		private unsafe Padded32Record046* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// The finalizer path frees only native memory and leaves the managed context
				// alone.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~MeshHandle() {
			Dispose(false);
		}
	}

	internal partial class ModelGenBasePlateHandle : context_node_base, IDisposable {
		/// <summary>
		/// Owned native base plate object, released through FreeNative.
		/// </summary>
		private unsafe SiSModelGenBasePlateInfo* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Runs after FreeNative even when FreeNative throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ModelGenBasePlateHandle() {
			Dispose(false);
		}
	}

	internal partial class ViewHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer that both Dispose paths release through FreeNative.
		/// </summary>
		private unsafe Padded32Record045* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Removes this object from finalization once explicit disposal has finished.
			GC.SuppressFinalize(this);
		}

		~ViewHandle() {
			Dispose(false);
		}
	}

	internal partial class MillStackExportHandle : context_node_base, IDisposable {
		/// <summary>
		/// Owned native mill stack export object, released through FreeNative.
		/// </summary>
		private unsafe SiSMillStackExportInfo* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// Native memory is freed during finalization, but the context is not touched then.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~MillStackExportHandle() {
			Dispose(false);
		}
	}

	internal partial class ExportHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer released by FreeNative.
		/// </summary>
		private unsafe Padded32Record043* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is disposed even when the native release raises an exception.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ExportHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds a native dock icon presenter. Like the shade colour holder, it is released by a single
	/// DeleteDockIconPresenter call with 1u, not by a separate call followed by delete.
	/// </summary>
	internal class DockIconPresenterHandle : context_node_base, IDisposable {
		private unsafe SiSDockIconPresenter* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Reads the pointer once and returns without a call when it is null.
		/// </summary>
		private unsafe void FreeNative() {
			SiSDockIconPresenter* native = toPtr;
			if (native != null) {
				Module1.DeleteDockIconPresenter(native, 1u);
				// Storing null keeps a repeated Dispose or the finalizer from passing a released
				// presenter to DeleteDockIconPresenter again.
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~DockIconPresenterHandle() {
			Dispose(false);
		}
	}

	internal partial class ArchiveHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned here and released through FreeNative.
		/// </summary>
		private unsafe Padded32Record021* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// The finalizer frees only native memory, because context may already be
				// finalized.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ArchiveHandle() {
			Dispose(false);
		}
	}

	internal partial class KeyValuePairHandle : context_node_base, IDisposable {
		/// <summary>
		/// Owned native key-value pair, released through FreeNative.
		/// </summary>
		private unsafe SiSKeyValuePair* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Runs whether or not the native release succeeded.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~KeyValuePairHandle() {
			Dispose(false);
		}
	}

	internal partial class SegmentHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer, released on both Dispose paths.
		/// </summary>
		private unsafe Padded32Record028* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Not reached if Dispose(true) throws, so the finalizer remains as a fallback.
			GC.SuppressFinalize(this);
		}

		~SegmentHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a CCT camera config object. DestroyConfigCCTCamInfo runs before delete.
	/// </summary>
	internal class CctCamConfigHandle : context_node_base, IDisposable {
		private unsafe SiSConfigCCTCamInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Example: a non-null toPtr is destroyed, deleted and set to null. Calling this again then
		/// does nothing.
		/// </summary>
		private unsafe void FreeNative() {
			SiSConfigCCTCamInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyConfigCCTCamInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is disposed even if DestroyConfigCCTCamInfo or delete throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~CctCamConfigHandle() {
			Dispose(false);
		}
	}

	internal partial class PathHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned by this holder until FreeNative releases it.
		/// </summary>
		private unsafe Padded32Record001* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// The finalizer path releases only native memory.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~PathHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a machine info object. DestroyMachineInfo runs before delete.
	/// </summary>
	internal class MachineInfoHandle : context_node_base, IDisposable {
		private unsafe SiSMachineInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// A null pointer means there is nothing to release. Otherwise Destroy runs before delete,
		/// and the field is cleared.
		/// </summary>
		private unsafe void FreeNative() {
			SiSMachineInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyMachineInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Disposed on the explicit path even if the machine info release fails.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~MachineInfoHandle() {
			Dispose(false);
		}
	}

	internal partial class ToolHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer released through FreeNative.
		/// </summary>
		private unsafe Padded32Record033* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Keeps the finalizer from running after explicit disposal has completed.
			GC.SuppressFinalize(this);
		}

		~ToolHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a machine property list item. DestroyMachinePropertyListItemInfo runs before delete.
	/// </summary>
	internal class MachinePropertyListItemHandle : context_node_base, IDisposable {
		private unsafe SiSMachinePropertyListItemInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Both Dispose paths enter here. The reset to null makes any call after the first a no-op.
		/// </summary>
		private unsafe void FreeNative() {
			SiSMachinePropertyListItemInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyMachinePropertyListItemInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is still disposed when the native release throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~MachinePropertyListItemHandle() {
			Dispose(false);
		}
	}

	internal partial class PartHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned by this holder and released through FreeNative.
		/// </summary>
		private unsafe Padded32Record035* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// Only native memory is freed from the finalizer, since the context's own
				// finalization may already have run.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~PartHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a machine property info object. DestroyMachinePropertyInfo runs before delete.
	/// </summary>
	internal class MachinePropertyHandle : context_node_base, IDisposable {
		private unsafe SiSMachinePropertyInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Skips null. Otherwise DestroyMachinePropertyInfo runs before delete, and the field is
		/// cleared so the object is not released twice.
		/// </summary>
		private unsafe void FreeNative() {
			SiSMachinePropertyInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyMachinePropertyInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Placed in finally so the context is disposed even when the native release
					// throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~MachinePropertyHandle() {
			Dispose(false);
		}
	}

	internal partial class FaceHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer, released on both Dispose paths.
		/// </summary>
		private unsafe Padded32Record034* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Not reached if Dispose(true) throws, so finalization remains possible.
			GC.SuppressFinalize(this);
		}

		~FaceHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a generic machines config object. DestroyConfigGenericMachinesInfo runs before delete.
	/// </summary>
	internal class GenericMachinesConfigHandle : context_node_base, IDisposable {
		private unsafe SiSConfigGenericMachinesInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Reads toPtr once. A null value skips both the Destroy call and delete.
		/// </summary>
		private unsafe void FreeNative() {
			SiSConfigGenericMachinesInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyConfigGenericMachinesInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// The context is disposed whether or not DestroyConfigGenericMachinesInfo or
					// delete succeeded.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~GenericMachinesConfigHandle() {
			Dispose(false);
		}
	}

	internal partial class SolidHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record owned here and released through FreeNative.
		/// </summary>
		private unsafe Padded32Record005* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				// The finalizer path frees native memory without touching the context.
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~SolidHandle() {
			Dispose(false);
		}
	}

	/// <summary>
	/// Holds the native copy of a feature point info object. DestroyFeaturePointInfo runs before delete.
	/// </summary>
	internal class FeaturePointHandle : context_node_base, IDisposable {
		private unsafe SiSFeaturePointInfo* toPtr;
		private readonly marshal_context context;

		/// <summary>
		/// Example: the first call destroys, deletes and clears toPtr. A repeated Dispose or a
		/// finalizer run then finds null and returns.
		/// </summary>
		private unsafe void FreeNative() {
			SiSFeaturePointInfo* native = toPtr;
			if (native != null) {
				Module1.DestroyFeaturePointInfo(native);
				Module1.delete(native);
				toPtr = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					// Disposed even if the feature point release throws.
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~FeaturePointHandle() {
			Dispose(false);
		}
	}

	internal partial class EdgeHandle : context_node_base, IDisposable {
		/// <summary>
		/// Native record pointer released through FreeNative on both paths.
		/// </summary>
		private unsafe Padded32Record023* toPtr;
		private readonly marshal_context context;

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				try {
					FreeNative();
				} finally {
					context.Dispose();
				}
			} else {
				FreeNative();
			}
		}

		public void Dispose() {
			Dispose(true);
			// Suppresses the finalizer once the native object and the context have both been
			// released.
			GC.SuppressFinalize(this);
		}

		~EdgeHandle() {
			Dispose(false);
		}
	}
}
