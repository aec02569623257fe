using BraroTec.Ppk.CommonImaging;

namespace BraroTec.PpkCpp.CpuProcessing
{
    /// <summary>
    /// Typed noise filters behind CNoiseFilters; scratch memory through the same allocator as
    /// Module1.
    /// </summary>
    internal static unsafe class MainModule
    {
        internal static void* new_array(ulong bytes) => Module1.apm(bytes);

        internal static void delete(void* ptr) => Module1.delete(ptr);
    }
}
