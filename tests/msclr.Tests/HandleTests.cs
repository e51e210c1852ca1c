using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using msclr.interop;
using VelleVan.Consts;
using Xunit;

namespace msclr.Tests
{
  // The handles are internal and have no constructor that sets their record, so each test gives
  // every handle a record allocated with Marshal and a context from outside.
  public class HandleTests
  {
    private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.NonPublic;

    private static readonly Type[] Handles = typeof(EUserNotificationAction).Assembly.GetTypes()
      .Where(t => t.IsSubclassOf(typeof(context_node_base))).ToArray();

    // Reads or writes the private toPtr field. Mono's FieldInfo cannot handle pointer fields, so
    // this goes through IL.
    private static IntPtr Record(object handle, IntPtr? value = null)
    {
      var field = handle.GetType().GetField("toPtr", Instance);
      var method = new DynamicMethod("", typeof(IntPtr), new[] { typeof(object), typeof(IntPtr) },
        typeof(HandleTests).Module, true);
      var il = method.GetILGenerator();
      il.Emit(OpCodes.Ldarg_0);
      il.Emit(OpCodes.Castclass, handle.GetType());
      if (value.HasValue)
      {
        il.Emit(OpCodes.Dup);
        il.Emit(OpCodes.Ldarg_1);
        il.Emit(OpCodes.Stfld, field);
      }
      il.Emit(OpCodes.Ldfld, field);
      il.Emit(OpCodes.Ret);
      return (IntPtr)method.Invoke(null, new object[] { handle, value ?? IntPtr.Zero });
    }

    private static object Create(Type type, marshal_context context)
    {
      var handle = Activator.CreateInstance(type, true);
      var size = Marshal.SizeOf(type.GetField("toPtr", Instance).FieldType.GetElementType());
      Record(handle, Marshal.AllocHGlobal(size));
      type.GetField("context", Instance).SetValue(handle, context);
      return handle;
    }

    [Fact]
    public void DisposeFreesEveryRecordOnce()
    {
      Assert.Equal(112, Handles.Length);
      foreach (var type in Handles)
      {
        var handle = (IDisposable)Create(type, new marshal_context());
        handle.Dispose();
        Assert.Equal(IntPtr.Zero, Record(handle));
        // A second Dispose finds no record and must not free it again.
        handle.Dispose();
      }
    }

    [Fact]
    public void FinalizerPathFreesTheRecordWithoutTouchingTheContext()
    {
      foreach (var type in Handles)
      {
        var handle = Create(type, null);
        type.GetMethod("Dispose", Instance, null, new[] { typeof(bool) }, null)
          .Invoke(handle, new object[] { false });
        Assert.Equal(IntPtr.Zero, Record(handle));
        GC.SuppressFinalize(handle);
      }
    }
  }
}
