/*
 * Supplies the low-level support a native-interop wrapper runs on: string, allocator and container
 * operations on raw memory, COM string buffers and variants, conversion of native records into
 * managed COMMDEF and Guid values, and the module's load and unload bookkeeping. Native structures
 * are reached through pointers at fixed byte offsets, and pointers are kept as 4-byte ints, so the
 * layouts assume 32-bit addresses. Loading starts with ConstructLanguageSupport, which allocates a
 * GCHandle for a failure message. Initialize then increments km and reports any error with
 * whichever message a stage stored most recently. DomainUnload and Cleanup undo the load by
 * decrementing km, and only the caller that brings it to zero calls qz. Exit callbacks are
 * appended to encoded, growable pointer lists while a reference-counted lock is held, and
 * InitializeLock must set that lock up first.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;

internal partial class Module1
{
/// <summary>
/// Each static below carries FixedAddressValueType, so its storage keeps one address for its
/// lifetime; the Progress fields go back to NotStarted through the matching Reset methods.
/// </summary>
[FixedAddressValueType]
internal static b.Progress vtablesProgress;
/// <summary>
/// Set to 1 by DomainUnload through Interlocked.Exchange, so the unload work runs at most once
/// until ResetUninitialized zeroes it again.
/// </summary>
[FixedAddressValueType]
internal static int uninitialized;
[FixedAddressValueType]
internal static b.Progress nativeProgress;
/// <summary>
/// DomainUnload does nothing while this is zero; ResetInitialized sets it back to zero.
/// </summary>
[FixedAddressValueType]
internal static int initialized;
[FixedAddressValueType]
internal static b.Progress perProcessProgress;
[FixedAddressValueType]
internal static bool initializedNativeFromConstructor;
[FixedAddressValueType]
internal static b.Progress perAppDomainProgress;
/// <summary>
/// End of the app-domain exit list, kept in EncodePointer form like its begin pointer;
/// _initatexit_app_domain makes it equal to the begin, which marks the list as empty.
/// </summary>
[FixedAddressValueType]
internal static unsafe delegate*<void>* __onexitend_app_domain;
/// <summary>
/// A GCHandle value held as a raw pointer; GetLockHandle rebuilds a handle from any non-null value,
/// and SetLockObject clears it before calling rm.
/// </summary>
[FixedAddressValueType]
internal static unsafe void* lockHandle;
/// <summary>
/// Number of InitializeLock calls not yet matched by DisposeLock; when RemoveLockReference brings
/// it to zero, ro is called.
/// </summary>
[FixedAddressValueType]
internal static int lockRefCount;
/// <summary>
/// Capacity of the app-domain exit list counted in 4-byte entries, not bytes; it starts at 32 to
/// match the 128-byte block.
/// </summary>
[FixedAddressValueType]
internal static uint __exit_list_size_app_domain;
[FixedAddressValueType]
internal static unsafe delegate*<void>* __onexitbegin_app_domain;

/// <summary>
/// EncodePointer and DecodePointer are used as a pair: exit-list pointers are stored only in
/// encoded form, so they are decoded before any arithmetic and encoded again before being written
/// back.
/// </summary>
[DllImport("KERNEL32.dll", EntryPoint="DecodePointer")]
[SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SuppressUnmanagedCodeSecurity]
public static extern unsafe void* DecodePointer(void* _Ptr);
[DllImport("KERNEL32.dll", EntryPoint="EncodePointer")]
[SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SuppressUnmanagedCodeSecurity]
public static extern unsafe void* EncodePointer(void* _Ptr);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ThrowLengthError(sbyte* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void ThrowOutOfRange(sbyte* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int CoCreateInstance(_GUID* p0, IUnknown* p1, uint p2, _GUID* p3, void** p4);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void CoTaskMemFree(void* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* CoTaskMemAlloc(uint p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* LocalFree(void* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void VariantInit(tagVARIANT* p0);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _com_issue_error(int p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern int __CxxQueryExceptionSize();
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxDetectRethrow(void* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxRegisterExceptionObject(void* p0, void* p1);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void _CxxThrowException(void* p0, _s__ThrowInfo* p1);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void delete(void* p0, uint p1);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _invalid_parameter_noinfo_noreturn();
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* @new(uint p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void ThrowBadArrayLength();
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __ExceptionPtrCopy(void* p0, void* p1);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __ExceptionPtrDestroy(void* p0);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void DeleteArray(void* p0, uint p1);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void delete(void* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __std_exception_destroy(__std_exception_data* p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void __std_exception_copy(__std_exception_data* p0, __std_exception_data* p1);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe void* _getFiberPtrId();
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void _cexit();
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.StdCall, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void Sleep(uint p0);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void abort();
[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
[SuppressUnmanagedCodeSecurity]
internal static extern void __security_init_cookie();
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* pExceptionPointers);
[DllImport("", EntryPoint="", CallingConvention=CallingConvention.Cdecl, SetLastError=true)]
[MethodImpl(MethodImplOptions.Unmanaged)]
[SuppressUnmanagedCodeSecurity]
internal static extern void terminate();
internal static unsafe void DestroyExceptionPtr(std.exception_ptr* c)
{
    __ExceptionPtrDestroy(c);
}
/// <summary>
/// Copies _Rhs into the exception_ptr at c and returns c, so the call can stand in for a
/// constructor result.
/// </summary>
[SpecialName]
internal static unsafe std.exception_ptr* CopyExceptionPtr(std.exception_ptr* c, std.exception_ptr* _Rhs)
{
    __ExceptionPtrCopy(c, _Rhs);
    return c;
}
/// <summary>
/// Placement form: nothing is allocated and _Size is ignored; the caller constructs the object in
/// memory it already holds at _Where.
/// </summary>
internal static unsafe void* @new(uint _Size, void* _Where)
{
    return _Where;
}
/// <summary>
/// memmove copes with overlapping ranges; a zero count skips the call but still returns _First1, so
/// callers receive the destination either way.
/// </summary>
internal static unsafe sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count)
{
    sbyte* result;
    if (_Count == 0)
    {
        result = _First1;
    }
    else
    {
        result = (sbyte*)memmove(_First1, _First2, _Count);
    }
    return result;
}
internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right)
{
    *_Left = *_Right;
}
/// <summary>
/// Only the first 4-byte word of the container is zeroed, the word AdoptParent later copies into
/// iterators; A_0 is never read.
/// </summary>
[SpecialName]
internal static unsafe std._Container_base12* InitContainer(std._Container_base12* c, std._Container_base12* A_0)
{
    *((int*)c) = 0;
    return c;
}
/// <summary>
/// With a null parent the iterator's word keeps its old value; otherwise it receives the
/// container's first word.
/// </summary>
internal static unsafe void AdoptParent(std._Iterator_base12* c, std._Container_base12* _Parent)
{
    if (_Parent != null)
    {
        *((int*)c) = *((int*)(_Parent));
    }
}
/// <summary>
/// Returns null for a zero count without touching the heap. Requests of 4096 bytes or more with
/// _Try_aligned_allocation set are over-allocated and aligned to 32 bytes, and the real block start
/// is stored in the 4 bytes just below the returned pointer so that Deallocate can recover it.
/// </summary>
internal static unsafe void* Allocate(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
{
    if (_Count == 0)
    {
        return null;
    }
    // Dividing instead of multiplying catches overflow before it happens: with _Sz 8, any _Count
    // above 536870911 is rejected here.
    if (uint.MaxValue / _Sz < _Count)
    {
        ThrowBadArrayLength();
    }
    void* _Result;
    uint _Nbytes = _Count * _Sz;
    if (_Try_aligned_allocation && 4096 <= _Nbytes)
    {
        // The 35 spare bytes hold up to 31 bytes of alignment padding plus the 4-byte back
        // pointer; a sum that wraps past uint.MaxValue comes out no larger than _Nbytes and is
        // rejected.
        uint _Nbytes2 = _Nbytes + 32 + 3;
        if (_Nbytes2 <= _Nbytes)
        {
            ThrowBadArrayLength();
        }
        uint _Block = (uint)@new(_Nbytes2);
        if (_Block == 0)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        // Example: a block at 4096 gives (4096 + 35) & ~31 = 4128, and 4096 is written at 4124; a
        // block at 4100 also yields 4128, with a 28-byte gap.
        _Result = (void*)(_Block + 32 + 3 & ~(uint)(32 - 1));
        *((int*)((nint)_Result - 4)) = (int)_Block;
    }
    else
    {
        // Below 4096 bytes, or when alignment is not requested, the pointer from @new is returned
        // unchanged with no header in front of it.
        _Result = @new(_Nbytes);
        if (_Result == null)
        {
            _invalid_parameter_noinfo_noreturn();
        }
    }
    return _Result;
}
/// <summary>
/// Counterpart of Allocate, so it must receive the same _Count and _Sz, because the byte total
/// decides whether a header is expected. For 4096 bytes or more, the pointer must be 32-byte
/// aligned. The block start is read from the 4 bytes below the pointer and must lie 4 to 35 bytes
/// lower, and that start is freed instead of the pointer. A failed check calls
/// _invalid_parameter_noinfo_noreturn.
/// </summary>
internal static unsafe void Deallocate(void* _Ptr, uint _Count, uint _Sz)
{
    if (_Count > uint.MaxValue / _Sz)
    {
        _invalid_parameter_noinfo_noreturn();
    }
    if (4096 <= _Count * _Sz)
    {
        if (((uint)(nint)_Ptr & (32 - 1)) != 0)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        uint _Block = (uint)(*((int*)((nint)_Ptr - 4)));
        if (!(_Block < (uint)((nint)_Ptr)))
        {
            _invalid_parameter_noinfo_noreturn();
        }
        // In the 4128/4096 example the gap is 32, inside the 4 to 35 range; a gap under 4 cannot
        // hold the stored start, and a gap over 35 exceeds any padding Allocate adds.
        uint _Psize = (uint)((nint)((nint)_Ptr - (int)_Block));
        if (4 > _Psize)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        if (_Psize > 32 + 3)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        _Ptr = (void*)_Block;
    }
    delete(_Ptr);
}
[SpecialName]
internal static unsafe std.cg* CopyConstruct(std.cg* c, std.cg* A_0)
{
    return c;
}
/// <summary>
/// An HRESULT with the high bit set is negative as an int, so every failure code goes to
/// _com_issue_error, while zero and positive success codes such as 1 pass through.
/// </summary>
internal static void CheckHResult(int hr)
{
    if (hr < 0)
    {
        _com_issue_error(hr);
    }
}
/// <summary>
/// VariantCopy clears its destination before copying, so VariantInit first makes that clear act on
/// an empty variant rather than on whatever bytes c held; a failing copy's HRESULT goes to
/// _com_issue_error.
/// </summary>
[SpecialName]
internal static unsafe _variant_t* CopyVariant(_variant_t* c, _variant_t* varSrc)
{
    VariantInit((tagVARIANT*)c);
    int hr = VariantCopy((tagVARIANT*)c, (tagVARIANT*)varSrc);
    if (hr < 0)
    {
        _com_issue_error(hr);
    }
    return c;
}
/// <summary>
/// The wchar slot is a 4-byte pointer to a wide string. When the slot is zero, a 2-byte
/// CoTaskMemAlloc block holding only the terminating zero character is created and stored, so
/// callers get an empty string instead of null, and FreeBuffer later releases it.
/// </summary>
internal static unsafe char* GetBuffer(wchar* c)
{
    void* _Result;
    uint _Val = (uint)(*((int*)c));
    if (_Val == 0)
    {
        _Result = CoTaskMemAlloc(2);
        *((int*)c) = (int)_Result;
        *((short*)(_Result)) = 0;
        return (char*)(*((int*)c));
    }
    return (char*)_Val;
}
/// <summary>
/// Reads the stored pointer and copies characters up to the first zero character into a new managed
/// string.
/// </summary>
internal static unsafe string ToManagedString(wchar* c)
{
    return new string((char*)(*((int*)c)));
}
/// <summary>
/// Returns the slot itself so that a native callee can write a string pointer into it; nothing
/// already stored there is freed.
/// </summary>
internal static unsafe char** GetAddress(wchar* c)
{
    return (char**)c;
}
/// <summary>
/// Zeroes the slot without calling CoTaskMemFree, unlike FreeBuffer.
/// </summary>
internal static unsafe void Clear(wchar* c)
{
    *((int*)c) = 0;
}
internal static unsafe wchar* InitBuffer(wchar* c)
{
    *((int*)c) = 0;
    return c;
}
/// <summary>
/// Stores t as is, without copying the string, so a later FreeBuffer passes t to CoTaskMemFree.
/// </summary>
internal static unsafe wchar* InitBuffer(wchar* c, char* t)
{
    *((int*)c) = (int)t;
    return c;
}
/// <summary>
/// Zeroing after the free makes repeated calls harmless, because a second call sees zero and does
/// nothing.
/// </summary>
internal static unsafe void FreeBuffer(wchar* c)
{
    uint _Rhs = (uint)(*((int*)c));
    if (_Rhs != 0)
    {
        CoTaskMemFree((void*)_Rhs);
        *((int*)c) = 0;
    }
}
/// <summary>
/// The first int of the native record selects the communication type and is cast straight to
/// COMMTYPE. HART data is read only for type 2; for any other type HartData is not assigned.
/// </summary>
internal static unsafe Fcintf_wrapper.COMMDEF convert(tagFCICOMMDEF* comm_def)
{
    Fcintf_wrapper.COMMDEF ret = new Fcintf_wrapper.COMMDEF();
    ret.CommType = (Fcintf_wrapper.COMMTYPE)(*((int*)comm_def));
    if (*((int*)comm_def) == 2)
    {
        // HART fields are read from fixed byte offsets: block id 4, revision 5, poll address 6,
        // unique id 7 to 11, tag 12 to 17, descriptor 18 to 29, date 30 to 32 and message 33 to
        // 56. The HartData arrays must hold at least 5, 6, 12, 3 and 24 bytes for the loops below.
        byte* bytes = (byte*)comm_def;
        Fcintf_wrapper.COMMDEF_HART hart = new Fcintf_wrapper.COMMDEF_HART();
        ret.HartData = hart;
        hart.cBlockId = bytes[4];
        ret.HartData.cURev = bytes[5];
        ret.HartData.cPollAddr = bytes[6];
        int l = 0;
        byte* ptr = bytes + 7;
        do
        {
            ret.HartData.acUid[l] = ptr[l];
            l = l + 1;
        }
        while (l < 5);
        int k = 0;
        byte* ptr2 = bytes + 12;
        do
        {
            ret.HartData.acTag[k] = ptr2[k];
            k = k + 1;
        }
        while (k < 6);
        int j = 0;
        byte* ptr3 = bytes + 18;
        do
        {
            ret.HartData.acDescriptor[j] = ptr3[j];
            j = j + 1;
        }
        while (j < 12);
        int i = 0;
        byte* ptr4 = bytes + 30;
        do
        {
            ret.HartData.acDate[i] = ptr4[i];
            i = i + 1;
        }
        while (i < 3);
        int h = 0;
        byte* ptr5 = bytes + 33;
        do
        {
            ret.HartData.acMessage[h] = ptr5[h];
            h = h + 1;
        }
        while (h < 24);
    }
    return ret;
}
/// <summary>
/// Every argument block starts with two zeroed ints at offsets 0 and 4; the overloads below keep
/// that header and add their own payload from offset 8.
/// </summary>
internal static unsafe basic_arguments* InitArguments(basic_arguments* c)
{
    *((int*)c) = 0;
    *((int*)((nint)c + 4)) = 0;
    return c;
}
/// <summary>
/// The Guid's 16 bytes go to offsets 8 to 23 in ToByteArray order, where the first three fields are
/// little-endian, matching the native GUID layout that ToManagedGuid reads back.
/// </summary>
internal static unsafe initialized_arguments* InitArguments(initialized_arguments* c, ref System.Guid clsid_guid)
{
    *((int*)c) = 0;
    *((int*)((nint)c + 4)) = 0;
    int i = 0;
    byte* a = (byte*)c + 8;
    do
    {
        a[i] = clsid_guid.ToByteArray()[i];
        i = i + 1;
    }
    while ((uint)i < 16);
    return c;
}
/// <summary>
/// The port number goes at offset 8 and a further zeroed int at 12, so this block spans 16 bytes.
/// </summary>
internal static unsafe open_arguments* InitArguments(open_arguments* c, int nPortNumber)
{
    *((int*)c) = 0;
    *((int*)((nint)c + 4)) = 0;
    *((int*)((nint)c + 8)) = nPortNumber;
    *((int*)((nint)c + 12)) = 0;
    return c;
}
/// <summary>
/// The temperature standard is stored as its enum integer at offset 8.
/// </summary>
internal static unsafe tempstandard_arguments* InitArguments(tempstandard_arguments* c, Fcintf_wrapper.TEMPERATURESTD nTemperatureStd)
{
    *((int*)c) = 0;
    *((int*)((nint)c + 4)) = 0;
    *((int*)((nint)c + 8)) = (int)nTemperatureStd;
    return c;
}
/// <summary>
/// All three ints start at zero, including the one at offset 8.
/// </summary>
internal static unsafe resultcount_arguments* InitArguments(resultcount_arguments* c)
{
    *((int*)c) = 0;
    *((int*)((nint)c + 4)) = 0;
    *((int*)((nint)c + 8)) = 0;
    return c;
}
/// <summary>
/// The session name is passed to mz together with the wchar slot at offset 8; FreeArguments later
/// releases whatever pointer that slot holds.
/// </summary>
internal static unsafe startdownload_arguments* InitArguments(startdownload_arguments* c, string szSessionName)
{
    *((int*)c) = 0;
    *((int*)((nint)c + 4)) = 0;
    mz((wchar*)((nint)c + 8), szSessionName);
    return c;
}
/// <summary>
/// Applies the FreeBuffer pattern to the slot at offset 8: it frees with CoTaskMemFree and zeroes
/// the slot, so a second call does nothing.
/// </summary>
internal static unsafe void FreeArguments(startdownload_arguments* c)
{
    wchar* name = (wchar*)((nint)c + 8);
    uint _Rhs = (uint)(*((int*)name));
    if (_Rhs != 0)
    {
        CoTaskMemFree((void*)_Rhs);
        *((int*)name) = 0;
    }
}
/// <summary>
/// The value at c is a single int holding the STATUS enum; GetNativeStatus reinterprets that same
/// memory as tagFCISTATUS without converting it.
/// </summary>
internal static unsafe da* ConstructStatus(da* c, Fcintf_wrapper.STATUS y)
{
    *((int*)c) = (int)y;
    return c;
}
internal static unsafe da* AssignStatus(da* c, Fcintf_wrapper.STATUS y)
{
    *((int*)c) = (int)y;
    return c;
}
internal static unsafe tagFCISTATUS* GetNativeStatus(da* c)
{
    return (tagFCISTATUS*)c;
}
internal static unsafe Fcintf_wrapper.STATUS GetStatus(da* c)
{
    return (Fcintf_wrapper.STATUS)(*((int*)c));
}
/// <summary>
/// RETVAL is written and read through uint casts, so codes above int.MaxValue round-trip through
/// the signed slot, for example 0x80000001 stored as -2147483647; AssignRetval(int) stores a raw
/// code with no conversion.
/// </summary>
internal static unsafe db* ConstructRetval(db* c, Fcintf_wrapper.RETVAL x)
{
    *((int*)c) = (int)(uint)x;
    return c;
}
internal static unsafe db* AssignRetval(db* c, int y)
{
    *((int*)c) = y;
    return c;
}
internal static unsafe db* AssignRetval(db* c, Fcintf_wrapper.RETVAL x)
{
    *((int*)c) = (int)(uint)x;
    return c;
}
internal static unsafe Fcintf_wrapper.RETVAL GetRetval(db* c)
{
    return (Fcintf_wrapper.RETVAL)((uint)(*((int*)c)));
}
internal static unsafe void DestroyString(std.ch* c)
{
    og(c, true, 0);
}
/// <summary>
/// Length at offset 16 and capacity at 20 are zeroed first, so the target starts empty before og
/// and oi run; oi is given offset 0 and count uint.MaxValue, covering the whole of _Right.
/// </summary>
[SpecialName]
internal static unsafe std.ch* CopyString(std.ch* c, std.ch* _Right)
{
    *((int*)((nint)c + 16)) = 0;
    *((int*)((nint)c + 20)) = 0;
    og(c, false, 0);
    oi(c, _Right, 0, uint.MaxValue);
    return c;
}
internal static unsafe std.eb* SelectOnCopy(std.eb* c, std.eb* d, std._Nil A_0)
{
    return d;
}
/// <summary>
/// This string layout keeps storage in bytes 0 to 15, the length at offset 16 and the capacity at
/// offset 20; the accessors below return pointers into those fixed positions.
/// </summary>
internal static unsafe uint* SizeRef(std.ed* c)
{
    return (uint*)((nint)c + 16);
}
internal static unsafe std.eb* GetAllocator(std.ed* c)
{
    return (std.eb*)c;
}
internal static unsafe std.eb* GetAllocatorConst(std.ed* c)
{
    return (std.eb*)c;
}
internal static unsafe std.ed* InitStringData(std.ed* c, std.ee* _Al)
{
    *((int*)((nint)c + 16)) = 0;
    *((int*)((nint)c + 20)) = 0;
    return c;
}
internal static unsafe uint GetLength(std.ch* c)
{
    return (uint)(*((int*)((nint)c + 16)));
}
internal static unsafe std.eb* GetAllocator(std.ek* c)
{
    return (std.eb*)c;
}
internal static unsafe std.eb* GetAllocatorConst(std.ek* c)
{
    return (std.eb*)c;
}
internal static unsafe std.ee* RebindAllocator(std.ee* c, std.ee* _Al)
{
    return c;
}
internal static unsafe void DeallocateChars(std.eb* c, sbyte* _Ptr, uint _Count)
{
    Deallocate(_Ptr, _Count, 1);
}
internal static unsafe std.eb* ConstructFromAllocator(std.eb* c, std.ee* _Right)
{
    return c;
}
internal static unsafe uint* CapacityRef(std.ed* c)
{
    return (uint*)((nint)c + 20);
}
internal static unsafe uint* SizeRefConst(std.ed* c)
{
    return (uint*)((nint)c + 16);
}
internal static unsafe std.el._Bxty* GetStorage(std.ed* c)
{
    return (std.el._Bxty*)c;
}
internal static unsafe std.el* GetValue(std.ed* c)
{
    return (std.el*)c;
}
internal static unsafe std.el* GetValueConst(std.ed* c)
{
    return (std.el*)c;
}
internal static unsafe std.el* GetValue(std.ek* c)
{
    return (std.el*)c;
}
internal static unsafe std.el* GetValueConst(std.ek* c)
{
    return (std.el*)c;
}
/// <summary>
/// One less than the uint.MaxValue limit that the allocator GetMaxSize overloads return.
/// </summary>
internal static unsafe uint GetMaxSize(std.ch* c)
{
    return uint.MaxValue - 1;
}
[SpecialName]
internal static unsafe std.ej* CopyConstruct(std.ej* c, std.ej* A_0)
{
    return c;
}
/// <summary>
/// Size 1 lets Deallocate rebuild the byte total Allocate used and recognize aligned blocks, so
/// _Count must be the count originally allocated.
/// </summary>
internal static unsafe void DeallocateChars(std.ee* c, sbyte* _Ptr, uint _Count)
{
    Deallocate(_Ptr, _Count, 1);
}
[SpecialName]
internal static unsafe std.ee* CopyConstruct(std.ee* c, std.ee* A_0)
{
    return c;
}
internal static unsafe uint GetMaxSize(std.eb* c, std._Nil A_0)
{
    return uint.MaxValue;
}
/// <summary>
/// Characters are one byte, so _Count is also the byte total; passing true enables the 32-byte
/// aligned path in Allocate for requests of 4096 bytes or more.
/// </summary>
internal static unsafe sbyte* AllocateChars(std.eb* c, uint _Count)
{
    return (sbyte*)Allocate(_Count, 1, true);
}
internal static unsafe uint AllocatorMaxSize(std.ee* _Al)
{
    return uint.MaxValue;
}
internal static unsafe sbyte* AllocateChars(std.ee* c, uint _Count)
{
    return (sbyte*)Allocate(_Count, 1, true);
}
internal static unsafe uint GetMaxSize(std.ee* c)
{
    return uint.MaxValue;
}
internal static unsafe std.ee* Forward(std.ee* _Arg)
{
    return _Arg;
}
/// <summary>
/// Zeroes length and capacity at 16 and 20 but leaves the storage bytes 0 to 15 as they were.
/// </summary>
internal static unsafe std.ek* InitCompressedPair(std.ek* c, std._One_then_variadic_args_t __unnamed000, std.ee* _Val1)
{
    *((int*)((nint)c + 16)) = 0;
    *((int*)((nint)c + 20)) = 0;
    return c;
}
/// <summary>
/// Nothing to do here: the element is a plain pointer.
/// </summary>
internal static unsafe void Destroy(std.eb* c, sbyte** _Ptr)
{
}
internal static unsafe sbyte* Unfancy(sbyte* _Val)
{
    return _Val;
}
/// <summary>
/// Copies the pointer at d into _Ptr only when _Ptr is non-null; a null target is skipped without
/// error.
/// </summary>
internal static unsafe void Construct(std.eb* c, sbyte** _Ptr, sbyte** d)
{
    if (_Ptr != null)
    {
        *((int*)_Ptr) = *((int*)(d));
    }
}
internal static unsafe std.el* InitStringValue(std.el* c)
{
    *((int*)((nint)c + 16)) = 0;
    *((int*)((nint)c + 20)) = 0;
    return c;
}
internal static unsafe std.ee* Move(std.ee* _Arg)
{
    return _Arg;
}
internal static unsafe void Destroy(std.ee* _Al, sbyte** _Ptr)
{
}
internal static unsafe sbyte* Unfancy(sbyte* _Val, std.bh __unnamed001)
{
    return _Val;
}
internal static unsafe sbyte** Forward(sbyte** _Arg)
{
    return _Arg;
}
internal static unsafe void Construct(std.ee* _Al, sbyte** _Ptr, sbyte** c)
{
    if (_Ptr != null)
    {
        *((int*)_Ptr) = *((int*)(c));
    }
}
internal static unsafe void DestroyMember(std.ee* c, sbyte** _Ptr)
{
}
internal static unsafe void ConstructMember(std.ee* c, sbyte** _Ptr, sbyte** d)
{
    if (_Ptr != null)
    {
        *((int*)_Ptr) = *((int*)(d));
    }
}
/// <summary>
/// Cleanup uses this when undoing a failed load throws again, so the caller receives both the first
/// failure and the cleanup failure.
/// </summary>
internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
{
    throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that " + "caused the C++ module to fail to load.\n", innerException, nestedException);
}
internal static void ThrowModuleLoadException(string errorMessage)
{
    throw new b.ModuleLoadException(errorMessage);
}
internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
{
    throw new b.ModuleLoadException(errorMessage, innerException);
}
internal static void RegisterModuleUninitializer(EventHandler handler)
{
    b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
}
/// <summary>
/// Reads the native GUID as a 4-byte Data1, two 2-byte fields at offsets 4 and 6, and single bytes
/// at 8 to 15, all in host byte order, and builds the managed Guid from them.
/// </summary>
[SecuritySafeCritical]
internal static unsafe System.Guid ToManagedGuid(_GUID* guid)
{
    byte* bytes = (byte*)guid;
    System.Guid result = new System.Guid((uint)(*((int*)guid)), *((ushort*)(bytes + 4)), *((ushort*)(bytes + 6)), bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15]);
    return result;
}
/// <summary>
/// True only when __scrt_native_dllmain_reason is above 1, so values 0 and 1 give false.
/// </summary>
[return: MarshalAs(UnmanagedType.U1)]
internal static bool __scrt_is_safe_for_managed_code()
{
    int _Result;
    if (__scrt_native_dllmain_reason > 1)
    {
        _Result = 1;
    }
    else
    {
        _Result = 0;
    }
    return _Result != 0;
}
[SecuritySafeCritical]
internal static unsafe int AtExitClean(void* cookie)
{
    GC.KeepAlive((object)int.MaxValue);
    return 0;
}
/// <summary>
/// True when qe() holds and kl is false, or when qf() holds, ks is false and the native startup
/// state is still uninitialized; the second branch therefore stops matching once startup has
/// advanced.
/// </summary>
[SecuritySafeCritical]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool ShouldInitializeNative()
{
    return (qe() && !kl) || (qf() && !ks && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized);
}
[return: MarshalAs(UnmanagedType.U1)]
internal static bool IsStartupComplete()
{
    return kj;
}
/// <summary>
/// The Reset methods return the load flags to zero or false and the Progress fields to NotStarted.
/// </summary>
internal static void ResetInitialized()
{
    initialized = 0;
}
internal static void ResetUninitialized()
{
    uninitialized = 0;
}
internal static void ResetNativeFromConstructor()
{
    initializedNativeFromConstructor = false;
}
internal static void ResetPerAppDomainProgress()
{
    perAppDomainProgress = b.Progress.NotStarted;
}
internal static void ResetPerProcessProgress()
{
    perProcessProgress = b.Progress.NotStarted;
}
internal static void ResetVtablesProgress()
{
    vtablesProgress = b.Progress.NotStarted;
}
internal static void ResetNativeProgress()
{
    nativeProgress = b.Progress.NotStarted;
}
/// <summary>
/// The handle string is replaced before qi runs, so any load failure reported through
/// GetHandleString after this point names this stage.
/// </summary>
[SecuritySafeCritical]
internal static unsafe void InitializeDefaultAppDomain(b.LanguageSupport* c)
{
    SetHandleString((hl*)c, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
    qi();
}
/// <summary>
/// Records this stage's message first, then registers DomainUnload as the module's uninitializer
/// handler.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void RegisterForUnload(b.LanguageSupport* c)
{
    SetHandleString((hl*)c, "The C++ module failed to load during registration for the unload events.\n");
    RegisterModuleUninitializer(new EventHandler(DomainUnload));
}
[SecurityCritical]
internal static void UninitializeAppDomain()
{
    _app_exit_callback();
}
/// <summary>
/// _cexit runs and the native startup state returns to uninitialized only when kp is set, and kp is
/// cleared at once, so a repeated call does not run them again; kl and ks are cleared in every
/// case, and the result is 0.
/// </summary>
[SecurityCritical]
internal static unsafe int UninitializeDefaultDomain(void* cookie)
{
    _exit_callback();
    kl = false;
    if (kp)
    {
        _cexit();
        __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
        kp = false;
    }
    ks = false;
    return 0;
}
/// <summary>
/// Acts only after initialization and only for the first caller: Interlocked.Exchange sets
/// uninitialized to 1 and returns the old value, so later or concurrent callers see 1 and skip. km
/// is decremented before UninitializeAppDomain, so that only the caller that brings it to zero goes
/// on to qz.
/// </summary>
[PrePrepareMethod]
[SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
internal static void DomainUnload(object A_0, EventArgs A_1)
{
    if (initialized != 0 && Interlocked.Exchange(ref uninitialized, 1) == 0)
    {
        bool last = Interlocked.Decrement(ref km) == 0;
        UninitializeAppDomain();
        if (last)
        {
            qz();
        }
    }
}
/// <summary>
/// Undoes the km count taken in Initialize in the same way as DomainUnload. Any exception thrown
/// here, whether an Exception or not, is rethrown as a nested module-load exception with
/// innerException as the primary cause; a throw that is not an Exception gives null for the nested
/// one.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
internal static unsafe void Cleanup(b.LanguageSupport* c, Exception innerException)
{
    try
    {
        bool last = Interlocked.Decrement(ref km) == 0;
        UninitializeAppDomain();
        if (last)
        {
            qz();
        }
    }
    catch (Exception nestedException)
    {
        ThrowNestedModuleLoadException(innerException, nestedException);
    }
    catch
    {
        ThrowNestedModuleLoadException(innerException, null);
    }
}
/// <summary>
/// Must run before Initialize or any SetHandleString on c, because those turn the first int of c
/// back into a GCHandle.
/// </summary>
[SecurityCritical]
internal static unsafe b.LanguageSupport* ConstructLanguageSupport(b.LanguageSupport* c)
{
    AllocHandle((hl*)c);
    return c;
}
[SecurityCritical]
internal static unsafe void DestroyLanguageSupport(b.LanguageSupport* c)
{
    FreeHandle((hl*)c);
}
/// <summary>
/// km is incremented inside the finally of an empty try within a constrained region, so an
/// asynchronous abort cannot cut it off, and entered records whether the increment happened.
/// Cleanup runs only when entered is true, which keeps km balanced. Every failure then becomes a
/// ModuleLoadException carrying the message stored most recently in the handle.
/// </summary>
[DebuggerStepThrough]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
[SecurityCritical]
internal static unsafe void Initialize(b.LanguageSupport* c)
{
    bool entered = false;
    RuntimeHelpers.PrepareConstrainedRegions();
    try
    {
        SetHandleString((hl*)c, "The C++ module failed to load.\n");
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
        }
        finally
        {
            Interlocked.Increment(ref km);
            entered = true;
        }
        qw(c);
    }
    catch (Exception ex)
    {
        if (entered)
        {
            Cleanup(c, ex);
        }
        ThrowModuleLoadException(GetHandleString((hl*)c), ex);
    }
    catch
    {
        if (entered)
        {
            Cleanup(c, null);
        }
        ThrowModuleLoadException(GetHandleString((hl*)c), null);
    }
}
/// <summary>
/// The first int of c is a GCHandle value; it is converted back into a handle, and that handle's
/// target, the last message stored, is returned.
/// </summary>
[SecuritySafeCritical]
internal static unsafe string GetHandleString(hl* c)
{
    IntPtr ptr = new IntPtr(*((int*)c));
    GCHandle handle = (GCHandle)ptr;
    return (string)handle.Target;
}
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe hl* SetHandleString(hl* c, string t)
{
    IntPtr ptr = new IntPtr(*((int*)c));
    GCHandle handle = (GCHandle)ptr;
    handle.Target = t;
    return c;
}
/// <summary>
/// Frees the handle and zeroes the slot, so GetHandleString and SetHandleString must not be used on
/// the same c afterwards.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static unsafe void FreeHandle(hl* c)
{
    IntPtr ptr = new IntPtr(*((int*)c));
    GCHandle handle = (GCHandle)ptr;
    handle.Free();
    *((int*)c) = 0;
}
/// <summary>
/// Allocates a GCHandle with a null target and keeps its value as a 4-byte int in the first word of
/// c; SetHandleString fills in the target later.
/// </summary>
[DebuggerStepThrough]
[SecuritySafeCritical]
internal static unsafe hl* AllocHandle(hl* c)
{
    IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
    *((int*)c) = (int)ptr.ToPointer();
    return c;
}
[SecurityCritical]
[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
internal static unsafe void __ehvec_dtor(void* ptr, uint size, int count, delegate*<void*, void> destructor)
{
    __ehvec_dtor(ptr, size, (uint)count, destructor);
}
/// <summary>
/// Returns a boxed GCHandle rebuilt from lockHandle, or null when lockHandle is null, as it is
/// after SetLockObject.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe ValueType GetLockHandle()
{
    if (lockHandle != null)
    {
        IntPtr value = new IntPtr(lockHandle);
        return (ValueType)GCHandle.FromIntPtr(value);
    }
    return null;
}
/// <summary>
/// lockHandle is cleared before the new object goes to rm, so GetLockHandle returns null from then
/// on unless lockHandle is set again.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe void SetLockObject(object value)
{
    lockHandle = null;
    rm(value);
}
[DebuggerStepThrough]
[SecurityCritical]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool IsLockInitialized()
{
    return rn() != null;
}
/// <summary>
/// The first reference creates the lock object through SetLockObject and resets the count to 0
/// before the increment, so after one InitializeLock the count is 1; later calls only increment.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static void AddLockReference()
{
    if (!IsLockInitialized())
    {
        SetLockObject(new object());
        lockRefCount = 0;
    }
    lockRefCount = lockRefCount + 1;
}
[DebuggerStepThrough]
[SecurityCritical]
internal static void RemoveLockReference()
{
    lockRefCount = lockRefCount - 1;
    if (lockRefCount == 0)
    {
        ro();
    }
}
/// <summary>
/// Callable only once IsLockInitialized is true; TryEnterLock and TryExitLock add that check.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
internal static void EnterLock()
{
    Monitor.Enter(rn());
}
[DebuggerStepThrough]
[SecurityCritical]
internal static void ExitLock()
{
    Monitor.Exit(rn());
}
/// <summary>
/// Returns false without waiting when no lock exists; otherwise Monitor.Enter blocks until the lock
/// is free and the method returns true, after which the caller pairs it with TryExitLock.
/// </summary>
[DebuggerStepThrough]
[SecurityCritical]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool TryEnterLock()
{
    bool result = false;
    if (IsLockInitialized())
    {
        EnterLock();
        result = true;
    }
    return result;
}
[DebuggerStepThrough]
[SecurityCritical]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool TryExitLock()
{
    bool result = false;
    if (IsLockInitialized())
    {
        ExitLock();
        result = true;
    }
    return result;
}
/// <summary>
/// Adds a reference and reports whether a lock object exists afterwards; each successful call is
/// matched by one DisposeLock.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
[return: MarshalAs(UnmanagedType.U1)]
internal static bool InitializeLock()
{
    AddLockReference();
    return IsLockInitialized();
}
[SecurityCritical]
[DebuggerStepThrough]
internal static void DisposeLock()
{
    RemoveLockReference();
}
/// <summary>
/// Appends func to an exit list whose begin and end pointers are stored encoded. Returns 0 only
/// when func was stored. A null func, an uninitialized lock, or running out of memory while growing
/// gives -1. A lock taken here is released in the finally.
/// </summary>
[SecurityCritical]
internal static unsafe int _atexit_helper(delegate*<void> func, uint* __pexit_list_size, delegate*<void>** __ponexitend_e, delegate*<void>** __ponexitbegin_e)
{
    bool flag = true;
    delegate*<void> registered = null;
    if (func == null)
    {
        return -1;
    }
    if (TryEnterLock() == flag)
    {
        try
        {
            try
            {
                delegate*<void>* _Ptr_pexit_begin = (delegate*<void>*)DecodePointer((void*)(*((int*)__ponexitbegin_e)));
                delegate*<void>* _Ptr_pexit_end = (delegate*<void>*)DecodePointer((void*)(*((int*)__ponexitend_e)));
                // The pointer difference is in bytes, and shifting right by 2 turns it into a
                // count of 4-byte entries; growth happens once that count reaches the recorded
                // size.
                int _Function_count = (int)((nint)_Ptr_pexit_end - (nint)_Ptr_pexit_begin);
                if ((uint)(*((int*)__pexit_list_size) - 1) < ((uint)_Function_count >> 2))
                {
                    try
                    {
                        // Example: a full list of size 32 holds 128 bytes, grows by min(128, 2048)
                        // to 256 bytes, and its size becomes 32 + min(512, 32) = 64 entries; for
                        // large lists growth is capped at 2048 bytes and 512 entries.
                        uint _Byte_size = (uint)(*((int*)__pexit_list_size) * 4);
                        uint _Grow_by = _Byte_size < 2048 ? _Byte_size : 2048;
                        IntPtr _Grown = Marshal.ReAllocHGlobal(new IntPtr((void*)_Ptr_pexit_begin), new IntPtr((int)(_Byte_size + _Grow_by)));
                        // The end pointer is rebuilt from the new base plus the old byte offset
                        // because the reallocation may move the block and leave the old pointers
                        // stale.
                        _Ptr_pexit_end = (delegate*<void>*)((nint)_Grown.ToPointer() + _Function_count);
                        _Ptr_pexit_begin = (delegate*<void>*)_Grown.ToPointer();
                        uint _List_size = (uint)(*((int*)__pexit_list_size));
                        uint _Grow_count = 512 < _List_size ? 512 : _List_size;
                        *((int*)__pexit_list_size) = (int)(_List_size + _Grow_count);
                    }
                    catch (OutOfMemoryException)
                    {
                        // When the large growth fails, a smaller reallocation of the current size
                        // plus 8 bytes is tried instead, and the recorded size rises by the 2
                        // entries those bytes hold.
                        IntPtr _Grown = Marshal.ReAllocHGlobal(new IntPtr((void*)_Ptr_pexit_begin), new IntPtr(*((int*)__pexit_list_size) * 4 + 8));
                        _Ptr_pexit_end = (delegate*<void>*)((nint)_Grown.ToPointer() - (nint)_Ptr_pexit_begin + (nint)_Ptr_pexit_end);
                        _Ptr_pexit_begin = (delegate*<void>*)_Grown.ToPointer();
                        *((int*)__pexit_list_size) = *((int*)__pexit_list_size) + 2;
                    }
                }
                *((int*)_Ptr_pexit_end) = (int)(void*)func;
                // Once the 4-byte function pointer is written, end moves forward one entry; the
                // new begin and end are then encoded back into the caller's slots.
                _Ptr_pexit_end = (delegate*<void>*)((nint)_Ptr_pexit_end + 4);
                registered = func;
                *((int*)__ponexitbegin_e) = (int)EncodePointer(_Ptr_pexit_begin);
                *((int*)__ponexitend_e) = (int)EncodePointer(_Ptr_pexit_end);
            }
            catch (OutOfMemoryException)
            {
            }
        }
        finally
        {
            TryExitLock();
        }
        // registered is set only after the pointer is written, so an OutOfMemoryException
        // swallowed above leads to -1.
        if (registered != null)
        {
            return 0;
        }
    }
    return -1;
}
/// <summary>
/// Sets up the list with a 128-byte block, room for 32 four-byte entries, with begin and end
/// encoded and equal to mark it empty. Returns 1 only when InitializeLock reports a lock; otherwise
/// nothing is allocated and 0 is returned.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe int _initatexit_m()
{
    bool flag = true;
    int result = 0;
    if (InitializeLock() == flag)
    {
        IntPtr p = Marshal.AllocHGlobal(128);
        lc = (delegate*<void>*)EncodePointer(p.ToPointer());
        lg = lc;
        ld = 32;
        result = 1;
    }
    return result;
}
/// <summary>
/// Same setup for the app-domain list, but 1 is returned even when the lock could not be
/// initialized, in which case the list fields keep their previous values.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe int _initatexit_app_domain()
{
    bool flag = true;
    if (InitializeLock() == flag)
    {
        IntPtr p = Marshal.AllocHGlobal(128);
        __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(p.ToPointer());
        __onexitend_app_domain = __onexitbegin_app_domain;
        __exit_list_size_app_domain = 32;
    }
    return 1;
}
[DebuggerStepThrough]
internal static ModuleHandle GetThisModuleHandle()
{
    return typeof(b.ThisModule).Module.ModuleHandle;
}
/// <summary>
/// The pointer's value is taken as a method metadata token, resolved through the module handle of
/// the module that defines b.ThisModule, and the method's native entry point is returned as a
/// function pointer.
/// </summary>
[SecurityCritical]
[DebuggerStepThrough]
internal static unsafe delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
{
    ModuleHandle moduleHandle = GetThisModuleHandle();
    RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)(void*)methodToken);
    IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
    return (delegate*<void*>)functionPointer.ToPointer();
}
}
