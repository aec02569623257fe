/*
 * Tests CBasic routines and one CAdvanced routine on small pinned managed arrays, comparing each
 * result with values worked out by hand. Impulses and sparse samples keep every expected number
 * traceable from the kernel weights in the Sigma comment.
 */
using System;
using BraroTec.Ppk.CommonImaging;
using BraroTec.PpkCpp.CpuProcessing;

public class CBasicTests
{
    // exp(-1 / (2 sigma^2)) = 1/2: radius 3, weights 1/512, 1/16, 1/2, 1, 1/2, 1/16, 1/512 over 2.12890625.
    const float Sigma = 0.8493218f;

    /// <summary>
    /// p[0], p[1] and p[2] are a, b and a fresh dst of a's length, in pinning order; the descriptor
    /// is one row a.Length elements wide.
    /// </summary>
    static T[] Binary<T>(T[] a, T[] b, VariableType type, Action<IntPtr, IntPtr, IntPtr, ProcessDescriptor> op)
    {
        var dst = new T[a.Length];
        Pinned.With(p => op(p[0], p[1], p[2], Descriptor.Of(type, a.Length, 1)), a, b, dst);
        return dst;
    }

    /// <summary>
    /// A width of 0 means one row of a.Length elements; otherwise width and height give a 2-D
    /// image, as the Gradient and complex Gauss tests use.
    /// </summary>
    static T[] Unary<T>(T[] a, VariableType type, Action<IntPtr, IntPtr, ProcessDescriptor> op, int width = 0, int height = 1)
    {
        var dst = new T[a.Length];
        Pinned.With(p => op(p[0], p[1], Descriptor.Of(type, width > 0 ? width : a.Length, height)), a, dst);
        return dst;
    }

    [Fact]
    public void InvertSubtractsFromTheTypeMaximum() =>
        Assert.Equal(new byte[] { 255, 200, 0 }, Unary(new byte[] { 0, 55, 255 }, VariableType.BYTE, CBasic.Invert));

    [Fact]
    public void AddSaturatesAtTheTop() =>
        Assert.Equal(new byte[] { 200, 255 }, Binary(new byte[] { 100, 200 }, new byte[] { 100, 100 }, VariableType.BYTE, CBasic.Add));

    [Fact]
    public void SubstractSaturatesAtZero() =>
        Assert.Equal(new byte[] { 70, 0 }, Binary(new byte[] { 100, 50 }, new byte[] { 30, 80 }, VariableType.BYTE, CBasic.Substract));

    [Fact]
    public void AddNoClipKeepsNegativeFloats() =>
        Assert.Equal(new float[] { -4, 2 }, Binary(new float[] { -5, 1 }, new float[] { 1, 1 }, VariableType.FLOAT32, CBasic.AddNoClip));

    [Fact]
    public void SubstractNoClipKeepsNegativeFloats() =>
        Assert.Equal(new float[] { -2, 4 }, Binary(new float[] { 1, 5 }, new float[] { 3, 1 }, VariableType.FLOAT32, CBasic.SubstractNoClip));

    /// <summary>
    /// 100 - 50 + 128 = 178 and 10 - 50 + 128 = 88, so the offset lifts a negative difference back
    /// into the byte range.
    /// </summary>
    [Fact]
    public void SubstractWithOffsetAddsTheOffset() =>
        Assert.Equal(new byte[] { 178, 88 }, Binary(new byte[] { 100, 10 }, new byte[] { 50, 50 }, VariableType.BYTE, (a, b, d, v) => CBasic.SubstractWithOffset(a, b, d, v, 128)));

    /// <summary>
    /// (1000 - 500) × 2 + 100 = 1100 and (10 - 20) × 2 + 100 = 80: the gain scales the difference
    /// before the offset is added.
    /// </summary>
    [Fact]
    public void SubstractWithOffsetAndGainScalesTheDifference() =>
        Assert.Equal(new ushort[] { 1100, 80 }, Binary(new ushort[] { 1000, 10 }, new ushort[] { 500, 20 }, VariableType.UINT16, (a, b, d, v) => CBasic.SubstractWithOffsetAndGain(a, b, d, v, 100, 2)));

    [Fact]
    public void AddScalarSaturates() =>
        Assert.Equal(new byte[] { 255, 20 }, Unary(new byte[] { 250, 10 }, VariableType.BYTE, (s, d, v) => CBasic.AddScalar(s, 10, d, v)));

    [Fact]
    public void MultiplyByScalarClipsFloatsAtZero() =>
        Assert.Equal(new float[] { 0, 3 }, Unary(new float[] { -1, 2 }, VariableType.FLOAT32, (s, d, v) => CBasic.MultiplyByScalar(s, 1.5, d, v)));

    [Fact]
    public void MultiplyByScalarNoClipKeepsNegativeFloats() =>
        Assert.Equal(new float[] { -1.5f, 3 }, Unary(new float[] { -1, 2 }, VariableType.FLOAT32, (s, d, v) => CBasic.MultiplyByScalarNoClip(s, 1.5, d, v)));

    [Fact]
    public void LinearMultiplyByScalarWithOffsetAppliesGainThenOffset() =>
        Assert.Equal(new ushort[] { 210, 60010 }, Unary(new ushort[] { 100, 30000 }, VariableType.UINT16, (s, d, v) => CBasic.LinearMultiplyByScalarWithOffset(s, 2, 10, d, v)));

    [Fact]
    public void LinearMultiplyByScalarWithOffsetNoClipKeepsNegativeFloats() =>
        Assert.Equal(new float[] { -1, -3 }, Unary(new float[] { 1, 2 }, VariableType.FLOAT32, (s, d, v) => CBasic.LinearMultiplyByScalarWithOffsetNoClip(s, -2, 1, d, v)));

    [Fact]
    public void MultiplySaturates() =>
        Assert.Equal(new byte[] { 30, 255 }, Binary(new byte[] { 10, 20 }, new byte[] { 3, 20 }, VariableType.BYTE, CBasic.Multiply));

    [Fact]
    public void ClipRuleSaturatesIntegersClipsPlainFloatsAndNeverComplex()
    {
        // 65000 - 0 + 1000 = 66000 saturates to 65535 and 5 - 3000 + 1000 to 0; on the next lines
        // FLOAT32 turns 1 - 3 = -2 into 0 while COMPLEX64 keeps -2.
        Assert.Equal(new ushort[] { 65535, 0 }, Binary(new ushort[] { 65000, 5 }, new ushort[] { 0, 3000 }, VariableType.UINT16, (a, b, d, v) => CBasic.SubstractWithOffset(a, b, d, v, 1000)));
        Assert.Equal(new float[] { 0, 4 }, Binary(new float[] { 1, 5 }, new float[] { 3, 1 }, VariableType.FLOAT32, CBasic.Substract));
        Assert.Equal(new float[] { -2, 1 }, Binary(new float[] { 1, 1 }, new float[] { 3, 0 }, VariableType.COMPLEX64, CBasic.Substract).AsSpan(0, 2).ToArray());
        Assert.Equal(new float[] { 4, 2, 0 }, Unary(new float[] { -1, 1, 4 }, VariableType.FLOAT32, CBasic.Invert));
    }

    [Fact]
    public void MultiplyOnComplex64IsTheComplexProduct()
    {
        var a = new float[] { 1, 2 };
        var dst = new float[2];
        // (1 + 2i)(3 + 4i) = 3 + 10i + 8i² = -5 + 10i; the two floats are one pixel's re and im.
        Pinned.With(p => CBasic.Multiply(p[0], p[1], p[2], Descriptor.Of(VariableType.COMPLEX64, 1, 1)), a, new float[] { 3, 4 }, dst);
        Assert.Equal(new float[] { -5, 10 }, dst);
    }

    [Fact]
    public void GaussBlurSpreadsAnImpulseWithNormalisedWeights()
    {
        // 100 / 2.12890625 ≈ 46.97 rounds to 47, 50 / 2.12890625 ≈ 23.49 to 23, 6.25 / 2.12890625
        // ≈ 2.94 to 3, and the 1/512 tail to 0.
        Assert.Equal(new byte[] { 0, 3, 23, 47, 23, 3, 0 }, Unary(new byte[] { 0, 0, 0, 100, 0, 0, 0 }, VariableType.BYTE, (s, d, v) => CBasic.GaussBlur(s, d, v, Sigma)));
    }

    [Fact]
    public void GaussKeepsChannelsApartWithACallersTmp()
    {
        var rgb = new byte[] { 100, 0, 0, 0, 0, 0, 0, 0, 0 };
        var dst = new byte[9];
        Pinned.With(p => CBasic.Gauss(p[0], p[1], p[2], Sigma, 0, Descriptor.Of(VariableType.RGB48, 3, 1)), rgb, dst, new float[3]);
        // The values match taps past the edge reading the edge pixel: pixel 0 gets 100 × (1 + 1/2
        // + 1/16 + 1/512) / 2.12890625 ≈ 73.48, pixel 1 gets 100 × (1/2 + 1/16 + 1/512) /
        // 2.12890625 ≈ 26.51, pixel 2 about 3.03.
        Assert.Equal(new byte[] { 73, 0, 0, 27, 0, 0, 3, 0, 0 }, dst);

        // The same edge weights on a two-pixel COMPLEX64 row with no tmp buffer: re and im each
        // scale by about 0.7349 and 0.2651.
        float[] complex = Unary(new float[] { 10, -10, 0, 0 }, VariableType.COMPLEX64, (s, d, v) => CBasic.Gauss(s, d, IntPtr.Zero, Sigma, 0, v), 2);
        Assert.Equal(new[] { 7.3486, -7.3486, 2.6514, -2.6514 }, Array.ConvertAll(complex, f => Math.Round(f, 4)));
    }

    [Fact]
    public void GaussWithSigmaZeroCopies()
    {
        Assert.Equal(new float[] { 1, -2, 3 }, Unary(new float[] { 1, -2, 3 }, VariableType.FLOAT32, (s, d, v) => CBasic.Gauss(s, d, IntPtr.Zero, 0, 0, v)));
    }

    [Fact]
    public void UnsharpMaskAddsTheDifferenceToTheBlur()
    {
        // The blur peaks at 146.97, so 200 + (200 - 146.97) ≈ 253; the neighbours blur to 123.49
        // and 102.94, giving 100 - 23.49 ≈ 77 and 100 - 2.94 ≈ 97.
        Assert.Equal(new ushort[] { 100, 97, 77, 253, 77, 97, 100 }, Unary(new ushort[] { 100, 100, 100, 200, 100, 100, 100 }, VariableType.UINT16, (s, d, v) => CBasic.UnsharpMask(s, d, IntPtr.Zero, Sigma, 1, v)));
    }

    [Fact]
    public void AdvancedUnsharpMaskSharpensThroughItsTypeSwitch()
    {
        // 100 + (100 - 46.97) ≈ 153 at the centre; the neighbours, 0 - 23.49 and 0 - 2.94,
        // saturate to 0.
        Assert.Equal(new byte[] { 0, 0, 0, 153, 0, 0, 0 }, Unary(new byte[] { 0, 0, 0, 100, 0, 0, 0 }, VariableType.BYTE, (s, d, v) => CAdvanced.UnsharpMask(s, d, IntPtr.Zero, Sigma, 1, v)));
    }

    [Fact]
    public void GradientIsTheMagnitudeOfCentralDifferences()
    {
        // Centre: (8 - 0) / 2 = 4 and (10 - 4) / 2 = 3 give 5. Corner: the missing neighbour reads
        // the pixel itself, so (4 - 0) / 2 = 2 and (3 - 0) / 2 = 1.5 give 2.5.
        float[] dst = Unary(new float[] { 0, 4, 8, 3, 7, 11, 6, 10, 14 }, VariableType.FLOAT32, CBasic.Gradient, 3, 3);
        Assert.Equal(2.5f, dst[0]);
        Assert.Equal(5f, dst[4]);
    }

    [Fact]
    public void InitializeScaledImageScalesUpOrDownOrLeavesDst()
    {
        var up = new byte[8];
        // Each source pixel lands at every second column of row 0 of the 4×2 dst, with zeros
        // between.
        Pinned.With(p => CBasic.InitializeScaledImage(p[0], p[1], Descriptor.Of(VariableType.BYTE, 2, 1), 3, 2), new byte[] { 5, 7 }, up);
        Assert.Equal(new byte[] { 5, 0, 7, 0, 0, 0, 0, 0 }, up);

        var down = new ushort[2];
        // A 4×2 image shrinks by 2×2 block means: (1 + 3 + 3 + 5) / 4 = 3 and (5 + 7 + 7 + 9) / 4
        // = 7.
        Pinned.With(p => CBasic.InitializeScaledImage(p[0], p[1], Descriptor.Of(VariableType.UINT16, 4, 2), 2, 1), new ushort[] { 1, 3, 5, 7, 3, 5, 7, 9 }, down);
        Assert.Equal(new ushort[] { 3, 7 }, down);

        var kept = new byte[] { 9, 9 };
        Pinned.With(p => CBasic.InitializeScaledImage(p[0], p[1], Descriptor.Of(VariableType.BYTE, 2, 1), 1, 0), new byte[] { 5, 7 }, kept);
        Assert.Equal(new byte[] { 9, 9 }, kept);
    }

    static T[] Interpolate<T>(T[] buf, VariableType type, int width, int scale, Action<IntPtr, ProcessDescriptor, int> op)
    {
        // Works in place on a buffer already at the scaled size; the source height is buf.Length /
        // width / scale², e.g. 16 / 2 / 2 / 2 = 2.
        Pinned.With(p => op(p[0], Descriptor.Of(type, width, buf.Length / width / scale / scale), scale), buf);
        return buf;
    }

    [Fact]
    public void InterpolateBilinearFillsBetweenSamplesAndRepeatsTheLast()
    {
        // Samples sit at even columns of rows 0 and 2 of a 4×4 buffer. Row 1 is the mean of rows 0
        // and 2, e.g. (50 + 120) / 2 = 85, and the last column and row repeat their neighbour.
        var buf = new byte[] { 0, 0, 100, 0, 0, 0, 0, 0, 200, 0, 40, 0, 0, 0, 0, 0 };
        Assert.Equal(new byte[] { 0, 50, 100, 100, 100, 85, 70, 70, 200, 120, 40, 40, 200, 120, 40, 40 }, Interpolate(buf, VariableType.BYTE, 2, 2, CBasic.InterpolateBilinear));
    }

    [Fact]
    public void InterpolateBicubicUsesCubicConvolution()
    {
        var buf = new float[16];
        buf[4] = buf[6] = 100;
        // Samples 0, 0, 100, 100 at even columns; midpoint taps -1/16, 9/16, 9/16, -1/16 give
        // -6.25 at column 1, 50 at column 3 and 106.25 at column 5, the sample past the end
        // reading as the last.
        float[] row = Interpolate(buf, VariableType.FLOAT32, 4, 2, CBasic.InterpolateBicubic).AsSpan(0, 8).ToArray();
        Assert.Equal(new float[] { 0, -6.25f, 0, 50, 100, 106.25f, 100, 100 }, row);
    }

    [Fact]
    public void InterpolateIcbiTakesTheSmootherDiagonal()
    {
        var buf = new byte[36];
        buf[16] = buf[26] = buf[28] = 90;
        // Index 21 is the centre of samples 14 = 0 and 16, 26, 28 = 90; 45 is the mean along the
        // diagonal from 14 to 28.
        Assert.Equal(45, Interpolate(buf, VariableType.BYTE, 3, 2, CBasic.InterpolateIcbi)[21]);
        Assert.Equal(new byte[] { 90, 90, 90 }, new[] { buf[16], buf[26], buf[28] });
    }

    [Fact]
    public void InterpolateIcbiOnAScaleThatIsNotAPowerOfTwoFillsAsBilinear()
    {
        Func<byte[]> make = () => { var b = new byte[36]; b[3] = 90; b[18] = 30; b[21] = 60; return b; };
        // make gives each call a fresh buffer, since both routines work in place.
        Assert.Equal(Interpolate(make(), VariableType.BYTE, 2, 3, CBasic.InterpolateBilinear), Interpolate(make(), VariableType.BYTE, 2, 3, CBasic.InterpolateIcbi));
    }

    [Fact]
    public void TypeWithoutARoutineLeavesDstUntouched()
    {
        var dst = new byte[] { 1, 2, 3 };
        Pinned.With(p => CBasic.Invert(p[0], p[1], Descriptor.Of(VariableType.RGB24, 1, 1)), new byte[] { 7, 7, 7 }, dst);
        Pinned.With(p => CBasic.GaussBlur(p[0], p[1], Descriptor.Of(VariableType.INT16, 1, 1), 1), new byte[] { 7, 7, 7 }, dst);
        Assert.Equal(new byte[] { 1, 2, 3 }, dst);
    }
}
