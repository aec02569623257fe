/*
 * Tests CMixing's pixel mixers on small pinned managed arrays: the flat forms take width, height
 * and type, the descriptor forms a ProcessDescriptor, and MixPaste copies a row into a larger dst.
 * Expected values are the arithmetic given below, clamped to the type's range.
 */
using System;
using BraroTec.Ppk.CommonImaging;
using BraroTec.PpkCpp.CpuProcessing;

public class CMixingTests
{
    /// <summary>
    /// p[0], p[1] and p[2] are a, b and a fresh dst of a's length, in pinning order.
    /// </summary>
    static T[] Mix<T>(T[] a, T[] b, Action<IntPtr, IntPtr, IntPtr> op)
    {
        var dst = new T[a.Length];
        Pinned.With(p => op(p[0], p[1], p[2]), a, b, dst);
        return dst;
    }

    /// <summary>
    /// 200 + 100 = 300 clamps to 255.
    /// </summary>
    [Fact]
    public void MixSumAddsAndClamps() =>
        Assert.Equal(new byte[] { 150, 255 }, Mix(new byte[] { 100, 200 }, new byte[] { 50, 100 }, (a, b, d) => CMixing.MixSum(a, b, d, 2, 1, VariableType.pixelType_8Bit)));

    /// <summary>
    /// 1 × 0.5 + 10 × 0.25 = 3 and 2 × 0.5 + 20 × 0.25 = 6.
    /// </summary>
    [Fact]
    public void MixWeightedSumOfTwoWeighsEachInput() =>
        Assert.Equal(new float[] { 3, 6 }, Mix(new float[] { 1, 2 }, new float[] { 10, 20 }, (a, b, d) => CMixing.MixWeightedSum(a, b, d, 2, 1, VariableType.pixelType_Float, 0.5f, 0.25f)));

    [Fact]
    public void MixWeightedSumOfThreeWeighsEachInput()
    {
        var dst = new ushort[2];
        // Inputs, then dst, then weights 1, 2, 3, then width and height: 1 + 20 + 300 = 321.
        Pinned.With(p => CMixing.MixWeightedSum(p[0], p[1], p[2], p[3], 1, 2, 3, 2, 1, VariableType.pixelType_16U), new ushort[] { 1, 2 }, new ushort[] { 10, 20 }, new ushort[] { 100, 200 }, dst);
        Assert.Equal(new ushort[] { 321, 642 }, dst);
    }

    [Fact]
    public void Mix2RgbInterleavesThreePlanes()
    {
        var dst = new byte[6];
        Pinned.With(p => CMixing.Mix2Rgb(p[0], p[1], p[2], p[3], 2, 1, VariableType.pixelType_8Bit), new byte[] { 1, 2 }, new byte[] { 3, 4 }, new byte[] { 5, 6 }, dst);
        Assert.Equal(new byte[] { 1, 3, 5, 2, 4, 6 }, dst);
    }

    [Fact]
    public void MixMinusSubtractsAndClampsAtZero() =>
        Assert.Equal(new byte[] { 0, 45 }, Mix(new byte[] { 10, 50 }, new byte[] { 20, 5 }, (a, b, d) => CMixing.MixMinus(a, b, d, 2, 1, VariableType.pixelType_8Bit)));

    [Fact]
    public void MixMultiplyMultipliesAndClamps() =>
        Assert.Equal(new ushort[] { 65535, 6 }, Mix(new ushort[] { 300, 2 }, new ushort[] { 300, 3 }, (a, b, d) => CMixing.MixMultiply(a, b, d, 2, 1, VariableType.pixelType_16U)));

    [Fact]
    public void MixDivideDivides() =>
        Assert.Equal(new float[] { 0.25f, 3.5f }, Mix(new float[] { 1, 7 }, new float[] { 4, 2 }, (a, b, d) => CMixing.MixDivide(a, b, d, 2, 1, VariableType.pixelType_Float)));

    /// <summary>
    /// (10 × 2) / (4 × 0.5) = 10 and (9 × 2) / (2 × 0.5) = 18.
    /// </summary>
    [Fact]
    public void MixWeightedDivideWeighsBothSides() =>
        Assert.Equal(new byte[] { 10, 18 }, Mix(new byte[] { 10, 9 }, new byte[] { 4, 2 }, (a, b, d) => CMixing.MixWeightedDivide(a, b, d, 2, 1, VariableType.pixelType_8Bit, 2, 0.5f)));

    /// <summary>
    /// One Rgb8 pixel gives three values: 10 × 1 + 1 × 2 + 5 = 17, 20 + 4 + 5 = 29, 30 + 6 + 5 =
    /// 41.
    /// </summary>
    [Fact]
    public void MixWeightedSumWithOffsetCoversEveryChannelOfTheDescriptor() =>
        Assert.Equal(new byte[] { 17, 29, 41 }, Mix(new byte[] { 10, 20, 30 }, new byte[] { 1, 2, 3 }, (a, b, d) => CMixing.MixWeightedSumWithOffset(a, b, d, Descriptor.Of(VariableType.pixelType_Rgb8, 1, 1), 1, 2, 5)));

    [Fact]
    public void MixWeightedMultiplyMultipliesWeightedInputs() =>
        Assert.Equal(new ushort[] { 20, 65535 }, Mix(new ushort[] { 10, 300 }, new ushort[] { 2, 300 }, (a, b, d) => CMixing.MixWeightedMultiply(a, b, d, Descriptor.Of(VariableType.pixelType_16U, 2, 1), 1, 1)));

    [Fact]
    public void DescriptorFormsCoverBothComplexParts()
    {
        var var = Descriptor.Of(VariableType.pixelType_Complex, 1, 1);
        Assert.Equal(new float[] { 3, 1 }, Mix(new float[] { 1, -1 }, new float[] { 2, 2 }, (a, b, d) => CMixing.MixWeightedSumWithOffset(a, b, d, var, 1, 1, 0)));
        // Parts multiply pairwise, not as a complex product: (2 × 0.5)(4 × 2) = 8 and (-3 × 0.5)(5
        // × 2) = -15.
        Assert.Equal(new float[] { 8, -15 }, Mix(new float[] { 2, -3 }, new float[] { 4, 5 }, (a, b, d) => CMixing.MixWeightedMultiply(a, b, d, var, 0.5f, 2)));
    }

    [Fact]
    public void ClampsAtBothEndsForByteAndUshort()
    {
        // 200 × 2 - 0 = 400 clamps to 255 and 10 × 2 - 100 = -80 to 0; the UINT16 line does the
        // same at 65535.
        Assert.Equal(new byte[] { 255, 0 }, Mix(new byte[] { 200, 10 }, new byte[] { 0, 100 }, (a, b, d) => CMixing.MixWeightedSum(a, b, d, 2, 1, VariableType.pixelType_8Bit, 2, -1)));
        Assert.Equal(new ushort[] { 65535, 0 }, Mix(new ushort[] { 65000, 100 }, new ushort[] { 0, 300 }, (a, b, d) => CMixing.MixWeightedSum(a, b, d, 2, 1, VariableType.pixelType_16U, 2, -1)));
    }

    [Fact]
    public void DivisorOfZeroGivesMaxMinOrZeroByTheDividend()
    {
        // Divisor 0 gives 2e22 for 5, -2e22 for -5 and 0 for 0; the byte line gives 255 for 5 and
        // 0 for 0.
        Assert.Equal(new float[] { 2e22f, -2e22f, 0 }, Mix(new float[] { 5, -5, 0 }, new float[3], (a, b, d) => CMixing.MixDivide(a, b, d, 3, 1, VariableType.pixelType_Float)));
        Assert.Equal(new byte[] { 255, 0 }, Mix(new byte[] { 5, 0 }, new byte[2], (a, b, d) => CMixing.MixWeightedDivide(a, b, d, 2, 1, VariableType.pixelType_8Bit, 1, 1)));
    }

    static byte[] Paste(byte[] src, int width, VariableType type, int widthDst, int heightDst, int x, int y)
    {
        // dst is widthDst × heightDst pixels, three bytes each for Rgb8; src is always one row.
        var dst = new byte[widthDst * heightDst * (type == VariableType.pixelType_Rgb8 ? 3 : 1)];
        Pinned.With(p => CMixing.MixPaste(p[0], p[1], width, 1, type, widthDst, heightDst, x, y), src, dst);
        return dst;
    }

    /// <summary>
    /// Position (1, 1) in a 3-wide dst is index 4.
    /// </summary>
    [Fact]
    public void MixPastePlacesSrcAtTheOffset() =>
        Assert.Equal(new byte[] { 0, 0, 0, 0, 7, 8 }, Paste(new byte[] { 7, 8 }, 2, VariableType.pixelType_8Bit, 3, 2, 1, 1));

    /// <summary>
    /// At x = 2 only 7 fits; 8 falls past the right edge.
    /// </summary>
    [Fact]
    public void MixPasteCropsAtTheEdgeOfDst() =>
        Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 7 }, Paste(new byte[] { 7, 8 }, 2, VariableType.pixelType_8Bit, 3, 2, 2, 1));

    /// <summary>
    /// Pixel (1, 1) of a 2-wide image is pixel 3, which starts at byte 9.
    /// </summary>
    [Fact]
    public void MixPasteOfRgb8CountsOffsetAndStrideInPixels() =>
        Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1, 2, 3 }, Paste(new byte[] { 1, 2, 3 }, 1, VariableType.pixelType_Rgb8, 2, 2, 1, 1));

    [Fact]
    public void TypeWithoutARoutineLeavesDstUntouched()
    {
        var dst = new byte[] { 9, 9 };
        Pinned.With(p => CMixing.MixSum(p[0], p[1], p[2], 2, 1, VariableType.CHAR), new byte[] { 1, 1 }, new byte[] { 1, 1 }, dst);
        Assert.Equal(new byte[] { 9, 9 }, dst);
    }
}
