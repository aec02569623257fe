using System;
using System.Numerics;
using System.Runtime.InteropServices;
using BraroTec.Ppk.CommonImaging;
using static BraroTec.PpkCpp.CpuProcessing.Module1;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// Converts images to and from a complex buffer of two floats a pixel, re then im. The caller's
    /// pointer type for the complex buffer is only a carrier; it is read and written as floats.
    /// </summary>
    internal static unsafe class NativeConversions
    {
        /// <summary>
        /// Clears the ComplexWidth × ComplexHeight buffer dst, then puts every pixel inside both
        /// sizes into it: its intensity in re and 0 in im, or re and im of a COMPLEX64 pixel.
        /// </summary>
        private static void ToComplex<T>(T* src, float* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) where T : unmanaged, INumber<T>
        {
            NativeMemory.Clear(dst, (nuint)((long)ComplexWidth * ComplexHeight * 2 * sizeof(float)));
            int ch = Channels(var.type);
            bool complex = var.type == VariableType.COMPLEX64;
            for (int y = 0; y < Math.Min(var.height, ComplexHeight); y++)
            {
                for (int x = 0; x < Math.Min(var.width, ComplexWidth); x++)
                {
                    T* pixel = src + ((long)y * var.width + x) * ch;
                    float* d = dst + ((long)y * ComplexWidth + x) * 2;
                    d[0] = complex ? float.CreateTruncating(pixel[0]) : (float)Intensity(pixel, var.type);
                    d[1] = complex ? float.CreateTruncating(pixel[1]) : 0;
                }
            }
        }

        /// <summary>
        /// The inverse of ToComplex: every channel of a pixel takes re (a COMPLEX64 pixel re and
        /// im); pixels outside the complex size become 0.
        /// </summary>
        private static void FromComplex<T>(float* src, T* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) where T : unmanaged, INumber<T>
        {
            int ch = Channels(var.type);
            for (int y = 0; y < var.height; y++)
            {
                for (int x = 0; x < var.width; x++)
                {
                    float* s = src + ((long)y * ComplexWidth + x) * 2;
                    bool inside = x < ComplexWidth && y < ComplexHeight;
                    for (int c = 0; c < ch; c++)
                    {
                        dst[((long)y * var.width + x) * ch + c] = inside ? Store<T>(s[var.type == VariableType.COMPLEX64 ? c : 0]) : T.Zero;
                    }
                }
            }
        }

        internal static void ByteToComplex(byte* src, byte* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) => ToComplex(src, (float*)dst, var, ComplexWidth, ComplexHeight);
        internal static void UInt16ToComplex(ushort* src, ushort* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) => ToComplex(src, (float*)dst, var, ComplexWidth, ComplexHeight);
        internal static void SingleToComplex(float* src, float* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) => ToComplex(src, dst, var, ComplexWidth, ComplexHeight);
        internal static void ComplexToByte(byte* src, byte* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) => FromComplex((float*)src, dst, var, ComplexWidth, ComplexHeight);
        internal static void ComplexToUInt16(ushort* src, ushort* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) => FromComplex((float*)src, dst, var, ComplexWidth, ComplexHeight);
        internal static void ComplexToSingle(float* src, float* dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight) => FromComplex(src, dst, var, ComplexWidth, ComplexHeight);
    }
}
