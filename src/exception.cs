/*
 * Declares opaque, fixed-size value types standing for native structures, handles and COM
 * interfaces, so managed signatures can name them. Each has one private field and takes its byte
 * size from StructLayout.Size. No field describes the native members, so managed code can copy,
 * pass or point at these values but cannot read them. NativeCppClass marks each as unmanaged, and
 * UnsafeValueType flags those said to contain a buffer that could overflow. Nested types are
 * declared inside some structs but never used as fields.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Collections;
using System.Security;
using System.Security.Policy;

/// <summary>
/// Size = 16 gives the struct its size; the lone short covers only the first two bytes, and the
/// rest can be reached only through a pointer.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
[UnsafeValueType]
internal struct _SYSTEMTIME
{
    private short _ch;
}

/// <summary>
/// Explicit layout with the long at offset 0 gives an 8-byte value whose whole content is that one
/// field.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8), NativeCppClass]
internal struct _LARGE_INTEGER
{
    /// <summary>
    /// Only a nested declaration: no field of _LARGE_INTEGER has this type, so it does not change
    /// the outer size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct LargeIntegerHalf { private int _ch; }
    [FieldOffset(0)] private long _ch;
}

[StructLayout(LayoutKind.Explicit, Size = 8), NativeCppClass]
internal struct _ULARGE_INTEGER
{
    [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
    internal struct ULargeIntegerHalf { private int _ch; }
    [FieldOffset(0)] private long _ch;
}

/// <summary>
/// Sixteen bytes with a leading int; __s_GUID further down is declared the same way but is a
/// distinct type, so one converts to the other only through a pointer conversion.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
[UnsafeValueType]
internal struct _GUID
{
    private int _ch;
}

/// <summary>
/// HWND__, HINSTANCE__, HKEY__, HRSRC__ and HDC__ are each 4-byte blocks holding one int, and their
/// separate names keep one handle kind from being passed where another is expected.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct HWND__
{
    private int _ch;
}

/// <summary>
/// Thirty-two bytes, of which the single long covers the first eight; OverlappedOffsetUnion is a
/// type declaration only.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 32), NativeCppClass]
internal struct _OVERLAPPED
{
    [StructLayout(LayoutKind.Explicit, Size = 8), NativeCppClass]
    internal struct OverlappedOffsetUnion
    {
        [StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
        internal struct OverlappedOffsetHalf { private int _ch; }
        [FieldOffset(0)] private long _ch;
    }
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct _FILETIME
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct _Mbstatet
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 64), NativeCppClass]
[UnsafeValueType]
internal struct _IMAGE_DOS_HEADER
{
    private short _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 24), NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct HINSTANCE__
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct HKEY__
{
    private int _ch;
}

/// <summary>
/// The A and W device-mode structs differ only in Size (156 versus 220) and in the names of their
/// nested types; each nests a 16-byte union and a 4-byte union that no field uses.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 156), NativeCppClass]
[UnsafeValueType]
internal struct _devicemodeA
{
    [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
    [UnsafeValueType]
    internal struct DeviceModeAUnion
    {
        [FieldOffset(0)] private int _ch;
        [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
        [UnsafeValueType]
        internal struct DeviceModeAShortField
        {
            private short _ch;
        }

        [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
        [UnsafeValueType]
        internal struct DeviceModeAIntField
        {
            private int _ch;
        }
    }
    [StructLayout(LayoutKind.Explicit, Size = 4), NativeCppClass]
    internal struct DeviceModeAPositionUnion
    {
        [FieldOffset(0)] private int _ch;
    }
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 220), NativeCppClass]
[UnsafeValueType]
internal struct _devicemodeW
{
    [StructLayout(LayoutKind.Explicit, Size = 16), NativeCppClass]
    [UnsafeValueType]
    internal struct DeviceModeWUnion
    {
        [FieldOffset(0)] private int _ch;
        [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
        [UnsafeValueType]
        internal struct DeviceModeWShortField
        {
            private short _ch;
        }

        [StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
        [UnsafeValueType]
        internal struct DeviceModeWIntField
        {
            private int _ch;
        }
    }
    [StructLayout(LayoutKind.Explicit, Size = 4), NativeCppClass]
    internal struct DeviceModeWPositionUnion
    {
        [FieldOffset(0)] private int _ch;
    }
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
[UnsafeValueType]
internal struct _WIN32_FILE_ATTRIBUTE_DATA
{
    private int _ch;
}

/// <summary>
/// At 592 bytes this is the largest block in the file, and as a value type it is copied whole
/// whenever it is passed by value.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 592), NativeCppClass]
[UnsafeValueType]
internal struct _WIN32_FIND_DATAW
{
    private int _ch;
}

/// <summary>
/// NativeBlockNN names carry their Size in the suffix; NativeBlock12A and NativeBlock12B share a
/// size but are separate types.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct NativeBlock36
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct __crt_locale_data_public
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct __crt_locale_pointers
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
[UnsafeValueType]
internal struct _nlsversioninfo
{
    private int _ch;
}

/// <summary>
/// Sizes 118, 31, 37, 47 and 58 come from the attribute alone; the single long covers only the
/// first eight bytes of each.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 118), NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock118
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 31), NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock31
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 37), NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock37
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock40
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 47), NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock47
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 58), NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock58
{
    private long _ch;
}

/// <summary>
/// Sixteen opaque bytes; the exception and RTTI records that follow are likewise given a size but
/// no described members.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct _s__ThrowInfo
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DATA_DESCRIPTOR
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
[UnsafeValueType]
internal struct _EVENT_DESCRIPTOR
{
    private long _ch;
}

/// <summary>
/// Unlike the others, Stack is public and shares its simple name with System.Collections.Stack,
/// which this file imports; in the global namespace a bare Stack resolves to this struct first, and
/// ModuleUninitializer writes the collection class fully qualified.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
public struct Stack
{
    private short _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
[UnsafeValueType]
internal struct __s_GUID
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
[UnsafeValueType]
internal struct _s__RTTIBaseClassDescriptor2
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 36), NativeCppClass]
[UnsafeValueType]
internal struct _s__CatchableType
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct HRSRC__
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 40), NativeCppClass]
internal struct _RTL_CRITICAL_SECTION
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct _iobuf
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 4), NativeCppClass]
internal struct HDC__
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 28), NativeCppClass]
internal struct NativeBlock28
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 20), NativeCppClass]
internal struct NativeBlock20
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct NativeBlock12A
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct _ldiv_t
{
    private int _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 16), NativeCppClass]
[UnsafeValueType]
internal struct _lldiv_t
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 12), NativeCppClass]
internal struct NativeBlock12B
{
    private int _ch;
}

/// <summary>
/// Eight bytes with a leading float, so the value is 4-byte aligned; the second four bytes exist
/// only through Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct Complex
{
    private float _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 72), NativeCppClass]
internal struct _TP_CALLBACK_ENVIRON_V3
{
    private long _ch;
}

/// <summary>
/// From here to the end, each COM interface name is an 8-byte block holding one long, and none
/// exposes a member that can be called from C#.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICatRegister
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IConnectionPoint
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IConnectionPointContainer
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ICorRuntimeHost
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IDispatch
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IGlobalInterfaceTable
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IObjectWithSite
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IPersistStream
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IRegistrarBase
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ISequentialStream
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IStream
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct ITypeLib
{
    private long _ch;
}

[StructLayout(LayoutKind.Sequential, Size = 8), NativeCppClass]
internal struct IUnknown
{
    /// <summary>
    /// IUnknown ends the list with the same 8-byte shape; a new opaque type needs a Size that
    /// matches its native counterpart, since nothing else here records the size.
    /// </summary>
    private long _ch;
}
