/*
 * Runs a set of denoising filters and one image comparison on raw native buffers by choosing a
 * typed MainModule routine from the element type stored in the ProcessDescriptor. Each public
 * method casts its pointers to byte, ushort or float and forwards var and its filter parameters
 * unchanged and in a fixed order, so the types VT_8u, VT_8u_C4 and VT_8u_1024 share one routine,
 * and the matching 16u types share another. For a type whose case only returns or breaks, or a
 * type with no case, no routine is called and dst is left as it was. LocallyCombined is the one
 * multi-stage method: it allocates native scratch buffers, can pre-median the input, Gauss-smooths
 * into dst, builds a per-pixel gradient-variance map from that, and then runs the combined routine
 * before freeing the scratch. The routines get only raw pointers and var, so every buffer a caller
 * passes must match the size and element type that var describes.
 */
using System;
using BraroTec.Ppk.CommonImaging;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// Only static methods and no fields, so this class keeps no state of its own between calls;
    /// all pixel work happens inside the MainModule routines that each method selects.
    /// </summary>
    public class CNoiseFilters
    {
        /// <summary>
        /// Picks a SaltAndPepper routine by var.type and passes it src, dst, var, Strength,
        /// BlockRadius and SigmaBrigthness in that order. The element width alone decides the
        /// pointer cast: byte for the 8u types, ushort for the 16u types, float for 32f. The method
        /// returns nothing, so the call itself does not tell a caller whether a routine ran for its
        /// type.
        /// </summary>
        public static unsafe void SaltAndPepper(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness)
        {
            // var.type is the only field read here; the whole descriptor still goes to the
            // routine, which gets no other size or layout information from this method.
            switch (var.type)
            {
                // The types VT_8u, VT_8u_C4 and VT_8u_1024 reach SaltAndPepper_8u with identical
                // arguments, so any difference in how their pixels are handled must come from var
                // inside the routine.
                case VariableType.VT_8u:
                    MainModule.SaltAndPepper_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                // A case that only returns ends the call at once; dst gets no write for this type.
                case VariableType.VT_8u_C2:
                    return;
                // The ushort cast makes the routine read and write two-byte elements, so for the
                // same element count src and dst need twice the bytes of an 8u image: 100 elements
                // take 200 bytes rather than 100.
                case VariableType.VT_16u:
                    MainModule.SaltAndPepper_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                // The float cast gives four-byte elements; 100 elements take 400 bytes.
                case VariableType.VT_32f:
                    MainModule.SaltAndPepper_32f((float*)src, (float*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.SaltAndPepper_32f((float*)src, (float*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                // Same byte routine and same arguments as the VT_8u case above; only var.type
                // differs.
                case VariableType.VT_8u_C4:
                    MainModule.SaltAndPepper_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.SaltAndPepper_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                // The 1024-suffixed byte type is also routed to the byte routine, with nothing
                // here that treats it differently from VT_8u.
                case VariableType.VT_8u_1024:
                    MainModule.SaltAndPepper_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.SaltAndPepper_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                
            }
        }

        /// <summary>
        /// Picks a Median routine by var.type with src, dst, var, Strength and BlockRadius; unlike
        /// SaltAndPepper and AdaptiveMedian it takes no brightness sigma. LocallyCombined calls
        /// these same Median routines with PreMedianSize in the BlockRadius position, so a change
        /// to their parameter list affects both callers.
        /// </summary>
        public static unsafe void Median(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int BlockRadius)
        {
            // The set of types that call a routine matches SaltAndPepper case for case: the 8u,
            // 16u and 32f types plus the 8u and 16u C4 and 1024 variants.
            switch (var.type)
            {
                // Strength and BlockRadius go through with no check here, so zero or negative
                // values reach the routine exactly as given.
                case VariableType.VT_8u:
                    MainModule.Median_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.Median_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.Median_32f((float*)src, (float*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.Median_32f((float*)src, (float*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                // Reuses Median_8u with the same arguments as VT_8u; var carries the only
                // distinction.
                case VariableType.VT_8u_C4:
                    MainModule.Median_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.Median_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.Median_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.Median_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius);
                    return;

            }
        }

        /// <summary>
        /// Same parameters and the same supported types as SaltAndPepper, routed to the
        /// AdaptiveMedian routines; a type handled by one of the two methods is handled by the
        /// other.
        /// </summary>
        public static unsafe void AdaptiveMedian(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int BlockRadius, float SigmaBrigthness)
        {
            // As in the other filters, types with an empty case leave dst unwritten, so a caller
            // that needs output for them has to copy src itself.
            switch (var.type)
            {
                // SigmaBrigthness is a float for every element width; it is not rescaled here
                // between byte, ushort and float data, so any scaling to the data range is up to
                // the routine.
                case VariableType.VT_8u:
                    MainModule.AdaptiveMedian_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.AdaptiveMedian_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.AdaptiveMedian_32f((float*)src, (float*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.AdaptiveMedian_32f((float*)src, (float*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.AdaptiveMedian_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.AdaptiveMedian_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.AdaptiveMedian_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.AdaptiveMedian_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, SigmaBrigthness);
                    return;

            }
        }

        /// <summary>
        /// Takes a KernelSize where the median-style filters take a BlockRadius, and forwards it
        /// unchanged; no conversion between a size and a radius happens in this method.
        /// </summary>
        public static unsafe void Average(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int KernelSize)
        {
            // Same type table as Median: the routine receives Strength and KernelSize after src,
            // dst and var.
            switch (var.type)
            {
                // A KernelSize of zero or below is not rejected here and reaches Average_8u as it
                // is.
                case VariableType.VT_8u:
                    MainModule.Average_8u((byte*)src, (byte*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.Average_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.Average_32f((float*)src, (float*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.Average_32f((float*)src, (float*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.Average_8u((byte*)src, (byte*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.Average_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.Average_8u((byte*)src, (byte*)dst, var, Strength, KernelSize);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.Average_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize);
                    return;

            }
        }

        /// <summary>
        /// Forwards KernelSize, SigmaBrigthness, WeightCountThreshold and WeightThreshold in that
        /// fixed order. The last two are both floats passed by position, so swapping them at a call
        /// site compiles and runs without any error from this layer.
        /// </summary>
        public static unsafe void Bilateral(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold)
        {
            // Supported types are the same as for every other filter in this class; the other
            // cases return without a call.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // All seven arguments after the pointers are passed unchanged; none are
                    // clamped or derived here.
                    MainModule.Bilateral_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.Bilateral_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.Bilateral_32f((float*)src, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.Bilateral_32f((float*)src, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.Bilateral_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.Bilateral_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.Bilateral_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.Bilateral_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;

            }
        }

        /// <summary>
        /// Bilateral2 takes the Bilateral parameters in the same order and appends PreFilterSigma
        /// as the last argument of every routine call.
        /// </summary>
        public static unsafe void Bilateral2(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, float PreFilterSigma)
        {
            // The type-to-routine table is the same as Bilateral's, so a type works with
            // Bilateral2 exactly when it works with Bilateral.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // PreFilterSigma goes last, after WeightThreshold; inserting a new parameter
                    // before it would shift every routine call below.
                    MainModule.Bilateral2_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.Bilateral2_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.Bilateral2_32f((float*)src, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.Bilateral2_32f((float*)src, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.Bilateral2_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.Bilateral2_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.Bilateral2_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.Bilateral2_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold, PreFilterSigma);
                    return;

            }
        }

        /// <summary>
        /// Takes a third buffer, median, that is passed between src and dst and cast to the same
        /// element type as both, so it has to hold data of the type and size that var describes.
        /// The caller fills and owns this buffer; nothing in this method produces it.
        /// </summary>
        public static unsafe void BilateralWithMedian(System.IntPtr src, System.IntPtr median, System.IntPtr dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold)
        {
            // The median pointer gets the same cast as src in every case, so a buffer of a
            // different element width would be misread rather than rejected.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // Argument order for every routine call here is src, median, dst, then var and
                    // the bilateral parameters; median never takes the output position.
                    MainModule.BilateralWithMedian_8u((byte*)src, (byte*)median, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.BilateralWithMedian_16u((ushort*)src, (ushort*)median, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.BilateralWithMedian_32f((float*)src, (float*)median, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.BilateralWithMedian_32f((float*)src, (float*)median, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.BilateralWithMedian_8u((byte*)src, (byte*)median, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.BilateralWithMedian_16u((ushort*)src, (ushort*)median, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.BilateralWithMedian_8u((byte*)src, (byte*)median, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.BilateralWithMedian_16u((ushort*)src, (ushort*)median, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;

            }
        }

        /// <summary>
        /// Takes BlockRadius and WindowRadius as two separate ints ahead of SigmaBrigthness;
        /// because both are int, swapping them at a call site is not caught by the compiler.
        /// </summary>
        public static unsafe void NLM(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold)
        {
            // Same supported types as the other filters; the NLM routines get nine arguments in
            // every call.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // Both radii go through unchanged, so their relation to each other and to the
                    // image size is left to NLM_8u.
                    MainModule.NLM_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.NLM_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.NLM_32f((float*)src, (float*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.NLM_32f((float*)src, (float*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.NLM_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.NLM_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.NLM_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.NLM_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;

            }
        }

        /// <summary>
        /// Same parameter list, same order and same supported types as NLM, routed to the NLM2
        /// routines instead.
        /// </summary>
        public static unsafe void NLM2(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold)
        {
            // Because the table matches NLM case for case, a caller can switch between NLM and
            // NLM2 without changing the arguments it builds.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    MainModule.NLM2_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.NLM2_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.NLM2_32f((float*)src, (float*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.NLM2_32f((float*)src, (float*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.NLM2_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.NLM2_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.NLM2_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.NLM2_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;

            }
        }

        /// <summary>
        /// Combines the NLM parameters with bilateral ones: KernelSize and SigmaBilateralBrigthness
        /// follow the NLM weight thresholds, then PreFilterSigma, GradientBlurSigma and
        /// BiNlmGradientThreshold. Each routine call carries fourteen arguments by position, and
        /// SigmaBrigthness and SigmaBilateralBrigthness go to different slots, so passing one value
        /// for both changes what each routine receives.
        /// </summary>
        public static unsafe void BilateralNLM(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int BlockRadius, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold, 
            int KernelSize, float SigmaBilateralBrigthness, float PreFilterSigma, float GradientBlurSigma, float BiNlmGradientThreshold)
        {
            // Same supported types as the other filters; the other cases return with dst
            // untouched.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // The argument order here must stay in step with the method's parameter list,
                    // since eight of the forwarded values are floats that the compiler cannot tell
                    // apart.
                    MainModule.BilateralNLM_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.BilateralNLM_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.BilateralNLM_32f((float*)src, (float*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.BilateralNLM_32f((float*)src, (float*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.BilateralNLM_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.BilateralNLM_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.BilateralNLM_8u((byte*)src, (byte*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.BilateralNLM_16u((ushort*)src, (ushort*)dst, var, Strength, BlockRadius, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold, KernelSize, SigmaBilateralBrigthness, PreFilterSigma, GradientBlurSigma, BiNlmGradientThreshold);
                    return;

            }
        }

        /// <summary>
        /// Runs four stages in order: an optional median of src into tmp, a Gauss blur into dst, a
        /// gradient-variance map read from dst, then the LocallyCombined routine. PreMedianSize and
        /// PreGaussSigma drive the first two stages here and are also forwarded to the final
        /// routine. Both scratch buffers come from MainModule.new_array and go back through
        /// MainModule.delete at the end, so the method owns them and the caller owns only src and
        /// dst.
        /// </summary>
        public static unsafe void LocallyCombined(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int PreMedianSize, float PreGaussSigma, float ThresholdFlat, float ThresholdEdge, int MedianSize, int KernelSize, int WindowRadius, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold)
        {
            // One float per pixel, regardless of how many elements a pixel has: a 640x480 image
            // gives 307200 floats, or 1228800 bytes. The gradient stage fills this map and the
            // final routine reads it.
            float* gradientsVariance = (float*)MainModule.new_array((ulong)(var.height * var.width) * sizeof(float));
            // Scratch buffer for the optional pre-median output, sized at 8 bytes a pixel: the
            // widest pixel, four ushorts or a COMPLEX64 pair of floats, so every median output
            // fits.
            var tmp = (float*)MainModule.new_array((ulong)(var.height * var.width) * 8);
            // dataPtr starts at the caller's src and moves to tmp only if the pre-median runs; the
            // Gauss stage reads whichever it then points to. With PreMedianSize 0, src goes
            // straight to Gauss and tmp is allocated and freed without use.
            void* dataPtr = src.ToPointer();
            // A PreMedianSize of zero or below skips the median stage entirely.
            if (PreMedianSize > 0)
            {
                // Uses the same type-to-routine mapping as Median, with PreMedianSize in the
                // radius position and Strength passed through; the output goes to tmp so src
                // itself is never changed.
                switch (var.type)
                {
                    case VariableType.VT_8u:
                        MainModule.Median_8u((byte*)dataPtr, (byte*)tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_16u:
                        MainModule.Median_16u((ushort*)dataPtr, (ushort*)tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_16s:
                        break;
                    case VariableType.VT_32f:
                        // tmp is already declared as a float pointer, so the float routine takes
                        // it without a cast, while the byte and ushort routines cast it to their
                        // own width.
                        MainModule.Median_32f((float*)dataPtr, tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_64f:
                        MainModule.Median_32f((float*)dataPtr, tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_32s:
                        break;
                    case VariableType.VT_8u_C2:
                        break;
                    case VariableType.VT_16u_C2:
                        break;
                    case VariableType.VT_16s_C2:
                        break;
                    case VariableType.VT_32f_C2:
                        break;
                    case VariableType.VT_64f_C2:
                        break;
                    case VariableType.VT_32s_C2:
                        break;
                    case VariableType.VT_8u_C4:
                        MainModule.Median_8u((byte*)dataPtr, (byte*)tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_16u_C4:
                        MainModule.Median_16u((ushort*)dataPtr, (ushort*)tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_16s_C4:
                        break;
                    case VariableType.VT_8u_1024:
                        MainModule.Median_8u((byte*)dataPtr, (byte*)tmp, var, Strength, PreMedianSize);
                        break;
                    case VariableType.VT_16u_1024:
                        MainModule.Median_16u((ushort*)dataPtr, (ushort*)tmp, var, Strength, PreMedianSize);
                        break;


                }
                // From here on the Gauss stage reads the median output instead of the caller's
                // src.
                dataPtr = tmp;
            }
            // The Gauss step takes IntPtr arguments, so the chosen raw pointer is wrapped again
            // in the call below.
            // dst is used as the working buffer for the smoothed image. The gradient-variance pass
            // below reads it, and the final combined filter then overwrites it with the result.
            CBasic.Gauss(new System.IntPtr(dataPtr), dst, System.IntPtr.Zero, PreGaussSigma, 0, var);
            // Reads the blurred image from dst, cast to its element type, and writes one float per
            // pixel into gradientsVariance; it has to follow the Gauss call, which is what fills
            // dst.
            switch (var.type)
            {
                // The byte, ushort and float routines all write the same float map, so the final
                // stage gets variance values as floats whatever the image type.
                case VariableType.VT_8u:
                    MainModule.GradientsVariance_8u((byte*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_16u:
                    MainModule.GradientsVariance_16u((ushort*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_16s:
                    break;
                case VariableType.VT_32f:
                    MainModule.GradientsVariance_32f((float*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_64f:
                    MainModule.GradientsVariance_32f((float*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_32s:
                    break;
                case VariableType.VT_8u_C2:
                    break;
                case VariableType.VT_16u_C2:
                    break;
                case VariableType.VT_16s_C2:
                    break;
                case VariableType.VT_32f_C2:
                    break;
                case VariableType.VT_64f_C2:
                    break;
                case VariableType.VT_32s_C2:
                    break;
                case VariableType.VT_8u_C4:
                    MainModule.GradientsVariance_8u((byte*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_16u_C4:
                    MainModule.GradientsVariance_16u((ushort*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_16s_C4:
                    break;
                case VariableType.VT_8u_1024:
                    MainModule.GradientsVariance_8u((byte*)dst, gradientsVariance, var);
                    break;
                case VariableType.VT_16u_1024:
                    MainModule.GradientsVariance_16u((ushort*)dst, gradientsVariance, var);
                    break;

            }
            // Passes the caller's original src, not dataPtr, so the combined routine receives the
            // unfiltered input next to the smoothed image in dst and the variance map.
            // ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius and the
            // brightness and weight values are used only in this call.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // The same pointer serves as both the smoothed input and the output position
                    // in this call, so the contents of dst before this line come from the Gauss
                    // stage, not from the caller.
                    MainModule.LocallyCombined_8u((byte*)src, (byte*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_16u:
                    MainModule.LocallyCombined_16u((ushort*)src, (ushort*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_16s:
                    break;
                case VariableType.VT_32f:
                    MainModule.LocallyCombined_32f((float*)src, (float*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_64f:
                    MainModule.LocallyCombined_32f((float*)src, (float*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_32s:
                    break;
                case VariableType.VT_8u_C2:
                    break;
                case VariableType.VT_16u_C2:
                    break;
                case VariableType.VT_16s_C2:
                    break;
                case VariableType.VT_32f_C2:
                    break;
                case VariableType.VT_64f_C2:
                    break;
                case VariableType.VT_32s_C2:
                    break;
                case VariableType.VT_8u_C4:
                    MainModule.LocallyCombined_8u((byte*)src, (byte*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_16u_C4:
                    MainModule.LocallyCombined_16u((ushort*)src, (ushort*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_16s_C4:
                    break;
                case VariableType.VT_8u_1024:
                    MainModule.LocallyCombined_8u((byte*)src, (byte*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;
                case VariableType.VT_16u_1024:
                    MainModule.LocallyCombined_16u((ushort*)src, (ushort*)dst, gradientsVariance, var, Strength, PreMedianSize, PreGaussSigma, ThresholdFlat, ThresholdEdge, MedianSize, KernelSize, WindowRadius, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    break;

            }
            // Freed only after the final routine returns: Gauss reads tmp when the median ran, and
            // both the gradient stage and the final routine use gradientsVariance.
            MainModule.delete(tmp);
            MainModule.delete(gradientsVariance);
        }

        /// <summary>
        /// Same parameters, same order and same supported types as Bilateral, routed to the
        /// AdaptiveBilateral routines.
        /// </summary>
        public static unsafe void AdaptiveBilateral(System.IntPtr src, System.IntPtr dst, ProcessDescriptor var, float Strength, int KernelSize, float SigmaBrigthness, float WeightCountThreshold, float WeightThreshold)
        {
            // Cases without a routine return at once, leaving dst as the caller passed it.
            switch (var.type)
            {
                case VariableType.VT_8u:
                    // KernelSize, SigmaBrigthness and the two weight thresholds reach the routine
                    // unchanged, with no range check here.
                    MainModule.AdaptiveBilateral_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_8u_C2:
                    return;
                case VariableType.VT_16u:
                    MainModule.AdaptiveBilateral_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C2:
                    return;
                case VariableType.VT_16s:
                    return;
                case VariableType.VT_16s_C2:
                    return;
                case VariableType.VT_32f:
                    MainModule.AdaptiveBilateral_32f((float*)src, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_32f_C2:
                    return;
                case VariableType.VT_64f:
                    MainModule.AdaptiveBilateral_32f((float*)src, (float*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_64f_C2:
                    return;
                case VariableType.VT_32s:
                    return;
                case VariableType.VT_32s_C2:
                    return;
                case VariableType.VT_8u_C4:
                    MainModule.AdaptiveBilateral_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_C4:
                    MainModule.AdaptiveBilateral_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16s_C4:
                    return;
                case VariableType.VT_8u_1024:
                    MainModule.AdaptiveBilateral_8u((byte*)src, (byte*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;
                case VariableType.VT_16u_1024:
                    MainModule.AdaptiveBilateral_16u((ushort*)src, (ushort*)dst, var, Strength, KernelSize, SigmaBrigthness, WeightCountThreshold, WeightThreshold);
                    return;

            }
        }

        /// <summary>
        /// Compares two buffers of the same element type and size with the routine for that type
        /// and returns its double result unchanged. Unlike the filters, the supported cases return
        /// the value directly, while the other cases break out of the switch to the fallback at the
        /// end.
        /// </summary>
        public static unsafe double SquareRootDifference(System.IntPtr src1, System.IntPtr src2, ProcessDescriptor var)
        {
            // Only var.type is read here; the image dimensions the comparison needs reach the
            // routine through var.
            switch (var.type)
            {
                // Both pointers get the same cast, so src1 and src2 have to share an element type;
                // comparing a byte image against a ushort image cannot be expressed through this
                // method.
                case VariableType.VT_8u:
                    return MainModule.SquareRootDifference_8u((byte*)src1, (byte*)src2, var);
                case VariableType.VT_8u_C2:
                    break;
                case VariableType.VT_16u:
                    return MainModule.SquareRootDifference_16u((ushort*)src1, (ushort*)src2, var);
                case VariableType.VT_16u_C2:
                    break;
                case VariableType.VT_16s:
                    break;
                case VariableType.VT_16s_C2:
                    break;
                case VariableType.VT_32f:
                    return MainModule.SquareRootDifference_32f((float*)src1, (float*)src2, var);
                case VariableType.VT_32f_C2:
                    break;
                case VariableType.VT_64f:
                    return MainModule.SquareRootDifference_32f((float*)src1, (float*)src2, var);
                case VariableType.VT_64f_C2:
                    break;
                case VariableType.VT_32s:
                    break;
                case VariableType.VT_32s_C2:
                    break;
                case VariableType.VT_8u_C4:
                    return MainModule.SquareRootDifference_8u((byte*)src1, (byte*)src2, var);
                case VariableType.VT_16u_C4:
                    return MainModule.SquareRootDifference_16u((ushort*)src1, (ushort*)src2, var);
                case VariableType.VT_16s_C4:
                    break;
                case VariableType.VT_8u_1024:
                    return MainModule.SquareRootDifference_8u((byte*)src1, (byte*)src2, var);
                case VariableType.VT_16u_1024:
                    return MainModule.SquareRootDifference_16u((ushort*)src1, (ushort*)src2, var);

            }
            // Reached for every type whose case breaks and for any type without a case, so 0.0
            // also stands for no comparison made; the returned value alone does not show whether a
            // routine ran.
            return 0.0;
        }
    }
}
