/*
 * Checks the CNoiseFilters routines by running each one on a tiny hand-built image and comparing
 * with values worked out by hand. Filter passes the source and a fresh destination of the same
 * length to the routine as pinned pointers, together with a descriptor for the pixel type and
 * size. The later tests compare one routine's output against another's, against the source, or
 * against the effect of single arguments: strength, outlier rule, thresholds, edge handling,
 * channels and complex pairs.
 */
using System;
using BraroTec.Ppk.CommonImaging;
using BraroTec.PpkCpp.CpuProcessing;

public class CNoiseFiltersTests
{
    /// <summary>
    /// A 3×3 byte image: a single 200 in the centre among 10s.
    /// </summary>
    static readonly byte[] Impulse = { 10, 10, 10, 10, 200, 10, 10, 10, 10 };
    /// <summary>
    /// A 3×3 float image that is zero except for 50 in the centre.
    /// </summary>
    static readonly float[] Peak = { 0, 0, 0, 0, 50, 0, 0, 0, 0 };

    /// <summary>
    /// Pins src and dst only for the duration of op, so the addresses it receives stay valid, and
    /// hands them on in that order; dst starts zeroed.
    /// </summary>
    static T[] Filter<T>(T[] src, VariableType type, int width, int height, Action<IntPtr, IntPtr, ProcessDescriptor> op)
    {
        var dst = new T[src.Length];
        Pinned.With(p => op(p[0], p[1], Descriptor.Of(type, width, height)), src, dst);
        return dst;
    }

    /// <summary>
    /// Rounds to four decimals so that float results can be compared exactly with hand-computed
    /// values.
    /// </summary>
    static float[] Rounded(float[] values) => Array.ConvertAll(values, v => MathF.Round(v, 4));

    [Fact]
    public void MedianRemovesAnImpulse() =>
        Assert.Equal(Array.ConvertAll(Impulse, _ => (byte)10), Filter(Impulse, VariableType.VT_8u, 3, 3, (s, d, v) => CNoiseFilters.Median(s, d, v, 1, 1)));

    [Fact]
    public void SaltAndPepperReplacesOnlyPixelsFarFromTheMedian()
    {
        // The centre differs from the window median 10 by 190, which is more than 50, so it
        // becomes 10. Every other pixel already equals the median.
        Assert.Equal(Array.ConvertAll(Impulse, _ => (byte)10), Filter(Impulse, VariableType.VT_8u, 3, 3, (s, d, v) => CNoiseFilters.SaltAndPepper(s, d, v, 1, 1, 50)));
        // 190 is below 250, so nothing is replaced and the output equals the input.
        Assert.Equal(Impulse, Filter(Impulse, VariableType.VT_8u, 3, 3, (s, d, v) => CNoiseFilters.SaltAndPepper(s, d, v, 1, 1, 250)));
    }

    [Fact]
    public void AdaptiveMedianReplacesAnExtremeFarFromTheMedian()
    {
        // 900 comes out as 6, while 5, 5 and 6 stay as they are.
        Assert.Equal(new ushort[] { 5, 5, 6, 6 }, Filter(new ushort[] { 5, 5, 900, 6 }, VariableType.VT_16u, 4, 1, (s, d, v) => CNoiseFilters.AdaptiveMedian(s, d, v, 1, 2, 100)));
    }

    /// <summary>
    /// The window repeats the edge values, so the windows are {0,0,3}, {0,3,9} and {3,9,9}, with
    /// means 1, 4 and 7.
    /// </summary>
    [Fact]
    public void AverageTakesTheMeanOfTheKernelWindow() =>
        Assert.Equal(new float[] { 1, 4, 7 }, Filter(new float[] { 0, 3, 9 }, VariableType.VT_32f, 3, 1, (s, d, v) => CNoiseFilters.Average(s, d, v, 1, 3)));

    [Fact]
    public void BilateralWeighsByDistanceAndValue() =>
        Assert.Equal(new float[] { 0.1863f, 0.5761f, 0.1863f }, Rounded(Filter(new float[] { 0, 1, 0 }, VariableType.VT_32f, 3, 1, (s, d, v) => CNoiseFilters.Bilateral(s, d, v, 1, 3, 1, 0, 0))));

    [Fact]
    public void Bilateral2MeasuresDifferencesOnTheBlurredCopy()
    {
        var step = new byte[] { 0, 100 };
        // With the last argument 0, the step passes through unchanged.
        Assert.Equal(step, Filter(step, VariableType.VT_8u, 2, 1, (s, d, v) => CNoiseFilters.Bilateral2(s, d, v, 1, 3, 10, 0, 0, 0)));
        // With the last argument 100, the two sides move toward each other to 27 and 73, and their
        // sum stays 100.
        Assert.Equal(new byte[] { 27, 73 }, Filter(step, VariableType.VT_8u, 2, 1, (s, d, v) => CNoiseFilters.Bilateral2(s, d, v, 1, 3, 10, 0, 0, 100)));
    }

    [Fact]
    public void BilateralWithMedianGivesOutliersTheMedianImage()
    {
        var dst = new byte[3];
        // Takes a second input image between src and dst; with these arguments every pixel takes
        // that image's value.
        Pinned.With(p => CNoiseFilters.BilateralWithMedian(p[0], p[1], p[2], Descriptor.Of(VariableType.VT_8u, 3, 1), 1, 3, 10, 9, 0), new byte[] { 1, 2, 3 }, new byte[] { 7, 8, 9 }, dst);
        Assert.Equal(new byte[] { 7, 8, 9 }, dst);
    }

    [Fact]
    public void AdaptiveBilateralNarrowsTheRangeWhereTheWindowVariesMore()
    {
        // The jump to 50 survives: the last pixel stays about 50 and its neighbour stays about 0.
        float[] dst = Filter(new float[] { 0, 0, 0, 0, 50 }, VariableType.VT_32f, 5, 1, (s, d, v) => CNoiseFilters.AdaptiveBilateral(s, d, v, 1, 3, 20, 0, 0));
        Assert.InRange(dst[3], 0, 1e-4f);
        Assert.InRange(dst[4], 49.9999f, 50);
    }

    [Fact]
    public void NlmGivesTheCentreWeightOne() =>
        Assert.Equal(12.6806f, Rounded(Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.NLM(s, d, v, 1, 0, 1, 50, 0, 0)))[4]);

    [Fact]
    public void Nlm2GivesTheCentreTheLargestOtherWeight() =>
        Assert.Equal(5.5556f, Rounded(Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.NLM2(s, d, v, 1, 0, 1, 50, 0, 0)))[4]);

    [Fact]
    public void BilateralNlmChoosesByTheGradientThreshold()
    {
        // Reference outputs built from the two routines that BilateralNLM is compared with below.
        float[] nlm = Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.NLM(s, d, v, 1, 0, 1, 50, 0, 0));
        float[] bilateral = Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.Bilateral2(s, d, v, 1, 3, 20, 0, 0, 1));
        // A huge last threshold gives exactly the NLM result.
        Assert.Equal(nlm, Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.BilateralNLM(s, d, v, 1, 0, 1, 50, 0, 0, 3, 20, 1, 0.5f, 1e9f)));
        // A negative last threshold gives exactly the Bilateral2 result.
        Assert.Equal(bilateral, Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.BilateralNLM(s, d, v, 1, 0, 1, 50, 0, 0, 3, 20, 1, 0.5f, -1)));
    }

    [Fact]
    public void LocallyCombinedTakesEachFilterAsTheThresholdsSelect()
    {
        Func<float, float, float[]> combined = (flat, edge) => Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.LocallyCombined(s, d, v, 1, 0, 1, flat, edge, 1, 3, 1, 50, 0, 0));
        // With both thresholds huge, the result equals NLM with its second argument set to 1.
        Assert.Equal(Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.NLM(s, d, v, 1, 1, 1, 50, 0, 0)), combined(1e9f, 1e9f));
        // With both thresholds negative, every pixel becomes 0.
        Assert.Equal(new float[9], combined(-1, -1));
        // A negative first threshold with a huge second one gives the Bilateral result.
        Assert.Equal(Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.Bilateral(s, d, v, 1, 3, 50, 0, 0)), combined(-1, 1e9f));
    }

    [Fact]
    public void LocallyCombinedPreMediansAFourChannel16BitImage()
    {
        // 16 values for a 2×2 image means four values per pixel; the single 4000 sits in pixel 1,
        // channel 0.
        var src = new ushort[16];
        src[4] = 4000;
        Assert.Equal(new ushort[16], Filter(src, VariableType.VT_16u_1024, 2, 2, (s, d, v) => CNoiseFilters.LocallyCombined(s, d, v, 1, 1, 1, -1, -1, 1, 3, 1, 50, 0, 0)));
    }

    [Fact]
    public void SquareRootDifferenceIsTheRootMeanSquare()
    {
        double result = 0;
        // Differences 3, 0, 0, -4 square to a sum of 25; 25 / 4 pixels = 6.25, whose root is 2.5.
        Pinned.With(p => result = CNoiseFilters.SquareRootDifference(p[0], p[1], Descriptor.Of(VariableType.VT_8u, 2, 2)), new byte[] { 3, 0, 0, 0 }, new byte[] { 0, 0, 0, 4 });
        Assert.Equal(2.5, result);
    }

    [Fact]
    public void StrengthZeroLeavesSrcAndHalfBlends()
    {
        // Strength 0 returns the source unchanged.
        Assert.Equal(Impulse, Filter(Impulse, VariableType.VT_8u, 3, 3, (s, d, v) => CNoiseFilters.Median(s, d, v, 0, 1)));
        // Strength 0.5 gives the centre (200 + 10) / 2 = 105.
        Assert.Equal(105, Filter(Impulse, VariableType.VT_8u, 3, 3, (s, d, v) => CNoiseFilters.Median(s, d, v, 0.5f, 1))[4]);
    }

    [Fact]
    public void OutlierRuleTakesTheWindowMedianOnlyWhenItFires()
    {
        // With the outlier rule on, the centre 50 is replaced by the window median 0.
        Assert.Equal(0, Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.Bilateral(s, d, v, 1, 3, 1, 1, 0.5f))[4]);
        // With that argument 0, the centre stays 50.
        Assert.Equal(50, Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.Bilateral(s, d, v, 1, 3, 1, 0, 0.5f))[4]);
        Assert.Equal(0, Filter(Peak, VariableType.VT_32f, 3, 3, (s, d, v) => CNoiseFilters.NLM(s, d, v, 1, 1, 1, 10, 1, 0.5f))[4]);
    }

    [Fact]
    public void WindowAtTheEdgeRepeatsTheEdgePixels() =>
        Assert.Equal(56, Filter(new byte[] { 0, 100, 100, 100 }, VariableType.VT_8u, 2, 2, (s, d, v) => CNoiseFilters.Average(s, d, v, 1, 3))[0]);

    [Fact]
    public void ChannelsOfAnRgbImageAreFilteredApart() =>
        Assert.Equal(new byte[] { 0, 50, 9 }, Filter(new byte[] { 0, 50, 9, 100, 50, 9, 0, 50, 200 }, VariableType.VT_8u_C4, 3, 1, (s, d, v) => CNoiseFilters.Median(s, d, v, 1, 1)).AsSpan(3, 3).ToArray());

    [Fact]
    public void ComplexImageIsFilteredAndComparedAsReAndImPairs()
    {
        // The six floats form three (re, im) pairs. The expected pairs match taking the median of
        // the re values and of the im values separately. For the middle pixel, re {0,9,0}→0 and im
        // {4,4,100}→4.
        Assert.Equal(new float[] { 0, 4, 0, 4, 0, 100 }, Filter(new float[] { 0, 4, 9, 4, 0, 100 }, VariableType.VT_64f, 3, 1, (s, d, v) => CNoiseFilters.Median(s, d, v, 1, 1)));
        double result = 0;
        // Differences of 3 and -4 over four numbers (two pixels × re/im): 25 / 4 = 6.25, root 2.5.
        Pinned.With(p => result = CNoiseFilters.SquareRootDifference(p[0], p[1], Descriptor.Of(VariableType.VT_64f, 2, 1)), new float[] { 3, 0, 0, 0 }, new float[] { 0, 0, 0, 4 });
        Assert.Equal(2.5, result);
    }

    [Fact]
    public void TypeWithoutARoutineLeavesDstAndGivesZeroDifference()
    {
        var dst = new byte[] { 1, 2 };
        double result = -1;
        Pinned.With(p =>
        {
            // VT_16s has no routine here, so dst keeps 1, 2 and the difference comes back 0.
            CNoiseFilters.Median(p[0], p[1], Descriptor.Of(VariableType.VT_16s, 1, 1), 1, 1);
            result = CNoiseFilters.SquareRootDifference(p[0], p[1], Descriptor.Of(VariableType.VT_16s, 1, 1));
        }, new byte[] { 9, 9 }, dst);
        Assert.Equal(new byte[] { 1, 2 }, dst);
        Assert.Equal(0, result);
    }
}
