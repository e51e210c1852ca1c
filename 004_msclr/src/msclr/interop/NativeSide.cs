/*
 * Frees the native records that interop handle classes hold, through a single path. Each release
 * method reads its typed toPtr and, if it is not null, frees the record and sets toPtr to null.
 * The first two groups of methods call delete directly. The third group calls DeleteScalar with
 * 1u, whose low bit sends it on to the same delete, which hands the pointer to
 * Marshal.FreeHGlobal. The empty structs give each handle's pointer its own type, and the Destroy
 * methods and Cleanup do no work, so freeing the block is the whole release.
 */
using System;
using System.Runtime.InteropServices;

namespace msclr.interop {
	/// <summary>
	/// The native side that the handles in ContextNodes.cs, Marshaling.cs and marshal_somware.cs
	/// release their records through. The records are allocated with Marshal.AllocHGlobal, so
	/// delete returns them with Marshal.FreeHGlobal. The records declared below own no memory of
	/// their own, so the destructors that run before delete have nothing to release.
	/// </summary>
	internal static unsafe class Module1 {
		/// <summary>
		/// Frees a record. Null is ignored, as by operator delete.
		/// </summary>
		public static void @delete(void* p) {
			// A null pointer cast to IntPtr would be IntPtr.Zero; this test returns before any
			// allocator call, so a DeleteScalar call with null and bit 0 set ends here with
			// nothing done.
			if (p != null) {
				// The pointer is handed over by value as an IntPtr, so the caller's field still
				// holds the address afterwards; this is why each release method below clears its
				// toPtr itself right after the call.
				Marshal.FreeHGlobal((IntPtr)p);
			}
		}

		/// <summary>
		/// Deleting destructor: destroys the record (these records own nothing) and frees it when
		/// the low bit of flags is set.
		/// </summary>
		public static void DeleteScalar(void* p, uint flags) {
			// Only bit 0 is tested: with 1u or 3u the record is freed, with 0u or 2u the call
			// returns and the caller still owns the block; each ReleaseNative below passes 1u, so
			// a non-null record there is always freed.
			if ((flags & 1u) != 0) {
				// A null p with bit 0 set still comes here, and delete's own null test turns the
				// call into nothing.
				@delete(p);
			}
		}

		// Deleting destructors of single records, called with 1u.
		public static void DeleteShadeColorInfo(SiSShadeColorInfo* p, uint flags) {
			// The wrapper adds only the record type to the signature and forwards flags unchanged,
			// so the bit 0 rule of DeleteScalar alone decides whether the record is freed.
			DeleteScalar(p, flags);
		}

		public static void DeleteDockIconPresenter(SiSDockIconPresenter* p, uint flags) {
			DeleteScalar(p, flags);
		}

		/// <summary>
		/// A typed pointer converts implicitly to void*, which is what lets these wrappers and all
		/// the release methods below share DeleteScalar and delete.
		/// </summary>
		public static void DeleteAcqAreaInfo(SiSAcqAreaInfo* p, uint flags) {
			DeleteScalar(p, flags);
		}

		// Destructors, called before delete.
		public static void Cleanup(void* p) { }
		/// <summary>
		/// Like Cleanup, these bodies never read p, so a null pointer passes through with no
		/// effect; they free nothing, and a record passed to one stays allocated until delete, or
		/// DeleteScalar with bit 0 set, is called on it.
		/// </summary>
		public static void DestroyRecentFileInfo(SiSRecentFileInfo* p) { }
		public static void DestroyToothSelectorItemInfo(SiSToothSelectorItemInfo* p) { }
		public static void DestroyConfigLanguageInfo(SiSConfigLanguageInfo* p) { }
		public static void DestroyStackJobInfo(SiSStackJobInfo* p) { }
		public static void DestroyStackLegendInfo(SiSStackLegendInfo* p) { }
		public static void DestroyModelGenLegendInfo(SiSModelGenLegendInfo* p) { }
		public static void DestroyConfigCCTCamInfo(SiSConfigCCTCamInfo* p) { }
		public static void DestroyMachineInfo(SiSMachineInfo* p) { }
		public static void DestroyMachinePropertyListItemInfo(SiSMachinePropertyListItemInfo* p) { }
		public static void DestroyMachinePropertyInfo(SiSMachinePropertyInfo* p) { }
		public static void DestroyConfigGenericMachinesInfo(SiSConfigGenericMachinesInfo* p) { }
		public static void DestroyFeaturePointInfo(SiSFeaturePointInfo* p) { }
		public static void DestroyRestorationElementSelectorInfo(SiSRestorationElementSelectorInfo* p) { }
		public static void DestroyMaterial(SiSMaterial* p) { }
		public static void DestroyMillOptionsInfo(SiSMillOptionsInfo* p) { }
		public static void DestroyThumbnailInfo(SiSThumbnailInfo* p) { }
		public static void DestroyToolAidItemInfo(SiSToolAidItemInfo* p) { }
		public static void DestroyBagelItemInfo(SiSBagelItemInfo* p) { }
		public static void DestroyConfigOptionInfo(SiSConfigOptionInfo* p) { }
		public static void DestroyAcqLiveViewOptionInfo(SiSAcqLiveViewOptionInfo* p) { }
		public static void DestroyConfigBlueCamInfo(SiSConfigBlueCamInfo* p) { }
		public static void DestroySidePanelItemInfo(SiSSidePanelItemInfo* p) { }
		public static void DestroyConfigInEosBlueInfo(SiSConfigInEosBlueInfo* p) { }
		public static void DestroyConfigInEos2Info(SiSConfigInEos2Info* p) { }
	}

	// The native records the handles own. No handle reads a field of them.
	internal struct BitmapBlock { }
	/// <summary>
	/// An empty struct has a size of 1 byte in C#, so no size or layout of a record can be taken
	/// from these types; they only give each toPtr, Destroy and Delete method a distinct pointer
	/// type that the compiler checks.
	/// </summary>
	internal struct ChannelBlock { }
	internal struct CounterBlock { }
	internal struct DescriptorBlock { }
	internal struct ExtentBlock { }
	internal struct FrameBlock { }
	internal struct GroupBlock { }
	internal struct IndexBlock { }
	internal struct MemoryBlock { }
	internal struct NativeBuffer { }
	internal struct NativeRecord05 { }
	internal struct NativeRecord07 { }
	internal struct NativeRecord09 { }
	internal struct NativeRecord29 { }
	internal struct OutputBlock { }
	internal struct Padded32Record001 { }
	internal struct Padded32Record005 { }
	internal struct Padded32Record007 { }
	internal struct Padded32Record010 { }
	internal struct Padded32Record017 { }
	internal struct Padded32Record018 { }
	internal struct Padded32Record021 { }
	internal struct Padded32Record022 { }
	internal struct Padded32Record023 { }
	internal struct Padded32Record027 { }
	internal struct Padded32Record028 { }
	internal struct Padded32Record033 { }
	internal struct Padded32Record034 { }
	internal struct Padded32Record035 { }
	internal struct Padded32Record037 { }
	internal struct Padded32Record043 { }
	internal struct Padded32Record045 { }
	internal struct Padded32Record046 { }
	internal struct Padded32Record053 { }
	internal struct Padded32Record061 { }
	internal struct Padded32Record069 { }
	internal struct Padded32Record070 { }
	internal struct Padded32Record071 { }
	internal struct Padded32Record075 { }
	internal struct Padded32Record076 { }
	internal struct Padded32Record077 { }
	internal struct Padded32Record078 { }
	internal struct Padded32Record080 { }
	internal struct Padded32Record081 { }
	internal struct Padded32Record082 { }
	internal struct Padded32Record083 { }
	internal struct Padded32Record085 { }
	internal struct Padded32Record090 { }
	internal struct Padded32Record091 { }
	internal struct QueueNode { }
	internal struct ReaderBlock { }
	internal struct ScratchBuffer { }
	internal struct SessionBlock { }
	/// <summary>
	/// A pointer to one of these types does not convert implicitly to a pointer to another, so
	/// passing a record to the wrong typed Destroy or Delete method fails to compile; only the
	/// conversion to void* is implicit.
	/// </summary>
	internal struct SiSAcqAddAreaInfo { }
	internal struct SiSAcqAreaInfo { }
	internal struct SiSAcqLiveViewOptionInfo { }
	internal struct SiSAddDeviceInfo { }
	internal struct SiSBagelItemInfo { }
	internal struct SiSBaudRateDescItem { }
	internal struct SiSComPortDescItem { }
	internal struct SiSConfigBlueCamInfo { }
	internal struct SiSConfigCCTCamInfo { }
	internal struct SiSConfigGenericMachinesInfo { }
	internal struct SiSConfigInEos2Info { }
	internal struct SiSConfigInEos2MInfo { }
	internal struct SiSConfigInEosBlueInfo { }
	internal struct SiSConfigLanguageInfo { }
	internal struct SiSConfigOptionInfo { }
	internal struct SiSDeviceConfigurationMCL { }
	internal struct SiSDeviceConfigurationMCXL { }
	internal struct SiSDockIconPresenter { }
	internal struct SiSDragDropResponseInfo { }
	internal struct SiSFeaturePointInfo { }
	internal struct SiSInterfaceDescItem { }
	internal struct SiSKeyValuePair { }
	internal struct SiSMachineInfo { }
	internal struct SiSMachinePropertyInfo { }
	internal struct SiSMachinePropertyListItemInfo { }
	internal struct SiSMaterial { }
	internal struct SiSMaterialClassInfo { }
	internal struct SiSMillModeInfo { }
	internal struct SiSMillOptionsInfo { }
	internal struct SiSMillStackExportInfo { }
	internal struct SiSModelGenBasePlateInfo { }
	internal struct SiSModelGenLegendInfo { }
	internal struct SiSParameterGroupItemInfo { }
	internal struct SiSRecentFileInfo { }
	internal struct SiSRestorationElementSelectorInfo { }
	internal struct SiSRestorationTypeInfo { }
	internal struct SiSShadeColorInfo { }
	internal struct SiSShadeGroupInfo { }
	internal struct SiSShadeGuideInfo { }
	internal struct SiSSidePanelItemInfo { }
	internal struct SiSStackJobInfo { }
	internal struct SiSStackLegendInfo { }
	internal struct SiSThumbnailFilterInfo { }
	internal struct SiSThumbnailInfo { }
	internal struct SiSThumbnailModifyInfo { }
	internal struct SiSThumbnailOptionsInfo { }
	internal struct SiSThumbnailSelectInfo { }
	internal struct SiSTiBaseCompanyInfo { }
	internal struct SiSTiBaseInfo { }
	internal struct SiSToolAidAdminItemInfo { }
	internal struct SiSToolAidItemInfo { }
	internal struct SiSToothInfo { }
	internal struct SiSToothSelectorItemInfo { }
	internal struct SiSViewOptionsItemInfo { }
	internal struct StreamBlock { }
	internal struct VertexBuffer { }
	internal struct ViewBlock { }
	internal struct VolumeBlock { }
	internal struct WorkItem { }

	// The release methods of the partial handles in ContextNodes.cs, written like FreeNative there.
	// Their records have no destructor of their own, so delete alone frees them.
	internal partial class StateHandle {
		/// <summary>
		/// Frees the record at most once: toPtr is copied into a typed local, freed through delete,
		/// then cleared, so a repeat call finds null and returns without calling delete.
		/// </summary>
		private unsafe void FreeNative() {
			// Reading toPtr once into a local keeps the null test and the free on the same value,
			// and the local's type fixes the kind of record this handle holds.
			Padded32Record069* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				// Clearing comes after the free, so toPtr is never null while its record is still
				// allocated; without this line a second release would pass the already freed
				// address to FreeHGlobal again.
				toPtr = null;
			}
		}
	}

	internal partial class CameraHandle {
		/// <summary>
		/// Same steps as StateHandle, for a different record type; the assignment without a cast
		/// compiles only while toPtr has exactly this pointer type, since typed pointers do not
		/// convert implicitly into one another.
		/// </summary>
		private unsafe void FreeNative() {
			Padded32Record061* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ModelHandle {
		private unsafe void FreeNative() {
			Padded32Record090* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class DragDropResponseHandle {
		private unsafe void FreeNative() {
			SiSDragDropResponseInfo* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class SceneHandle {
		private unsafe void FreeNative() {
			Padded32Record022* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class TextureHandle {
		private unsafe void FreeNative() {
			Padded32Record010* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class LayerHandle {
		/// <summary>
		/// Only the local's type differs from the methods above; the test, the free and the clear
		/// are the same, so a change to the release order has to be made in each of these methods
		/// separately.
		/// </summary>
		private unsafe void FreeNative() {
			Padded32Record077* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class BufferHandle {
		private unsafe void FreeNative() {
			Padded32Record075* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ProfileHandle {
		private unsafe void FreeNative() {
			Padded32Record076* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class MeshHandle {
		private unsafe void FreeNative() {
			Padded32Record046* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ModelGenBasePlateHandle {
		private unsafe void FreeNative() {
			// A record with the SiS prefix goes through the same delete as the numbered records;
			// the record type plays no part in how the block is freed.
			SiSModelGenBasePlateInfo* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ViewHandle {
		private unsafe void FreeNative() {
			Padded32Record045* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class MillStackExportHandle {
		private unsafe void FreeNative() {
			SiSMillStackExportInfo* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ExportHandle {
		private unsafe void FreeNative() {
			Padded32Record043* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ArchiveHandle {
		private unsafe void FreeNative() {
			// When toPtr is already null, delete is not called and the field stays null, so
			// releasing a handle that never got a record does nothing.
			Padded32Record021* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class KeyValuePairHandle {
		private unsafe void FreeNative() {
			SiSKeyValuePair* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class SegmentHandle {
		private unsafe void FreeNative() {
			Padded32Record028* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class PathHandle {
		private unsafe void FreeNative() {
			Padded32Record001* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class ToolHandle {
		private unsafe void FreeNative() {
			Padded32Record033* native = toPtr;
			if (native != null) {
				// The typed local converts to void* when passed to delete, so nothing of the
				// record's own type reaches Marshal.FreeHGlobal.
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class PartHandle {
		private unsafe void FreeNative() {
			Padded32Record035* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class FaceHandle {
		private unsafe void FreeNative() {
			Padded32Record034* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class SolidHandle {
		private unsafe void FreeNative() {
			Padded32Record005* native = toPtr;
			if (native != null) {
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	internal partial class EdgeHandle {
		private unsafe void FreeNative() {
			Padded32Record023* native = toPtr;
			if (native != null) {
				// Last of the first group; like the others it calls delete directly, not
				// DeleteScalar, so no flags value decides whether the record is freed.
				Module1.delete(native);
				toPtr = null;
			}
		}
	}

	// The release methods of the partial handles in Marshaling.cs, written like FreeNative there.
	// Their records have no destructor of their own, so delete alone frees them.
	internal partial class GenericNativeHandle {
		/// <summary>
		/// Unlike the methods above, these pass toPtr straight to delete without a typed local; the
		/// field's pointer type converts to void* just the same, and the field is read twice, once
		/// for the test and once for the free.
		/// </summary>
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				// Setting null here is what turns a repeat call into a no-op, because delete got
				// only a copy of the pointer and cannot clear the field.
				toPtr = null;
			}
		}
	}

	internal partial class OpaqueNativeHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class BufferNativeHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class MillModeInfoHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBlockHandle {
		private unsafe void FreeNative() {
			// A non-null toPtr is freed and cleared in the same call, so after this method returns
			// the handle never holds an address that has been freed.
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeRecordHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeIndexHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class RestorationTypeInfoHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeSlotHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeCellHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class ToothInfoHandle {
		private unsafe void FreeNative() {
			// With toPtr null, the branch is skipped and delete is never entered, so delete's own
			// null test is not reached from this path.
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeTokenHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeProbeHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeUnitHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeChannelHandle {
		private unsafe void FreeNative() {
			// The same test, free and clear as GenericNativeHandle; each method works only on its
			// own class's toPtr field, so releasing one handle leaves every other handle's record
			// untouched.
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeFrameHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeProfileHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeSpanHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeGroupHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeLinkHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeStackHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeQueueHandle {
		private unsafe void FreeNative() {
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	internal partial class NativeRingHandle {
		private unsafe void FreeNative() {
			// Last of the second group; it calls delete directly, so the record is freed without
			// passing through a flags test.
			if (toPtr != null) {
				Module1.delete(toPtr);
				toPtr = null;
			}
		}
	}

	// The release methods of the partial handles in marshal_somware.cs, written like ReleaseNative
	// there. Their records need no Cleanup, so DeleteScalar alone frees them.
	internal partial class NativeBufferHandle01 {
		/// <summary>
		/// These go through DeleteScalar with 1u: 1u &amp; 1u is 1, not 0, so the record reaches
		/// delete and then Marshal.FreeHGlobal; with 0u instead the record would stay allocated
		/// while the next lines still clear toPtr, losing the handle's pointer to it.
		/// </summary>
		private unsafe void ReleaseNative() {
			Padded32Record007* ptr = toPtr;
			// The null test runs before DeleteScalar, so DeleteScalar and delete get only non-null
			// pointers from these methods.
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				// Cleared only inside the branch; a handle that starts with null keeps null and
				// makes no call.
				toPtr = null;
			}
		}
	}

	internal partial class InterfaceDescItemHandle {
		private unsafe void ReleaseNative() {
			SiSInterfaceDescItem* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle03 {
		private unsafe void ReleaseNative() {
			Padded32Record027* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle05 {
		private unsafe void ReleaseNative() {
			NativeRecord05* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class BaudRateDescItemHandle {
		private unsafe void ReleaseNative() {
			SiSBaudRateDescItem* ptr = toPtr;
			if (ptr != null) {
				// The same steps as NativeBufferHandle01; only the record type of the local
				// changes, and it must match toPtr's type for the assignment to compile.
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle07 {
		private unsafe void ReleaseNative() {
			NativeRecord07* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle09 {
		private unsafe void ReleaseNative() {
			NativeRecord09* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle11 {
		private unsafe void ReleaseNative() {
			Padded32Record091* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle13 {
		private unsafe void ReleaseNative() {
			Padded32Record017* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle15 {
		private unsafe void ReleaseNative() {
			Padded32Record018* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class ParameterGroupItemInfoHandle {
		private unsafe void ReleaseNative() {
			SiSParameterGroupItemInfo* ptr = toPtr;
			if (ptr != null) {
				// The literal 1u is the whole free decision, because DeleteScalar tests no other
				// bit; a handle passing 3u would free the same way, and one passing 2u would free
				// nothing.
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle17 {
		private unsafe void ReleaseNative() {
			Padded32Record053* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle19 {
		private unsafe void ReleaseNative() {
			Padded32Record083* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle21 {
		private unsafe void ReleaseNative() {
			Padded32Record085* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class ThumbnailFilterInfoHandle {
		private unsafe void ReleaseNative() {
			SiSThumbnailFilterInfo* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle23 {
		private unsafe void ReleaseNative() {
			Padded32Record078* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class ThumbnailModifyInfoHandle {
		private unsafe void ReleaseNative() {
			SiSThumbnailModifyInfo* ptr = toPtr;
			if (ptr != null) {
				// DeleteScalar calls no Destroy method before delete, so the record's block is
				// returned as it stands, with nothing run on its contents.
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle25 {
		private unsafe void ReleaseNative() {
			Padded32Record080* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class ThumbnailOptionsInfoHandle {
		private unsafe void ReleaseNative() {
			SiSThumbnailOptionsInfo* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle27 {
		private unsafe void ReleaseNative() {
			Padded32Record081* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class AcqAddAreaInfoHandle {
		private unsafe void ReleaseNative() {
			SiSAcqAddAreaInfo* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle29 {
		private unsafe void ReleaseNative() {
			NativeRecord29* ptr = toPtr;
			if (ptr != null) {
				// After DeleteScalar returns, the address in ptr is no longer valid; only toPtr is
				// cleared, and the local goes out of scope at the end of the method.
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class ThumbnailSelectInfoHandle {
		private unsafe void ReleaseNative() {
			SiSThumbnailSelectInfo* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle31 {
		private unsafe void ReleaseNative() {
			Padded32Record082* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle33 {
		private unsafe void ReleaseNative() {
			Padded32Record037* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle35 {
		private unsafe void ReleaseNative() {
			Padded32Record070* ptr = toPtr;
			if (ptr != null) {
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}

	internal partial class NativeBufferHandle37 {
		private unsafe void ReleaseNative() {
			Padded32Record071* ptr = toPtr;
			if (ptr != null) {
				// Last release method: as with every method in this group, the record is freed
				// once through DeleteScalar and the handle then holds null.
				Module1.DeleteScalar(ptr, 1u);
				toPtr = null;
			}
		}
	}
}
