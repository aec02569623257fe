/*
 * Converts pixel buffers between image sample formats and a complex buffer of ComplexWidth by
 * ComplexHeight, in both directions. Each method switches on var.type and passes the raw pointers,
 * the descriptor and the complex dimensions to the matching NativeConversions routine. The element
 * type used in the pointer casts is the only per-format choice made here. Image2Complex and
 * Complex2Image handle the same formats case for case, so a format that converts one way also
 * converts back through the same pointer type.
 */
using System;
using BraroTec.Ppk.CommonImaging;

namespace BraroTec.PpkCpp.CpuProcessing
{
	public class CConversions
	{
		/// <summary>
		/// No null or size check is made here, so both pointers must be valid for everything the
		/// chosen native routine reads and writes at these dimensions.
		/// </summary>
		public unsafe static void Image2Complex(IntPtr src, IntPtr dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight)
		{
			switch (var.type)
			{
				case VariableType.vt_Byte:
					NativeConversions.ByteToComplex((byte*)src.ToPointer(), (byte*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				// Cases holding only a break make no call, as does any type value not listed. In
				// those cases dst is left as it was and no error is raised.
				case VariableType.vt_ByteArray:
					break;
				case VariableType.vt_UInt16:
					NativeConversions.UInt16ToComplex((ushort*)src.ToPointer(), (ushort*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_UInt16Array:
					break;
				case VariableType.vt_Int16:
					break;
				case VariableType.vt_Int16Array:
					break;
				case VariableType.vt_Single:
					NativeConversions.SingleToComplex((float*)src.ToPointer(), (float*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_SingleArray:
					break;
				case VariableType.vt_Double:
					NativeConversions.SingleToComplex((float*)src.ToPointer(), (float*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_DoubleArray:
					break;
				case VariableType.vt_Bitmaker:
					break;
				case VariableType.vt_BitmakerArray:
					break;
				// The parameter formats reuse the plain converters by sample width: Param8888 and
				// Param8 take the byte path, and Param131616 and Param16 take the unsigned 16-bit
				// path.
				case VariableType.vt_Param8888:
					NativeConversions.ByteToComplex((byte*)src.ToPointer(), (byte*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_Param131616:
					NativeConversions.UInt16ToComplex((ushort*)src.ToPointer(), (ushort*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_RGBA8888:
					break;
				case VariableType.vt_Param8:
					NativeConversions.ByteToComplex((byte*)src.ToPointer(), (byte*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_Param16:
					NativeConversions.UInt16ToComplex((ushort*)src.ToPointer(), (ushort*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
			}
		}

		/// <summary>
		/// Here src holds the complex data and dst the image. src is cast to the same element type
		/// as dst because each routine takes both pointers as that type.
		/// </summary>
		public unsafe static void Complex2Image(IntPtr src, IntPtr dst, ProcessDescriptor var, int ComplexWidth, int ComplexHeight)
		{
			switch (var.type)
			{
				case VariableType.vt_Byte:
					NativeConversions.ComplexToByte((byte*)src.ToPointer(), (byte*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_ByteArray:
					break;
				case VariableType.vt_UInt16:
					NativeConversions.ComplexToUInt16((ushort*)src.ToPointer(), (ushort*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_UInt16Array:
					break;
				case VariableType.vt_Int16:
					break;
				case VariableType.vt_Int16Array:
					break;
				case VariableType.vt_Single:
					NativeConversions.ComplexToSingle((float*)src.ToPointer(), (float*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_SingleArray:
					break;
				case VariableType.vt_Double:
					NativeConversions.ComplexToSingle((float*)src.ToPointer(), (float*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_DoubleArray:
					break;
				// As in Image2Complex, formats with no call leave dst unchanged. Since the method
				// returns void, a caller cannot tell a skipped conversion from a completed one.
				case VariableType.vt_Bitmaker:
					break;
				case VariableType.vt_BitmakerArray:
					break;
				case VariableType.vt_Param8888:
					NativeConversions.ComplexToByte((byte*)src.ToPointer(), (byte*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_Param131616:
					NativeConversions.ComplexToUInt16((ushort*)src.ToPointer(), (ushort*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_RGBA8888:
					break;
				case VariableType.vt_Param8:
					NativeConversions.ComplexToByte((byte*)src.ToPointer(), (byte*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
				case VariableType.vt_Param16:
					NativeConversions.ComplexToUInt16((ushort*)src.ToPointer(), (ushort*)dst.ToPointer(), var, ComplexWidth, ComplexHeight);
					break;
			}
		}
	}
}
