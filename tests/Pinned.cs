using System;
using System.Linq;
using System.Runtime.InteropServices;

static class Pinned
{
    /// <summary>
    /// Pins the arrays for the call and hands their addresses on, in order.
    /// </summary>
    public static void With(Action<IntPtr[]> call, params Array[] arrays)
    {
        GCHandle[] handles = arrays.Select(a => GCHandle.Alloc(a, GCHandleType.Pinned)).ToArray();
        try
        {
            call(handles.Select(h => h.AddrOfPinnedObject()).ToArray());
        }
        finally
        {
            foreach (GCHandle h in handles)
            {
                h.Free();
            }
        }
    }
}
