/*
 * Implements pixel-wise arithmetic between images for byte, ushort and float elements. Each
 * mix…_UInt8, _UInt16 and _Float method forwards to one generic routine, and most of these reduce
 * to Mix. Mix reads the operands at the same index, combines them in double through a lambda and
 * writes the result through Clamped. Paste and ToRgb walk their own index patterns instead. The
 * OffSet and WeightedMultiply variants take the element count from the descriptor and the clamp
 * bounds from Range of the element type; the others take width, height, min and max from the
 * caller.
 */
using System;
using System.Numerics;
using BraroTec.Ppk.CommonImaging;
using static BraroTec.PpkCpp.CpuProcessing.Module1;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// The typed mix routines behind CMixing. Width counts elements per row (the dispatcher has
    /// multiplied pixels by channels); every result is clamped to [min, max], integers rounded.
    /// </summary>
    public unsafe partial class CMixing
    {
        /// <summary>
        /// Clamping happens in double before Store, so a result such as 300 for a byte becomes 255
        /// rather than being converted out of range; Math.Clamp throws when min is greater than
        /// max, so every caller must pass min ≤ max.
        /// </summary>
        private static T Clamped<T>(double v, double min, double max) where T : unmanaged, INumber<T> => Store<T>(Math.Clamp(v, min, max));

        /// <summary>
        /// dst[i] = op(src1[i], src2[i], src3[i]), clamped, for count elements; src3 may be null.
        /// </summary>
        private static void Mix<T>(T* src1, T* src2, T* src3, T* dst, long count, double min, double max, Func<double, double, double, double> op) where T : unmanaged, INumber<T>
        {
            // The count is a long and callers form it as (long)width * height, so a 50000 × 50000
            // image (2.5e9 elements) does not overflow int.
            for (long i = 0; i < count; i++)
            {
                // All operands are combined in double, so byte 200 + 100 gives 300 and clamps to
                // 255 instead of wrapping to 44. Element i of the sources is read before dst[i] is
                // written and no other index is touched, so dst may be the same buffer as a
                // source.
                dst[i] = Clamped<T>(op(Read(src1, i), Read(src2, i), Read(src3, i)), min, max);
            }
        }

        /// <summary>
        /// a / b; a divisor of 0 gives max for a &gt; 0, min for a &lt; 0 and 0 for a = 0.
        /// </summary>
        private static double Quotient(double a, double b, double min, double max) => b != 0 ? a / b : a > 0 ? max : a < 0 ? min : 0;

        /// <summary>
        /// The full range of the element type: 0..255, 0..65535, or −2e22..2e22 for float.
        /// </summary>
        private static (double Min, double Max) Range<T>() => typeof(T) == typeof(byte) ? (0, byte.MaxValue) : typeof(T) == typeof(ushort) ? (0, ushort.MaxValue) : (-2e22, 2e22);

        /// <summary>
        /// Element (x, y) of src goes to (xOffset + x, yOffset + y) of the widthDst × heightDst dst;
        /// what falls outside dst is dropped.
        /// </summary>
        private static void Paste<T>(T* src, T* dst, int width, int height, float min, float max, int widthDst, int heightDst, int xOffset, int yOffset) where T : unmanaged, INumber<T>
        {
            // Rows and columns of src are walked in full even when the offset places most of them
            // outside dst; each element is tested on its own.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Offsets may be negative: with xOffset = −2 the first two source columns fall
                    // left of dst and are dropped; with widthDst = 4, xOffset = 3 and width 3 only
                    // x = 0 lands, at dx = 3.
                    int dx = xOffset + x, dy = yOffset + y;
                    if (dx >= 0 && dx < widthDst && dy >= 0 && dy < heightDst)
                    {
                        // Both indices are formed in long, and the pasted value is clamped to
                        // [min, max] like every other result, so a paste can also narrow the value
                        // range.
                        dst[(long)dy * widthDst + dx] = Clamped<T>(double.CreateTruncating(src[(long)y * width + x]), min, max);
                    }
                }
            }
        }

        /// <summary>
        /// The third lambda argument is ignored, and src3 is null for every two-source operation.
        /// </summary>
        private static void Sum<T>(T* src1, T* src2, T* dst, int width, int height, float min, float max) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, (long)width * height, min, max, (a, b, c) => a + b);

        /// <summary>
        /// Negative differences are clamped: for bytes with min 0, 30 − 50 = −20 is stored as 0.
        /// </summary>
        private static void Minus<T>(T* src1, T* src2, T* dst, int width, int height, float min, float max) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, (long)width * height, min, max, (a, b, c) => a - b);

        private static void Multiply<T>(T* src1, T* src2, T* dst, int width, int height, float min, float max) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, (long)width * height, min, max, (a, b, c) => a * b);

        /// <summary>
        /// Passing min and max to Quotient makes a zero divisor saturate to the same bounds the
        /// result is clamped to; for example, 10 / 0 gives max.
        /// </summary>
        private static void Divide<T>(T* src1, T* src2, T* dst, int width, int height, float min, float max) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, (long)width * height, min, max, (a, b, c) => Quotient(a, b, min, max));

        /// <summary>
        /// alpha and beta scale the operands in double; alpha = 0.5 and beta = 0.5 on 100 and 200
        /// give 150.
        /// </summary>
        private static void WeightedSum<T>(T* src1, T* src2, T* dst, int width, int height, float min, float max, float alpha, float beta) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, (long)width * height, min, max, (a, b, c) => alpha * a + beta * b);

        /// <summary>
        /// The three-source overload takes its weights before width and height, unlike the
        /// two-source one, which takes alpha and beta last.
        /// </summary>
        private static void WeightedSum<T>(T* src1, T* src2, T* src3, T* dst, float weight1, float weight2, float weight3, int width, int height, float min, float max) where T : unmanaged, INumber<T>
            => Mix(src1, src2, src3, dst, (long)width * height, min, max, (a, b, c) => weight1 * a + weight2 * b + weight3 * c);

        /// <summary>
        /// Both operands are weighted before dividing: alpha = 2, beta = 1, a = 10 and b = 4 give
        /// 20 / 4 = 5. With beta = 0 every divisor is zero, so each result is max, min or 0 by the
        /// sign of alpha·a.
        /// </summary>
        private static void WeightedDivide<T>(T* src1, T* src2, T* dst, int width, int height, float min, float max, float alpha, float beta) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, (long)width * height, min, max, (a, b, c) => Quotient(alpha * a, beta * b, min, max));

        /// <summary>
        /// dst[3i], dst[3i + 1], dst[3i + 2] take src1[i], src2[i], src3[i].
        /// </summary>
        private static void ToRgb<T>(T* src1, T* src2, T* src3, T* dst, int width, int height, float min, float max) where T : unmanaged, INumber<T>
        {
            // dst must hold three elements per source element; i = 2 writes dst[6], dst[7] and
            // dst[8]. The index 3 * i is a long, as i is.
            for (long i = 0; i < (long)width * height; i++)
            {
                // No arithmetic is applied; each channel is only clamped to [min, max] before it
                // is stored.
                dst[3 * i] = Clamped<T>(Read(src1, i), min, max);
                dst[3 * i + 1] = Clamped<T>(Read(src2, i), min, max);
                dst[3 * i + 2] = Clamped<T>(Read(src3, i), min, max);
            }
        }

        /// <summary>
        /// alpha·a + beta·b + offset over all elements of the image var describes.
        /// </summary>
        private static void WeightedSumOffSet<T>(T* src1, T* src2, T* dst, ProcessDescriptor var, float alpha, float beta, float offset) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, Elements(var), Range<T>().Min, Range<T>().Max, (a, b, c) => alpha * a + beta * b + offset);

        /// <summary>
        /// (alpha·a)·(beta·b) over all elements of the image var describes.
        /// </summary>
        private static void WeightedMultiply<T>(T* src1, T* src2, T* dst, ProcessDescriptor var, float alpha, float beta) where T : unmanaged, INumber<T>
            => Mix(src1, src2, null, dst, Elements(var), Range<T>().Min, Range<T>().Max, (a, b, c) => alpha * a * (beta * b));

        /// <summary>
        /// The wrappers below fix T to byte, ushort or float; the two mixWeightedSum families
        /// differ only by their number of sources.
        /// </summary>
        private static void mixPaste_UInt8(byte* src, byte* dst, int width, int height, float min, float max, int widthDst, int heightDst, int xOffset, int yOffset) => Paste(src, dst, width, height, min, max, widthDst, heightDst, xOffset, yOffset);
        private static void mixPaste_UInt16(ushort* src, ushort* dst, int width, int height, float min, float max, int widthDst, int heightDst, int xOffset, int yOffset) => Paste(src, dst, width, height, min, max, widthDst, heightDst, xOffset, yOffset);
        private static void mixPaste_Float(float* src, float* dst, int width, int height, float min, float max, int widthDst, int heightDst, int xOffset, int yOffset) => Paste(src, dst, width, height, min, max, widthDst, heightDst, xOffset, yOffset);
        private static void mixSum_UInt8(byte* src1, byte* src2, byte* dst, int width, int height, float min, float max) => Sum(src1, src2, dst, width, height, min, max);
        private static void mixSum_UInt16(ushort* src1, ushort* src2, ushort* dst, int width, int height, float min, float max) => Sum(src1, src2, dst, width, height, min, max);
        private static void mixSum_Float(float* src1, float* src2, float* dst, int width, int height, float min, float max) => Sum(src1, src2, dst, width, height, min, max);
        private static void mixMinus_UInt8(byte* src1, byte* src2, byte* dst, int width, int height, float min, float max) => Minus(src1, src2, dst, width, height, min, max);
        private static void mixMinus_UInt16(ushort* src1, ushort* src2, ushort* dst, int width, int height, float min, float max) => Minus(src1, src2, dst, width, height, min, max);
        private static void mixMinus_Float(float* src1, float* src2, float* dst, int width, int height, float min, float max) => Minus(src1, src2, dst, width, height, min, max);
        private static void mixMultiply_UInt8(byte* src1, byte* src2, byte* dst, int width, int height, float min, float max) => Multiply(src1, src2, dst, width, height, min, max);
        private static void mixMultiply_UInt16(ushort* src1, ushort* src2, ushort* dst, int width, int height, float min, float max) => Multiply(src1, src2, dst, width, height, min, max);
        private static void mixMultiply_Float(float* src1, float* src2, float* dst, int width, int height, float min, float max) => Multiply(src1, src2, dst, width, height, min, max);
        private static void mixDivide_UInt8(byte* src1, byte* src2, byte* dst, int width, int height, float min, float max) => Divide(src1, src2, dst, width, height, min, max);
        private static void mixDivide_UInt16(ushort* src1, ushort* src2, ushort* dst, int width, int height, float min, float max) => Divide(src1, src2, dst, width, height, min, max);
        private static void mixDivide_Float(float* src1, float* src2, float* dst, int width, int height, float min, float max) => Divide(src1, src2, dst, width, height, min, max);
        private static void mixWeightedSum_UInt8(byte* src1, byte* src2, byte* dst, int width, int height, float min, float max, float alpha, float beta) => WeightedSum(src1, src2, dst, width, height, min, max, alpha, beta);
        private static void mixWeightedSum_UInt16(ushort* src1, ushort* src2, ushort* dst, int width, int height, float min, float max, float alpha, float beta) => WeightedSum(src1, src2, dst, width, height, min, max, alpha, beta);
        private static void mixWeightedSum_Float(float* src1, float* src2, float* dst, int width, int height, float min, float max, float alpha, float beta) => WeightedSum(src1, src2, dst, width, height, min, max, alpha, beta);
        private static void mixWeightedSum_UInt8(byte* src1, byte* src2, byte* src3, byte* dst, float weight1, float weight2, float weight3, int width, int height, float min, float max) => WeightedSum(src1, src2, src3, dst, weight1, weight2, weight3, width, height, min, max);
        private static void mixWeightedSum_UInt16(ushort* src1, ushort* src2, ushort* src3, ushort* dst, float weight1, float weight2, float weight3, int width, int height, float min, float max) => WeightedSum(src1, src2, src3, dst, weight1, weight2, weight3, width, height, min, max);
        private static void mixWeightedSum_Float(float* src1, float* src2, float* src3, float* dst, float weight1, float weight2, float weight3, int width, int height, float min, float max) => WeightedSum(src1, src2, src3, dst, weight1, weight2, weight3, width, height, min, max);
        private static void mixWeightedDivide_UInt8(byte* src1, byte* src2, byte* dst, int width, int height, float min, float max, float alpha, float beta) => WeightedDivide(src1, src2, dst, width, height, min, max, alpha, beta);
        private static void mixWeightedDivide_UInt16(ushort* src1, ushort* src2, ushort* dst, int width, int height, float min, float max, float alpha, float beta) => WeightedDivide(src1, src2, dst, width, height, min, max, alpha, beta);
        private static void mixWeightedDivide_Float(float* src1, float* src2, float* dst, int width, int height, float min, float max, float alpha, float beta) => WeightedDivide(src1, src2, dst, width, height, min, max, alpha, beta);
        private static void mix2Rgb_UInt8(byte* src1, byte* src2, byte* src3, byte* dst, int width, int height, float min, float max) => ToRgb(src1, src2, src3, dst, width, height, min, max);
        private static void mix2Rgb_UInt16(ushort* src1, ushort* src2, ushort* src3, ushort* dst, int width, int height, float min, float max) => ToRgb(src1, src2, src3, dst, width, height, min, max);
        private static void mix2Rgb_Float(float* src1, float* src2, float* src3, float* dst, int width, int height, float min, float max) => ToRgb(src1, src2, src3, dst, width, height, min, max);
        /// <summary>
        /// The OffSet variants take no bounds from the caller. For bytes with alpha = 1, beta = 1
        /// and offset = −50, inputs 100 and 30 give 80, and any negative total clamps to 0.
        /// </summary>
        private static void mixWeightedSum_UInt8OffSet(byte* src1, byte* src2, byte* dst, ProcessDescriptor var, float alpha, float beta, float offset) => WeightedSumOffSet(src1, src2, dst, var, alpha, beta, offset);
        private static void mixWeightedSum_UInt16OffSet(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var, float alpha, float beta, float offset) => WeightedSumOffSet(src1, src2, dst, var, alpha, beta, offset);
        private static void mixWeightedSum_FloatOffSet(float* src1, float* src2, float* dst, ProcessDescriptor var, float alpha, float beta, float offset) => WeightedSumOffSet(src1, src2, dst, var, alpha, beta, offset);
        /// <summary>
        /// With alpha = 0.5 and beta = 2, byte inputs 10 and 20 give 5 · 40 = 200; inputs 20 and 20
        /// give 400, clamped to 255.
        /// </summary>
        private static void mixWeightedMultiply_UInt8(byte* src1, byte* src2, byte* dst, ProcessDescriptor var, float alpha, float beta) => WeightedMultiply(src1, src2, dst, var, alpha, beta);
        private static void mixWeightedMultiply_UInt16(ushort* src1, ushort* src2, ushort* dst, ProcessDescriptor var, float alpha, float beta) => WeightedMultiply(src1, src2, dst, var, alpha, beta);
        private static void mixWeightedMultiply_Float(float* src1, float* src2, float* dst, ProcessDescriptor var, float alpha, float beta) => WeightedMultiply(src1, src2, dst, var, alpha, beta);
    }
}
