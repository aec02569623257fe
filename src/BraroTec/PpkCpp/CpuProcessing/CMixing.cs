#pragma warning disable 1591
#pragma warning disable 0169

using System;
using BraroTec.Ppk.CommonImaging;

namespace BraroTec.PpkCpp.CpuProcessing
{
    public partial class CMixing
    {
        /// <summary>
        /// Picks the helper by pixel type and turns pixel counts into element counts. Source size
        /// (width × height) and destination size (widthDst × heightDst) are independent, so the
        /// block may be smaller than dst; no check that it fits inside dst at the given offset is
        /// made here. Example for Rgba16U with width 50, widthDst 200 and xOfset 20: the helper
        /// receives 200, 800 and 80 ushort elements, while height, heightDst and yOffset arrive
        /// unchanged.
        /// </summary>
        public static unsafe void MixPaste(IntPtr src,IntPtr dst,int width, int height, VariableType bytePitch, int widthDst, int heightDst, int xOfset, int yOffset)
        {
            // The parameter named bytePitch carries the pixel type, not a byte count; a value
            // without a case falls out of the switch with no call and no error, leaving dst
            // untouched.
            switch(bytePitch)
            {
                case VariableType.pixelType_8Bit:
                // The source row length, widthDst and xOfset are scaled by the channel count, so
                // all three count elements; heightDst and yOffset pass through unchanged.
                mixPaste_UInt8((byte*) src.ToPointer(), (byte*) dst.ToPointer(), width, height, 0f, byte.MaxValue, widthDst, heightDst, xOfset, yOffset);
                break;
                
                // 16-bit samples use ushort pointers, with 0 and ushort.MaxValue (65535) as the
                // pair after height.
                case VariableType.pixelType_16U:
                mixPaste_UInt16((ushort*) src.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0f, ushort.MaxValue, widthDst, heightDst, xOfset, yOffset);
                break;
                
                // Float images pass the symmetric pair -2e+22f and 2e+22f in place of a type
                // maximum.
                case VariableType.pixelType_Float:
                mixPaste_Float((float*) src.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f, widthDst, heightDst, xOfset, yOffset);
                break;
                
                // A complex pixel counts as two floats, so width, widthDst and xOfset are doubled
                // and the float helper gets the row as a plain float row; for width 64 and xOfset
                // 8 it receives 128 and 16.
                case VariableType.pixelType_Complex:
                mixPaste_Float((float*) src.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f, widthDst * 2, heightDst, xOfset * 2, yOffset);
                break;
                
                // Rgb8 shares the 8-bit helper with tripled widths: a 100-pixel source row becomes
                // 300 bytes, and xOfset 10 becomes byte 30.
                case VariableType.pixelType_Rgb8:
                mixPaste_UInt8((byte*) src.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0f, byte.MaxValue, widthDst * 3, heightDst, xOfset * 3, yOffset);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixPaste_UInt16((ushort*) src.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0f, ushort.MaxValue, widthDst * 3, heightDst, xOfset * 3, yOffset);
                break;
                
                // Rgba cases multiply by 4, so every channel, the fourth included, reaches the
                // helper as one more element of the row.
                case VariableType.pixelType_Rgba8:
                mixPaste_UInt8((byte*) src.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0f, byte.MaxValue, widthDst * 4, heightDst, xOfset * 4, yOffset);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixPaste_UInt16((ushort*) src.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0f, ushort.MaxValue, widthDst * 4, heightDst, xOfset * 4, yOffset);
                break;
            }
        }
        
        /// <summary>
        /// Combines src1 and src2 into dst; the per-element rule lives in the mixSum_* helper, this
        /// method only chooses it and scales the width. Only one width and height exist here, so
        /// all three buffers must hold the same number of elements per row and the same pixel type.
        /// </summary>
        public static unsafe void MixSum(IntPtr src1,IntPtr src2,IntPtr dst,int width, int height, VariableType bytePitch)
        {
            // With no default branch, an unknown type leaves dst as it was, and the caller gets no
            // sign that nothing ran.
            switch(bytePitch)
            {
                case VariableType.pixelType_8Bit:
                mixSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_16U:
                mixSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0f, ushort.MaxValue);
                break;
                
                // Float and Complex both end in mixSum_Float; only the doubled width tells them
                // apart, so real and imaginary parts reach the helper as independent floats.
                case VariableType.pixelType_Float:
                mixSum_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f);
                break;
                
                // Example: a complex image 256 pixels wide is passed as 512 floats per row.
                case VariableType.pixelType_Complex:
                mixSum_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0f, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0f, ushort.MaxValue);
                break;
            }
        }
        
        /// <summary>
        /// Two-source overload with scalar weights; alpha and beta go to the helper last, after the
        /// range pair, and are not validated here, so zero, negative or NaN weights reach it as
        /// given.
        /// </summary>
        public static unsafe void MixWeightedSum(IntPtr src1,IntPtr src2,IntPtr dst,int width, int height, VariableType var, float alpha, float beta)
        {
            switch(var)
            {
                // The weights stay float even for byte images; the 0 and 255 pair travels in the
                // same call, so the helper gets both the weights and the byte range.
                case VariableType.pixelType_8Bit:
                mixWeightedSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width, height, 0f, byte.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_16U:
                mixWeightedSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0f, ushort.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Float:
                mixWeightedSum_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f, alpha, beta);
                break;
                
                case VariableType.pixelType_Complex:
                mixWeightedSum_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixWeightedSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0f, byte.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixWeightedSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0f, ushort.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixWeightedSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0f, byte.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixWeightedSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0f, ushort.MaxValue, alpha, beta);
                break;
            }
        }
        
        /// <summary>
        /// Three-source overload, told apart by the extra IntPtr: here the three weights come
        /// before width and height, the reverse of the two-source version where alpha and beta come
        /// last, so check argument order when switching between them.
        /// </summary>
        public static unsafe void MixWeightedSum(IntPtr src1,IntPtr src2,IntPtr src3,IntPtr dst,float weight1, float weight2, float weight3, int width, int height, VariableType bytePitch)
        {
            switch(bytePitch)
            {
                // Each weight sits in the same position as its source; the helper receives the
                // four pointers, then the weights, then the element count per row, height and
                // range.
                case VariableType.pixelType_8Bit:
                mixWeightedSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) src3.ToPointer(), (byte*) dst.ToPointer(), weight1, weight2, weight3, width, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_16U:
                mixWeightedSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) src3.ToPointer(), (ushort*) dst.ToPointer(), weight1, weight2, weight3, width, height, 0f, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Float:
                mixWeightedSum_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) src3.ToPointer(), (float*) dst.ToPointer(), weight1, weight2, weight3, width, height, -2e+22f, 2e+22f);
                break;
                
                // Only the width is doubled for Complex; the helper gets a row of 2 × width floats
                // with no marker of which are real and which imaginary.
                case VariableType.pixelType_Complex:
                mixWeightedSum_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) src3.ToPointer(), (float*) dst.ToPointer(), weight1, weight2, weight3, width * 2, height, -2e+22f, 2e+22f);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixWeightedSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) src3.ToPointer(), (byte*) dst.ToPointer(), weight1, weight2, weight3, width * 3, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixWeightedSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) src3.ToPointer(), (ushort*) dst.ToPointer(), weight1, weight2, weight3, width * 3, height, 0f, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixWeightedSum_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) src3.ToPointer(), (byte*) dst.ToPointer(), weight1, weight2, weight3, width * 4, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixWeightedSum_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) src3.ToPointer(), (ushort*) dst.ToPointer(), weight1, weight2, weight3, width * 4, height, 0f, ushort.MaxValue);
                break;
            }
        }
        
        /// <summary>
        /// Takes three sources and one destination sharing width, height and pixel type. The width
        /// passed on is scaled by the given type exactly as in the other dispatchers, so the
        /// helper's element count depends on the type passed, not on the method name.
        /// </summary>
        public static unsafe void Mix2Rgb(IntPtr src1,IntPtr src2,IntPtr src3,IntPtr dst,int width, int height, VariableType bytePitch)
        {
            switch(bytePitch)
            {
                case VariableType.pixelType_8Bit:
                mix2Rgb_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) src3.ToPointer(), (byte*) dst.ToPointer(), width, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_16U:
                mix2Rgb_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) src3.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0f, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Float:
                mix2Rgb_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) src3.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f);
                break;
                
                // Complex again doubles the width, so the three float sources are each read as 2 ×
                // width floats per row by the same helper as plain Float.
                case VariableType.pixelType_Complex:
                mix2Rgb_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) src3.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f);
                break;
                
                case VariableType.pixelType_Rgb8:
                mix2Rgb_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) src3.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mix2Rgb_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) src3.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0f, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba8:
                mix2Rgb_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) src3.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0f, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mix2Rgb_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) src3.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0f, ushort.MaxValue);
                break;
            }
        }
        
        /// <summary>
        /// Same dispatch, scaling and ranges as MixSum with the mixMinus_* helpers; src1 and src2
        /// keep the order given, so swapping them at the call site changes which operand the helper
        /// sees first.
        /// </summary>
        public static unsafe void MixMinus(IntPtr src1,IntPtr src2,IntPtr dst,int width, int height, VariableType var)
        {
            switch(var)
            {
                case VariableType.pixelType_8Bit:
                mixMinus_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_16U:
                mixMinus_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Float:
                mixMinus_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f);
                break;
                
                // Real and imaginary parts reach mixMinus_Float as alternate floats of one doubled
                // row.
                case VariableType.pixelType_Complex:
                mixMinus_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixMinus_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixMinus_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixMinus_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixMinus_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0, ushort.MaxValue);
                break;
            }
        }
        
        /// <summary>
        /// Dispatches to the mixMultiply_* helpers with the same element-count scaling; for Rgba16U
        /// and width 320 the helper receives 1280 ushort elements per row.
        /// </summary>
        public static unsafe void MixMultiply(IntPtr src1,IntPtr src2,IntPtr dst,int width, int height, VariableType var)
        {
            switch(var)
            {
                case VariableType.pixelType_8Bit:
                mixMultiply_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_16U:
                mixMultiply_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Float:
                mixMultiply_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f);
                break;
                
                case VariableType.pixelType_Complex:
                mixMultiply_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f);
                break;
                
                // Rgb8 multiplies width by 3, just as Rgb16U does below with the 16-bit helper;
                // both channel layouts differ only in element type.
                case VariableType.pixelType_Rgb8:
                mixMultiply_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixMultiply_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixMultiply_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixMultiply_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0, ushort.MaxValue);
                break;
            }
        }
        
        /// <summary>
        /// Division dispatch with the same scaling; zero elements in src2 are not checked here, so
        /// how they are handled rests with each mixDivide_* helper.
        /// </summary>
        public static unsafe void MixDivide(IntPtr src1,IntPtr src2,IntPtr dst,int width, int height, VariableType var)
        {
            switch(var)
            {
                case VariableType.pixelType_8Bit:
                mixDivide_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_16U:
                mixDivide_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Float:
                mixDivide_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f);
                break;
                
                // For complex input the width is doubled, so the helper gets real and imaginary
                // floats as one plain float row; no complex-number division is arranged in this
                // method.
                case VariableType.pixelType_Complex:
                mixDivide_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixDivide_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixDivide_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0, ushort.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixDivide_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0, byte.MaxValue);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixDivide_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0, ushort.MaxValue);
                break;
            }
        }

        /// <summary>
        /// Unlike the width/height methods, this one hands a ProcessDescriptor to the helper whole:
        /// its type field picks the helper, no width is multiplied and no range pair is passed.
        /// Complex, Rgb and Rgba therefore reach the same helpers as their element type with the
        /// descriptor unchanged, so any channel count must come from the descriptor's own fields.
        /// </summary>
        public static unsafe void MixWeightedSumWithOffset(IntPtr src1,IntPtr src2,IntPtr dst,ProcessDescriptor var, float alpha, float beta, float offset)
        {
            // var.type is read once for the switch; offset goes to the helper after alpha and beta
            // and is not range-checked here.
            switch(var.type)
            {
                case VariableType.pixelType_8Bit:
                mixWeightedSum_UInt8OffSet((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                case VariableType.pixelType_16U:
                mixWeightedSum_UInt16OffSet((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                case VariableType.pixelType_Float:
                mixWeightedSum_FloatOffSet((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                // Complex uses the same float helper and the same descriptor as Float, so only var
                // itself can tell the helper the data is complex.
                case VariableType.pixelType_Complex:
                mixWeightedSum_FloatOffSet((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                // Rgb8 and Rgba8 both go to the 8-bit offset helper with identical arguments.
                case VariableType.pixelType_Rgb8:
                mixWeightedSum_UInt8OffSet((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixWeightedSum_UInt16OffSet((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixWeightedSum_UInt8OffSet((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), var, alpha, beta, offset);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixWeightedSum_UInt16OffSet((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), var, alpha, beta, offset);
                break;
            }
        }

        /// <summary>
        /// Descriptor-based like MixWeightedSumWithOffset: alpha, beta and the unscaled descriptor
        /// go to the mixWeightedMultiply_* family, with three helpers covering all eight cases.
        /// </summary>
        public static unsafe void MixWeightedMultiply(IntPtr src1,IntPtr src2,IntPtr dst,ProcessDescriptor var, float alpha, float beta)
        {
            // Rgb8 and Rgba8 share the 8-bit helper and Rgb16U and Rgba16U the 16-bit one; a new
            // pixel type needs a case in this switch and in every other switch of the class, or it
            // is skipped without notice.
            switch(var.type)
            {
                case VariableType.pixelType_8Bit:
                mixWeightedMultiply_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_16U:
                mixWeightedMultiply_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_Float:
                mixWeightedMultiply_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_Complex:
                mixWeightedMultiply_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixWeightedMultiply_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixWeightedMultiply_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixWeightedMultiply_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), var, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgba16U:
                mixWeightedMultiply_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), var, alpha, beta);
                break;
            }
        }

         /// <summary>
         /// Back to the width/height style: widths are scaled by elements per pixel and the range
         /// pair precedes alpha and beta, the same argument order as the two-source MixWeightedSum,
         /// so both accept the same argument list.
         /// </summary>
         public static unsafe void MixWeightedDivide(IntPtr src1,IntPtr src2,IntPtr dst,int width, int height, VariableType var, float alpha, float beta)
        {
            switch(var)
            {
                // Byte images pass 0 and 255 together with the float weights, as in the weighted
                // sum.
                case VariableType.pixelType_8Bit:
                mixWeightedDivide_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width, height, 0f, byte.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_16U:
                mixWeightedDivide_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width, height, 0f, ushort.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Float:
                mixWeightedDivide_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width, height, -2e+22f, 2e+22f, alpha, beta);
                break;
                
                // For complex data the helper receives 2 × width floats per row; width 10 becomes
                // 20.
                case VariableType.pixelType_Complex:
                mixWeightedDivide_Float((float*) src1.ToPointer(), (float*) src2.ToPointer(), (float*) dst.ToPointer(), width * 2, height, -2e+22f, 2e+22f, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgb8:
                mixWeightedDivide_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 3, height, 0f, byte.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgb16U:
                mixWeightedDivide_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 3, height, 0f, ushort.MaxValue, alpha, beta);
                break;
                
                case VariableType.pixelType_Rgba8:
                mixWeightedDivide_UInt8((byte*) src1.ToPointer(), (byte*) src2.ToPointer(), (byte*) dst.ToPointer(), width * 4, height, 0f, byte.MaxValue, alpha, beta);
                break;
                
                // Rgba16U passes 4 × width ushort elements, the last case; any other type value
                // leaves dst unchanged.
                case VariableType.pixelType_Rgba16U:
                mixWeightedDivide_UInt16((ushort*) src1.ToPointer(), (ushort*) src2.ToPointer(), (ushort*) dst.ToPointer(), width * 4, height, 0f, ushort.MaxValue, alpha, beta);
                break;
            }
        }
    }

}
