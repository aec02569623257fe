using System;
using System.Numerics;
using System.Runtime.InteropServices;
using BraroTec.Ppk.CommonImaging;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// Typed routines behind CBasic, CAdvanced and CStatistics, and the helpers that the other
    /// routine classes share: memory, pixel layout, edge-clamped reads and the store rule.
    /// </summary>
    internal static unsafe class Module1
    {
        /// <summary>
        /// Returns unmanaged memory of the given size; delete gives it back.
        /// </summary>
        internal static void* apm(ulong bytes) => NativeMemory.Alloc((nuint)bytes);

        internal static void delete(void* ptr) => NativeMemory.Free(ptr);

        /// <summary>
        /// Elements per pixel of a pixel type.
        /// </summary>
        internal static int Channels(VariableType type) => type switch
        {
            VariableType.COMPLEX64 => 2,
            VariableType.RGB48 or VariableType.RGBA32 => 3,
            VariableType.BGR24 or VariableType.ARGB32 => 4,
            _ => 1,
        };

        internal static long Elements(ProcessDescriptor var) => (long)var.width * var.height * Channels(var.type);

        /// <summary>
        /// Stores a computed value: integer types are rounded to nearest and saturated, a float
        /// keeps the value as computed.
        /// </summary>
        internal static T Store<T>(double v) where T : unmanaged, INumber<T>
            => typeof(T) == typeof(float) ? T.CreateTruncating(v) : T.CreateSaturating(Math.Round(v, MidpointRounding.AwayFromZero));

        /// <summary>
        /// One number per pixel: the value of a single channel, the mean of 3 or 4 channels, or
        /// the magnitude of a COMPLEX64 pixel.
        /// </summary>
        internal static double Intensity<T>(T* pixel, VariableType type) where T : unmanaged, INumber<T>
        {
            int ch = Channels(type);
            double sum = 0;
            for (int c = 0; c < ch; c++)
            {
                double v = double.CreateTruncating(pixel[c]);
                sum += type == VariableType.COMPLEX64 ? v * v : v;
            }
            return type == VariableType.COMPLEX64 ? Math.Sqrt(sum) : sum / ch;
        }

        private static double IntensityOf<T>(T* src, ProcessDescriptor var, long pixel) where T : unmanaged, INumber<T>
            => Intensity(src + pixel * Channels(var.type), var.type);

        /// <summary>
        /// Mean of all elements from pixel firstPixel on; for COMPLEX64 the mean magnitude.
        /// </summary>
        private static double Average<T>(T* src, long firstPixel, ProcessDescriptor var) where T : unmanaged, INumber<T>
        {
            long pixels = (long)var.width * var.height;
            double sum = 0;
            for (long p = firstPixel; p < pixels; p++)
            {
                sum += IntensityOf(src, var, p);
            }
            return pixels > firstPixel ? sum / (pixels - firstPixel) : 0;
        }

        /// <summary>
        /// Intensity-weighted centroid; a total intensity of 0 gives (0, 0).
        /// </summary>
        private static PointDouble GravityCenter<T>(T* src, long firstPixel, ProcessDescriptor var) where T : unmanaged, INumber<T>
        {
            double sum = 0, sx = 0, sy = 0;
            for (long p = firstPixel; p < (long)var.width * var.height; p++)
            {
                double v = IntensityOf(src, var, p);
                sum += v;
                sx += p % var.width * v;
                sy += p / var.width * v;
            }
            return sum == 0 ? new PointDouble() : new PointDouble { X = sx / sum, Y = sy / sum };
        }

        /// <summary>
        /// Mean position of all pixels whose intensity equals the maximum.
        /// </summary>
        private static PointDouble MaximumCenter<T>(T* src, long firstPixel, ProcessDescriptor var) where T : unmanaged, INumber<T>
        {
            double max = double.NegativeInfinity, sx = 0, sy = 0;
            long count = 0;
            for (long p = firstPixel; p < (long)var.width * var.height; p++)
            {
                double v = IntensityOf(src, var, p);
                if (v > max)
                {
                    max = v;
                    sx = sy = count = 0;
                }
                if (v == max)
                {
                    sx += p % var.width;
                    sy += p / var.width;
                    count++;
                }
            }
            return count == 0 ? new PointDouble() : new PointDouble { X = sx / count, Y = sy / count };
        }

        internal static double amy(byte* src, long firstPixel, ProcessDescriptor var) => Average(src, firstPixel, var);
        internal static double amz(ushort* src, long firstPixel, ProcessDescriptor var) => Average(src, firstPixel, var);
        internal static double ana(float* src, long firstPixel, ProcessDescriptor var) => Average(src, firstPixel, var);
        internal static PointDouble anb(byte* src, long firstPixel, ProcessDescriptor var) => GravityCenter(src, firstPixel, var);
        internal static PointDouble anc(ushort* src, long firstPixel, ProcessDescriptor var) => GravityCenter(src, firstPixel, var);
        internal static PointDouble ane(float* src, long firstPixel, ProcessDescriptor var) => GravityCenter(src, firstPixel, var);
        internal static PointDouble anf(byte* src, long firstPixel, ProcessDescriptor var) => MaximumCenter(src, firstPixel, var);
        internal static PointDouble ang(ushort* src, long firstPixel, ProcessDescriptor var) => MaximumCenter(src, firstPixel, var);
        internal static PointDouble anh(float* src, long firstPixel, ProcessDescriptor var) => MaximumCenter(src, firstPixel, var);
    }
}
