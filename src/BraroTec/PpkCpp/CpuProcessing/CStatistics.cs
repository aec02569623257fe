/*
 * Routes three image statistics (Average, GravityCenter and MaximumCenter) to typed native
 * routines on Module1, chosen by the element type recorded in the ProcessDescriptor. Each public
 * method repeats the same dispatch. The caller's IntPtr becomes a pointer of the matching element
 * type and is passed on with the descriptor and a 64-bit zero as the second argument, so the
 * descriptor must describe the buffer the pointer refers to. The 64-bit integer types, and any
 * type not listed, yield 0 or a new PointDouble rather than an exception.
 */
using System;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// Holds no state; every method is static and unsafe because the buffer is read through raw
    /// pointers, so the memory behind src must stay alive and unmoved for the length of the call.
    /// </summary>
    public class CStatistics
    {
        /// <summary>
        /// Returns whatever Module1 computes for the buffer; for example, a PPK_RGB16_PLANAR
        /// descriptor reaches Average_16u with src read as UInt16 elements, while PPK_INT64 returns
        /// 0 without touching src.
        /// </summary>
        public unsafe static double Average(IntPtr src, Ppk.CommonImaging.ProcessDescriptor var)
        {
            switch (var.type)
            {
                // The single-channel, interleaved RGB and planar RGB byte layouts share one
                // routine, so only the descriptor passed alongside can tell them apart.
                case Ppk.CommonImaging.VariableType.PPK_BYTE:
                case Ppk.CommonImaging.VariableType.PPK_RGB8:
                case Ppk.CommonImaging.VariableType.PPK_RGB8_PLANAR:
                    return Module1.Average_8u((Byte*)src.ToPointer(), 0L, var);
                // The 16-bit layouts are grouped the same way and read as UInt16.
                case Ppk.CommonImaging.VariableType.PPK_UINT16:
                case Ppk.CommonImaging.VariableType.PPK_RGB16:
                case Ppk.CommonImaging.VariableType.PPK_RGB16_PLANAR:
                    return Module1.Average_16u((UInt16*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_FLOAT:
                    return Module1.Average_32f((Single*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_DOUBLE:
                    return Module1.Average_32f((Single*)src.ToPointer(), 0L, var);
                // Neither 64-bit integer type has a routine, so 0 comes back, the same value a
                // real zero result would give; callers cannot tell the two apart by the return
                // value.
                case Ppk.CommonImaging.VariableType.PPK_INT64:
                    return 0;
                case Ppk.CommonImaging.VariableType.PPK_UINT64:
                    return 0;
            }
            // Reached for any type value not named in the switch.
            return 0.0;
        }
        /// <summary>
        /// Uses the same dispatch as Average but returns a point from the GravityCenter_ routines.
        /// </summary>
        public unsafe static Ppk.CommonImaging.PointDouble GravityCenter(IntPtr src, Ppk.CommonImaging.ProcessDescriptor var)
        {
            switch (var.type)
            {
                case Ppk.CommonImaging.VariableType.PPK_BYTE:
                case Ppk.CommonImaging.VariableType.PPK_RGB8:
                case Ppk.CommonImaging.VariableType.PPK_RGB8_PLANAR:
                    return Module1.GravityCenter_8u((Byte*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_UINT16:
                case Ppk.CommonImaging.VariableType.PPK_RGB16:
                case Ppk.CommonImaging.VariableType.PPK_RGB16_PLANAR:
                    return Module1.GravityCenter_16u((UInt16*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_FLOAT:
                    return Module1.GravityCenter_32f((Single*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_DOUBLE:
                    return Module1.GravityCenter_32f((Single*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_INT64:
                    // A new PointDouble stands for no result here, in the UINT64 case and in the
                    // fallback below; no exception is raised.
                    return new Ppk.CommonImaging.PointDouble();
                case Ppk.CommonImaging.VariableType.PPK_UINT64:
                    return new Ppk.CommonImaging.PointDouble();
            }
            return new Ppk.CommonImaging.PointDouble();
        }

        /// <summary>
        /// Matches GravityCenter case for case, calling the MaximumCenter_ routines; unsupported
        /// types again give a new PointDouble.
        /// </summary>
        public unsafe static Ppk.CommonImaging.PointDouble MaximumCenter(IntPtr src, Ppk.CommonImaging.ProcessDescriptor var)
        {
            switch (var.type)
            {
                case Ppk.CommonImaging.VariableType.PPK_BYTE:
                case Ppk.CommonImaging.VariableType.PPK_RGB8:
                case Ppk.CommonImaging.VariableType.PPK_RGB8_PLANAR:
                    return Module1.MaximumCenter_8u((Byte*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_UINT16:
                case Ppk.CommonImaging.VariableType.PPK_RGB16:
                case Ppk.CommonImaging.VariableType.PPK_RGB16_PLANAR:
                    return Module1.MaximumCenter_16u((UInt16*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_FLOAT:
                    return Module1.MaximumCenter_32f((Single*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_DOUBLE:
                    return Module1.MaximumCenter_32f((Single*)src.ToPointer(), 0L, var);
                case Ppk.CommonImaging.VariableType.PPK_INT64:
                    return new Ppk.CommonImaging.PointDouble();
                case Ppk.CommonImaging.VariableType.PPK_UINT64:
                    return new Ppk.CommonImaging.PointDouble();
            }
            return new Ppk.CommonImaging.PointDouble();
        }
    }
}
