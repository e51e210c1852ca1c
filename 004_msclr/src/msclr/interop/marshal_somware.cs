/*
 * Wraps single native records, each held by a raw pointer, in managed objects that free them
 * through the IDisposable pattern and pair each pointer with a marshal_context. Every class has
 * the same shape: the public Dispose() and the finalizer both call Dispose(bool), which frees the
 * native record through ReleaseNative and, only on the explicit path, also disposes the context.
 * The ReleaseNative bodies written out here clear toPtr after freeing, so a repeated call does
 * nothing, and an explicit Dispose() suppresses the finalizer. Those bodies use one of two release
 * styles: Module1.Cleanup followed by Module1.@delete, or a single Module1.DeleteScalar call.
 */
using System;
using System.Security;
using System.Security.Policy;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
namespace msclr
{
  namespace interop
  {
    internal class ConfigInEos2MInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Null means there is nothing left to free; any other value means this handle still owns the
      /// record and ReleaseNative will free it.
      /// </summary>
      private unsafe SiSConfigInEos2MInfo* toPtr;
      /// <summary>
      /// Disposed only through Dispose(true), never from the finalizer, so it must remain usable
      /// until an explicit Dispose() runs.
      /// </summary>
      private readonly marshal_context context;

      /// <summary>
      /// Runs only when Dispose() did not finish, because a finished Dispose() suppresses
      /// finalization; passing false keeps the context untouched, since managed objects may already
      /// have been finalized when this runs.
      /// </summary>
      ~ConfigInEos2MInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Safe to call more than once: the first call frees the record and nulls toPtr, and a later
      /// call sees null and returns without doing anything.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSConfigInEos2MInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSConfigInEos2MInfo* ptr2 = ptr;
          // Cleanup runs first, while the record is still intact; swapping the two calls would
          // hand Cleanup a pointer that @delete had already received.
          Module1.Cleanup(ptr2);
          Module1.@delete(ptr2);
          // Clearing the field here is what stops a later Dispose(true) or Dispose(false) from
          // freeing the same record again.
          toPtr = null;
        }
      }

      /// <summary>
      /// The attribute lets this method see corrupted-state exceptions such as access violations,
      /// which raw native frees can raise; the U1 marshalling stores disposing as a single byte.
      /// </summary>
      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          // The try/finally makes context.Dispose run even if ReleaseNative throws, so the context
          // is not left undisposed by a failed native free.
          try
          {
            ReleaseNative();
            // Returning here skips the trailing ReleaseNative below, so on this path the native
            // record is released once; the finally block still runs after the return.
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        // Finalizer path: only the native record is freed, because managed state is not touched
        // during finalization.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Reached only if Dispose(true) returned normally; if it threw, the finalizer stays
        // registered and will later retry through Dispose(false).
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle01 : context_node_base, IDisposable
    {
      /// <summary>
      /// Holds one Padded32Record007; ReleaseNative, called from Dispose(bool), frees it, and the
      /// context is disposed only on the explicit path.
      /// </summary>
      private unsafe Padded32Record007* toPtr;
      private readonly marshal_context context;

      /// <summary>
      /// Finalizer path: calls Dispose(false), which frees native memory only.
      /// </summary>
      ~NativeBufferHandle01()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        // True only when reached from Dispose(); the finalizer passes false.
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Runs whether ReleaseNative returns or throws, so the context is disposed exactly
            // when the caller disposes explicitly.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Stops the finalizer from calling Dispose(false) a second time after a successful
        // explicit dispose.
        GC.SuppressFinalize(this);
      }
    }
    internal partial class InterfaceDescItemHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSInterfaceDescItem owned by this handle; a null value leaves nothing for
      /// ReleaseNative to free.
      /// </summary>
      private unsafe SiSInterfaceDescItem* toPtr;
      /// <summary>
      /// Paired with the pointer for the handle's lifetime and released together with it when
      /// Dispose() is called.
      /// </summary>
      private readonly marshal_context context;

      ~InterfaceDescItemHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            // Native memory is freed before the context is disposed, and the finally block
            // guarantees that the context step follows even on failure.
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        // Reached only when disposing is false, that is, from the finalizer.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Because of this call, a handle disposed by hand never passes through its finalizer.
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle03 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record027 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record027* toPtr;
      private readonly marshal_context context;

      /// <summary>
      /// Fallback release for a handle that was never disposed explicitly.
      /// </summary>
      ~NativeBufferHandle03()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context after the native free has been attempted.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Skipped if Dispose(true) throws, which leaves the finalizer as a second chance to free
        // the record.
        GC.SuppressFinalize(this);
      }
    }
    /// <summary>
    /// Owns one SiSComPortDescItem record, which is freed with a single DeleteScalar call and no
    /// Cleanup step.
    /// </summary>
    internal class ComPortDescItemHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Cleared to null by ReleaseNative once the record has been handed to DeleteScalar.
      /// </summary>
      private unsafe SiSComPortDescItem* toPtr;
      private readonly marshal_context context;

      ~ComPortDescItemHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Trace: Dispose() frees the item and nulls toPtr; calling Dispose() again skips the free
      /// because toPtr is null, but context.Dispose is called a second time.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSComPortDescItem* ptr = toPtr;
        if (ptr != null)
        {
          SiSComPortDescItem* ptr2 = ptr;
          // One call releases the item; unlike the Cleanup-then-@delete classes, there is no
          // separate cleanup step first.
          Module1.DeleteScalar(ptr2, 1u);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // On the explicit path the context is released here, after the item.
            context.Dispose();
          }
        }
        // Finalizer path: frees the item only.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle05 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a NativeRecord05, freed by ReleaseNative from both dispose paths.
      /// </summary>
      private unsafe NativeRecord05* toPtr;
      private readonly marshal_context context;

      /// <summary>
      /// Reached only if Dispose() never completed for this instance.
      /// </summary>
      ~NativeBufferHandle05()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            // When disposing is true the native free happens here, and the return then skips the
            // second call below.
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class BaudRateDescItemHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSBaudRateDescItem owned by this handle.
      /// </summary>
      private unsafe SiSBaudRateDescItem* toPtr;
      private readonly marshal_context context;

      /// <summary>
      /// Frees native memory only; the context is left to the explicit path.
      /// </summary>
      ~BaudRateDescItemHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Always reached on the disposing path, even when ReleaseNative throws.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle07 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a NativeRecord07, freed through ReleaseNative.
      /// </summary>
      private unsafe NativeRecord07* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle07()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        // Decides whether the context is disposed in addition to the native record.
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Leaves the object without a pending finalizer once cleanup has finished.
        GC.SuppressFinalize(this);
      }
    }
    internal class AddDeviceInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Non-null while this handle still owns the record.
      /// </summary>
      private unsafe SiSAddDeviceInfo* toPtr;
      private readonly marshal_context context;

      ~AddDeviceInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Frees the record in two ordered steps and then forgets the pointer, so that repeated calls
      /// do nothing.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSAddDeviceInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSAddDeviceInfo* ptr2 = ptr;
          // Must run before @delete, while the record's memory is still valid.
          Module1.Cleanup(ptr2);
          Module1.@delete(ptr2);
          // Without this line a later call from the finalizer path would free the same memory
          // twice.
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        // Only the native release happens when the finalizer triggers disposal.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle09 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a NativeRecord09 released through ReleaseNative.
      /// </summary>
      private unsafe NativeRecord09* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle09()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The context is disposed only when a caller requested disposal explicitly.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal class ViewOptionsItemInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Reset to null once ReleaseNative has freed the record.
      /// </summary>
      private unsafe SiSViewOptionsItemInfo* toPtr;
      private readonly marshal_context context;

      ~ViewOptionsItemInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Copies the field to a local so that the null check and both free calls work on the same
      /// pointer value.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSViewOptionsItemInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSViewOptionsItemInfo* ptr2 = ptr;
          // The cleanup step comes before @delete so that it works on memory that has not yet been
          // released.
          Module1.Cleanup(ptr2);
          Module1.@delete(ptr2);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // After the native free, whether it succeeded or threw, the context is disposed.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle11 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record091 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record091* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle11()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Context disposal is tied to the explicit Dispose() path only.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal class DeviceConfigurationMclHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Null after release, so later dispose calls do not free the record again.
      /// </summary>
      private unsafe SiSDeviceConfigurationMCL* toPtr;
      private readonly marshal_context context;

      ~DeviceConfigurationMclHandle()
      {
        Dispose(false);
      }

      private unsafe void ReleaseNative()
      {
        SiSDeviceConfigurationMCL* ptr = toPtr;
        if (ptr != null)
        {
          SiSDeviceConfigurationMCL* ptr2 = ptr;
          Module1.Cleanup(ptr2);
          Module1.@delete(ptr2);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            // Frees native memory before the finally block disposes the context.
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        // Finalizer path: native release only.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle13 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record017 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record017* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle13()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context on the explicit path regardless of how ReleaseNative ended.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal class DeviceConfigurationMcxlHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Owned native record; set back to null once it has been freed.
      /// </summary>
      private unsafe SiSDeviceConfigurationMCXL* toPtr;
      private readonly marshal_context context;

      ~DeviceConfigurationMcxlHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Guarded by the null check, so the record is released at most once even if both dispose
      /// paths run.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSDeviceConfigurationMCXL* ptr = toPtr;
        if (ptr != null)
        {
          SiSDeviceConfigurationMCXL* ptr2 = ptr;
          // Runs before @delete so that it operates on live memory.
          Module1.Cleanup(ptr2);
          Module1.@delete(ptr2);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        // Finalizer path frees the record without touching the context.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle15 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record018 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record018* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle15()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The context is released here only when disposing is true.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class ParameterGroupItemInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSParameterGroupItemInfo owned by this handle.
      /// </summary>
      private unsafe SiSParameterGroupItemInfo* toPtr;
      private readonly marshal_context context;

      ~ParameterGroupItemInfoHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context even when the native release throws.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Prevents the finalizer from running after a successful explicit dispose.
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle17 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record053 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record053* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle17()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Context disposal belongs to the explicit path only.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    /// <summary>
    /// Owns one SiSTiBaseCompanyInfo record, freed by a single DeleteScalar call.
    /// </summary>
    internal class TiBaseCompanyInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Becomes null once DeleteScalar has been called on it.
      /// </summary>
      private unsafe SiSTiBaseCompanyInfo* toPtr;
      private readonly marshal_context context;

      ~TiBaseCompanyInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// A repeated call is harmless: with toPtr already null, nothing is freed.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSTiBaseCompanyInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSTiBaseCompanyInfo* ptr2 = ptr;
          Module1.DeleteScalar(ptr2, 1u);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Runs after the native free regardless of whether it succeeded.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle19 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record083 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record083* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle19()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the paired context when Dispose() is called explicitly.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    /// <summary>
    /// Owns one SiSTiBaseInfo record, released with a single DeleteScalar call.
    /// </summary>
    internal class TiBaseInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Non-null until ReleaseNative frees the record.
      /// </summary>
      private unsafe SiSTiBaseInfo* toPtr;
      private readonly marshal_context context;

      ~TiBaseInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Null check, single free, then clear: this sequence keeps each record freed no more than
      /// once.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSTiBaseInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSTiBaseInfo* ptr2 = ptr;
          Module1.DeleteScalar(ptr2, 1u);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            context.Dispose();
          }
        }
        // The finalizer path reaches only this call and leaves the context alone.
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle21 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record085 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record085* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle21()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The context is disposed only when disposing is true.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class ThumbnailFilterInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSThumbnailFilterInfo owned by this handle.
      /// </summary>
      private unsafe SiSThumbnailFilterInfo* toPtr;
      private readonly marshal_context context;

      ~ThumbnailFilterInfoHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Released even if ReleaseNative throws, because it sits in the finally block.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle23 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record078 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record078* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle23()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Explicit-path disposal of the context.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class ThumbnailModifyInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSThumbnailModifyInfo owned by this handle.
      /// </summary>
      private unsafe SiSThumbnailModifyInfo* toPtr;
      private readonly marshal_context context;

      ~ThumbnailModifyInfoHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The finally block ties context disposal to every explicit dispose.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle25 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record080 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record080* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle25()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context once the native release has been attempted.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class ThumbnailOptionsInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSThumbnailOptionsInfo owned by this handle.
      /// </summary>
      private unsafe SiSThumbnailOptionsInfo* toPtr;
      private readonly marshal_context context;

      ~ThumbnailOptionsInfoHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Context disposal happens on the explicit path only.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle27 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record081 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record081* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle27()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Runs even when the native free fails.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class AcqAddAreaInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSAcqAddAreaInfo owned by this handle.
      /// </summary>
      private unsafe SiSAcqAddAreaInfo* toPtr;
      private readonly marshal_context context;

      ~AcqAddAreaInfoHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The context is disposed after the record is freed, and only from Dispose().
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle29 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a NativeRecord29 released through ReleaseNative.
      /// </summary>
      private unsafe NativeRecord29* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle29()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Explicit-path disposal of the paired context.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class ThumbnailSelectInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to the SiSThumbnailSelectInfo owned by this handle.
      /// </summary>
      private unsafe SiSThumbnailSelectInfo* toPtr;
      private readonly marshal_context context;

      ~ThumbnailSelectInfoHandle()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context whether or not ReleaseNative throws.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle31 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record082 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record082* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle31()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Context disposal happens only when disposing is true.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    /// <summary>
    /// Owns one SiSMaterialClassInfo record, freed by a single DeleteScalar call.
    /// </summary>
    internal class MaterialClassInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Cleared by ReleaseNative after the record has been freed.
      /// </summary>
      private unsafe SiSMaterialClassInfo* toPtr;
      private readonly marshal_context context;

      ~MaterialClassInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Frees at most once: the null check turns later calls into no-ops.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSMaterialClassInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSMaterialClassInfo* ptr2 = ptr;
          Module1.DeleteScalar(ptr2, 1u);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Context disposal on the explicit path.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle33 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record037 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record037* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle33()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context even on a failed native release.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    /// <summary>
    /// Owns one SiSShadeGroupInfo record, freed by a single DeleteScalar call.
    /// </summary>
    internal class ShadeGroupInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Null once the record has been released.
      /// </summary>
      private unsafe SiSShadeGroupInfo* toPtr;
      private readonly marshal_context context;

      ~ShadeGroupInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// Same single-call release as the other DeleteScalar handles, guarded by the null check and
      /// followed by clearing the pointer.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSShadeGroupInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSShadeGroupInfo* ptr2 = ptr;
          Module1.DeleteScalar(ptr2, 1u);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The context is disposed only from Dispose().
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle35 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record070 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record070* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle35()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Runs after the native release on the explicit path.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    /// <summary>
    /// Owns one SiSShadeGuideInfo record, freed by a single DeleteScalar call.
    /// </summary>
    internal class ShadeGuideInfoHandle : context_node_base, IDisposable
    {
      /// <summary>
      /// Non-null while the handle still owns the record.
      /// </summary>
      private unsafe SiSShadeGuideInfo* toPtr;
      private readonly marshal_context context;

      ~ShadeGuideInfoHandle()
      {
        Dispose(false);
      }

      /// <summary>
      /// After the first successful call toPtr is null, so a later call from either dispose path
      /// frees nothing.
      /// </summary>
      private unsafe void ReleaseNative()
      {
        SiSShadeGuideInfo* ptr = toPtr;
        if (ptr != null)
        {
          SiSShadeGuideInfo* ptr2 = ptr;
          Module1.DeleteScalar(ptr2, 1u);
          toPtr = null;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // Disposes the context on the explicit path even if the free throws.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
    internal partial class NativeBufferHandle37 : context_node_base, IDisposable
    {
      /// <summary>
      /// Pointer to a Padded32Record071 released through ReleaseNative.
      /// </summary>
      private unsafe Padded32Record071* toPtr;
      private readonly marshal_context context;

      ~NativeBufferHandle37()
      {
        Dispose(false);
      }

      [HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
        if (disposing)
        {
          try
          {
            ReleaseNative();
            return;
          }
          finally
          {
            // The context is released only when a caller disposes explicitly.
            context.Dispose();
          }
        }
        ReleaseNative();
      }

      public void Dispose()
      {
        Dispose(true);
        // Removes the pending finalizer once the explicit dispose has completed.
        GC.SuppressFinalize(this);
      }
    }
  }
}
