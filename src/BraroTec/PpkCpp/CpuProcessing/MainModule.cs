/*
 * Implements the noise filters for byte, ushort and float images, with each _8u, _16u and _32f
 * wrapper forwarding to one generic routine. Most routines build a lambda that computes one
 * element and hand it to Apply. Apply allocates scratch sized by the radius it is given and passes
 * the lambda, with Strength, to Blend. Routines needing helper images, such as a blurred guide or
 * a deviation map, allocate them before Apply and delete them after it returns. BilateralAt, NlmAt
 * and MedianAt are shared between filters. SquareRootDifference measures two images against each
 * other instead of filtering.
 */
using System;
using System.Numerics;
using BraroTec.Ppk.CommonImaging;
using static BraroTec.PpkCpp.CpuProcessing.Module1;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// Typed noise filters behind CNoiseFilters. Every filter works on each channel separately,
    /// reads neighbours outside the image from the nearest edge pixel and blends its result with
    /// src by Strength; scratch memory comes from the same allocator as Module1.
    /// </summary>
    internal static unsafe class MainModule
    {
        /// <summary>
        /// Both forward to Module1, so every buffer taken by new_array in this class is paired with
        /// a delete of the same pointer below.
        /// </summary>
        internal static void* new_array(ulong bytes) => Module1.new_array(bytes);

        internal static void delete(void* ptr) => Module1.delete(ptr);

        /// <summary>
        /// The filtered value of channel c at (x, y); buf is scratch for one window's values.
        /// </summary>
        private delegate double WindowFilter(int x, int y, int c, double* buf);

        /// <summary>
        /// Negative radii become 0, a one-pixel window. KernelSize arguments are halved first with
        /// integer division, so KernelSize 1 gives radius 0, and KernelSize −3 gives −1 and then 0.
        /// </summary>
        private static int Radius(int radius) => Math.Max(radius, 0);

        /// <summary>
        /// exp(−squared / denominator), 1 where squared is 0 whatever the denominator.
        /// </summary>
        private static double Gaussian(double squared, double denominator) => squared == 0 ? 1 : Math.Exp(-squared / denominator);

        /// <summary>
        /// Blends filter into dst, handing it scratch for a window of the given radius.
        /// </summary>
        private static void Apply<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int radius, WindowFilter filter) where T : unmanaged, INumber<T>
        {
            // The buffer holds (2r+1)² doubles, 25 doubles or 200 bytes for r = 2. Callers must
            // therefore pass the largest radius any branch of their lambda fills a window with;
            // BilateralNLM and LocallyCombined pass a maximum of two radii for that reason.
            double* buf = (double*)new_array((ulong)(2 * radius + 1) * (ulong)(2 * radius + 1) * sizeof(double));
            // The lambda captures buf, so every element computation reuses the same scratch and
            // must not rely on values left in it by an earlier call.
            Blend(src, dst, var, Strength, (x, y, c) => filter(x, y, c, buf));
            delete(buf);
        }

        /// <summary>
        /// A copy of src blurred by the Gaussian routine, in scratch memory that delete frees.
        /// </summary>
        private static T* Blurred<T>(T* src, ProcessDescriptor var, float sigma) where T : unmanaged, INumber<T>
        {
            // copy holds every element of every channel, while tmp holds one float per pixel. tmp
            // serves only the Gauss call and is freed before returning, whereas copy belongs to
            // the caller.
            T* copy = (T*)new_array((ulong)(Elements(var) * sizeof(T)));
            float* tmp = (float*)new_array((ulong)var.width * (ulong)var.height * sizeof(float));
            Gauss(src, copy, tmp, sigma, var);
            delete(tmp);
            return copy;
        }

        /// <summary>
        /// Puts the values of channel c in the (2r+1)² window around (x, y) into buf and returns
        /// their count.
        /// </summary>
        private static int Window<T>(T* img, ProcessDescriptor var, int x, int y, int c, int r, double* buf) where T : unmanaged, INumber<T>
        {
            int n = 0;
            // Values are stored row by row from the top-left of the window, so n is always
            // (2r+1)², which is 9 for r = 1; border positions are read through At rather than
            // tested here.
            for (int dy = -r; dy <= r; dy++)
            {
                for (int dx = -r; dx <= r; dx++)
                {
                    buf[n++] = At(img, var, x + dx, y + dy, c);
                }
            }
            return n;
        }

        /// <summary>
        /// Sorts the n values in buf and returns their median, for an even count the mean of the
        /// middle two.
        /// </summary>
        private static double Median(double* buf, int n)
        {
            // Sorting works in place, so afterwards buf[0] and buf[n − 1] are the window's minimum
            // and maximum, which AdaptiveMedian relies on. For example, {5, 1, 9, 3} sorts to 1,
            // 3, 5, 9 and gives (3 + 5) / 2 = 4.
            new Span<double>(buf, n).Sort();
            return n % 2 == 1 ? buf[n / 2] : (buf[n / 2 - 1] + buf[n / 2]) / 2;
        }

        /// <summary>
        /// The window values go into buf, so buf must have room for (2r+1)² doubles.
        /// </summary>
        private static double MedianAt<T>(T* img, ProcessDescriptor var, int x, int y, int c, int r, double* buf) where T : unmanaged, INumber<T>
            => Median(buf, Window(img, var, x, y, c, r, buf));

        /// <summary>
        /// IntensityAt takes no channel, so a decision based on it, as in BilateralNLM, is the same
        /// for every channel of a pixel.
        /// </summary>
        private static double IntensityAt<T>(T* img, ProcessDescriptor var, int x, int y) where T : unmanaged, INumber<T>
            => Intensity(img + Offset(var, x, y), var.type);

        /// <summary>
        /// gx² + gy² of the intensity at (x, y), differences as in Gradient.
        /// </summary>
        private static double IntensityGradientSquared<T>(T* img, ProcessDescriptor var, int x, int y) where T : unmanaged, INumber<T>
            => GradientSquared((dx, dy) => IntensityAt(img, var, x + dx, y + dy));

        /// <summary>
        /// Bilateral weighted mean over the window of radius r: weight exp(−d² / (2·max(r,1)²)) ·
        /// exp(−Δ² / (2σ²)), Δ measured on guide. A pixel with fewer than WeightCountThreshold
        /// neighbours weighing at least WeightThreshold is an outlier: it takes the window median
        /// of src, or median's value where a median image is given.
        /// </summary>
        private static double BilateralAt<T>(T* src, T* guide, T* median, ProcessDescriptor var, int x, int y, int c, int r, double sigma, float WeightCountThreshold, float WeightThreshold, double* buf) where T : unmanaged, INumber<T>
        {
            // The spatial denominator uses max(r, 1), so r = 0 does not yield 0. For r = 2 it is
            // 8, and a corner with d² = 8 weighs exp(−1) ≈ 0.37; with sigma = 10, a difference of
            // 10 weighs exp(−0.5) ≈ 0.61.
            double centre = At(guide, var, x, y, c), sum = 0, total = 0, spatial = 2.0 * Math.Max(r, 1) * Math.Max(r, 1);
            int count = 0;
            for (int dy = -r; dy <= r; dy++)
            {
                for (int dx = -r; dx <= r; dx++)
                {
                    double delta = At(guide, var, x + dx, y + dy, c) - centre;
                    // With sigma = 0 the range denominator is 0: equal values still weigh 1
                    // through Gaussian's zero test, and any other value gets exp(−∞) = 0.
                    double w = Gaussian(dx * dx + dy * dy, spatial) * Gaussian(delta * delta, 2 * sigma * sigma);
                    sum += w * At(src, var, x + dx, y + dy, c);
                    total += w;
                    // Only neighbours count, never the centre. For r = 1 at most 8 can reach
                    // WeightThreshold, so a WeightCountThreshold above 8 sends every pixel to the
                    // outlier path, and a threshold of 0 never does.
                    count += (dx != 0 || dy != 0) && w >= WeightThreshold ? 1 : 0;
                }
            }
            if (count < WeightCountThreshold)
            {
                return median == null ? MedianAt(src, var, x, y, c, r, buf) : At(median, var, x, y, c);
            }
            // total is at least 1, because the centre has distance 0 and difference 0 and so
            // weighs 1 · 1; the division never divides by zero.
            return sum / total;
        }

        /// <summary>
        /// Non-local mean at (x, y): every q in the search window weighs exp(−D / σ²), D the mean
        /// squared difference of the patches around (x, y) and q. The centre weighs 1, or with
        /// centreMax the largest weight of the other candidates (1 where there are none). An
        /// outlier, as in BilateralAt, takes the median of the BlockRadius window.
        /// </summary>
        private static double NlmAt<T>(T* src, ProcessDescriptor var, int x, int y, int c, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, bool centreMax, double* buf) where T : unmanaged, INumber<T>
        {
            // BlockRadius and WindowRadius arrive unclamped and are clamped here; b = 0 compares
            // single pixels, and s = 0 leaves no candidates.
            int b = Radius(BlockRadius), s = Radius(WindowRadius), count = 0;
            double sum = 0, total = 0, largest = 0;
            for (int qy = y - s; qy <= y + s; qy++)
            {
                for (int qx = x - s; qx <= x + s; qx++)
                {
                    // The centre is left out of the candidates and added once at the end with its
                    // own weight.
                    if (qx == x && qy == y)
                    {
                        continue;
                    }
                    double d = 0;
                    for (int py = -b; py <= b; py++)
                    {
                        for (int px = -b; px <= b; px++)
                        {
                            // Both patches are read through At, so a candidate near the border is
                            // compared using edge values rather than skipped.
                            double diff = At(src, var, x + px, y + py, c) - At(src, var, qx + px, qy + py, c);
                            d += diff * diff;
                        }
                    }
                    // D is the mean over the (2b+1)² patch pixels, 9 for b = 1. With D = 100 and
                    // SigmaBrigthness = 10 the weight is exp(−1) ≈ 0.37; sigma is squared in
                    // double.
                    double w = Gaussian(d / ((2 * b + 1) * (2 * b + 1)), (double)SigmaBrigthness * SigmaBrigthness);
                    sum += w * At(src, var, qx, qy, c);
                    total += w;
                    largest = Math.Max(largest, w);
                    count += w >= WeightThreshold ? 1 : 0;
                }
            }
            // With s = 0 there are no candidates, so count is 0 and any positive
            // WeightCountThreshold sends every pixel to the median.
            if (count < WeightCountThreshold)
            {
                // The fallback median uses the patch radius b, which is why NLM sizes Apply's
                // scratch with Radius(BlockRadius).
                return MedianAt(src, var, x, y, c, b, buf);
            }
            // With centreMax the centre takes the largest candidate weight: candidates weighing
            // 0.2 and 0.5 give the centre 0.5.
            double self = centreMax && s > 0 ? largest : 1;
            // One candidate of value 100 with weight 0.5, and a centre of 80 weighing 1, give (50
            // + 80) / 1.5 ≈ 86.7. If every weight underflows to 0 under centreMax, the denominator
            // is 0 and the pixel keeps its value.
            return total + self > 0 ? (sum + self * At(src, var, x, y, c)) / (total + self) : At(src, var, x, y, c);
        }

        /// <summary>
        /// The same clamped radius sizes the scratch and the window, so the window always fits.
        /// </summary>
        private static void Median<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int BlockRadius) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(BlockRadius), (x, y, c, buf) => MedianAt(src, var, x, y, c, Radius(BlockRadius), buf));

        /// <summary>
        /// The window median where the pixel is more than SigmaBrigthness from it, else the pixel.
        /// </summary>
        private static void SaltAndPepper<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(BlockRadius), (x, y, c, buf) =>
            {
                // The test is strict: with median 50 and SigmaBrigthness 30, a pixel of 250
                // becomes 50, while 80 stays because |80 − 50| = 30 is not above 30.
                double m = MedianAt(src, var, x, y, c, Radius(BlockRadius), buf), v = At(src, var, x, y, c);
                return Math.Abs(v - m) > SigmaBrigthness ? m : v;
            });

        /// <summary>
        /// The window grows from radius 1 to BlockRadius until min &lt; median &lt; max; a pixel equal
        /// to that window's min or max and more than SigmaBrigthness from its median takes the median.
        /// </summary>
        private static void AdaptiveMedian<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(BlockRadius), (x, y, c, buf) =>
            {
                int n;
                double median;
                // The start radius is min(1, R): for R = 0 the loop runs once on the pixel alone
                // and stops, since r ≥ R at once.
                for (int r = Math.Min(1, Radius(BlockRadius)); ; r++)
                {
                    n = Window(src, var, x, y, c, r, buf);
                    median = Median(buf, n);
                    // Median has sorted buf, so buf[0] and buf[n − 1] are this window's minimum
                    // and maximum. The loop also stops at radius R whether or not the median lies
                    // strictly between them.
                    if ((buf[0] < median && median < buf[n - 1]) || r >= Radius(BlockRadius))
                    {
                        break;
                    }
                }
                // buf and median still hold the last window examined, so the test below uses the
                // window the loop stopped at.
                double v = At(src, var, x, y, c);
                // With window minimum 0, maximum 255, median 40 and SigmaBrigthness 20, a pixel of
                // 255 takes 40, while a pixel of 100 is neither extreme and stays.
                return (v == buf[0] || v == buf[n - 1]) && Math.Abs(v - median) > SigmaBrigthness ? median : v;
            });

        private static void Average<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int KernelSize) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(KernelSize / 2), (x, y, c, buf) =>
            {
                // KernelSize is halved with integer division, so 5 and 4 both give radius 2 and a
                // 5 × 5 window of 25 values.
                int n = Window(src, var, x, y, c, Radius(KernelSize / 2), buf);
                double sum = 0;
                for (int i = 0; i < n; i++)
                {
                    sum += buf[i];
                }
                // n is at least 1, so the mean never divides by zero.
                return sum / n;
            });

        /// <summary>
        /// src serves as both value source and guide, and with no median image an outlier takes the
        /// window median of src.
        /// </summary>
        private static void Bilateral<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(KernelSize / 2), (x, y, c, buf) => BilateralAt(src, src, null, var, x, y, c, Radius(KernelSize / 2), SigmaBrigthness, WeightCountThreshold, WeightThreshold, buf));

        /// <summary>
        /// Bilateral with Δ measured on a copy of src blurred at PreFilterSigma.
        /// </summary>
        private static void Bilateral2<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, float PreFilterSigma) where T : unmanaged, INumber<T>
        {
            // The guide must live until Apply returns, because the lambda reads it for every
            // element; it is deleted only afterwards.
            T* guide = Blurred(src, var, PreFilterSigma);
            Apply(src, dst, var, Strength, Radius(KernelSize / 2), (x, y, c, buf) => BilateralAt(src, guide, null, var, x, y, c, Radius(KernelSize / 2), SigmaBrigthness, WeightCountThreshold, WeightThreshold, buf));
            delete(guide);
        }

        /// <summary>
        /// Bilateral with Δ measured on the median image, which an outlier takes its value from.
        /// </summary>
        private static void BilateralWithMedian<T>(T* src, T* median, T* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(KernelSize / 2), (x, y, c, buf) => BilateralAt(src, median, median, var, x, y, c, Radius(KernelSize / 2), SigmaBrigthness, WeightCountThreshold, WeightThreshold, buf));

        /// <summary>
        /// Bilateral with the range sigma of each element SigmaBrigthness × clamp(σ̄ / σ, 0.5, 2), σ the
        /// standard deviation of its window and σ̄ the mean of σ over the channel (σ = 0 gives 2).
        /// </summary>
        private static void AdaptiveBilateral<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) where T : unmanaged, INumber<T>
        {
            // ch is the number of interleaved channels per pixel, so the maps below are indexed
            // ((y·width + x)·ch + c).
            int r = Radius(KernelSize / 2), ch = Channels(var.type);
            long pixels = (long)var.width * var.height;
            // deviation holds one float per element and mean one double per channel; both are
            // freed only after Apply, whose lambda reads them.
            float* deviation = (float*)new_array((ulong)(pixels * ch) * sizeof(float));
            double* mean = (double*)new_array((ulong)ch * sizeof(double));
            Fill(deviation, var, (x, y, c) =>
            {
                // n is the full window size (2r+1)² as a double, also at the border, since every
                // position in the window is read through At.
                double sum = 0, squares = 0, n = (2 * r + 1) * (2 * r + 1);
                for (int dy = -r; dy <= r; dy++)
                {
                    for (int dx = -r; dx <= r; dx++)
                    {
                        double v = At(src, var, x + dx, y + dy, c);
                        sum += v;
                        squares += v * v;
                    }
                }
                // The variance is E[v²] − E[v]², and Max keeps rounding from making it negative.
                // Eight values of 10 and one of 19 give sum 99, squares 1161, 1161 / 9 − 11² = 8
                // and a deviation of √8 ≈ 2.83.
                return Math.Sqrt(Math.Max(squares / n - sum * sum / n / n, 0));
            });
            for (int c = 0; c < ch; c++)
            {
                mean[c] = 0;
                // Each term is divided by pixels as it is added, so mean[c] ends as the average
                // deviation of channel c; an empty image leaves it 0.
                for (long p = 0; p < pixels; p++)
                {
                    mean[c] += deviation[p * ch + c] / pixels;
                }
            }
            Apply(src, dst, var, Strength, r, (x, y, c, buf) =>
            {
                double sigma = deviation[((long)y * var.width + x) * ch + c];
                // With mean 4, a deviation of 2 gives factor 2, and one of 16 gives 0.25, raised
                // to 0.5. SigmaBrigthness 10 then becomes 20 or 5, so pixels in calmer windows
                // than average give differing neighbours more weight.
                double factor = sigma == 0 ? 2 : Math.Clamp(mean[c] / sigma, 0.5, 2);
                return BilateralAt(src, src, null, var, x, y, c, r, SigmaBrigthness * factor, WeightCountThreshold, WeightThreshold, buf);
            });
            delete(mean);
            delete(deviation);
        }

        /// <summary>
        /// Scratch uses Radius(BlockRadius) because NlmAt writes buf only for its median fallback
        /// over the patch radius.
        /// </summary>
        private static void NLM<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, bool centreMax) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Radius(BlockRadius), (x, y, c, buf) => NlmAt(src, var, x, y, c, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, centreMax, buf));

        /// <summary>
        /// Where the intensity gradient of src blurred at GradientBlurSigma is above
        /// BiNlmGradientThreshold the Bilateral2 result, elsewhere the NLM result.
        /// </summary>
        private static void BilateralNLM<T>(T* src, T* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, int KernelSize, float SigmaBilateralBrigthness, float PreFilterSigma, float GradientBlurSigma, float BiNlmGradientThreshold) where T : unmanaged, INumber<T>
        {
            // Two blurred copies are made: the one at GradientBlurSigma only decides the branch,
            // and the one at PreFilterSigma guides the bilateral weights.
            T* blurred = Blurred(src, var, GradientBlurSigma), guide = Blurred(src, var, PreFilterSigma);
            // Either branch may run at a pixel, so the scratch radius is the larger of the
            // bilateral window and the NLM median fallback radius. The threshold is compared with
            // the gradient magnitude, the square root of gx² + gy².
            Apply(src, dst, var, Strength, Math.Max(Radius(KernelSize / 2), Radius(BlockRadius)), (x, y, c, buf) =>
                Math.Sqrt(IntensityGradientSquared(blurred, var, x, y)) > BiNlmGradientThreshold
                    ? BilateralAt(src, guide, null, var, x, y, c, Radius(KernelSize / 2), SigmaBilateralBrigthness, WeightCountThreshold, WeightThreshold, buf)
                    : NlmAt(src, var, x, y, c, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, false, buf));
            // Both copies are deleted only after Apply, whose lambda reads them.
            delete(guide);
            delete(blurred);
        }

        /// <summary>
        /// One float a pixel: the mean over the 3 × 3 window of gx² + gy² of the intensity.
        /// </summary>
        private static void GradientsVariance<T>(T* img, float* gradientsVariance, ProcessDescriptor var) where T : unmanaged, INumber<T>
            => Fill(gradientsVariance, new ProcessDescriptor { type = VariableType.FLOAT32, width = var.width, height = var.height }, (x, y, c) =>
            {
                // c is not used, so the value depends on the pixel position only.
                double sum = 0;
                for (int dy = -1; dy <= 1; dy++)
                {
                    for (int dx = -1; dx <= 1; dx++)
                    {
                        // Neighbour coordinates are clamped to the image here, so at a corner the
                        // edge pixel is counted several times and the sum is still divided by 9.
                        sum += IntensityGradientSquared(img, var, Math.Clamp(x + dx, 0, var.width - 1), Math.Clamp(y + dy, 0, var.height - 1));
                    }
                }
                return sum / 9;
            });

        /// <summary>
        /// Reads src and the map, never dst: below ThresholdFlat the NLM result (BlockRadius
        /// KernelSize / 2), above ThresholdEdge the Median result (radius MedianSize), between them
        /// the Bilateral result. PreMedianSize and PreGaussSigma were applied by the caller.
        /// </summary>
        private static void LocallyCombined<T>(T* src, T* dst, float* gradientsVariance, ProcessDescriptor var, float Strength, float ThresholdFlat, float ThresholdEdge, int MedianSize, int KernelSize, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) where T : unmanaged, INumber<T>
            => Apply(src, dst, var, Strength, Math.Max(Radius(KernelSize / 2), Radius(MedianSize)), (x, y, c, buf) =>
            {
                // The map is read at y·width + x, one value per pixel, which is the layout
                // GradientsVariance writes; the caller must fill it that way before this runs.
                float map = gradientsVariance[(long)y * var.width + x];
                // A map value equal to ThresholdFlat or ThresholdEdge falls to the bilateral
                // branch. NlmAt gets KernelSize / 2 unclamped and clamps it itself, and the
                // scratch radius covers that and the median radius.
                return map < ThresholdFlat ? NlmAt(src, var, x, y, c, KernelSize / 2, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, false, buf)
                    : map > ThresholdEdge ? MedianAt(src, var, x, y, c, Radius(MedianSize), buf)
                    : BilateralAt(src, src, null, var, x, y, c, Radius(KernelSize / 2), SigmaBrigthness, WeightCountThreshold, WeightThreshold, buf);
            });

        /// <summary>
        /// √(Σ (a − b)² / N) over all N elements.
        /// </summary>
        private static double SquareRootDifference<T>(T* src1, T* src2, ProcessDescriptor var) where T : unmanaged, INumber<T>
        {
            double sum = 0;
            long n = Elements(var);
            // The two images are compared index by index, so they must share type and layout.
            for (long i = 0; i < n; i++)
            {
                double d = double.CreateTruncating(src1[i]) - double.CreateTruncating(src2[i]);
                sum += d * d;
            }
            // Two elements differing by 3 and 4 give √(25 / 2) ≈ 3.54; with no elements the result
            // is 0 instead of √(0 / 0).
            return n > 0 ? Math.Sqrt(sum / n) : 0;
        }

        /// <summary>
        /// Each trio below fixes T to byte, ushort and float.
        /// </summary>
        internal static void Median_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int BlockRadius) => Median(src, dst, var, Strength, BlockRadius);
        internal static void Median_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int BlockRadius) => Median(src, dst, var, Strength, BlockRadius);
        internal static void Median_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int BlockRadius) => Median(src, dst, var, Strength, BlockRadius);
        internal static void SaltAndPepper_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) => SaltAndPepper(src, dst, var, Strength, BlockRadius, SigmaBrigthness);
        internal static void SaltAndPepper_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) => SaltAndPepper(src, dst, var, Strength, BlockRadius, SigmaBrigthness);
        internal static void SaltAndPepper_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) => SaltAndPepper(src, dst, var, Strength, BlockRadius, SigmaBrigthness);
        internal static void AdaptiveMedian_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) => AdaptiveMedian(src, dst, var, Strength, BlockRadius, SigmaBrigthness);
        internal static void AdaptiveMedian_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) => AdaptiveMedian(src, dst, var, Strength, BlockRadius, SigmaBrigthness);
        internal static void AdaptiveMedian_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness) => AdaptiveMedian(src, dst, var, Strength, BlockRadius, SigmaBrigthness);
        internal static void Average_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int KernelSize) => Average(src, dst, var, Strength, KernelSize);
        internal static void Average_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int KernelSize) => Average(src, dst, var, Strength, KernelSize);
        internal static void Average_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int KernelSize) => Average(src, dst, var, Strength, KernelSize);
        internal static void Bilateral_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => Bilateral(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void Bilateral_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => Bilateral(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void Bilateral_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => Bilateral(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void Bilateral2_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, float PreFilterSigma) => Bilateral2(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
        internal static void Bilateral2_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, float PreFilterSigma) => Bilateral2(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
        internal static void Bilateral2_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, float PreFilterSigma) => Bilateral2(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
        internal static void BilateralWithMedian_8u(byte* src, byte* median, byte* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => BilateralWithMedian(src, median, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void BilateralWithMedian_16u(ushort* src, ushort* median, ushort* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => BilateralWithMedian(src, median, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void BilateralWithMedian_32f(float* src, float* median, float* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => BilateralWithMedian(src, median, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void AdaptiveBilateral_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => AdaptiveBilateral(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void AdaptiveBilateral_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => AdaptiveBilateral(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void AdaptiveBilateral_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => AdaptiveBilateral(src, dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        /// <summary>
        /// The NLM wrappers pass centreMax as false and the NLM2 wrappers pass it as true; nothing
        /// else differs.
        /// </summary>
        internal static void NLM_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => NLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, false);
        internal static void NLM_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => NLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, false);
        internal static void NLM_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => NLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, false);
        internal static void NLM2_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => NLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, true);
        internal static void NLM2_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => NLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, true);
        internal static void NLM2_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => NLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, true);
        internal static void BilateralNLM_8u(byte* src, byte* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, int KernelSize, float SigmaBilateralBrigthness, float PreFilterSigma, float GradientBlurSigma, float BiNlmGradientThreshold) => BilateralNLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
        internal static void BilateralNLM_16u(ushort* src, ushort* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, int KernelSize, float SigmaBilateralBrigthness, float PreFilterSigma, float GradientBlurSigma, float BiNlmGradientThreshold) => BilateralNLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
        internal static void BilateralNLM_32f(float* src, float* dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, int KernelSize, float SigmaBilateralBrigthness, float PreFilterSigma, float GradientBlurSigma, float BiNlmGradientThreshold) => BilateralNLM(src, dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
        internal static void GradientsVariance_8u(byte* img, float* gradientsVariance, ProcessDescriptor var) => GradientsVariance(img, gradientsVariance, var);
        internal static void GradientsVariance_16u(ushort* img, float* gradientsVariance, ProcessDescriptor var) => GradientsVariance(img, gradientsVariance, var);
        internal static void GradientsVariance_32f(float* img, float* gradientsVariance, ProcessDescriptor var) => GradientsVariance(img, gradientsVariance, var);
        internal static void LocallyCombined_8u(byte* src, byte* dst, float* gradientsVariance, ProcessDescriptor var, float Strength, int PreMedianSize, float PreGaussSigma, float ThresholdFlat, float ThresholdEdge, int MedianSize, int KernelSize, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => LocallyCombined(src, dst, gradientsVariance, var, Strength, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void LocallyCombined_16u(ushort* src, ushort* dst, float* gradientsVariance, ProcessDescriptor var, float Strength, int PreMedianSize, float PreGaussSigma, float ThresholdFlat, float ThresholdEdge, int MedianSize, int KernelSize, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => LocallyCombined(src, dst, gradientsVariance, var, Strength, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static void LocallyCombined_32f(float* src, float* dst, float* gradientsVariance, ProcessDescriptor var, float Strength, int PreMedianSize, float PreGaussSigma, float ThresholdFlat, float ThresholdEdge, int MedianSize, int KernelSize, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold) => LocallyCombined(src, dst, gradientsVariance, var, Strength, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
        internal static double SquareRootDifference_8u(byte* src1, byte* src2, ProcessDescriptor var) => SquareRootDifference(src1, src2, var);
        internal static double SquareRootDifference_16u(ushort* src1, ushort* src2, ProcessDescriptor var) => SquareRootDifference(src1, src2, var);
        internal static double SquareRootDifference_32f(float* src1, float* src2, ProcessDescriptor var) => SquareRootDifference(src1, src2, var);
    }
}
