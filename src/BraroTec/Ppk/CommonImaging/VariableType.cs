namespace BraroTec.Ppk.CommonImaging
{
    /// <summary>
    /// Pixel type of an image. The first 18 names carry the values 0 to 17; every other name is an
    /// alias of one of them. Layout: elements per pixel, interleaved, rows packed, no padding.
    /// </summary>
    public enum VariableType
    {
        BYTE = 0,
        CHAR = 1,
        UINT16 = 2,
        INT16 = 3,
        UINT32 = 4,
        INT32 = 5,
        FLOAT32 = 6,
        FLOAT64 = 7,
        COMPLEX64 = 8,
        COMPLEX128 = 9,
        BIT = 10,
        RGB24 = 11,
        RGB48 = 12,
        RGBA32 = 13,
        RGBA64 = 14,
        BGR24 = 15,
        ARGB32 = 16,
        ARGB64 = 17,

        VT_8u = BYTE, vt_Byte = BYTE, PPK_BYTE = BYTE, pixelType_8Bit = BYTE,
        VT_8u_C2 = CHAR, vt_ByteArray = CHAR,
        VT_16u = UINT16, vt_UInt16 = UINT16, PPK_UINT16 = UINT16, pixelType_16U = UINT16,
        VT_16u_C2 = INT16, vt_UInt16Array = INT16,
        VT_16s = UINT32, vt_Int16 = UINT32, PPK_UINT64 = UINT32,
        VT_16s_C2 = INT32, vt_Int16Array = INT32, PPK_INT64 = INT32,
        VT_32f = FLOAT32, vt_Single = FLOAT32, PPK_FLOAT = FLOAT32, pixelType_Float = FLOAT32,
        VT_32f_C2 = FLOAT64, vt_SingleArray = FLOAT64,
        VT_64f = COMPLEX64, vt_Double = COMPLEX64, PPK_DOUBLE = COMPLEX64, pixelType_Complex = COMPLEX64,
        VT_64f_C2 = COMPLEX128, vt_DoubleArray = COMPLEX128,
        VT_32s = BIT, vt_Bitmaker = BIT,
        VT_32s_C2 = RGB24, vt_BitmakerArray = RGB24,
        VT_8u_C4 = RGB48, vt_Param8888 = RGB48, PPK_RGB8 = RGB48, pixelType_Rgb8 = RGB48,
        VT_16u_C4 = RGBA32, vt_Param131616 = RGBA32, PPK_RGB16 = RGBA32, pixelType_Rgb16U = RGBA32,
        VT_16s_C4 = RGBA64, vt_RGBA8888 = RGBA64,
        VT_8u_1024 = BGR24, vt_Param8 = BGR24, PPK_RGB8_PLANAR = BGR24, pixelType_Rgba8 = BGR24,
        VT_16u_1024 = ARGB32, vt_Param16 = ARGB32, PPK_RGB16_PLANAR = ARGB32, pixelType_Rgba16U = ARGB32,
    }

    /// <summary>
    /// The pixel types that have a routine, with the values of their VariableType counterparts.
    /// </summary>
    public enum eVarType
    {
        PPK_TYPE_UINT_8 = 0,
        PPK_TYPE_UINT_16 = 2,
        PPK_TYPE_FLOAT_RAW = 6,
        PPK_TYPE_FLOAT_TDIFF = 8,
        PPK_TYPE_UINT_8_WP = 12,
        PPK_TYPE_UINT_16_WP = 13,
        PPK_TYPE_UINT_8_SP = 15,
        PPK_TYPE_UINT_16_SP = 16,
    }
}
