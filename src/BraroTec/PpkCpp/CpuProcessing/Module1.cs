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
        internal static void* new_array(ulong bytes) => NativeMemory.Alloc((nuint)bytes);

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
        /// Element i of src, or 0 where src is null.
        /// </summary>
        internal static double Read<T>(T* src, long i) where T : unmanaged, INumber<T> => src == null ? 0 : double.CreateTruncating(src[i]);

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

        /// <summary>
        /// The offset in elements of pixel (x, y); a position outside the image takes the nearest
        /// edge pixel.
        /// </summary>
        internal static long Offset(ProcessDescriptor var, int x, int y)
            => ((long)Math.Clamp(y, 0, var.height - 1) * var.width + Math.Clamp(x, 0, var.width - 1)) * Channels(var.type);

        /// <summary>
        /// Reads channel c of pixel (x, y), edge clamped as Offset.
        /// </summary>
        internal static double At<T>(T* img, ProcessDescriptor var, int x, int y, int c) where T : unmanaged, INumber<T>
            => double.CreateTruncating(img[Offset(var, x, y) + c]);

        /// <summary>
        /// Writes every element (x, y, c) of dst as value(x, y, c).
        /// </summary>
        internal static void Fill<T>(T* dst, ProcessDescriptor var, Func<int, int, int, double> value) where T : unmanaged, INumber<T>
        {
            int ch = Channels(var.type);
            for (int y = 0; y < var.height; y++)
            {
                for (int x = 0; x < var.width; x++)
                {
                    for (int c = 0; c < ch; c++)
                    {
                        dst[((long)y * var.width + x) * ch + c] = Store<T>(value(x, y, c));
                    }
                }
            }
        }

        /// <summary>
        /// dst = src + Strength × (filter − src), computed as (1 − Strength) · src + Strength · filter
        /// so that 1 gives the filtered value and 0 leaves src exactly.
        /// </summary>
        internal static void Blend<T>(T* src, T* dst, ProcessDescriptor var, double Strength, Func<int, int, int, double> filter) where T : unmanaged, INumber<T>
            => Fill(dst, var, (x, y, c) => (1 - Strength) * At(src, var, x, y, c) + Strength * filter(x, y, c));

        /// <summary>
        /// gx² + gy² at (x, y) from central differences, gx = (I(x+1) − I(x−1)) / 2; read(dx, dy)
        /// gives the value at that offset.
        /// </summary>
        internal static double GradientSquared(Func<int, int, double> read)
        {
            double gx = (read(1, 0) - read(-1, 0)) / 2, gy = (read(0, 1) - read(0, -1)) / 2;
            return gx * gx + gy * gy;
        }

        /// <summary>
        /// Separable Gaussian per channel, kernel radius ⌈3σ⌉, weights normalised to 1; tmp holds
        /// the horizontal pass of one channel. σ ≤ 0 copies src to dst.
        /// </summary>
        internal static void Gauss<T>(T* src, T* dst, float* tmp, float sigma, ProcessDescriptor var) where T : unmanaged, INumber<T>
        {
            int w = var.width, h = var.height, ch = Channels(var.type);
            if (sigma <= 0)
            {
                long bytes = Elements(var) * sizeof(T);
                Buffer.MemoryCopy(src, dst, bytes, bytes);
                return;
            }
            int r = (int)Math.Ceiling(3 * sigma);
            double* k = (double*)new_array((ulong)(2 * r + 1) * sizeof(double));
            double total = 0;
            for (int i = -r; i <= r; i++)
            {
                total += k[i + r] = Math.Exp(-i * i / (2.0 * sigma * sigma));
            }
            for (int i = 0; i <= 2 * r; i++)
            {
                k[i] /= total;
            }
            for (int c = 0; c < ch; c++)
            {
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        double sum = 0;
                        for (int i = -r; i <= r; i++)
                        {
                            sum += k[i + r] * At(src, var, x + i, y, c);
                        }
                        tmp[(long)y * w + x] = (float)sum;
                    }
                }
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        double sum = 0;
                        for (int i = -r; i <= r; i++)
                        {
                            sum += k[i + r] * tmp[(long)Math.Clamp(y + i, 0, h - 1) * w + x];
                        }
                        dst[((long)y * w + x) * ch + c] = Store<T>(sum);
                    }
                }
            }
            delete(k);
        }

        internal static void Gauss_8u(byte* src, byte* dst, float* tmp, float sigma, ProcessDescriptor var) => Gauss(src, dst, tmp, sigma, var);
        internal static void Gauss_16u(ushort* src, ushort* dst, float* tmp, float sigma, ProcessDescriptor var) => Gauss(src, dst, tmp, sigma, var);
        internal static void Gauss_32f(float* src, float* dst, float* tmp, float sigma, ProcessDescriptor var) => Gauss(src, dst, tmp, sigma, var);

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

        internal static double Average_8u(byte* src, long firstPixel, ProcessDescriptor var) => Average(src, firstPixel, var);
        internal static double Average_16u(ushort* src, long firstPixel, ProcessDescriptor var) => Average(src, firstPixel, var);
        internal static double Average_32f(float* src, long firstPixel, ProcessDescriptor var) => Average(src, firstPixel, var);
        internal static PointDouble GravityCenter_8u(byte* src, long firstPixel, ProcessDescriptor var) => GravityCenter(src, firstPixel, var);
        internal static PointDouble GravityCenter_16u(ushort* src, long firstPixel, ProcessDescriptor var) => GravityCenter(src, firstPixel, var);
        internal static PointDouble GravityCenter_32f(float* src, long firstPixel, ProcessDescriptor var) => GravityCenter(src, firstPixel, var);
        internal static PointDouble MaximumCenter_8u(byte* src, long firstPixel, ProcessDescriptor var) => MaximumCenter(src, firstPixel, var);
        internal static PointDouble MaximumCenter_16u(ushort* src, long firstPixel, ProcessDescriptor var) => MaximumCenter(src, firstPixel, var);
        internal static PointDouble MaximumCenter_32f(float* src, long firstPixel, ProcessDescriptor var) => MaximumCenter(src, firstPixel, var);

        /// <summary>
        /// dst = op(a, b) for every element under the clip rule: integer types saturate, a FLOAT32
        /// result is clipped below at 0 unless noClip, COMPLEX64 is never clipped. src2 may be null.
        /// </summary>
        private static void PointOp<T>(T* src1, T* src2, T* dst, ProcessDescriptor var, bool noClip, Func<double, double, double> op) where T : unmanaged, INumber<T>
        {
            bool clip = !noClip && var.type == VariableType.FLOAT32;
            for (long i = 0, n = Elements(var); i < n; i++)
            {
                double v = op(Read(src1, i), Read(src2, i));
                dst[i] = Store<T>(clip ? Math.Max(v, 0) : v);
            }
        }

        /// <summary>
        /// 255 − x, 65535 − x; a float image (min + max) − x, min and max over all its elements.
        /// </summary>
        private static void Invert<T>(T* src, T* dst, ProcessDescriptor var) where T : unmanaged, INumber<T>
        {
            double full = typeof(T) == typeof(byte) ? byte.MaxValue : ushort.MaxValue;
            if (typeof(T) == typeof(float))
            {
                double min = double.MaxValue, max = double.MinValue;
                for (long i = 0, n = Elements(var); i < n; i++)
                {
                    min = Math.Min(min, double.CreateTruncating(src[i]));
                    max = Math.Max(max, double.CreateTruncating(src[i]));
                }
                full = min + max;
            }
            PointOp(src, null, dst, var, false, (a, b) => full - a);
        }

        private static void Add<T>(T* src1, T* src2, T* dst, ProcessDescriptor var, bool noClip) where T : unmanaged, INumber<T>
            => PointOp(src1, src2, dst, var, noClip, (a, b) => a + b);

        private static void Substract<T>(T* src1, T* src2, T* dst, ProcessDescriptor var, bool noClip) where T : unmanaged, INumber<T>
            => PointOp(src1, src2, dst, var, noClip, (a, b) => a - b);

        /// <summary>
        /// (a − b) × gain + offset; a gain of 1 gives SubstractWithOffset.
        /// </summary>
        private static void SubstractWithOffsetAndGain<T>(T* src1, T* src2, T* dst, ProcessDescriptor var, double offset, double gain) where T : unmanaged, INumber<T>
            => PointOp(src1, src2, dst, var, false, (a, b) => (a - b) * gain + offset);

        /// <summary>
        /// x × gain + offset: the scalar add, the scalar multiply and the linear forms.
        /// </summary>
        private static void Linear<T>(T* src, T* dst, ProcessDescriptor var, double gain, double offset, bool noClip) where T : unmanaged, INumber<T>
            => PointOp(src, null, dst, var, noClip, (a, b) => a * gain + offset);

        private static void Multiply<T>(T* src, T* src1, T* dst, ProcessDescriptor var) where T : unmanaged, INumber<T>
            => PointOp(src, src1, dst, var, false, (a, b) => a * b);

        internal static void Invert_8u(byte* src, byte* dst, ProcessDescriptor var) => Invert(src, dst, var);
        internal static void Invert_16u(ushort* src, ushort* dst, ProcessDescriptor var) => Invert(src, dst, var);
        internal static void Invert_32f(float* src, float* dst, ProcessDescriptor var) => Invert(src, dst, var);
        internal static void Add_8u(byte* src1, byte* src2, byte* dst, ProcessDescriptor var) => Add(src1, src2, dst, var, false);
        internal static void Add_16u(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var) => Add(src1, src2, dst, var, false);
        internal static void Add_32f(float* src1, float* src2, float* dst, ProcessDescriptor var) => Add(src1, src2, dst, var, false);
        internal static void Substract_8u(byte* src1, byte* src2, byte* dst, ProcessDescriptor var) => Substract(src1, src2, dst, var, false);
        internal static void Substract_16u(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var) => Substract(src1, src2, dst, var, false);
        internal static void Substract_32f(float* src1, float* src2, float* dst, ProcessDescriptor var) => Substract(src1, src2, dst, var, false);
        internal static void AddNoClip_8u(byte* src1, byte* src2, byte* dst, ProcessDescriptor var) => Add(src1, src2, dst, var, true);
        internal static void AddNoClip_16u(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var) => Add(src1, src2, dst, var, true);
        internal static void AddNoClip_32f(float* src1, float* src2, float* dst, ProcessDescriptor var) => Add(src1, src2, dst, var, true);
        internal static void SubstractNoClip_8u(byte* src1, byte* src2, byte* dst, ProcessDescriptor var) => Substract(src1, src2, dst, var, true);
        internal static void SubstractNoClip_16u(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var) => Substract(src1, src2, dst, var, true);
        internal static void SubstractNoClip_32f(float* src1, float* src2, float* dst, ProcessDescriptor var) => Substract(src1, src2, dst, var, true);
        internal static void SubstractWithOffset_8u(byte* src1, byte* src2, byte* dst, ProcessDescriptor var, double offset) => SubstractWithOffsetAndGain(src1, src2, dst, var, offset, 1);
        internal static void SubstractWithOffset_16u(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var, double offset) => SubstractWithOffsetAndGain(src1, src2, dst, var, offset, 1);
        internal static void SubstractWithOffset_32f(float* src1, float* src2, float* dst, ProcessDescriptor var, double offset) => SubstractWithOffsetAndGain(src1, src2, dst, var, offset, 1);
        internal static void SubstractWithOffsetAndGain_8u(byte* src1, byte* src2, byte* dst, ProcessDescriptor var, double offset, double gain) => SubstractWithOffsetAndGain(src1, src2, dst, var, offset, gain);
        internal static void SubstractWithOffsetAndGain_16u(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var, double offset, double gain) => SubstractWithOffsetAndGain(src1, src2, dst, var, offset, gain);
        internal static void SubstractWithOffsetAndGain_32f(float* src1, float* src2, float* dst, ProcessDescriptor var, double offset, double gain) => SubstractWithOffsetAndGain(src1, src2, dst, var, offset, gain);
        internal static void AddScalar_8u(byte* src, byte* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, 1, scalar, false);
        internal static void AddScalar_16u(ushort* src, ushort* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, 1, scalar, false);
        internal static void AddScalar_32f(float* src, float* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, 1, scalar, false);
        internal static void MultiplyByScalar_8u(byte* src, byte* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, scalar, 0, false);
        internal static void MultiplyByScalar_16u(ushort* src, ushort* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, scalar, 0, false);
        internal static void MultiplyByScalar_32f(float* src, float* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, scalar, 0, false);
        internal static void MultiplyByScalarNoClip_8u(byte* src, byte* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, scalar, 0, true);
        internal static void MultiplyByScalarNoClip_16u(ushort* src, ushort* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, scalar, 0, true);
        internal static void MultiplyByScalarNoClip_32f(float* src, float* dst, ProcessDescriptor var, double scalar) => Linear(src, dst, var, scalar, 0, true);
        internal static void LinearMultiplyByScalarWithOffset_8u(byte* src, byte* dst, ProcessDescriptor var, double gain, double offset) => Linear(src, dst, var, gain, offset, false);
        internal static void LinearMultiplyByScalarWithOffset_16u(ushort* src, ushort* dst, ProcessDescriptor var, double gain, double offset) => Linear(src, dst, var, gain, offset, false);
        internal static void LinearMultiplyByScalarWithOffset_32f(float* src, float* dst, ProcessDescriptor var, double gain, double offset) => Linear(src, dst, var, gain, offset, false);
        internal static void LinearMultiplyByScalarWithOffsetNoClip_8u(byte* src, byte* dst, ProcessDescriptor var, double gain, double offset) => Linear(src, dst, var, gain, offset, true);
        internal static void LinearMultiplyByScalarWithOffsetNoClip_16u(ushort* src, ushort* dst, ProcessDescriptor var, double gain, double offset) => Linear(src, dst, var, gain, offset, true);
        internal static void LinearMultiplyByScalarWithOffsetNoClip_32f(float* src, float* dst, ProcessDescriptor var, double gain, double offset) => Linear(src, dst, var, gain, offset, true);
        internal static void Multiply_8u(byte* src, byte* src1, byte* dst, ProcessDescriptor var) => Multiply(src, src1, dst, var);
        internal static void Multiply_16u(ushort* src, ushort* src1, ushort* dst, ProcessDescriptor var) => Multiply(src, src1, dst, var);
        internal static void Multiply_32f(float* src, float* src1, float* dst, ProcessDescriptor var) => Multiply(src, src1, dst, var);

        /// <summary>
        /// Multiplies each COMPLEX64 pixel as complex numbers: (a+bi)(c+di) = (ac − bd) + (ad + bc)i.
        /// </summary>
        internal static void Multiply_Complex(Complex* src, Complex* src1, Complex* dst, ProcessDescriptor var)
        {
            float* a = (float*)src, b = (float*)src1, d = (float*)dst;
            for (long i = 0, n = Elements(var); i < n; i += 2)
            {
                double re = (double)a[i] * b[i] - (double)a[i + 1] * b[i + 1], im = (double)a[i] * b[i + 1] + (double)a[i + 1] * b[i];
                d[i] = (float)re;
                d[i + 1] = (float)im;
            }
        }

        /// <summary>
        /// Second pass of the unsharp mask: dst holds the blur on entry; dst = src + strength × (src − blur).
        /// </summary>
        private static void UnsharpMask<T>(T* src, T* dst, float strength, ProcessDescriptor var) where T : unmanaged, INumber<T>
            => PointOp(src, dst, dst, var, true, (a, blur) => a + strength * (a - blur));

        internal static void UnsharpMask_8u(byte* src, byte* dst, float sigma, float strength, ProcessDescriptor var) => UnsharpMask(src, dst, strength, var);
        internal static void UnsharpMask_16u(ushort* src, ushort* dst, float sigma, float strength, ProcessDescriptor var) => UnsharpMask(src, dst, strength, var);
        internal static void UnsharpMask_32f(float* src, float* dst, float sigma, float strength, ProcessDescriptor var) => UnsharpMask(src, dst, strength, var);

        /// <summary>
        /// Per channel, dst = √(gx² + gy²).
        /// </summary>
        private static void Gradient<T>(T* src, T* dst, ProcessDescriptor var) where T : unmanaged, INumber<T>
            => Fill(dst, var, (x, y, c) => Math.Sqrt(GradientSquared((dx, dy) => At(src, var, x + dx, y + dy, c))));

        internal static void Gradient_8u(byte* src, byte* dst, ProcessDescriptor var) => Gradient(src, dst, var);
        internal static void Gradient_16u(ushort* src, ushort* dst, ProcessDescriptor var) => Gradient(src, dst, var);
        internal static void Gradient_32f(float* src, float* dst, ProcessDescriptor var) => Gradient(src, dst, var);

        /// <summary>
        /// The (w·s) × (h·s) descriptor of the image that var describes, at scale s.
        /// </summary>
        private static ProcessDescriptor Scaled(ProcessDescriptor var, int scale)
            => new ProcessDescriptor { type = var.type, width = var.width * scale, height = var.height * scale };

        /// <summary>
        /// dst is (w·s) × (h·s): dst(x·s, y·s) = src(x, y), every other element 0.
        /// </summary>
        private static void ScaleUp<T>(T* src, T* dst, ProcessDescriptor var, int dstScale) where T : unmanaged, INumber<T>
            => Fill(dst, Scaled(var, dstScale), (x, y, c) => x % dstScale == 0 && y % dstScale == 0 ? At(src, var, x / dstScale, y / dstScale, c) : 0);

        /// <summary>
        /// dst is (w/s) × (h/s); each dst pixel is the mean of its s × s block of src.
        /// </summary>
        private static void ScaleDown<T>(T* src, T* dst, ProcessDescriptor var, int srcScale) where T : unmanaged, INumber<T>
        {
            var small = new ProcessDescriptor { type = var.type, width = var.width / srcScale, height = var.height / srcScale };
            Fill(dst, small, (x, y, c) =>
            {
                double sum = 0;
                for (int j = 0; j < srcScale; j++)
                {
                    for (int i = 0; i < srcScale; i++)
                    {
                        sum += At(src, var, x * srcScale + i, y * srcScale + j, c);
                    }
                }
                return sum / (srcScale * srcScale);
            });
        }

        internal static void ScaleUp_8u(byte* src, byte* dst, ProcessDescriptor var, int dstScale) => ScaleUp(src, dst, var, dstScale);
        internal static void ScaleUp_16u(ushort* src, ushort* dst, ProcessDescriptor var, int dstScale) => ScaleUp(src, dst, var, dstScale);
        internal static void ScaleUp_32f(float* src, float* dst, ProcessDescriptor var, int dstScale) => ScaleUp(src, dst, var, dstScale);
        internal static void ScaleDown_8u(byte* src, byte* dst, ProcessDescriptor var, int srcScale) => ScaleDown(src, dst, var, srcScale);
        internal static void ScaleDown_16u(ushort* src, ushort* dst, ProcessDescriptor var, int srcScale) => ScaleDown(src, dst, var, srcScale);
        internal static void ScaleDown_32f(float* src, float* dst, ProcessDescriptor var, int srcScale) => ScaleDown(src, dst, var, srcScale);

        /// <summary>
        /// Fills the (w·s) × (h·s) buffer in place: a known sample (at multiples of s) keeps its
        /// value, every other element takes value. value gets known(i, j), the sample i columns
        /// and j rows from the element's cell corner (the nearest known one past the last row or
        /// column), and the element's position fx, fy in [0, 1) inside the cell.
        /// </summary>
        private static void FillBetweenSamples<T>(T* src, T* dst, ProcessDescriptor var, int scale, Func<Func<int, int, double>, double, double, double> value) where T : unmanaged, INumber<T>
        {
            ProcessDescriptor big = Scaled(var, scale);
            Fill(dst, big, (x, y, c) =>
            {
                if (x % scale == 0 && y % scale == 0)
                {
                    return At(src, big, x, y, c);
                }
                double known(int i, int j) => At(src, big, Math.Clamp(x / scale + i, 0, var.width - 1) * scale, Math.Clamp(y / scale + j, 0, var.height - 1) * scale, c);
                return value(known, (double)(x % scale) / scale, (double)(y % scale) / scale);
            });
        }

        private static void Bilinear<T>(T* src, T* dst, ProcessDescriptor var, int scale) where T : unmanaged, INumber<T>
            => FillBetweenSamples(src, dst, var, scale, (k, fx, fy) => (1 - fy) * ((1 - fx) * k(0, 0) + fx * k(1, 0)) + fy * ((1 - fx) * k(0, 1) + fx * k(1, 1)));

        /// <summary>
        /// Cubic convolution weight, kernel a = −0.5, of a sample at distance d.
        /// </summary>
        private static double Cubic(double d)
        {
            const double a = -0.5;
            d = Math.Abs(d);
            return d <= 1 ? ((a + 2) * d - (a + 3)) * d * d + 1 : d < 2 ? ((a * d - 5 * a) * d + 8 * a) * d - 4 * a : 0;
        }

        /// <summary>
        /// Separable cubic convolution over the 4 × 4 surrounding known samples.
        /// </summary>
        private static void Bicubic<T>(T* src, T* dst, ProcessDescriptor var, int scale) where T : unmanaged, INumber<T>
            => FillBetweenSamples(src, dst, var, scale, (k, fx, fy) =>
            {
                double sum = 0;
                for (int j = -1; j <= 2; j++)
                {
                    for (int i = -1; i <= 2; i++)
                    {
                        sum += Cubic(j - fy) * Cubic(i - fx) * k(i, j);
                    }
                }
                return sum;
            });

        /// <summary>
        /// Clamps v, a point of the lattice o + k·t, to that lattice's points inside 0 … length − 1.
        /// </summary>
        private static int Snap(int v, int o, int t, int length)
            => o + Math.Clamp((int)Math.Floor((v - o) / (double)t), 0, (length - 1 - o) / t) * t;

        /// <summary>
        /// ICBI for s = 2^k: passes with step t = s, s/2 … 2 and h = t/2. Part 1 fills each cell
        /// centre with the mean of the diagonal pair whose summed second difference is smaller,
        /// Part 2 each remaining point at distance h with its horizontal or vertical pair, chosen
        /// the same way; on a tie the first pair is taken. Any other s is filled as Bilinear does.
        /// </summary>
        private static void Icbi<T>(T* src, T* dst, ProcessDescriptor var, int scale) where T : unmanaged, INumber<T>
        {
            if (!BitOperations.IsPow2(scale))
            {
                Bilinear(src, dst, var, scale);
                return;
            }
            ProcessDescriptor big = Scaled(var, scale);
            int ch = Channels(var.type);
            for (int t = scale; t >= 2; t /= 2)
            {
                int h = t / 2;
                // The mean of p and p + step, and |I(p − step) − I(p) − I(p + step) + I(p + 2·step)|,
                // p on the lattice offset (o, o) by points spaced t.
                (double Mean, double Score) Pair(int x, int y, int sx, int sy, int o, int c)
                {
                    double read(int k) => At(src, big, Snap(x + k * sx, o, t, big.width), Snap(y + k * sy, o, t, big.height), c);
                    return ((read(0) + read(1)) / 2, Math.Abs(read(-1) - read(0) - read(1) + read(2)));
                }
                void Set(int x, int y, Func<int, ((double Mean, double Score) First, (double Mean, double Score) Second)> pairs)
                {
                    for (int c = 0; x < big.width && y < big.height && c < ch; c++)
                    {
                        var (first, second) = pairs(c);
                        dst[((long)y * big.width + x) * ch + c] = Store<T>(second.Score < first.Score ? second.Mean : first.Mean);
                    }
                }
                for (int y = 0; y < big.height; y += t)
                {
                    for (int x = 0; x < big.width; x += t)
                    {
                        Set(x + h, y + h, c => (Pair(x, y, t, t, 0, c), Pair(x + t, y, -t, t, 0, c)));
                    }
                }
                for (int y = 0; y < big.height; y += t)
                {
                    for (int x = 0; x < big.width; x += t)
                    {
                        Set(x + h, y, c => (Pair(x, y, t, 0, 0, c), Pair(x + h, y - h, 0, t, h, c)));
                        Set(x, y + h, c => (Pair(x - h, y + h, t, 0, h, c), Pair(x, y, 0, t, 0, c)));
                    }
                }
            }
        }

        internal static void InterpolateBilinear_8u(byte* src, byte* dst, ProcessDescriptor var, int scale) => Bilinear(src, dst, var, scale);
        internal static void InterpolateBilinear_16u(ushort* src, ushort* dst, ProcessDescriptor var, int scale) => Bilinear(src, dst, var, scale);
        internal static void InterpolateBilinear_32f(float* src, float* dst, ProcessDescriptor var, int scale) => Bilinear(src, dst, var, scale);
        internal static void InterpolateBicubic_8u(byte* src, byte* dst, ProcessDescriptor var, int scale) => Bicubic(src, dst, var, scale);
        internal static void InterpolateBicubic_16u(ushort* src, ushort* dst, ProcessDescriptor var, int scale) => Bicubic(src, dst, var, scale);
        internal static void InterpolateBicubic_32f(float* src, float* dst, ProcessDescriptor var, int scale) => Bicubic(src, dst, var, scale);
        internal static void InterpolateIcbi_8u(byte* src, byte* dst, ProcessDescriptor var, int scale) => Icbi(src, dst, var, scale);
        internal static void InterpolateIcbi_16u(ushort* src, ushort* dst, ProcessDescriptor var, int scale) => Icbi(src, dst, var, scale);
        internal static void InterpolateIcbi_32f(float* src, float* dst, ProcessDescriptor var, int scale) => Icbi(src, dst, var, scale);
    }
}
