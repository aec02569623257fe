/*
 * Routes image operations on raw unmanaged buffers to typed kernels imported statically from
 * Module1, picking the kernel from the VariableType held in the ProcessDescriptor. Each public
 * method casts its IntPtr arguments to the pointer type that kernel expects and passes the
 * descriptor on unchanged, so the descriptor is the only size and layout information any kernel
 * receives. Types whose case is empty return without doing anything, and the destination keeps
 * whatever it held before. Gauss owns a scratch float buffer when the caller supplies none, and
 * UnsharpMask runs Gauss into dst before its own kernel. The Interpolate methods work in place on
 * a single buffer, which InitializeScaledImage can prepare beforehand by scaling up or down.
 */
using System;
using BraroTec.Ppk.CommonImaging;
using static BraroTec.PpkCpp.CpuProcessing.Module1;

namespace BraroTec.PpkCpp.CpuProcessing
{
   public partial class CBasic
   {
      /// <summary>
      /// Writes the inverse of src into dst. BYTE, UINT16, FLOAT32 and COMPLEX64 go to the kernel
      /// for their element width, and the colour cases reuse the 8-bit or 16-bit kernels. Every
      /// case without a call returns silently, so an unsupported type and a finished call look the
      /// same to the caller.
      /// </summary>
      public static unsafe void Invert(IntPtr src, IntPtr dst, ProcessDescriptor var)
      {
         // var.type alone picks the kernel. No length is passed alongside the pointers, so src and
         // dst must both be sized for the image that var describes.
         switch (var.type)
         {
            case VariableType.BYTE:

               // Byte pointers make the kernel step one byte per element.
               Invert_8u((Byte*)src, (Byte*)dst, var);
               break;

            // An empty case ends the method with no work and no error. Several types follow this
            // pattern here and in every dispatcher below.
            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               // With UInt16 pointers, pointer arithmetic in the kernel advances two bytes per
               // element.
               Invert_16u((UInt16*)src, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // With Single pointers, the kernel steps four bytes per element.
               Invert_32f((Single*)src, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               // COMPLEX64 data goes to the same float kernel as FLOAT32 and is seen as a run of
               // Single values.
               Invert_32f((Single*)src, (Single*)dst, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:
               Invert_8u((Byte*)src, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:
               Invert_16u((UInt16*)src, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:
               // BGR24 goes to the BYTE kernel with the buffer viewed as plain bytes. RGB24 has an
               // empty case, so it is skipped.
               Invert_8u((Byte*)src, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:
               Invert_16u((UInt16*)src, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      /// <summary>
      /// Blurs src into dst using order 0 and IntPtr.Zero as the scratch buffer. As a result, Gauss
      /// allocates and frees a fresh float workspace on every call. Code that blurs repeatedly can
      /// call Gauss directly with a buffer it keeps and reuses.
      /// </summary>
      public static void GaussBlur(IntPtr src, IntPtr dst, ProcessDescriptor var, Single sigma)
      {
         Gauss(src, dst, IntPtr.Zero, sigma, 0, var);
      }

      /// <summary>
      /// Gaussian filter dispatcher. tmp is either a caller-owned float workspace or IntPtr.Zero;
      /// in the second case a workspace is allocated for the length of this call and freed before
      /// it returns. Every typed kernel receives the same Single workspace, whatever the pixel
      /// type.
      /// </summary>
      public static unsafe void Gauss(IntPtr src, IntPtr dst, IntPtr tmp, Single sigma, int order, ProcessDescriptor var)
      {
         Single* pTmp;
         // A zero tmp is the signal to allocate. The same test is repeated at the end to decide
         // whether to free, so both checks must stay identical.
         if (tmp == IntPtr.Zero)
         {
            // One Single per pixel. For example, a 640x480 image gives 307200 elements.
            ulong element_count = (ulong)(var.height * var.width);
            ulong total_bytes;
            // Guards the byte size against overflow when multiplying by sizeof(Single), which is
            // 4. For 307200 elements the check passes and the size is 1228800 bytes. A count above
            // ulong.MaxValue / 4 takes the else branch instead of wrapping around.
            if (element_count <= ulong.MaxValue / sizeof(Single))
            {
               total_bytes = element_count * sizeof(Single);
            }
            else
            {
               // Saturating to ulong.MaxValue stops an enormous count from wrapping into a small
               // request that the kernels would then overrun.
               total_bytes =  ulong.MaxValue;
            }
            // Raw memory from new_array, released by the matching delete at the end of this
            // method.
            pTmp = (float*)new_array(total_bytes);

         }
         else
         {
            // Caller-supplied workspace. It is never freed here, and because the kernels get it as
            // a bare Single pointer, it has to hold at least one Single per pixel of the image
            // described by var.
            pTmp = (Single*)tmp;
         }

               // The type switch runs with the workspace chosen above, whichever way it was
               // obtained.
               switch (var.type)
         {
            case VariableType.BYTE:

               Gauss_8u((Byte*)src, (Byte*)dst, pTmp, sigma, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               Gauss_16u((UInt16*)src, (UInt16*)dst, pTmp, sigma, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 share this kernel and the same float workspace.
               Gauss_32f((Single*)src, (Single*)dst, pTmp, sigma, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               Gauss_32f((Single*)src, (Single*)dst, pTmp, sigma, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               Gauss_8u((Byte*)src, (Byte*)dst, pTmp, sigma, var);
               break;

            case VariableType.RGBA32:

               Gauss_16u((UInt16*)src, (UInt16*)dst, pTmp, sigma, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               Gauss_8u((Byte*)src, (Byte*)dst, pTmp, sigma, var);
               break;

            case VariableType.ARGB32:

               Gauss_16u((UInt16*)src, (UInt16*)dst, pTmp, sigma, var);
               break;

            case VariableType.ARGB64:
               break;
         }

         // Frees only a workspace allocated by this call, so caller buffers survive. This runs
         // after the switch even when the type had no kernel, which means an allocation made for
         // an unsupported type is still released.
         if (tmp == IntPtr.Zero)
         {
            delete(pTmp);
         }
      }


      /// <summary>
      /// Sharpens in two ordered steps. Gauss first writes the blurred src into dst, using tmp as
      /// Gauss does, which includes allocating when tmp is IntPtr.Zero. The typed kernel then
      /// receives src and dst together with sigma and strength. The kernel therefore always runs
      /// after dst already holds the blur.
      /// </summary>
      public static unsafe void UnsharpMask(IntPtr src, IntPtr dst, IntPtr tmp, float sigma, float strength, ProcessDescriptor var)
      {
         // Gauss runs before the switch for every type. It covers exactly the same types as the
         // switch below, so for an unsupported type neither step touches dst.
         Gauss(src, dst, tmp, sigma, 0, var);

         // sigma is passed to the kernel as well as to Gauss. tmp is not passed to the kernel.
         switch (var.type)
         {
            case VariableType.BYTE:

               UnsharpMask_8u((Byte*)src, (Byte*)dst, sigma, strength, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               UnsharpMask_16u((UInt16*)src, (UInt16*)dst, sigma, strength, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               UnsharpMask_32f((Single*)src, (Single*)dst, sigma, strength, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               UnsharpMask_32f((Single*)src, (Single*)dst, sigma, strength, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               UnsharpMask_8u((Byte*)src, (Byte*)dst, sigma, strength, var);
               break;

            case VariableType.RGBA32:

               UnsharpMask_16u((UInt16*)src, (UInt16*)dst, sigma, strength, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               UnsharpMask_8u((Byte*)src, (Byte*)dst, sigma, strength, var);
               break;

            case VariableType.ARGB32:

               UnsharpMask_16u((UInt16*)src, (UInt16*)dst, sigma, strength, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }


      /// <summary>
      /// Computes the gradient of src into dst using the kernel for the pixel type. The type
      /// coverage is the same as Invert and Gauss: the four numeric types with kernels, plus RGB48,
      /// RGBA32, BGR24 and ARGB32.
      /// </summary>
      public static unsafe void Gradient(IntPtr src, IntPtr dst, ProcessDescriptor var)
      {
         switch (var.type)
         {
            case VariableType.BYTE:

               Gradient_8u((Byte*)src, (Byte*)dst, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               Gradient_16u((UInt16*)src, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // The float gradient kernel serves both FLOAT32 and COMPLEX64.
               Gradient_32f((Single*)src, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               Gradient_32f((Single*)src, (Single*)dst, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               Gradient_8u((Byte*)src, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:

               Gradient_16u((UInt16*)src, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               Gradient_8u((Byte*)src, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:

               Gradient_16u((UInt16*)src, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      /// <summary>
      /// Prepares dst from src for a change of scale. dstScale takes precedence: if it is above 1,
      /// the ScaleUp kernels run with dstScale and srcScale is never looked at. Only otherwise does
      /// a srcScale above 1 select ScaleDown. When both are 1 or less, nothing is written. For
      /// example, srcScale 2 with dstScale 3 scales up by 3, and srcScale 4 with dstScale 1 scales
      /// down by 4.
      /// </summary>
      public static unsafe void InitializeScaledImage(IntPtr src, IntPtr dst, ProcessDescriptor var,
                                                      int srcScale, int dstScale)
      { 
         // The upscaling branch. Only dstScale reaches these kernels.
         if(dstScale > 1)
         {
            switch (var.type)
            {
               case VariableType.BYTE:

                  // var and dstScale are all the size information ScaleUp receives, so dst must be
                  // allocated for the image at its enlarged size.
                  ScaleUp_8u((Byte*)src, (Byte*)dst, var, dstScale);
                  break;


               case VariableType.CHAR:
                  break;


               case VariableType.UINT16:

                  ScaleUp_16u((UInt16*)src, (UInt16*)dst, var, dstScale);
                  break;


               case VariableType.INT16:
                  break;


               case VariableType.UINT32:
                  break;


               case VariableType.INT32:
                  break;


               case VariableType.FLOAT32:

                  // FLOAT32 and COMPLEX64 both upscale through the float kernel.
                  ScaleUp_32f((Single*)src, (Single*)dst, var, dstScale);
                  break;


               case VariableType.FLOAT64:
                  break;


               case VariableType.COMPLEX64:

                  ScaleUp_32f((Single*)src, (Single*)dst, var, dstScale);
                  break;


               case VariableType.COMPLEX128:
                  break;


               case VariableType.BIT:
                  break;


               case VariableType.RGB24:
                  break;


               case VariableType.RGB48:

                  ScaleUp_8u((Byte*)src, (Byte*)dst, var, dstScale);
                  break;


               case VariableType.RGBA32:

                  ScaleUp_16u((UInt16*)src, (UInt16*)dst, var, dstScale);
                  break;


               case VariableType.RGBA64:
                  break;


               case VariableType.BGR24:

                  ScaleUp_8u((Byte*)src, (Byte*)dst, var, dstScale);
                  break;


               case VariableType.ARGB32:

                  ScaleUp_16u((UInt16*)src, (UInt16*)dst, var, dstScale);
                  break;


               case VariableType.ARGB64:
                  break;
            }
         }
         else if(srcScale > 1)
         {
            // Reached only when dstScale is 1 or less. For example, dstScale 1 with srcScale 2
            // reduces by 2, while dstScale 0 with srcScale 1 does nothing at all.
            switch (var.type)
            {
               case VariableType.BYTE:

                  // Only srcScale reaches the ScaleDown kernels, and the same descriptor is passed
                  // for both buffers.
                  ScaleDown_8u((Byte*)src, (Byte*)dst, var, srcScale);
                  break;


               case VariableType.CHAR:
                  break;


               case VariableType.UINT16:

                  ScaleDown_16u((UInt16*)src, (UInt16*)dst, var, srcScale);
                  break;


               case VariableType.INT16:
                  break;


               case VariableType.UINT32:
                  break;


               case VariableType.INT32:
                  break;


               case VariableType.FLOAT32:

                  // Float downscaling serves both FLOAT32 and COMPLEX64.
                  ScaleDown_32f((Single*)src, (Single*)dst, var, srcScale);
                  break;


               case VariableType.FLOAT64:
                  break;


               case VariableType.COMPLEX64:

                  ScaleDown_32f((Single*)src, (Single*)dst, var, srcScale);
                  break;


               case VariableType.COMPLEX128:
                  break;


               case VariableType.BIT:
                  break;


               case VariableType.RGB24:
                  break;


               case VariableType.RGB48:

                  ScaleDown_8u((Byte*)src, (Byte*)dst, var, srcScale);
                  break;


               case VariableType.RGBA32:

                  ScaleDown_16u((UInt16*)src, (UInt16*)dst, var, srcScale);
                  break;


               case VariableType.RGBA64:
                  break;


               case VariableType.BGR24:

                  ScaleDown_8u((Byte*)src, (Byte*)dst, var, srcScale);
                  break;


               case VariableType.ARGB32:

                  ScaleDown_16u((UInt16*)src, (UInt16*)dst, var, srcScale);
                  break;


               case VariableType.ARGB64:
                  break;
            }
         }

      }

      /// <summary>
      /// Bilinear interpolation done in place. src is passed as both the input and the output
      /// pointer, so results land in the same buffer the kernel reads. There is no separate
      /// destination and no size beyond var and scale.
      /// </summary>
      public static unsafe void InterpolateBilinear(IntPtr src, ProcessDescriptor var, int scale)
      {
         switch (var.type)
         {
            case VariableType.BYTE:

               // The same pointer appears twice, which makes this an in-place call.
               InterpolateBilinear_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               InterpolateBilinear_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 use the float kernel, again in place.
               InterpolateBilinear_32f((Single*)src, (Single*)src, var, scale);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               InterpolateBilinear_32f((Single*)src, (Single*)src, var, scale);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               InterpolateBilinear_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.RGBA32:

               InterpolateBilinear_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               InterpolateBilinear_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.ARGB32:

               InterpolateBilinear_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // This procedure interpolates the image using the bicubic method
      // (not the same as using separable cubic splines)
      // The image should be scaled before upsampling with the
      // InitializeScaledImage() function.
      public static unsafe void InterpolateBicubic(IntPtr src, ProcessDescriptor var, int scale)
      {
         // Dispatches exactly like InterpolateBilinear: the same set of types, the same in-place
         // call with src as both input and output, and the same scale factor passed straight
         // through.
         switch (var.type)
         {
            case VariableType.BYTE:

               InterpolateBicubic_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               InterpolateBicubic_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // The float bicubic kernel is shared by FLOAT32 and COMPLEX64.
               InterpolateBicubic_32f((Single*)src, (Single*)src, var, scale);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               InterpolateBicubic_32f((Single*)src, (Single*)src, var, scale);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               InterpolateBicubic_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.RGBA32:

               InterpolateBicubic_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               InterpolateBicubic_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.ARGB32:

               InterpolateBicubic_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      /// <summary>
      /// A third interpolation family with the same in-place contract and type coverage as the
      /// bilinear and bicubic methods. Only the kernels called differ.
      /// </summary>
      public static unsafe void InterpolateIcbi(IntPtr src, ProcessDescriptor var, int scale)
      {
         switch (var.type)
         {
            case VariableType.BYTE:

               // src serves as both source and target, as in the other Interpolate methods.
               InterpolateIcbi_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               InterpolateIcbi_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               InterpolateIcbi_32f((Single*)src, (Single*)src, var, scale);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               InterpolateIcbi_32f((Single*)src, (Single*)src, var, scale);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               InterpolateIcbi_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.RGBA32:

               InterpolateIcbi_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               InterpolateIcbi_8u((Byte*)src, (Byte*)src, var, scale);
               break;

            case VariableType.ARGB32:

               InterpolateIcbi_16u((UInt16*)src, (UInt16*)src, var, scale);
               break;

            case VariableType.ARGB64:
               break;
         }
      }


      /// <summary>
      /// Pixelwise sum of src1 and src2, written to dst. A single descriptor describes all three
      /// buffers, so they must share type and dimensions.
      /// </summary>
      public static unsafe void Add(IntPtr src1, IntPtr src2, IntPtr dst, ProcessDescriptor var)
      {
         switch (var.type)
         {
            case VariableType.BYTE:

               // src1 and src2 reach the kernel in the order given by the caller.
               Add_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               Add_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:
               // FLOAT32 and COMPLEX64 add through the float kernel.
               Add_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:
               Add_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.COMPLEX128:

               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               Add_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:

               Add_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               Add_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:

               Add_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }


      /// <summary>
      /// Subtracts src2 from src1 into dst. The operand order goes unchanged to the kernel, so
      /// swapping the first two arguments changes the result. As with Add, one descriptor covers
      /// all three buffers.
      /// </summary>
      public static unsafe void Substract(IntPtr src1, IntPtr src2, IntPtr dst, ProcessDescriptor var)
      {
         switch (var.type)
         {
            case VariableType.BYTE:

               // src1 comes first: it is the value that src2 is taken from.
               Substract_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               Substract_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // The float subtraction kernel handles both FLOAT32 and COMPLEX64.
               Substract_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               Substract_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               Substract_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:

               Substract_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               Substract_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:

               Substract_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // This procedure adds the second image to the first one, and saturates the result to the maximum value for the gray levels of the image
      public static unsafe void AddNoClip(IntPtr src1, IntPtr src2, IntPtr dst, ProcessDescriptor var)
      {
         // Has the same type coverage and argument order as Add. Only the kernel family differs.
         switch (var.type)
         {
            case VariableType.BYTE:

               AddNoClip_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               AddNoClip_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 share the float kernel.
               AddNoClip_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               AddNoClip_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               AddNoClip_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:

               AddNoClip_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               AddNoClip_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:

               AddNoClip_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // This procedure substracts the second image from the first one, and saturates the result to the minimum value
      // for the gray levels of the image
      public static unsafe void SubstractNoClip(IntPtr src1, IntPtr src2, IntPtr dst, ProcessDescriptor var)
      {
         // Has the same type coverage and operand order as Substract, with src2 taken from src1,
         // but calls the NoClip kernels.
         switch (var.type)
         {
            case VariableType.BYTE:

               SubstractNoClip_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               SubstractNoClip_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 share the float kernel.
               SubstractNoClip_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               SubstractNoClip_32f((Single*)src1, (Single*)src2, (Single*)dst, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               SubstractNoClip_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:

               SubstractNoClip_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               SubstractNoClip_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:

               SubstractNoClip_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // this procedure substracts the second image with an offset from the first one, and saturates he result to the minimum value
      // for the gray levels of the image
      public static unsafe void SubstractWithOffset(IntPtr src1, IntPtr src2, IntPtr dst, ProcessDescriptor var, double offset)
      {
         // offset is a double and is passed unchanged after var to every kernel, including the
         // 8-bit and 16-bit ones. Any rounding to the pixel type happens inside the kernels.
         switch (var.type)
         {
            case VariableType.BYTE:

               // Operand order is src1 then src2, as in Substract, and the offset comes last.
               SubstractWithOffset_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var, offset);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               SubstractWithOffset_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var, offset);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               SubstractWithOffset_32f((Single*)src1, (Single*)src2, (Single*)dst, var, offset);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               SubstractWithOffset_32f((Single*)src1, (Single*)src2, (Single*)dst, var, offset);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               SubstractWithOffset_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var, offset);
               break;

            case VariableType.RGBA32:

               SubstractWithOffset_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var, offset);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               SubstractWithOffset_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var, offset);
               break;

            case VariableType.ARGB32:

               SubstractWithOffset_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var, offset);
               break;

            case VariableType.ARGB64:
               break;
         }
      }


      // this procedure substracts the second image with an offset in the gain and an offset from the first one, and 
      // saturates he result to the minimum value for the gray levels of the image
      public static unsafe void SubstractWithOffsetAndGain(IntPtr src1, IntPtr src2, IntPtr dst, ProcessDescriptor var, double offset, double gain)
      {
         // offset comes before gain both in this signature and in every kernel call. Because both
         // are doubles, swapping them at a call site still compiles but changes the result.
         switch (var.type)
         {
            case VariableType.BYTE:

               // The two doubles are passed in the order offset, gain.
               SubstractWithOffsetAndGain_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var, offset, gain);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               SubstractWithOffsetAndGain_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var, offset, gain);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               SubstractWithOffsetAndGain_32f((Single*)src1, (Single*)src2, (Single*)dst, var, offset, gain);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               SubstractWithOffsetAndGain_32f((Single*)src1, (Single*)src2, (Single*)dst, var, offset, gain);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               SubstractWithOffsetAndGain_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var, offset, gain);
               break;

            case VariableType.RGBA32:

               SubstractWithOffsetAndGain_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var, offset, gain);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               SubstractWithOffsetAndGain_8u((Byte*)src1, (Byte*)src2, (Byte*)dst, var, offset, gain);
               break;

            case VariableType.ARGB32:

               SubstractWithOffsetAndGain_16u((UInt16*)src1, (UInt16*)src2, (UInt16*)dst, var, offset, gain);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // this procedure adds a scalar to the image
      public static unsafe void AddScalar(IntPtr src, double scalar, IntPtr dst, ProcessDescriptor var)
      {
         // The public signature puts scalar before dst, but the kernels take (src, dst, var,
         // scalar). Each call below does the reordering, so any new case must follow the kernel
         // order.
         switch (var.type)
         {
            case VariableType.BYTE:

               // scalar moves to last place here.
               AddScalar_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               AddScalar_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // The float kernel receives the double scalar for FLOAT32 and COMPLEX64 alike.
               AddScalar_32f((Single*)src, (Single*)dst, var, scalar);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               AddScalar_32f((Single*)src, (Single*)dst, var, scalar);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               AddScalar_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.RGBA32:

               AddScalar_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               AddScalar_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.ARGB32:

               AddScalar_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // this procedure multiplies the image by a scalar
      public static unsafe void MultiplyByScalar(IntPtr src, double scalar, IntPtr dst, ProcessDescriptor var)
      {
         // Uses the same argument reordering as AddScalar: the scalar comes before dst in the
         // signature but after var in the kernel call.
         switch (var.type)
         {
            case VariableType.BYTE:

               // The scalar is passed last, after var.
               MultiplyByScalar_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               MultiplyByScalar_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 share the float kernel.
               MultiplyByScalar_32f((Single*)src, (Single*)dst, var, scalar);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               MultiplyByScalar_32f((Single*)src, (Single*)dst, var, scalar);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               MultiplyByScalar_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.RGBA32:

               MultiplyByScalar_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               MultiplyByScalar_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.ARGB32:

               MultiplyByScalar_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.ARGB64:
               break;
         }
      }


      // this procedure multiplies the image by a scalar, and saturates he result to the minimum value
      // for the gray levels of the image
      public static unsafe void MultiplyByScalarNoClip(IntPtr src, double scalar, IntPtr dst, ProcessDescriptor var)
      {
         // Has the same reordering and type coverage as MultiplyByScalar but calls the NoClip
         // kernels.
         switch (var.type)
         {
            case VariableType.BYTE:

               MultiplyByScalarNoClip_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               MultiplyByScalarNoClip_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 share the float kernel.
               MultiplyByScalarNoClip_32f((Single*)src, (Single*)dst, var, scalar);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               MultiplyByScalarNoClip_32f((Single*)src, (Single*)dst, var, scalar);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               MultiplyByScalarNoClip_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.RGBA32:

               MultiplyByScalarNoClip_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               MultiplyByScalarNoClip_8u((Byte*)src, (Byte*)dst, var, scalar);
               break;

            case VariableType.ARGB32:

               MultiplyByScalarNoClip_16u((UInt16*)src, (UInt16*)dst, var, scalar);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // this procedure multiplies the image by a scalar, and adds an offset
      public static unsafe void LinearMultiplyByScalarWithOffset(IntPtr src, double gain, double offset, IntPtr dst, ProcessDescriptor var)
      {
         // gain and offset are placed before dst in the signature. They are passed to the kernel
         // after var, keeping the order gain then offset.
         switch (var.type)
         {
            case VariableType.BYTE:

               // gain comes first and offset second, matching the parameter order.
               LinearMultiplyByScalarWithOffset_8u((Byte*)src, (Byte*)dst, var, gain, offset);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               LinearMultiplyByScalarWithOffset_16u((UInt16*)src, (UInt16*)dst, var, gain, offset);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // The float kernel serves FLOAT32 and COMPLEX64.
               LinearMultiplyByScalarWithOffset_32f((Single*)src, (Single*)dst, var, gain, offset);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               LinearMultiplyByScalarWithOffset_32f((Single*)src, (Single*)dst, var, gain, offset);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               LinearMultiplyByScalarWithOffset_8u((Byte*)src, (Byte*)dst, var, gain, offset);
               break;

            case VariableType.RGBA32:

               LinearMultiplyByScalarWithOffset_16u((UInt16*)src, (UInt16*)dst, var, gain, offset);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               LinearMultiplyByScalarWithOffset_8u((Byte*)src, (Byte*)dst, var, gain, offset);
               break;

            case VariableType.ARGB32:

               LinearMultiplyByScalarWithOffset_16u((UInt16*)src, (UInt16*)dst, var, gain, offset);
               break;

            case VariableType.ARGB64:
               break;
         }

      }


      // this procedure multiplies the image by a scalar, and adds an offset saturates he result to the minimum value
      // for the gray levels of the image
      public static unsafe void LinearMultiplyByScalarWithOffsetNoClip(IntPtr src, double gain, double offset, IntPtr dst, ProcessDescriptor var)
      {
         // Has the same argument handling as LinearMultiplyByScalarWithOffset, with gain before
         // offset after var, but calls the NoClip kernels.
         switch (var.type)
         {
            case VariableType.BYTE:

               LinearMultiplyByScalarWithOffsetNoClip_8u((Byte*)src, (Byte*)dst, var, gain, offset);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:

               LinearMultiplyByScalarWithOffsetNoClip_16u((UInt16*)src, (UInt16*)dst, var, gain, offset);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:

               // FLOAT32 and COMPLEX64 share the float kernel.
               LinearMultiplyByScalarWithOffsetNoClip_32f((Single*)src, (Single*)dst, var, gain, offset);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:

               LinearMultiplyByScalarWithOffsetNoClip_32f((Single*)src, (Single*)dst, var, gain, offset);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:

               LinearMultiplyByScalarWithOffsetNoClip_8u((Byte*)src, (Byte*)dst, var, gain, offset);
               break;

            case VariableType.RGBA32:

               LinearMultiplyByScalarWithOffsetNoClip_16u((UInt16*)src, (UInt16*)dst, var, gain, offset);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:

               LinearMultiplyByScalarWithOffsetNoClip_8u((Byte*)src, (Byte*)dst, var, gain, offset);
               break;

            case VariableType.ARGB32:

               LinearMultiplyByScalarWithOffsetNoClip_16u((UInt16*)src, (UInt16*)dst, var, gain, offset);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

      // this procedure multiplies the first image by the second one and saturates he result to the minimum value
      // for the gray levels of the image (complex or real images are handled)
      public static unsafe void Multiply(IntPtr src, IntPtr src1, IntPtr dst, ProcessDescriptor var)
      {
         // Unlike every other dispatcher in this class, COMPLEX64 here does not share the FLOAT32
         // kernel. Its buffers are reinterpreted as Complex elements and handed to
         // Multiply_Complex. All other types follow the usual pattern.
         switch (var.type)
         {
            case VariableType.BYTE:
               Multiply_8u((Byte*)src, (Byte*)src1, (Byte*)dst, var);
               break;

            case VariableType.CHAR:
               break;

            case VariableType.UINT16:
               Multiply_16u((UInt16*)src, (UInt16*)src1, (UInt16*)dst, var);
               break;

            case VariableType.INT16:
               break;

            case VariableType.UINT32:
               break;

            case VariableType.INT32:
               break;

            case VariableType.FLOAT32:
               // FLOAT32 alone uses the float kernel in this method.
               Multiply_32f((Single*)src, (Single*)src1, (Single*)dst, var);
               break;

            case VariableType.FLOAT64:
               break;

            case VariableType.COMPLEX64:
               // The Complex pointer casts change the element unit, so pointer steps inside
               // Multiply_Complex follow sizeof(Complex) rather than sizeof(Single).
               Multiply_Complex((Complex*)src, (Complex*)src1, (Complex*)dst, var);
               break;

            case VariableType.COMPLEX128:
               break;

            case VariableType.BIT:
               break;

            case VariableType.RGB24:
               break;

            case VariableType.RGB48:
               // RGB48 and BGR24 go to the 8-bit kernel, while RGBA32 and ARGB32 go to the 16-bit
               // one, as in the other dispatchers.
               Multiply_8u((Byte*)src, (Byte*)src1, (Byte*)dst, var);
               break;

            case VariableType.RGBA32:
               Multiply_16u((UInt16*)src, (UInt16*)src1, (UInt16*)dst, var);
               break;

            case VariableType.RGBA64:
               break;

            case VariableType.BGR24:
               Multiply_8u((Byte*)src, (Byte*)src1, (Byte*)dst, var);
               break;

            case VariableType.ARGB32:
               Multiply_16u((UInt16*)src, (UInt16*)src1, (UInt16*)dst, var);
               break;

            case VariableType.ARGB64:
               break;
         }
      }

   }
}
