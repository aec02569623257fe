/*
 * Checks CStatistics (mean, intensity-weighted centre, centre of maxima) and the CConversions
 * copies between images and complex arrays on tiny pinned arrays with hand-worked results. The
 * conversion tests fill the destination with other values first, so they can show which slots get
 * overwritten. A final test shows that types without a routine give zero, a (0,0) point and an
 * untouched destination.
 */
using System;
using BraroTec.Ppk.CommonImaging;
using BraroTec.PpkCpp.CpuProcessing;

public unsafe class StatisticsConversionsTests
{
    [Fact]
    public void AverageOfByteImageIsMeanOfPixels()
    {
        byte[] img = { 10, 20, 30, 40 };
        fixed (byte* p = img)
        {
            // (10 + 20 + 30 + 40) / 4 = 25.
            Assert.Equal(25.0, CStatistics.Average((IntPtr)p, Descriptor.Of(VariableType.BYTE, 2, 2)));
        }
    }

    [Fact]
    public void AverageOfComplexImageIsMeanMagnitude()
    {
        float[] img = { 3, -4, 0, 1 };
        fixed (float* p = img)
        {
            // The magnitudes are |(3,-4)| = 5 and |(0,1)| = 1; their mean is 3.
            Assert.Equal(3.0, CStatistics.Average((IntPtr)p, Descriptor.Of(VariableType.COMPLEX64, 2, 1)));
        }
    }

    [Fact]
    public void GravityCenterWeighsPositionsByIntensity()
    {
        ushort[] img = { 0, 100, 0, 300 };
        fixed (ushort* p = img)
        {
            // 100 at (1,0) and 300 at (1,1): X = 400 / 400 = 1, Y = 300 / 400 = 0.75.
            PointDouble c = CStatistics.GravityCenter((IntPtr)p, Descriptor.Of(VariableType.UINT16, 2, 2));
            Assert.Equal(1.0, c.X);
            Assert.Equal(0.75, c.Y);
        }
    }

    [Fact]
    public void MaximumCenterAveragesAllMaximumPixels()
    {
        float[] img = { 1, 5, 2, 5, 0, 1 };
        fixed (float* p = img)
        {
            // The maximum 5 appears at (1,0) and (0,1); averaging the two gives (0.5, 0.5).
            PointDouble c = CStatistics.MaximumCenter((IntPtr)p, Descriptor.Of(VariableType.FLOAT32, 3, 2));
            Assert.Equal(0.5, c.X);
            Assert.Equal(0.5, c.Y);
        }
    }

    [Fact]
    public void Image2ComplexPutsRgbIntensityInReAndClearsTheRest()
    {
        byte[] img = { 10, 20, 30, 0, 0, 3 };
        float[] complex = new float[12];
        Array.Fill(complex, 7f);
        fixed (byte* s = img)
        fixed (float* d = complex)
        {
            // Re gets each pixel's mean of three values: (10+20+30)/3 = 20 and (0+0+3)/3 = 1.
            // Every im and every slot outside the 2×1 image becomes 0, replacing the 7s.
            CConversions.Image2Complex((IntPtr)s, (IntPtr)d, Descriptor.Of(VariableType.RGB48, 2, 1), 3, 2);
        }
        Assert.Equal(new float[] { 20, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, complex);
    }

    [Fact]
    public void Complex2ImageCopiesReAndImAndZeroesPixelsOutsideTheComplexSize()
    {
        float[] complex = { 3, -4 };
        float[] img = { 9, 9, 9, 9 };
        fixed (float* s = complex, d = img)
        {
            // Only a 1×1 complex size is given, so pixel 0 gets (3,-4) and pixel 1 is zeroed.
            CConversions.Complex2Image((IntPtr)s, (IntPtr)d, Descriptor.Of(VariableType.COMPLEX64, 2, 1), 1, 1);
        }
        Assert.Equal(new float[] { 3, -4, 0, 0 }, img);
    }

    [Fact]
    public void Complex2ImageRoundsAndSaturatesIntegerPixels()
    {
        float[] complex = { 300.4f, 1, -2, 1, 7.5f, 0, 7.4f, 0 };
        byte[] img = new byte[4];
        fixed (float* s = complex)
        fixed (byte* d = img)
        {
            // Only re is used: 300.4 saturates to 255, -2 to 0, 7.5 rounds to 8 and 7.4 to 7.
            CConversions.Complex2Image((IntPtr)s, (IntPtr)d, Descriptor.Of(VariableType.BYTE, 2, 2), 2, 2);
        }
        Assert.Equal(new byte[] { 255, 0, 8, 7 }, img);
    }

    [Fact]
    public void RoundTripThroughComplexGivesBackASingleChannelImage()
    {
        ushort[] img = { 0, 65535, 12345, 7 };
        ushort[] back = new ushort[4];
        float[] complex = new float[8];
        fixed (ushort* s = img, b = back)
        fixed (float* c = complex)
        {
            var var = Descriptor.Of(VariableType.UINT16, 2, 2);
            // The same descriptor and a size equal to the image make the round trip exact, even at
            // 0 and 65535.
            CConversions.Image2Complex((IntPtr)s, (IntPtr)c, var, 2, 2);
            CConversions.Complex2Image((IntPtr)c, (IntPtr)b, var, 2, 2);
        }
        Assert.Equal(img, back);
    }

    [Fact]
    public void TypesWithoutARoutineGiveZeroADefaultPointAndLeaveDstUntouched()
    {
        byte[] img = { 1, 2, 3, 4 };
        byte[] dst = { 5, 6, 7, 8 };
        fixed (byte* s = img, d = dst)
        {
            // Each call uses a type that has no routine in these classes.
            Assert.Equal(0.0, CStatistics.Average((IntPtr)s, Descriptor.Of(VariableType.PPK_INT64, 2, 2)));
            PointDouble c = CStatistics.GravityCenter((IntPtr)s, Descriptor.Of(VariableType.CHAR, 2, 2));
            Assert.Equal((0.0, 0.0), (c.X, c.Y));
            c = CStatistics.MaximumCenter((IntPtr)s, Descriptor.Of(VariableType.PPK_UINT64, 2, 2));
            Assert.Equal((0.0, 0.0), (c.X, c.Y));
            CConversions.Image2Complex((IntPtr)s, (IntPtr)d, Descriptor.Of(VariableType.vt_ByteArray, 2, 2), 1, 1);
            CConversions.Complex2Image((IntPtr)s, (IntPtr)d, Descriptor.Of(VariableType.vt_RGBA8888, 1, 1), 1, 1);
        }
        Assert.Equal(new byte[] { 5, 6, 7, 8 }, dst);
    }
}
