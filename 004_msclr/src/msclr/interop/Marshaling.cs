/*
 * Wraps native records in disposable managed handles, one class per record type, each holding a
 * pointer field toPtr and a marshal_context. Every class uses the same dispose shape: Dispose()
 * calls Dispose(true) and then GC.SuppressFinalize, Dispose(true) releases the native record
 * through FreeNative and then disposes the context in a finally block, and Dispose(false) calls
 * FreeNative only. Most FreeNative methods in this file check toPtr for null, release the record's
 * contents with a Module1 destroy call, free its memory with Module1.delete, and then clear toPtr.
 * AcqAreaInfoHandle instead releases its record with a single DeleteAcqAreaInfo call.
 */
using System;
using msclr.interop;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace msclr.interop
{
internal partial class GenericNativeHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Native record owned by this object. Both Dispose branches call FreeNative, so it is released on an
  /// explicit Dispose and on the finalizer path alike.
  /// </summary>
  private unsafe NativeBuffer *toPtr;
  /// <summary>
  /// Readonly, so the reference is fixed after construction. Only the disposing branch disposes it,
  /// and that happens after FreeNative, inside a finally.
  /// </summary>
  private readonly marshal_context context;

  /// <summary>
  /// On the .NET Framework, this attribute opts the method in to handling corrupted-state
  /// exceptions, such as access violations raised by native code. The bool parameter is marshaled
  /// as a one-byte value (UnmanagedType.U1).
  /// </summary>
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    // disposing is true when the call comes from the public Dispose(). The false branch leaves the
    // context alone because, under the standard dispose pattern, other managed objects may already
    // be finalized when disposing is false.
    if ( disposing )
    {
      try
      {
        // The native record is released first. If this call throws, the finally still disposes the
        // context, and the exception then continues to the caller.
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  /// <summary>
  /// Public entry point. It runs the full release with disposing set to true, then tells the GC
  /// that this object needs no finalization.
  /// </summary>
  public void Dispose ()
  {
    Dispose ( true );
    // Reached only when Dispose(true) returns normally. If FreeNative or the context's Dispose
    // throws, the exception leaves before this line, and finalization is not suppressed.
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSRestorationElementSelectorInfo. Its contents are released by DestroyRestorationElementSelectorInfo and its memory by
/// delete.
/// </summary>
internal class ElementSelectorInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Holds null once the record is released or if no record was ever assigned. FreeNative tests
  /// this before making either native call.
  /// </summary>
  private unsafe SiSRestorationElementSelectorInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSRestorationElementSelectorInfo * valueToDelete;

    // Example: calling FreeNative twice runs the destroy and delete calls only the first time,
    // because the second call finds toPtr null.
    if ( toPtr != null )
    {
      // The native calls receive this local copy, while toPtr keeps the same address until it is
      // cleared below.
      valueToDelete = toPtr;
      // Must run before delete, because it works on the record's contents. Reversing the order
      // would hand freed memory to DestroyRestorationElementSelectorInfo.
      Module1.DestroyRestorationElementSelectorInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      // Cleared only after both calls return. If DestroyRestorationElementSelectorInfo or delete throws, toPtr still points at the
      // record.
      toPtr = null;
    }
  }
  /// <summary>
  /// Same two-branch shape as every handle in this file. Only disposing = true reaches the context.
  /// </summary>
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // With disposing false, the only step is releasing the SiSRestorationElementSelectorInfo
      // through FreeNative.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    // Runs after both the record and the context have been released.
    GC.SuppressFinalize ( this );
    }
}

internal partial class OpaqueNativeHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe ScratchBuffer *toPtr;
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSMaterial. DestroyMaterial releases its contents before delete frees the memory, and a cleared
/// toPtr makes repeated calls do nothing.
/// </summary>
internal class MaterialInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null when nothing is owned. FreeNative is the only code here that clears it.
  /// </summary>
  private unsafe SiSMaterial *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSMaterial * valueToDelete;

    // A handle that never received a material has toPtr null here, and releasing it makes no
    // native call.
    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Receives the record while its memory is still allocated; delete on the next line frees it.
      Module1.DestroyMaterial ( valueToDelete );
      Module1.delete ( valueToDelete );
      // Reached only if both native calls return. After this, FreeNative and both Dispose paths
      // make no further native calls for this record.
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        // FreeNative releases the material before the finally block disposes the context.
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    // Example: a using block ending on this handle arrives here, frees the SiSMaterial and the
    // context, then suppresses finalization.
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class BufferNativeHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe VertexBuffer *toPtr;
  /// <summary>
  /// Disposed only after FreeNative has run on the VertexBuffer pointer, and only when disposing is
  /// true.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    // True from Dispose(), false from any other caller that passes false. The two branches differ
    // only in whether the context is disposed.
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releasing toPtr is the one step both branches share, so the native buffer is released
      // however this method is entered.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class MillModeInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe SiSMillModeInfo *toPtr;
  /// <summary>
  /// Paired with toPtr. The SiSMillModeInfo is released first and this context second, on the
  /// disposing branch only.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    // Example: Dispose() passes true, so FreeNative runs and then the context is disposed, even if
    // FreeNative throws.
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    // Skipped if Dispose(true) throws.
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeBlockHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe ExtentBlock *toPtr;
  /// <summary>
  /// Untouched when disposing is false. Only the disposing branch disposes it.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Only the ExtentBlock pointer is released on this branch.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSMillOptionsInfo. DestroyMillOptionsInfo runs before delete, and a cleared toPtr makes a second release
/// do nothing.
/// </summary>
internal class MillOptionsInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Cleared to null by FreeNative after a successful release.
  /// </summary>
  private unsafe SiSMillOptionsInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSMillOptionsInfo * valueToDelete;

    // A null pointer means there is nothing to release, so the method returns without any native
    // call.
    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Releases the options record's contents while the record itself is still allocated.
      Module1.DestroyMillOptionsInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      // Clearing here makes a repeated Dispose skip both native calls.
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeRecordHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe CounterBlock *toPtr;
  /// <summary>
  /// Released in the finally after the CounterBlock, so it is disposed whether or not FreeNative
  /// throws.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        // Runs first on the disposing branch. An exception here still lets the finally dispose the
        // context.
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeIndexHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe IndexBlock *toPtr;
  /// <summary>
  /// Only Dispose(true) disposes this context, and always after the IndexBlock is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // The context stays undisposed on this path; only the IndexBlock is released.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class RestorationTypeInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe SiSRestorationTypeInfo *toPtr;
  /// <summary>
  /// Disposed on the disposing branch, after the SiSRestorationTypeInfo record is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // FreeNative alone. This branch makes no call on the context.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeSlotHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe OutputBlock *toPtr;
  /// <summary>
  /// Disposed only when disposing is true, after the OutputBlock is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  /// <summary>
  /// Runs the release with disposing set to true, then suppresses finalization for this handle.
  /// </summary>
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSThumbnailInfo. DestroyThumbnailInfo runs before delete, and a cleared toPtr makes a second release do
/// nothing.
/// </summary>
internal class ThumbnailInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null once FreeNative has released the thumbnail record.
  /// </summary>
  private unsafe SiSThumbnailInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSThumbnailInfo * valueToDelete;

    // No record means no native call, which covers both a never-assigned handle and an
    // already-released one.
    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      Module1.DestroyThumbnailInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      // Set only after DestroyThumbnailInfo and delete both return.
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeCellHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe StreamBlock *toPtr;
  /// <summary>
  /// Released after the StreamBlock pointer, and only on the disposing branch.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Only the StreamBlock is released here; the context is left alone.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class ToothInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe SiSToothInfo *toPtr;
  /// <summary>
  /// Disposed only on the disposing branch, after the SiSToothInfo record.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases the tooth record through FreeNative and nothing else.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeTokenHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe DescriptorBlock *toPtr;
  /// <summary>
  /// Disposed in the finally after the DescriptorBlock is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    // Passes true, so both the DescriptorBlock and the context are released before finalization is
    // suppressed.
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSToolAidItemInfo. DestroyToolAidItemInfo runs before delete. ToolAidAdminItemInfoHandle uses the same
/// DestroyToolAidItemInfo call.
/// </summary>
internal class ToolAidItemInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released by FreeNative. The same destroy routine also serves the admin item handle through a
  /// pointer cast.
  /// </summary>
  private unsafe SiSToolAidItemInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSToolAidItemInfo * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Releases the item's contents before delete frees the record's memory.
      Module1.DestroyToolAidItemInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      // Afterwards, a second FreeNative finds null and makes no native call.
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeProbeHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe WorkItem *toPtr;
  /// <summary>
  /// Disposed only when disposing is true, after the WorkItem is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // The WorkItem is the only thing released on this path.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSBagelItemInfo. DestroyBagelItemInfo runs before delete, and a cleared toPtr makes a second release do
/// nothing.
/// </summary>
internal class BagelItemInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null after release. FreeNative tests it before any native call.
  /// </summary>
  private unsafe SiSBagelItemInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSBagelItemInfo * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Works on the record's contents, so it has to run while the record's memory is still
      // allocated.
      Module1.DestroyBagelItemInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      // Cleared only after both native calls succeed.
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeUnitHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe QueueNode *toPtr;
  /// <summary>
  /// Disposed on the disposing branch only, following the QueueNode release.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases the QueueNode without touching the context.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSToolAidAdminItemInfo but releases its contents with DestroyToolAidItemInfo, the same call
/// ToolAidItemInfoHandle uses.
/// </summary>
internal class ToolAidAdminItemInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Typed as the admin record, although its contents are released through the non-admin destroy
  /// routine.
  /// </summary>
  private unsafe SiSToolAidAdminItemInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSToolAidAdminItemInfo * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // The cast reinterprets the address so it fits DestroyToolAidItemInfo's parameter type. The
      // admin-typed pointer itself is what delete receives next.
      Module1.DestroyToolAidItemInfo ( ( SiSToolAidItemInfo * ) ( valueToDelete ) );
      Module1.delete ( valueToDelete );
      // Cleared after both calls, so repeated releases skip the cast and the native calls.
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeChannelHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe ChannelBlock *toPtr;
  /// <summary>
  /// Disposed only after the ChannelBlock, on the disposing branch.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases the ChannelBlock alone.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSAcqAreaInfo and releases it with a single DeleteAcqAreaInfo call, not the
/// destroy-then-delete pair used by the other FreeNative methods here.
/// </summary>
internal class AcqAreaInfoHandle : context_node_base , IDisposable
{
  private unsafe SiSAcqAreaInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    // Local copy handed to DeleteAcqAreaInfo. toPtr is cleared only after that call returns.
    SiSAcqAreaInfo * ptrToDelete;

    if ( toPtr != null )
    {
      ptrToDelete = toPtr;
      // No delete follows. DeleteAcqAreaInfo with 1u is the only release step, and toPtr is cleared right after
      // it. Adding a delete here would release the record a second time.
      Module1.DeleteAcqAreaInfo ( ptrToDelete, 1u );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    // Same as the other handles: the true branch adds the context disposal to the single-call
    // record release.
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeFrameHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe GroupBlock *toPtr;
  /// <summary>
  /// Disposed on the disposing branch, after the GroupBlock is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Only the GroupBlock is released here.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSConfigOptionInfo. DestroyConfigOptionInfo runs before delete, and a cleared toPtr makes a second release
/// do nothing.
/// </summary>
internal class ConfigOptionInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null once released, which makes FreeNative a no-op afterwards.
  /// </summary>
  private unsafe SiSConfigOptionInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSConfigOptionInfo * valueToDelete;

    // Skips both native calls when there is no record to release.
    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Releases the record's contents first; delete then frees the record itself.
      Module1.DestroyConfigOptionInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeProfileHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe MemoryBlock *toPtr;
  /// <summary>
  /// Disposed only when disposing is true, after the MemoryBlock.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases the MemoryBlock without disposing the context.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSAcqLiveViewOptionInfo. DestroyAcqLiveViewOptionInfo runs before delete, and a cleared toPtr makes a second
/// release do nothing.
/// </summary>
internal class AcqLiveViewOptionInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Cleared to null after both native release calls complete.
  /// </summary>
  private unsafe SiSAcqLiveViewOptionInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSAcqLiveViewOptionInfo * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Runs before delete, while the live-view options record is still valid memory.
      Module1.DestroyAcqLiveViewOptionInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeSpanHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe ReaderBlock *toPtr;
  /// <summary>
  /// Disposed in the finally after the ReaderBlock is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // The ReaderBlock is released; the context is not.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSConfigBlueCamInfo. DestroyConfigBlueCamInfo runs before delete, and a cleared toPtr makes a second
/// release do nothing.
/// </summary>
internal class ConfigBlueCamInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null after release, or when no record was assigned.
  /// </summary>
  private unsafe SiSConfigBlueCamInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSConfigBlueCamInfo * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Releases the contents before the next line frees the record.
      Module1.DestroyConfigBlueCamInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeGroupHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe SessionBlock *toPtr;
  /// <summary>
  /// Disposed only on the disposing branch, after the SessionBlock.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases only the SessionBlock.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSSidePanelItemInfo. DestroySidePanelItemInfo runs before delete, and a cleared toPtr makes a second
/// release do nothing.
/// </summary>
internal class SidePanelItemInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null once FreeNative has run to completion.
  /// </summary>
  private unsafe SiSSidePanelItemInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSSidePanelItemInfo * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Works on the record's contents, so it precedes delete.
      Module1.DestroySidePanelItemInfo ( valueToDelete );
      Module1.delete ( valueToDelete );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeLinkHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe FrameBlock *toPtr;
  /// <summary>
  /// Disposed after the FrameBlock, and only when disposing is true.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Only the FrameBlock is released on this path.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeStackHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe ViewBlock *toPtr;
  /// <summary>
  /// Disposed on the disposing branch, following the ViewBlock release.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases the ViewBlock and leaves the context alone.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSConfigInEosBlueInfo. DestroyConfigInEosBlueInfo runs before delete, and a cleared toPtr makes a second
/// release do nothing.
/// </summary>
internal class ConfigInEosBlueInfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Null after a completed release, so later calls find nothing to free.
  /// </summary>
  private unsafe SiSConfigInEosBlueInfo *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSConfigInEosBlueInfo * ptrToDelete;

    if ( toPtr != null )
    {
      ptrToDelete = toPtr;
      // Releases the record's contents while its memory is still allocated.
      Module1.DestroyConfigInEosBlueInfo ( ptrToDelete );
      Module1.delete ( ptrToDelete );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeQueueHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe VolumeBlock *toPtr;
  /// <summary>
  /// Disposed only when disposing is true, after the VolumeBlock.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Only the VolumeBlock is released here.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

/// <summary>
/// Owns one SiSConfigInEos2Info. DestroyConfigInEos2Info runs before delete, and a cleared toPtr makes a second release
/// do nothing.
/// </summary>
internal class ConfigInEos2InfoHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Cleared by FreeNative after both native calls return.
  /// </summary>
  private unsafe SiSConfigInEos2Info *toPtr;
  private readonly marshal_context context;

  private unsafe void FreeNative ()
  {
    SiSConfigInEos2Info * valueToDelete;

    if ( toPtr != null )
    {
      valueToDelete = toPtr;
      // Must run before delete, while the record is still allocated.
      Module1.DestroyConfigInEos2Info ( valueToDelete );
      Module1.delete ( valueToDelete );
      toPtr = null;
    }
  }
  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    GC.SuppressFinalize ( this );
    }
}

internal partial class NativeRingHandle : context_node_base , IDisposable
{
  /// <summary>
  /// Released through FreeNative on both Dispose paths.
  /// </summary>
  private unsafe BitmapBlock *toPtr;
  /// <summary>
  /// Disposed in the finally after the BitmapBlock is released.
  /// </summary>
  private readonly marshal_context context;

  [HandleProcessCorruptedStateExceptions]
  protected virtual void Dispose ( [MarshalAs (UnmanagedType.U1)] bool disposing )
  {
    if ( disposing )
    {
      try
      {
        FreeNative ();
      }
      finally
      {
        ( ( IDisposable ) ( context ) ).Dispose ();
      }
    }
    else
    {
      // Releases the BitmapBlock and does not dispose the context.
      FreeNative ();
    }
  }
  public void Dispose ()
  {
    Dispose ( true );
    // Suppresses finalization only after the BitmapBlock and the context have both been released.
    GC.SuppressFinalize ( this );
    }
}
}
