/*
 * Runs a small demonstration on a 4 × 3 byte image: prints three statistics of it, then converts
 * it to the complex form and back into a second buffer and prints that buffer.
 */
using System;
using System.Runtime.InteropServices;
using BraroTec.Ppk.CommonImaging;
using BraroTec.PpkCpp.CpuProcessing;

// A 4 x 3 8-bit image, pinned so that its address stays fixed while the library works on it.
byte[] image =
{
    0, 10, 20, 0,
    10, 90, 40, 10,
    0, 20, 90, 0,
};
byte[] back = new byte[image.Length];
// Sized for two floats per pixel of the byte image.
float[] complex = new float[image.Length * 2];
// Each array stays pinned until the finally block frees its handle, so the addresses passed as
// IntPtr remain valid for every call in between.
GCHandle imageHandle = GCHandle.Alloc(image, GCHandleType.Pinned);
GCHandle backHandle = GCHandle.Alloc(back, GCHandleType.Pinned);
GCHandle complexHandle = GCHandle.Alloc(complex, GCHandleType.Pinned);
try
{
    var var = new ProcessDescriptor { type = VariableType.BYTE, width = 4, height = 3 };
    IntPtr src = imageHandle.AddrOfPinnedObject();

    Console.WriteLine($"Average: {CStatistics.Average(src, var)}");
    PointDouble gravity = CStatistics.GravityCenter(src, var);
    Console.WriteLine($"GravityCenter: ({gravity.X:0.###}, {gravity.Y:0.###})");
    PointDouble maximum = CStatistics.MaximumCenter(src, var);
    Console.WriteLine($"MaximumCenter: ({maximum.X}, {maximum.Y})");

    CConversions.Image2Complex(src, complexHandle.AddrOfPinnedObject(), var, var.width, var.height);
    CConversions.Complex2Image(complexHandle.AddrOfPinnedObject(), backHandle.AddrOfPinnedObject(), var, var.width, var.height);
    Console.WriteLine($"Round trip: {string.Join(" ", back)}");
}
finally
{
    imageHandle.Free();
    backHandle.Free();
    complexHandle.Free();
}
