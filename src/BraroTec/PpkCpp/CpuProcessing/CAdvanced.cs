/*
 * Takes a source image through a Gaussian step and then a type-specific unsharp-mask step. Gauss
 * runs first on src, dst and the scratch buffer tmp. Then the pixel type in the descriptor picks
 * which Module1 routine is handed src, dst, sigma and strength.
 */
using System;
using BraroTec.Ppk.CommonImaging;

namespace BraroTec.PpkCpp.CpuProcessing
{
    public class CAdvanced
    {
        public static unsafe void UnsharpMask(IntPtr src, IntPtr dst, IntPtr tmp, float sigma, float strength, ProcessDescriptor var)
        {
            // Runs before the dispatch, so the routine below sees whatever Gauss left in dst. tmp
            // is used only in this call.
            CBasic.Gauss(src, dst, tmp, sigma, 0, var);

            // The WP and SP variants reuse the plain 8- and 16-bit routines, and both float types
            // share the 32-bit one. An unlisted type skips the second step entirely.
            switch ((eVarType)var.type)
            {
                case eVarType.PPK_TYPE_UINT_8:
                    Module1.UnsharpMask_8u((byte*)src, (byte*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_UINT_16:
                    Module1.UnsharpMask_16u((UInt16*)src, (UInt16*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_FLOAT_RAW:
                    Module1.UnsharpMask_32f((float*)src, (float*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_FLOAT_TDIFF:
                    Module1.UnsharpMask_32f((float*)src, (float*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_UINT_8_WP:
                    Module1.UnsharpMask_8u((byte*)src, (byte*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_UINT_16_WP:
                    Module1.UnsharpMask_16u((UInt16*)src, (UInt16*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_UINT_8_SP:
                    Module1.UnsharpMask_8u((byte*)src, (byte*)dst, sigma, strength, var);
                    break;
                case eVarType.PPK_TYPE_UINT_16_SP:
                    Module1.UnsharpMask_16u((UInt16*)src, (UInt16*)dst, sigma, strength, var);
                    break;
            }
        }
    }
}
