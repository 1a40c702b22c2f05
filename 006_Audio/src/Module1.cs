/*
 * Holds the shared static state, the native entry points the audio code calls, and many small
 * helpers that work on native object layouts directly. Most helpers read or write the first eight
 * bytes of a structure as a long and treat it as a pointer, a node address or a GCHandle value.
 * Some add fixed offsets or strides, such as 16 bytes to reach a chamber inside a list node or 84
 * bytes per tagWAVEOUTCAPSW element. Feedback handlers stay alive through GCHandles stored in
 * mounter blocks and are invoked through GetFeedbackHandler. Allocation helpers send 4096 bytes or
 * more to awr, smaller nonzero sizes to AllocateMemory and zero to null, clamping counts whose
 * size would wrap.
 */
#define TRACE
#pragma warning disable 1591

internal unsafe partial class Module1
{
    /// <summary>
    /// Set to 1 by the first OnModuleUnloading that wins Interlocked.Exchange, and set back to 0 by
    /// ResetShutdownStarted; FixedAddressValueType keeps the field at one address even when the
    /// garbage collector compacts memory.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ShutdownStarted;

    /// <summary>
    /// Reset to b.Progress.None by ResetPendingProgressA; PendingProgressB and both Active fields
    /// follow the same pattern.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress PendingProgressA;

    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress PendingProgressB;

    /// <summary>
    /// Gates OnModuleUnloading, which does nothing while this is 0; ResetLockDepth clears it.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int ShutdownRequested;

    /// <summary>
    /// Cleared by ResetExitHookRegistered.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool ExitHookRegistered;

    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress ActiveProgressA;

    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static b.Progress ActiveProgressB;

    /// <summary>
    /// End of the app-domain exit list. _initatexit_app_domain sets it equal to the begin pointer,
    /// so both hold the same encoded block address.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static delegate*<void>* __onexitend_app_domain;

    /// <summary>
    /// Raw GCHandle value read by GetThreadFlsValue; null means no handle, and SetThreadFlsValue
    /// clears it before storing a new value.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static void* ThreadHandleSlot;

    /// <summary>
    /// Nesting depth of EnterLockScope and ExitLockScope; reaching 0 triggers btf.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int LockDepth;

    /// <summary>
    /// Capacity of the app-domain exit list in entries: 32 for the 256-byte block.
    /// </summary>
    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static ulong __exit_list_size_app_domain;

    [global::System.Runtime.CompilerServices.FixedAddressValueType]
    internal static delegate*<void>* __onexitbegin_app_domain;

    /// <summary>
    /// EncodePointer and DecodePointer undo each other, so a value stored encoded, such as an
    /// exit-list block, is not a usable address until it has been decoded.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Security.SecurityCritical]
    public static extern void* DecodePointer(void* _Ptr);

    [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    [global::System.Security.SecurityCritical]
    public static extern void* EncodePointer(void* _Ptr);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _invalid_parameter_noinfo_noreturn();

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int WideCharToMultiByte(uint _CodePage, uint _DwFlags, char* _LpWideCharStr, int _CchWideChar, sbyte* _LpMultiByteStr, int _CbMultiByte, sbyte* _LpDefaultChar, int* _LpUsedDefaultChar);

    /// <summary>
    /// Supplies the block that AssignAllocation stores; ReleaseCzBlock frees it through
    /// ReleaseMemorySimple.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* AllocateBlock(ulong _Size);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __ExceptionPtrDestroy(void* _Ptr);

    /// <summary>
    /// Takes the size of the object being freed: callers pass 56 for list nodes, 40 for chambers
    /// and 16 in ReleaseIwStorage.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void delete(void* _Ptr, ulong _Size);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __std_exception_copy(__std_exception_data* _From, __std_exception_data* _To);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __ExceptionPtrCopy(void* _Ptr, void* _Src);

    /// <summary>
    /// Handles nonzero requests below 4096 bytes in the size-split allocators; larger requests go
    /// to awr.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* AllocateMemory(ulong _Size);

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void ReleaseMemory(void* _Ptr, ulong _Index);

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void ReleaseMemorySimple(void* _Ptr);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __std_exception_destroy(__std_exception_data* _Data);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float log10f(float _X);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint mmioStringToFOURCCW(char* _SzFourCC, uint _UFlags);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _CxxThrowException(void* _Object, _s__ThrowInfo* _ThrowInfo);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxDetectRethrow(void* _ExceptionPointers);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __CxxUnregisterExceptionObject(void* _ExceptionPointers, int _FrameDetected);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxExceptionFilter(void* _ExceptionPointers, void* _ThrowInfo, int _CatchingModule, void* _DispatcherContext);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void ReportNativeFailure(sbyte* _ErrorMessage);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxRegisterExceptionObject(void* _ExceptionPointers, void* _RegistrationNode);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* memmove(void* _Dst, void* _Src, ulong _Size);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int sndPlaySoundW(char* pszSound, uint fuSound);

    /// <summary>
    /// GetLastErrorMessage reads this first, before any other call can overwrite the thread's error
    /// code.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLastError();

    /// <summary>
    /// With the allocate-buffer flag, lpBuffer is really the address of a pointer that receives the
    /// allocated text, which is what GetLastErrorMessage relies on.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint FormatMessageW(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern float fmodf(float _X, float _Y);

    /// <summary>
    /// mmioDescend enters a RIFF chunk and mmioAscend leaves it, so the two calls pair for each
    /// chunk that is walked.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint mmioDescend(HMMIO__* hmmio, _MMCKINFO* pmmcki, _MMCKINFO* pmmckiParent, uint fuDescend);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint mmioAscend(HMMIO__* hmmio, _MMCKINFO* pmmcki, uint uFlags);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint mmioClose(HMMIO__* hmmio, uint uFlags);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern HMMIO__* mmioOpenW(char* szFileName, _MMIOINFO* lpmmioinfo, uint dwOpenFlags);

    /// <summary>
    /// A view from MapViewOfFile is released with UnmapViewOfFile, and the mapping handle from
    /// CreateFileMappingW with CloseHandle.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* MapViewOfFile(void* hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, ulong dwNumberOfBytesToMap);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* CreateFileMappingW(void* hFile, _SECURITY_ATTRIBUTES* lpAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, char* lpName);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern _div_t div(int _Numerator, int _Denominator);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint GetTempFileNameW(char* lpPathName, char* lpPrefixString, uint uUnique, char* lpTempFileName);

    /// <summary>
    /// Returns the low 32 bits of the size; the high 32 bits go to lpFileSizeHigh when it is not
    /// null.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint GetFileSize(void* hFile, uint* lpFileSizeHigh);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void GetSystemInfo(_SYSTEM_INFO* lpSystemInfo);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int CloseHandle(void* hObject);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int DeleteFileW(char* lpFileName);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int UnmapViewOfFile(void* lpBaseAddress);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* CreateFileW(char* lpFileName, uint dwDesiredAccess, uint dwShareMode, _SECURITY_ATTRIBUTES* lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, void* hTemplateFile);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint GetTempPathW(uint nBufferLength, char* lpBuffer);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int WriteFile(void* hFile, void* lpBuffer, uint nNumberOfBytesToWrite, uint* lpNumberOfBytesWritten, _OVERLAPPED* lpOverlapped);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    /// <summary>
    /// Each timeBeginPeriod call must be matched by a timeEndPeriod call with the same period.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint timeBeginPeriod(uint uPeriod);

    /// <summary>
    /// A critical section must be initialized before EnterCriticalSection or LeaveCriticalSection,
    /// and deleted only when no thread owns it; DeleteCriticalSectionWrapper performs the delete.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void InitializeCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void EnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint timeEndPeriod(uint uPeriod);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint timeKillEvent(uint uTimerID);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetPlaybackRate(HWAVEOUT__* hwo, uint* pdwRate);

    /// <summary>
    /// A header must be prepared with waveOutPrepareHeader before waveOutWrite, and unprepared with
    /// waveOutUnprepareHeader once the device has finished with it.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutWrite(HWAVEOUT__* hwo, wavehdr_tag* pwh, uint cbwh);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutSetVolume(HWAVEOUT__* hwo, uint dwVolume);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetNumDevs();

    /// <summary>
    /// cbwoc is the size of the caps structure; the helpers below step through arrays of these in
    /// 84-byte increments.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetDevCapsW(ulong uDeviceID, tagWAVEOUTCAPSW* pwoc, uint cbwoc);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutUnprepareHeader(HWAVEOUT__* hwo, wavehdr_tag* pwh, uint cbwh);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutClose(HWAVEOUT__* hwo);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void OutputDebugStringW(char* lpOutputString);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutRestart(HWAVEOUT__* hwo);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutReset(HWAVEOUT__* hwo);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetVolume(HWAVEOUT__* hwo, uint* pdwVolume);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetPitch(HWAVEOUT__* hwo, uint* pdwPitch);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutSetPlaybackRate(HWAVEOUT__* hwo, uint dwRate);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutPause(HWAVEOUT__* hwo);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void InvokeNativeCallback();

    /// <summary>
    /// dwCallback and dwInstance are handed back to the callback; HandleWaveOutMessage has the
    /// matching five-argument shape.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutOpen(HWAVEOUT__** phwo, uint uDeviceID, tWAVEFORMATEX* pwfx, ulong dwCallback, ulong dwInstance, uint fdwOpen);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutPrepareHeader(HWAVEOUT__* hwo, wavehdr_tag* pwh, uint cbwh);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutSetPitch(HWAVEOUT__* hwo, uint dwPitch);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern uint waveOutGetPosition(HWAVEOUT__* hwo, mmtime_tag* pmmt, uint cbmmt);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int ReadFile(void* hFile, void* lpBuffer, uint nNumberOfBytesToRead, uint* lpNumberOfBytesRead, _OVERLAPPED* lpOverlapped);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* lpEPointers);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void* _getFiberPtrId();

    /// <summary>
    /// RunExitCleanup calls this only when aqq is set.
    /// </summary>
    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint dwMilliseconds);

    [global::System.Runtime.InteropServices.DllImport(null, CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, SetLastError = true)]
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [global::System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    /// <summary>
    /// The object is built at _Where, so nothing is allocated and the size is ignored.
    /// </summary>
    internal static void* PlacementNew(ulong _Size, void* _Where)
    {
        return _Where;
    }

    internal static void DestroyExceptionPtr(std.exception_ptr* __this)
    {
        __ExceptionPtrDestroy(__this);
    }

    /// <summary>
    /// Copies _Rhs into __this through __ExceptionPtrCopy and returns __this so assignments can
    /// chain.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static std.exception_ptr* CopyExceptionPtr(std.exception_ptr* __this, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy(__this, _Rhs);
        return __this;
    }

    internal static long MaxLongValue()
    {
        return ((long)(9223372036854775807));
    }

    /// <summary>
    /// Copies one byte from _Right into _Left, with the destination first.
    /// </summary>
    internal static void CopyByte(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    internal static void ReleaseContainerBase(std._Container_base0* _Iterator)
    {
    }

    /// <summary>
    /// Zeroes the first slot of __this; the second argument is never read.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static std._Container_base12* ResetContainerBase(std._Container_base12* __this, std._Container_base12* __unnamed001)
    {
        *((long*)(__this)) = 0;
        return __this;
    }

    /// <summary>
    /// A null parent leaves the iterator untouched; otherwise the parent's first slot is copied
    /// into it.
    /// </summary>
    internal static void AssignIteratorParent(std._Iterator_base12* __this, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *((long*)(__this)) = *((long*)(_Parent));
        }
    }

    internal static ulong IdentityCount(ulong _Count)
    {
        return (_Count);
    }

    /// <summary>
    /// Sends every size, including zero, straight to AllocateMemory, without the 4096-byte split
    /// that AllocateAligned applies.
    /// </summary>
    internal static void* AllocateBytes(ulong _Bytes)
    {
        return AllocateMemory(_Bytes);
    }

    /// <summary>
    /// Returns __this without copying anything from the source.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    internal static std.cy* CopyCyValue(std.cy* __this, std.cy* __unnamed001)
    {
        return __this;
    }

    /// <summary>
    /// Hands the stored pointer to the caller and zeroes the slot, so the holder no longer refers
    /// to that memory.
    /// </summary>
    internal static sbyte* DetachPointer(msclr.interop.details.cz* __this)
    {
        sbyte* _Tmp;
        _Tmp = (sbyte*)(*((long*)(__this)));
        *((long*)(__this)) = 0;
        return _Tmp;
    }

    /// <summary>
    /// Reads the stored pointer without changing ownership, unlike DetachPointer.
    /// </summary>
    internal static sbyte* ReadPointer(msclr.interop.details.cz* __this)
    {
        return (sbyte*)(*((long*)(__this)));
    }

    /// <summary>
    /// Frees whatever pointer is in the slot but does not zero it, so it must run at most once per
    /// holder.
    /// </summary>
    internal static void ReleaseCzBlock(msclr.interop.details.cz* __this)
    {
        ReleaseMemorySimple((void*)(*((long*)(__this))));
    }

    /// <summary>
    /// Stores the block from AllocateBlock in the first slot; ReleaseCzBlock is the matching
    /// release.
    /// </summary>
    internal static msclr.interop.details.cz* AssignAllocation(msclr.interop.details.cz* __this, ulong _size)
    {
        *((long*)(__this)) = (long)(AllocateBlock(_size));
        return __this;
    }

    /// <summary>
    /// This Release*Base method and the other Release*, NoOp* and ReleaseEcStorage methods with
    /// empty bodies change no memory or state.
    /// </summary>
    internal static void ReleaseEcBase(std.ec* __this)
    {
    }

    internal static void ReleaseEgBase(std.eg* __this)
    {
    }

    internal static void ReleaseEkBase(std.ek* __this)
    {
    }

    internal static void ReleaseEkBxty(std.ek._Bxty* __this)
    {
    }

    /// <summary>
    /// Assigning the allocator leaves __this unchanged; _Al is never read.
    /// </summary>
    internal static std.eo* AssignEoAllocator(std.eo* __this, std.eo* _Al)
    {
        return __this;
    }

    /// <summary>
    /// The Cast* helpers view the same address as another type without adding any offset, so each
    /// view must start at the object's first byte.
    /// </summary>
    internal static std.ek* CastEcToEk(std.ec* __this)
    {
        return ((std.ek*)(__this));
    }

    internal static std.ek* CastEcToEkAlias(std.ec* __this)
    {
        return ((std.ek*)(__this));
    }

    internal static std.eo* CastEcToEo(std.ec* __this)
    {
        return ((std.eo*)(__this));
    }

    internal static std.eo* CastEcToEoAlias(std.ec* __this)
    {
        return ((std.eo*)(__this));
    }

    internal static void ReleaseEcStorage(std.ec* __this)
    {
    }

    /// <summary>
    /// Fixed bound equal to long.MaxValue, whatever _Right is.
    /// </summary>
    internal static ulong MaxSizeOfCp(std.cp* _Right)
    {
        return (9223372036854775807);
    }

    /// <summary>
    /// Compares the two values as unsigned and returns the pointer to the larger one, preferring
    /// _Left on a tie: values 5 and 3 return _Left, and 3 and 5 return _Right.
    /// </summary>
    internal static ulong* SelectSmallerUlong(ulong* _Left, ulong* _Right)
    {
        ulong* _Result;
        if (((ulong)(*((long*)(_Left)))) >= ((ulong)(*((long*)(_Right)))))
        {
            _Result = _Left;
        }
        else
        {
            _Result = _Right;
        }
        return _Result;
    }

    internal static sbyte* AllocateCountedBytes(std.eo* __this, ulong _Count)
    {
        void* _Result;
        // Size split: 0 returns null without allocating, 1 to 4095 go to AllocateMemory, and 4096
        // or more go to awr; so 4095 bytes take AllocateMemory and 4096 take awr.
        if (_Count >= ((ulong)(4096)))
        {
            _Result = awr(_Count);
        }
        else
        {
            if (_Count != ((ulong)(0)))
            {
                _Result = AllocateMemory(_Count);
            }
            else
            {
                _Result = null;
            }
        }
        return ((sbyte*)(_Result));
    }

    internal static std.ek* CastEgToEk(std.eg* __this)
    {
        return ((std.ek*)(__this));
    }

    internal static std.ek* CastEgToEkAlias(std.eg* __this)
    {
        return ((std.ek*)(__this));
    }

    internal static std.eo* CastEgToEo(std.eg* __this)
    {
        return ((std.eo*)(__this));
    }

    internal static std.eo* CastEgToEoAlias(std.eg* __this)
    {
        return ((std.eo*)(__this));
    }

    internal static ulong MaxSizeOfEo(std.eo* _Al)
    {
        // Returns ulong.MaxValue whatever _Al is.
        return (18446744073709551615);
    }

    internal static ulong* SelectLargerUlong(ulong* _Left, ulong* _Right)
    {
        ulong* _Result;
        // Returns the pointer to the smaller value, with _Left winning ties: values 3 and 5 give
        // _Left, and 5 and 3 give _Right.
        if (((ulong)(*((long*)(_Right)))) >= ((ulong)(*((long*)(_Left)))))
        {
            _Result = _Left;
        }
        else
        {
            _Result = _Right;
        }
        return _Result;
    }

    /// <summary>
    /// The Identity* helpers throughout this file return their argument unchanged and have no side
    /// effects.
    /// </summary>
    internal static sbyte* IdentityPointer(sbyte* _Ptr)
    {
        return (_Ptr);
    }

    internal static sbyte** IdentityPointerRef(sbyte** _Val)
    {
        return (_Val);
    }

    internal static void ReleaseEoPointer(std.eo* __unnamed000, sbyte** _Ptr)
    {
    }

    /// <summary>
    /// Copies the pointer stored at _Src into _Ptr as a raw 64-bit value.
    /// </summary>
    internal static void AssignEoPointer(std.eo* __unnamed000, sbyte** _Ptr, sbyte** _Src)
    {
        *((long*)(_Ptr)) = *((long*)(_Src));
    }

    /// <summary>
    /// Same three-way size split as AllocateCountedBytes, written with early returns.
    /// </summary>
    internal static void* AllocateAligned(ulong _Bytes)
    {
        if (_Bytes >= ((ulong)(4096)))
        {
            return awr(_Bytes);
        }
        if (_Bytes != ((ulong)(0)))
        {
            return AllocateMemory(_Bytes);
        }
        return null;
    }

    internal static std.ek._Bxty* IdentityBxty(std.ek._Bxty* __this)
    {
        return __this;
    }

    internal static std.eo* IdentityEo(std.eo* _Arg)
    {
        return (_Arg);
    }

    internal static sbyte** IdentityPointerArg(sbyte** _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// log10f of 0 gives negative infinity, and of a negative value NaN.
    /// </summary>
    internal static float Log10(float _Xx)
    {
        return log10f(_Xx);
    }

    /// <summary>
    /// Both arguments widen to double and the result stays a double; 10 and 0.5f give about 3.162.
    /// </summary>
    internal static double PowIntFloat(int _Left, float _Right)
    {
        return System.Math.Pow(_Left, _Right);
    }

    /// <summary>
    /// Reinterprets the analyzer pointer as its format, so the format must sit at offset 0 of
    /// RIFFAnalyzer.
    /// </summary>
    internal static tWAVEFORMATEX* CastAnalyzerToFormat(CytaVan.Fundamentals.Audio.RIFFAnalyzer* __this)
    {
        return (tWAVEFORMATEX*)(__this);
    }

    /// <summary>
    /// Writes id into the first four bytes of the chunk with the same bit pattern.
    /// </summary>
    internal static CytaVan.Fundamentals.Audio.Chunk* SetChunkId(CytaVan.Fundamentals.Audio.Chunk* __this, uint id)
    {
        *((int*)(__this)) = ((int)(id));
        return __this;
    }

    /// <summary>
    /// Adds _Pos to the buffer start held in the first slot; nothing checks bounds, so _Pos must
    /// lie inside the buffer.
    /// </summary>
    internal static byte* OffsetBytePointer(std.ChunkHeader* __this, ulong _Pos)
    {
        return (byte*)(*((long*)(__this)) + ((long)(_Pos)));
    }

    internal static void ClearBuffer(std.ChunkHeader* __this)
    {
        axl(__this);
    }

    internal static byte** CastHpToBytes(std.hp* __this)
    {
        return (byte**)(__this);
    }

    internal static byte** CastHpToBytesAlias(std.hp* __this)
    {
        return (byte**)(__this);
    }

    internal static std.hq* CastHpToHq(std.hp* __this)
    {
        return (std.hq*)(__this);
    }

    internal static std.hq* CastHpToHqAlias(std.hp* __this)
    {
        return (std.hq*)(__this);
    }

    internal static std.hr* CastHpToHr(std.hp* __this)
    {
        return (std.hr*)(__this);
    }

    internal static void ReleaseHpStorage(std.hp* _Al)
    {
    }

    internal static void NoOpBufferRange(std.ChunkHeader* __this, byte* _First, byte* _Last)
    {
    }

    internal static std.hq* CastHsToHq(std.hs* __this)
    {
        return (std.hq*)(__this);
    }

    internal static std.hq* CastHsToHqAlias(std.hs* __this)
    {
        return (std.hq*)(__this);
    }

    internal static std.hr* CastHsToHr(std.hs* __this)
    {
        return (std.hr*)(__this);
    }

    /// <summary>
    /// Records the container address in the iterator's first slot.
    /// </summary>
    internal static std.hm* AssignIteratorContainer(std.hm* __this, std.ChunkHeader* _Cont)
    {
        *((long*)(__this)) = (long)(_Cont);
        return __this;
    }

    /// <summary>
    /// Byte count between the two stored pointers; it is negative if _Last comes before _First.
    /// </summary>
    internal static long ByteRangeDistance(byte** _First, byte** _Last)
    {
        return (((byte*)(*((long*)(_Last)))) - ((byte*)(*((long*)(_First)))));
    }

    internal static void NoOpAllocRange(byte* _First, byte* _Last, std.hr* _Al)
    {
    }

    internal static std.hm* AssignIteratorContainerCopy(std.hm* __this, std.ChunkHeader* _Cont)
    {
        *((long*)(__this)) = (long)(_Cont);
        return __this;
    }

    internal static std.hr* IdentityHr(std.hr* __this)
    {
        return __this;
    }

    internal static void NoOpByteRange(byte** _First, byte** _Last)
    {
    }

    internal static byte* IdentityBytePointer(byte* _Ptr)
    {
        return (_Ptr);
    }

    internal static long RandomAccessDistance(byte** _First, byte** _Last, std.random_access_iterator_tag __unnamed002)
    {
        return (((byte*)(*((long*)(_Last)))) - ((byte*)(*((long*)(_First)))));
    }

    /// <summary>
    /// Returns _It unchanged; the offset is ignored.
    /// </summary>
    internal static std.hm* AdvanceIterator(std.hm* _It, long __unnamed001)
    {
        return _It;
    }

    internal static void NoOpCopyRange(byte* _First1, byte* _Last1, std.hr* __unnamed002, std.be __unnamed003)
    {
    }

    internal static std.ChunkHeader* IdentityHo(std.ChunkHeader* _Val)
    {
        return (_Val);
    }

    internal static void NoOpByteRangeTagged(byte** _First1, byte** _Last1, std.bs __unnamed002)
    {
    }

    internal static std.hm* IdentityHmA(std.hm* __this)
    {
        return __this;
    }

    internal static std.hm* IdentityHmB(std.hm* __this)
    {
        return __this;
    }

    /// <summary>
    /// Reads the container pointer held in the iterator and passes it to ays together with _Val.
    /// </summary>
    internal static std.hm* SetIteratorValue(std.hm* __this, byte* _Val)
    {
        ays((std.ChunkHeader*)(*((long*)(__this))), _Val);
        return __this;
    }

    internal static void SetBufferValue(std.ChunkHeader* _Cont, byte* _Val)
    {
        ays(_Cont, _Val);
    }

    internal static void NoOpBufferCopy(std.ChunkHeader* _Cont, byte* _First, byte* _Last)
    {
    }

    internal static byte* IdentityByteArg(byte* _Arg)
    {
        return (_Arg);
    }

    internal static byte* IdentityByteTarget(byte* _Ptr)
    {
        return (_Ptr);
    }

    /// <summary>
    /// Copies one byte; the allocator argument is never read.
    /// </summary>
    internal static void AssignByte(std.hr* __unnamed000, byte* _Ptr, byte* _Src)
    {
        *_Ptr = *_Src;
    }

    /// <summary>
    /// CopyBufferRange, CopyBufferRangeResult and CopyBufferRangeTagged all call azj with the same
    /// arguments; only the Result form returns azj's pointer, and the tag argument is ignored.
    /// </summary>
    internal static void CopyBufferRange(std.ChunkHeader* __this, byte* _First, byte* _Last, byte* _Dest)
    {
        azj(_First, _Last, _Dest, (std.hr*)(__this));
    }

    internal static byte* CopyBufferRangeResult(std.ChunkHeader* __this, byte* _First, byte* _Last, byte* _Dest)
    {
        return azj(_First, _Last, _Dest, (std.hr*)(__this));
    }

    /// <summary>
    /// Fixed bound of long.MaxValue, whatever _Cont is.
    /// </summary>
    internal static ulong MaxSizeOfHo(std.ChunkHeader* _Cont)
    {
        return (9223372036854775807);
    }

    internal static byte* AllocateBytesForHr(std.hr* __this, ulong _Count)
    {
        // Same split as AllocateCountedBytes: null for 0, AllocateMemory below 4096, awr from 4096
        // up.
        void* _Result;
        if (_Count >= ((ulong)(4096)))
        {
            _Result = awr(_Count);
        }
        else
        {
            if (_Count != ((ulong)(0)))
            {
                _Result = AllocateMemory(_Count);
            }
            else
            {
                _Result = null;
            }
        }
        return ((byte*)(_Result));
    }

    internal static ulong MaxSizeOfHr(std.hr* _Al)
    {
        // Returns ulong.MaxValue whatever _Al is.
        return (18446744073709551615);
    }

    internal static std.hr* CastHpToHrAlias(std.hp* __this)
    {
        return (std.hr*)(__this);
    }

    internal static void CopyBufferRangeTagged(std.ChunkHeader* __this, byte* _First, byte* _Last, byte* _Dest, std.be __unnamed004)
    {
        azj(_First, _Last, _Dest, (std.hr*)(__this));
    }

    internal static std.hr* CastHsToHrAlias(std.hs* __this)
    {
        return (std.hr*)(__this);
    }

    internal static byte* IdentityByteSource(byte* _Src, long __unnamed001)
    {
        return _Src;
    }

    internal static std._Really_trivial_ptr_iterator_tag* IdentityTagPointer(std._Really_trivial_ptr_iterator_tag* __this, byte** __unnamed001, byte** __unnamed002)
    {
        return __this;
    }

    /// <summary>
    /// Points the iterator at _UIt by overwriting its stored address.
    /// </summary>
    internal static void AssignByteIterator(byte** _It, byte* _UIt)
    {
        *((long*)(_It)) = (long)(_UIt);
    }

    /// <summary>
    /// fabsf and Abs both return the magnitude through Math.Abs; NaN passes through as NaN.
    /// </summary>
    internal static float fabsf(float _X)
    {
        return ((float)(System.Math.Abs(_X)));
    }

    internal static float Abs(float _Xx)
    {
        return ((float)(System.Math.Abs(_Xx)));
    }

    /// <summary>
    /// fmodf keeps the sign of _Xx: -7 and 3 give -1, and 7 and -3 give 1.
    /// </summary>
    internal static float Modulo(float _Xx, float _Yx)
    {
        return fmodf(_Xx, _Yx);
    }

    /// <summary>
    /// Passes all seven arguments unchanged, in the same order, to FormatMessageW.
    /// </summary>
    internal static uint FormatMessage(
        uint dwFlags,
        void* lpSource,
        uint dwMessageId,
        uint dwLanguageId,
        char* lpBuffer,
        uint nSize,
        sbyte** Arguments)
    {
        return FormatMessageW(
            dwFlags,
            lpSource,
            dwMessageId,
            dwLanguageId,
            lpBuffer,
            nSize,
            Arguments);
    }

    /// <summary>
    /// _N counts characters, so it is doubled to get bytes, and memmove allows the two ranges to
    /// overlap; _N = 5 moves 10 bytes.
    /// </summary>
    internal static char* wmemmove(char* _S1, char* _S2, ulong _N)
    {
        return ((char*)(memmove(_S1, _S2, _N * ((ulong)(sizeof(char))))));
    }

    internal static void NoOpIteratorBase(std._Iterator_base0* __this, void* __unnamed001)
    {
    }

    internal static void ReleaseEbBase(std.eb* __this)
    {
    }

    internal static void ReleaseEfBase(std.ef* __this)
    {
    }

    internal static void ReleaseEjBase(std.ej* __this)
    {
    }

    internal static void ReleaseEjBxty(std.ej._Bxty* __this)
    {
    }

    /// <summary>
    /// Like the other casts here, reinterprets the address without adding an offset.
    /// </summary>
    internal static std.ej* CastEbToEj(std.eb* __this)
    {
        return ((std.ej*)(__this));
    }

    internal static std.el* CastEbToEl(std.eb* __this)
    {
        return ((std.el*)(__this));
    }

    internal static std.ej* CastEfToEj(std.ef* __this)
    {
        return ((std.ej*)(__this));
    }

    internal static std.el* CastEfToEl(std.ef* __this)
    {
        return ((std.el*)(__this));
    }

    internal static std.ej* CastEbToEjAlias(std.eb* __this)
    {
        return ((std.ej*)(__this));
    }

    internal static void ReleaseEbStorage(std.eb* __this)
    {
    }

    /// <summary>
    /// Copies one UTF-16 code unit as a raw 16-bit value.
    /// </summary>
    internal static void AssignWideChar(char* _Left, char* _Right)
    {
        *((ushort*)(_Left)) = *((ushort*)(_Right));
    }

    /// <summary>
    /// Same byte arithmetic as wmemmove: _Count characters move as 2 * _Count bytes, and overlap is
    /// allowed.
    /// </summary>
    internal static char* MoveWideCharRange(char* _First1, char* _First2, ulong _Count)
    {
        return ((char*)(memmove(_First1, _First2, _Count * ((ulong)(sizeof(char))))));
    }

    internal static std.ej* CastEfToEjAlias(std.ef* __this)
    {
        return ((std.ej*)(__this));
    }

    internal static std.el* IdentityEl(std.el* _Arg)
    {
        return (_Arg);
    }

    internal static std.de* IdentityDe(std.de* _Arg)
    {
        return (_Arg);
    }

    internal static char* IdentityWideCharPointer(char* _Ptr)
    {
        return (_Ptr);
    }

    internal static char** IdentityWideCharRef(char** _Val)
    {
        return (_Val);
    }

    internal static void NoOpWideCharAssign(std.el* __unnamed000, char** _Ptr)
    {
    }

    internal static std.ej* IdentityEj(std.ej* _Val)
    {
        return (_Val);
    }

    internal static ulong MaxSizeOfDe(std.de* __this)
    {
        // Fixed bound one below long.MaxValue.
        return (9223372036854775806);
    }

    internal static char* AllocateWideChars(std.el* __this, ulong _Count)
    {
        // A count above 9223372036854775807 would wrap when doubled, so the byte size is forced to
        // ulong.MaxValue; a count of 2^63 would otherwise become 0 bytes and return null.
        ulong _Ix = _Count * ((ulong)(sizeof(char)));
        if (((ulong)(9223372036854775807)) < _Count)
        {
            _Ix = 18446744073709551615;
        }
        void* __t;
        // The size then follows the usual split: 0 gives null, below 4096 AllocateMemory, and
        // otherwise awr.
        if (_Ix >= ((ulong)(4096)))
        {
            __t = awr(_Ix);
        }
        else if (_Ix != ((ulong)(0)))
        {
            __t = AllocateMemory(_Ix);
        }
        else
        {
            __t = null;
        }
        return ((char*)(__t));
    }

    internal static std.el* IdentityElAlias(std.el* __this)
    {
        return __this;
    }

    internal static std.ej._Bxty* IdentityEjBxty(std.ej._Bxty* __this)
    {
        return __this;
    }

    internal static ulong MaxSizeOfEl(std.el* __unnamed001)
    {
        return (9223372036854775807);
    }

    internal static std.el* CastEbToElAlias(std.eb* __this)
    {
        return ((std.el*)(__this));
    }

    internal static std.el* CastEfToElAlias(std.ef* __this)
    {
        return ((std.el*)(__this));
    }

    internal static std.el* IdentityElArg(std.el* _Arg)
    {
        return (_Arg);
    }

    internal static void AssignWideCharPointer(std.el* __unnamed000, char** _Ptr, char** _Src)
    {
        *((long*)(_Ptr)) = *((long*)(_Src));
    }

    /// <summary>
    /// The same overflow guard as AllocateWideChars, without allocating: counts up to
    /// 9223372036854775807 are doubled, and larger ones map to ulong.MaxValue.
    /// </summary>
    internal static ulong ClampByteCount(ulong _Count)
    {
        ulong _Cnt = _Count * ((ulong)(sizeof(char)));
        ulong _Ix;
        if (((ulong)(9223372036854775807)) >= _Count)
        {
            _Ix = _Cnt;
        }
        else
        {
            _Ix = 18446744073709551615;
        }
        _Cnt = _Ix;
        return _Cnt;
    }

    internal static char** IdentityWideCharRefArg(char** _Arg)
    {
        return (_Arg);
    }

    internal static void ReleaseHvHandler(std.hv* __this)
    {
        // Passes the storage, viewed as std.hz, to bdl.
        bdl(((std.hz*)(__this)));
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* MountFeedbackHandler(CytaVan.Audio.FeedbackHandlerMounter* __this, CytaVan.Audio.FeedbackHandler handler)
    {
        // Allocates a normal GCHandle for handler and stores its value in the mounter's first
        // slot, so the delegate is not collected until UnmountFeedbackHandler frees the handle.
        System.IntPtr _p = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(handler));
        *((long*)(__this)) = (long)(_p.ToPointer());
        return __this;
    }

    internal static void RaiseFeedback(CytaVan.Audio.FeedbackHandlerMounter* __this, CytaVan.Fundamentals.Audio.Waveform* context, CytaVan.Fundamentals.Audio.FeedbackSubject subject, uint progress, uint whole)
    {
        // The native subject is converted to the managed FeedbackSubject by its numeric value;
        // context is not passed on.
        GetFeedbackHandler(((hy*)(__this))).Invoke(((CytaVan.Audio.FeedbackSubject)(subject)), progress, whole);
    }

    internal static string GetLastErrorMessage()
    {
        // The error code is captured before FormatMessageW runs, because that call can change it.
        uint code = GetLastError();
        char* buffer = null;
        // With FORMAT_MESSAGE_ALLOCATE_BUFFER the call stores the address of the text it allocates.
        FormatMessageW(4352u, null, code, 1024u, (char*)(&buffer), 0, null);
        // If FormatMessageW fails, buffer stays null and new string returns an empty string;
        // otherwise the text is read up to its terminating null.
        return new string(buffer);
    }

    internal static void UnmountFeedbackHandler(CytaVan.Audio.FeedbackHandlerMounter* __this)
    {
        // Frees the mounter's handle and zeroes its slot, ending the handler's protection from
        // collection.
        FreeFeedbackHandle(((hy*)(__this)));
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal static CytaVan.Audio.FeedbackHandlerMounter* CopyFeedbackMounter(CytaVan.Audio.FeedbackHandlerMounter* __this, CytaVan.Audio.FeedbackHandlerMounter* _Right)
    {
        // Copying creates a second handle to the same delegate, so each mounter frees only its own
        // handle.
        CopyHyHandle(((hy*)(__this)), ((hy*)(_Right)));
        return __this;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsEqualHw(std.hw* __this, std.hw* _Right)
    {
        // Returns true when the two stored addresses differ.
        return *((long*)(__this)) != *((long*)(_Right));
    }

    internal static std.hx* AdvanceHxPointer(std.hx* __this)
    {
        *((long*)(__this)) = *((long*)(__this)) + ((long)(84));
        return __this;
    }

    /// <summary>
    /// Reads the current element address held in the iterator.
    /// </summary>
    internal static tagWAVEOUTCAPSW* ReadHxPointer(std.hx* __this)
    {
        return (tagWAVEOUTCAPSW*)(*((long*)(__this)));
    }

    internal static tagWAVEOUTCAPSW* IdentityWaveCaps(tagWAVEOUTCAPSW* _Ptr)
    {
        return _Ptr;
    }

    [global::System.Security.SecuritySafeCritical]
    internal static CytaVan.Audio.FeedbackHandler GetFeedbackHandler(hy* __this)
    {
        // Needs a live handle in the slot; once FreeFeedbackHandle has zeroed it, GCHandle refuses
        // to convert the zero value.
        System.IntPtr _p = new System.IntPtr(*((long*)(__this)));
        System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle)(_p));
        return (CytaVan.Audio.FeedbackHandler)handle.Target;
    }

    [global::System.Security.SecurityCritical]
    [global::System.Diagnostics.DebuggerStepThrough]
    internal static void FreeFeedbackHandle(hy* __this)
    {
        System.IntPtr _p = new System.IntPtr(*((long*)(__this)));
        System.Runtime.InteropServices.GCHandle handle = ((System.Runtime.InteropServices.GCHandle)(_p));
        // The slot is zeroed after the free so that no stale handle value is left behind.
        handle.Free();
        *((long*)(__this)) = 0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal static hy* CopyHyHandle(hy* __this, hy* _Right)
    {
        System.IntPtr _p = new System.IntPtr(*((long*)(_Right)));
        System.Runtime.InteropServices.GCHandle _handle = ((System.Runtime.InteropServices.GCHandle)(_p));
        // Allocates a new handle to the same target rather than copying the handle value, so the
        // two holders can be freed independently.
        System.IntPtr _q = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(_handle.Target));
        *((long*)(__this)) = (long)(_q.ToPointer());
        return __this;
    }

    internal static hy* AssignHyHandle(hy* __this, CytaVan.Audio.FeedbackHandler handler)
    {
        // Same as MountFeedbackHandler, applied to the raw holder type.
        System.IntPtr _p = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(handler));
        *((long*)(__this)) = (long)(_p.ToPointer());
        return __this;
    }

    internal static void ReleaseHzStorage(std.hz* _Hugarr)
    {
        // Passes the storage to bdl.
        bdl(_Hugarr);
    }

    internal static std.hx* CopyIaToHx(std.ChunkInfo* _Left, std.hx* _Right)
    {
        *((long*)(_Right)) = *((long*)(_Left));
        return _Right;
    }

    internal static void ReleaseIaStorage(std.ChunkInfo* _Left)
    {
        // Passes the caps storage to bdm.
        bdm(_Left);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsEqualHu(std.hu* __this, std.hu* _Right)
    {
        return *((long*)(__this)) != *((long*)(_Right));
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* ChamberFromHu(std.hu* __this)
    {
        // The chamber sits 16 bytes into the node; this offset plus the 40 bytes DestroyChamber
        // frees for a chamber equals the 56-byte node size FreeIlNode uses.
        return (CytaVan.Fundamentals.Audio.SampleServer.Chamber*)(*((long*)(__this)) + ((long)(16)));
    }

    internal static std.hu* CopyIbToHu(std.ib* _Left, std.hu* _Right)
    {
        *((long*)(_Right)) = *((long*)(_Left));
        return _Right;
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* IdentityChamber(CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Val)
    {
        return (_Val);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNotEqualHw(std.hw* _This, std.hw* _Right)
    {
        // Returns true when the two stored addresses are equal.
        return *((long*)(_This)) == *((long*)(_Right));
    }

    internal static std.hw* AdvanceHwPointer(std.hw* __this)
    {
        *((long*)(__this)) = *((long*)(__this)) + ((long)(84));
        return __this;
    }

    internal static tagWAVEOUTCAPSW* ReadHwPointer(std.hw* __this)
    {
        return (tagWAVEOUTCAPSW*)(*((long*)(__this)));
    }

    internal static std.hx* AssignHxFromCaps(std.hx* __this, tagWAVEOUTCAPSW* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)(__this)) = (long)(_Parg);
        return __this;
    }

    internal static tagWAVEOUTCAPSW** CastIhToCaps(std.ih* __this)
    {
        // Views the first slot of the storage as a pointer to caps elements.
        return (tagWAVEOUTCAPSW**)(__this);
    }

    internal static tagWAVEOUTCAPSW** CastIhToCapsAlias(std.ih* __this)
    {
        return (tagWAVEOUTCAPSW**)(__this);
    }

    internal static std.ii* CastIhToIi(std.ih* __this)
    {
        return (std.ii*)(__this);
    }

    internal static void SwapHvValues(std.hv* __this, std.hv* _Right)
    {
        // Hands the swap of both storages, viewed as std.hz, to bee.
        bee(((std.hz*)(__this)), ((std.hz*)(_Right)));
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsEqualHuAlt(std.hu* _This, std.hu* _Right)
    {
        // Returns true when the two stored node addresses are equal.
        return *((long*)(_This)) == *((long*)(_Right));
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* ChamberFromHuAlt(std.hu* __this)
    {
        // Same 16-byte offset from the node to its chamber as ChamberFromHu.
        return (CytaVan.Fundamentals.Audio.SampleServer.Chamber*)(*((long*)(__this)) + ((long)(16)));
    }

    internal static std.hu* AssignHuNode(std.hu* __this, std.ij* _Pnode, std.ik* _Plist)
    {
        *((long*)(__this)) = (long)(_Pnode);
        return __this;
    }

    internal static std.ij** CastIlToIj(std.il* __this)
    {
        // Views the storage's first slot as a node pointer.
        return (std.ij**)(__this);
    }

    internal static std.ik* CastIlToIk(std.il* __this)
    {
        return (std.ik*)(__this);
    }

    internal static std.ii* CastImToIi(std.im* __this)
    {
        return (std.ii*)(__this);
    }

    internal static void NoOpHwAssign(std.hw* _Left, std.hw* _Right)
    {
    }

    internal static std.hw* AssignHwFromCaps(std.hw* __this, tagWAVEOUTCAPSW* _Parg, std._Container_base0* _Pvector)
    {
        *((long*)(__this)) = (long)(_Parg);
        return __this;
    }

    internal static std.ii* CastIhToIiAlias(std.ih* __this)
    {
        return (std.ii*)(__this);
    }

    internal static std.io* CastIhToIo(std.ih* __this)
    {
        return (std.io*)(__this);
    }

    internal static void ReleaseIhStorage(std.ih* __this)
    {
    }

    internal static void NoOpCapsRangeIa(std.ChunkInfo* _Left, tagWAVEOUTCAPSW* _First, tagWAVEOUTCAPSW* _Last)
    {
    }

    internal static std.ik* CastIqToIk(std.iq* __this)
    {
        return (std.ik*)(__this);
    }

    internal static std.ir* AssignIrNode(std.ir* __this, std.ij* _Pnode, std.ik* _Plist)
    {
        *((long*)(__this)) = (long)(_Pnode);
        return __this;
    }

    internal static std.ii* CastImToIiAlias(std.im* __this)
    {
        return (std.ii*)(__this);
    }

    internal static std.io* CastImToIo(std.im* __this)
    {
        return (std.io*)(__this);
    }

    internal static void* VoidFromHz(std.hz* __this)
    {
        return (void*)(__this);
    }

    internal static void* VoidFromHzAlias(std.hz* __this)
    {
        return (void*)(__this);
    }

    /// <summary>
    /// Same widening to double as PowIntFloat; 2 and 0.5 give about 1.414.
    /// </summary>
    internal static double PowIntDouble(int _Left, double _Right)
    {
        return System.Math.Pow(_Left, _Right);
    }

    internal static std.ii* IdentityIi(std.ii* _Val)
    {
        return (_Val);
    }

    internal static std.ik* IdentityIk(std.ik* _Val)
    {
        return (_Val);
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* IdentityChamberAlt(CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Val)
    {
        return (_Val);
    }

    internal static std.hz* IdentityHz(std.hz* _Arg)
    {
        return (_Arg);
    }

    internal static void NoOpCapsDestroy(
        tagWAVEOUTCAPSW* _First,
        tagWAVEOUTCAPSW* _Last,
        std.io* __unnamed003)
    {
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* IdentityMounter(CytaVan.Audio.FeedbackHandlerMounter* _Arg)
    {
        return (_Arg);
    }

    internal static void NoOpCapsDestroyTagged(
        tagWAVEOUTCAPSW* _First1,
        tagWAVEOUTCAPSW* _Last1,
        std.io* __unnamed002,
        std.be __unnamed003)
    {
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool MounterIsValid(CytaVan.Audio.FeedbackHandlerMounter* __unnamed004)
    {
        return (true);
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* IdentityMounterAlt(CytaVan.Audio.FeedbackHandlerMounter* _Arg)
    {
        return (_Arg);
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* IdentityMounterVal(CytaVan.Audio.FeedbackHandlerMounter* _Val)
    {
        return (_Val);
    }

    internal static std.ip* IdentityIp(std.ip* __this)
    {
        return (__this);
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* CopyMounterAlias(CytaVan.Audio.FeedbackHandlerMounter* __this, CytaVan.Audio.FeedbackHandlerMounter* _Right)
    {
        CopyHyHandle(((hy*)(__this)), ((hy*)(_Right)));
        return __this;
    }

    internal static CytaVan.Fundamentals.Audio.Waveform* IdentityWaveform(CytaVan.Fundamentals.Audio.Waveform* _Arg)
    {
        return (_Arg);
    }

    internal static CytaVan.Fundamentals.Audio.FeedbackSubject* IdentitySubject(CytaVan.Fundamentals.Audio.FeedbackSubject* _Arg)
    {
        return (_Arg);
    }

    internal static uint* IdentityUintPointer(uint* _Arg)
    {
        return (_Arg);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool MounterIsValidTagged(
        CytaVan.Audio.FeedbackHandlerMounter* __unnamed004,
        std.bs __unnamed005)
    {
        // Always true; neither argument is read.
        return (true);
    }

    internal static void RaiseFeedbackFromPointers(
        CytaVan.Audio.FeedbackHandlerMounter* _Obj,
        CytaVan.Fundamentals.Audio.Waveform* context,
        CytaVan.Fundamentals.Audio.FeedbackSubject* subject,
        uint* progress,
        uint* whole)
    {
        // Reads whole, progress and subject as 32-bit values, then invokes the handler with
        // subject, progress, whole; context is never used.
        uint __t0 = (uint)(*((int*)(whole)));
        uint __t1 = (uint)(*((int*)(progress)));
        CytaVan.Fundamentals.Audio.FeedbackSubject __t2 = ((CytaVan.Fundamentals.Audio.FeedbackSubject)(*((int*)(subject))));
        GetFeedbackHandler(((hy*)(_Obj))).Invoke(((CytaVan.Audio.FeedbackSubject)(__t2)), __t1, __t0);
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* IdentityMounterW(CytaVan.Audio.FeedbackHandlerMounter* _Arg)
    {
        return (_Arg);
    }

    internal static CytaVan.Audio.FeedbackHandlerMounter* IdentityMounterY(CytaVan.Audio.FeedbackHandlerMounter* _Arg)
    {
        return (_Arg);
    }

    internal static void RaiseFeedbackReordered(
        CytaVan.Audio.FeedbackHandlerMounter* _Obj,
        CytaVan.Fundamentals.Audio.Waveform* context,
        CytaVan.Fundamentals.Audio.FeedbackSubject* subject,
        uint* progress,
        uint* whole)
    {
        // Same call as RaiseFeedbackFromPointers; only the order of the reads differs, and the
        // handler still gets progress before whole.
        uint __t0 = (uint)(*((int*)(progress)));
        uint __t1 = (uint)(*((int*)(whole)));
        CytaVan.Fundamentals.Audio.FeedbackSubject __t2 = ((CytaVan.Fundamentals.Audio.FeedbackSubject)(*((int*)(subject))));
        GetFeedbackHandler(((hy*)(_Obj))).Invoke(((CytaVan.Audio.FeedbackSubject)(__t2)), __t0, __t1);
    }

    internal static void RaiseFeedbackAlternate(
        CytaVan.Audio.FeedbackHandlerMounter* _Obj,
        CytaVan.Fundamentals.Audio.Waveform* context,
        CytaVan.Fundamentals.Audio.FeedbackSubject* subject,
        uint* progress,
        uint* whole)
    {
        // Same reads and call as RaiseFeedbackFromPointers.
        uint __t0 = (uint)(*((int*)(whole)));
        uint __t1 = (uint)(*((int*)(progress)));
        CytaVan.Fundamentals.Audio.FeedbackSubject __t2 = ((CytaVan.Fundamentals.Audio.FeedbackSubject)(*((int*)(subject))));
        GetFeedbackHandler(((hy*)(_Obj))).Invoke(((CytaVan.Audio.FeedbackSubject)(__t2)), __t1, __t0);
    }

    internal static uint GetTempFileName(
        char* lpPathName,
        char* lpPrefixString,
        uint uUnique,
        char* lpTempFileName)
    {
        // Passes all arguments unchanged to GetTempFileNameW; lpTempFileName receives the
        // generated path.
        return GetTempFileNameW(
            lpPathName,
            lpPrefixString,
            uUnique,
            lpTempFileName);
    }

    internal static int DeleteFile(char* lpFileName)
    {
        // Passes the path unchanged to DeleteFileW and returns its result.
        return DeleteFileW(lpFileName);
    }

    internal static std._Container_base0* NullContainerBase(std._Iterator_base0* __this)
    {
        // Always null; __this is never read.
        return ((std._Container_base0*)(null));
    }

    internal static ulong IdentityLength(ulong _Len)
    {
        return (_Len);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsSameChamber(CytaVan.Fundamentals.Audio.SampleServer.Chamber* __this, CytaVan.Fundamentals.Audio.SampleServer.Chamber* other)
    {
        // Compares addresses, not contents.
        return __this == other;
    }

    internal static void* ChamberPointer(CytaVan.Fundamentals.Audio.SampleServer.Chamber* __this)
    {
        // Reads the pointer held in the chamber's first slot.
        return (void*)(*((long*)(__this)));
    }

    /// <summary>
    /// Only the format pointer is stored, not its contents, so lpcFormat must stay valid as long as
    /// the server uses it; bgv, bgt and bgx then run in that order.
    /// </summary>
    internal static void InitializeSampleServer(
        CytaVan.Fundamentals.Audio.SampleServer* __this,
        tWAVEFORMATEX* lpcFormat,
        void* lpcData,
        uint size)
    {
        *((long*)(__this)) = (long)(lpcFormat);
        bgv(__this);
        bgt(__this, lpcData, size);
        bgx(__this);
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* ChamberFromIc(std.ic* __this)
    {
        // Same 16-byte node-to-chamber offset as ChamberFromHu.
        return (CytaVan.Fundamentals.Audio.SampleServer.Chamber*)(*((long*)(__this)) + ((long)(16)));
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* ChamberFromIcAlt(std.ic* _This)
    {
        return (CytaVan.Fundamentals.Audio.SampleServer.Chamber*)(*((long*)(_This)) + ((long)(16)));
    }

    internal static std.ic* CopyIbToIc(std.ib* _Left, std.ic* _Right)
    {
        *((long*)(_Right)) = *((long*)(_Left));
        return _Right;
    }

    internal static std.jl* IdentityJl(std.jl* _Arg)
    {
        return (_Arg);
    }

    internal static void SetBufferValueAlias(std.ChunkHeader* __this, byte* _Val)
    {
        bhv(__this, _Val);
    }

    internal static void ReleaseIeStorage(std.ie* __this)
    {
        // Frees the node whose address is in the storage's first slot, through FreeIlNode.
        FreeIlNode(((std.il*)(__this)));
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* IdentityChamberB(CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Val)
    {
        return (_Val);
    }

    internal static std.ic* AssignIcNode(std.ic* __this, std.ij* _Pnode, std.ik* _Plist)
    {
        *((long*)(__this)) = (long)(_Pnode);
        return __this;
    }

    internal static std.ij** CastIlToIjAlias(std.il* __this)
    {
        return (std.ij**)(__this);
    }

    internal static std.ik* CastIlToIkAlias(std.il* __this)
    {
        return (std.ik*)(__this);
    }

    internal static void FreeIlNode(std.il* _Al)
    {
        // Deletes the node stored in _Al's first slot, using the 56-byte node size.
        delete((void*)(*((long*)(_Al))), 56ul);
    }

    internal static void ClearIb(std.ib* _Left)
    {
        // Passes the list to bhp.
        bhp(_Left);
    }

    internal static void MoveRangeIb(std.ib* _This, std.hu _Where, std.ib* _Right, std.hu _First, std.hu _Last, ulong _Count)
    {
        // Passes all six arguments unchanged to bij.
        bij(_This, _Where, _Right, _First, _Last, _Count);
    }

    internal static std.ik* CastIqToIkAlias(std.iq* __this)
    {
        return (std.ik*)(__this);
    }

    internal static std.it* CastIlToIt(std.il* __this)
    {
        return (std.it*)(__this);
    }

    internal static void FreeIlNodeAt(std.il* _Al, std.ij* _Ptr)
    {
        // Unlike FreeIlNode, deletes the node pointer it is given rather than the one stored in
        // _Al.
        delete(((void*)(_Ptr)), 56ul);
    }

    internal static std.jk* CopyIbToJk(std.ib* _This, std.jk* _Ret0)
    {
        *((long*)(_Ret0)) = *((long*)(_This));
        return _Ret0;
    }

    internal static std.it* CastIqToIt(std.iq* __this)
    {
        return (std.it*)(__this);
    }

    internal static std.jk* AssignJkNode(std.jk* __this, std.ij* _Pnode, std.ik* _Plist)
    {
        *((long*)(__this)) = (long)(_Pnode);
        return __this;
    }

    internal static std.ij* AllocateIlNode(std.il* __this)
    {
        // Calls bis with two null arguments.
        return bis(__this, null, null);
    }

    internal static ulong MaxSizeOfIb(std.ib* __this)
    {
        // 329406144173384850 is ulong.MaxValue / 56 rounded down: the largest number of 56-byte
        // nodes whose total size fits in 64 bits.
        return (329406144173384850);
    }

    internal static ulong MaxSizeOfIt(std.it* __unnamed001)
    {
        return (329406144173384850);
    }

    internal static std.ij* AllocateIjNodes(std.it* __this, ulong _Count)
    {
        // A count above 329406144173384850 would overflow when multiplied by 56, so the size
        // becomes ulong.MaxValue. Three nodes need 168 bytes and take AllocateMemory, while 74
        // nodes need 4144 bytes and go to awr.
        ulong _Ix = _Count * 56ul;
        if (((ulong)(329406144173384850)) < _Count)
        {
            _Ix = 18446744073709551615;
        }
        void* __t;
        if (_Ix >= ((ulong)(4096)))
        {
            __t = awr(_Ix);
        }
        else if (_Ix != ((ulong)(0)))
        {
            __t = AllocateMemory(_Ix);
        }
        else
        {
            __t = null;
        }
        return ((std.ij*)(__t));
    }

    internal static std.it* CastIlToItAlias(std.il* __this)
    {
        return (std.it*)(__this);
    }

    internal static std.it* CastIqToItAlias(std.iq* __this)
    {
        return (std.it*)(__this);
    }

    internal static void AppendBytesRange(std.ChunkHeader* __this, byte* _First, byte* _Last)
    {
        std.forward_iterator_tag _Sub = default;
        // Passes a default forward_iterator_tag to bkl along with the range.
        bkl(__this, _First, _Last, _Sub);
    }

    internal static std.jk* AssignJkFromIc(std.jk* _This, std.ic* _It)
    {
        *((long*)(_This)) = *((long*)(_It));
        return _This;
    }

    internal static std.ib* IdentityIb(std.ib* _Val)
    {
        return (_Val);
    }

    internal static std.ik* IdentityIkAlt(std.ik* _Val)
    {
        return (_Val);
    }

    internal static byte* IdentityByteA(byte* _Arg)
    {
        return (_Arg);
    }

    internal static byte* IdentityByteB(byte* _Arg)
    {
        return (_Arg);
    }

    /// <summary>
    /// Copies one byte; the allocator argument is never read.
    /// </summary>
    internal static void AssignByteAlt(std.hr* __unnamed000, byte* _Ptr, byte* _Src)
    {
        *_Ptr = *_Src;
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* IdentityChamberC(CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Val)
    {
        return (_Val);
    }

    internal static void ReleaseChamberBuffer(std.it* __unnamed000, CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Ptr)
    {
        // Passes the chamber pointer to axl as a buffer; the allocator argument is never read.
        axl(((std.ChunkHeader*)(_Ptr)));
    }

    internal static void FreeIjNode(std.it* _Al, std.ij* _Ptr)
    {
        // Deletes the node with the 56-byte node size; the allocator is never read.
        delete(((void*)(_Ptr)), 56ul);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeverEqualIt(std.it* _Left, std.it* _Right)
    {
        // Always false; neither argument is read.
        return (false);
    }

    internal static std.ij** IdentityIjRef(std.ij** _Val)
    {
        return (_Val);
    }

    /// <summary>
    /// Copies the node pointer stored at _Src into _Ptr as a raw 64-bit value.
    /// </summary>
    internal static void AssignIjRef(std.it* __unnamed000, std.ij** _Ptr, std.ij** _Src)
    {
        *((long*)(_Ptr)) = *((long*)(_Src));
    }

    internal static ulong ClampIjCount(ulong _Count)
    {
        // Returns _Count * 56, or ulong.MaxValue when _Count exceeds 329406144173384850 and the
        // product would wrap.
        ulong _Cnt = _Count * 56ul;

        ulong _Ix;
        if (((ulong)(329406144173384850)) >= _Count)
        {
            _Ix = _Cnt;
        }
        else
        {
            _Ix = 18446744073709551615;
        }

        _Cnt = _Ix;
        return _Cnt;
    }

    internal static void* DestroyChamber(
        CytaVan.Fundamentals.Audio.SampleServer.Chamber* _This,
        uint _Flags)
    {
        // axl always runs first; the 40-byte chamber is deleted only when bit 0 of _Flags is set,
        // so with _Flags 0 the memory stays with the caller. The pointer is returned either way.
        axl(((std.ChunkHeader*)(_This)));
        if ((_Flags & 1) != 0)
        {
            delete(((void*)(_This)), 40ul);
        }
        return ((void*)(_This));
    }

    internal static void ReleaseChamber(CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Left)
    {
        // Same axl step as DestroyChamber, but the chamber is never freed.
        axl(((std.ChunkHeader*)(_Left)));
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsEqualIr(std.ir* __this, std.ir* _Right)
    {
        // Returns true when the stored node addresses differ.
        return *((long*)(__this)) != *((long*)(_Right));
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* ChamberFromJk(std.jk* __this)
    {
        // Same 16-byte node-to-chamber offset as ChamberFromHu.
        return (CytaVan.Fundamentals.Audio.SampleServer.Chamber*)(*((long*)(__this)) + ((long)(16)));
    }

    internal static std.jk* CopyIcToJk(std.ic* _Left, std.jk* _Right)
    {
        *((long*)(_Right)) = *((long*)(_Left));
        return _Right;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsNotEqualIr(std.ir* _This, std.ir* _Right)
    {
        // Returns true when the stored node addresses are equal.
        return *((long*)(_This)) == *((long*)(_Right));
    }

    internal static CytaVan.Fundamentals.Audio.SampleServer.Chamber* ChamberFromIr(std.ir* __this)
    {
        // Same 16-byte node-to-chamber offset as ChamberFromHu.
        return (CytaVan.Fundamentals.Audio.SampleServer.Chamber*)(*((long*)(__this)) + ((long)(16)));
    }

    internal static void NoOpByteRangeAlt(byte** _First, byte** _Last)
    {
    }

    internal static byte* IdentityByteC(byte* _Ptr)
    {
        return (_Ptr);
    }

    internal static void NoOpIcRange(std.ic* _First, std.ic* _Last)
    {
    }

    internal static std.jl* IdentityJlAlt(std.jl* _Arg)
    {
        return (_Arg);
    }

    internal static void NoOpIjRef(std.it* __unnamed000, std.ij** _Ptr)
    {
    }

    internal static std.ij** IdentityIjRefAlt(std.ij** _Arg)
    {
        return (_Arg);
    }

    internal static void NoOpByteRangeTaggedAlt(byte** _First1, byte** _Last1, std.bs __unnamed002)
    {
    }

    internal static byte* CopyBytesRange(std.ChunkHeader* __this, byte* _First, byte* _Last, byte* _Dest)
    {
        // Passes the range to blh, with the holder viewed as the allocator type.
        return blh(_First, _Last, _Dest, (std.hr*)(__this));
    }

    internal static void NoOpIcRangeTagged(std.ic* _First1, std.ic* _Last1, std.bs __unnamed002)
    {
    }

    internal static void ReleaseChamberBufferAlt(std.it* __unnamed000, CytaVan.Fundamentals.Audio.SampleServer.Chamber* _Ptr)
    {
        // Passes the chamber to bgi; the allocator argument is never read.
        bgi(_Ptr);
    }

    /// <summary>
    /// Byte count between the stored pointers; it is negative when _Last comes before _First.
    /// </summary>
    internal static long ByteDistance(byte** _First, byte** _Last)
    {
        return (((byte*)(*((long*)(_Last)))) - ((byte*)(*((long*)(_First)))));
    }

    /// <summary>
    /// Moves the stored byte pointer by _Off, which may be negative.
    /// </summary>
    internal static void AdvanceByteIterator(byte** _Where, long _Off)
    {
        *((long*)(_Where)) = *((long*)(_Where)) + _Off;
    }

    internal static std._Really_trivial_ptr_iterator_tag* IdentityTagPointerAlt(std._Really_trivial_ptr_iterator_tag* __this, byte** __unnamed001, byte** __unnamed002)
    {
        return __this;
    }

    internal static std.it* IdentityItJl(std.it* __this, std.jl* _Al)
    {
        return __this;
    }

    internal static long RandomDistance(byte** _First, byte** _Last, std.random_access_iterator_tag __unnamed002)
    {
        // Same byte distance as ByteDistance; the tag is ignored.
        return (((byte*)(*((long*)(_Last)))) - ((byte*)(*((long*)(_First)))));
    }

    /// <summary>
    /// Same move as AdvanceByteIterator; the tag is ignored.
    /// </summary>
    internal static void RandomAdvance(byte** _Where, long _Off, std.random_access_iterator_tag __unnamed002)
    {
        *((long*)(_Where)) = *((long*)(_Where)) + _Off;
    }

    internal static void DeleteCriticalSectionWrapper(CytaVan.Fundamentals.CriticalSection* __this)
    {
        // The CriticalSection object's address is used as the section itself, so the section must
        // start at offset 0 and have no owning thread when it is deleted.
        DeleteCriticalSection(((_RTL_CRITICAL_SECTION*)(__this)));
    }

    internal static void ReleaseAllocation(uint code, uint tag, ulong pFirstParameter, ulong pLastParameter, ulong pContext)
    {
        // Only pFirstParameter reaches bmd; code, tag, pLastParameter and pContext are ignored.
        bmd(pFirstParameter);
    }

    internal static void NoOpContainerAssign(std._Container_base0* _This, std._Container_base0* _Right)
    {
    }

    internal static void NoOpEbAllocator(std.eb* _Left, std.el* _Al)
    {
    }

    internal static std.de* IdentityDeAlt(std.de* _Val)
    {
        return (_Val);
    }

    internal static void NoOpElSwap(std.el* _Left, std.el* _Right)
    {
    }

    internal static void NoOpElSwapTagged(std.el* _Left, std.el* _Right, std.be __unnamed002)
    {
    }

    internal static CytaVan.Fundamentals.Audio.VolumeLevel* SetVolumeLevel(CytaVan.Fundamentals.Audio.VolumeLevel* __this, uint value)
    {
        *((int*)(__this)) = ((int)(value));
        return __this;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsFormatPcm(tWAVEFORMATEX* format)
    {
        // WAVEFORMATEX begins with its 16-bit format tag, and a tag of 1 marks PCM, so any other
        // encoding returns false.
        return *((ushort*)(format)) == 1;
    }

    /// <summary>
    /// Ignores every argument and reports nothing.
    /// </summary>
    internal static void NoOpFeedback(
        CytaVan.Fundamentals.Audio.Waveform* _Obj,
        CytaVan.Fundamentals.Audio.FeedbackSubject subject,
        uint progress,
        uint whole)
    {
    }

    internal static void TraceAssertion(char* expression, char* function, char* file, uint line, ulong pReserved)
    {
        // new string on a null pointer gives an empty string; the line is written only because
        // TRACE is defined at the top of this file.
        System.Diagnostics.Trace.WriteLine(System.String.Format("expression={0}, function={1}, file={2}, line={3}, pReserved={4}", new object[5] { new string(expression), new string(function), new string(file), line, pReserved }));
    }

    internal static void HandleWaveOutMessage(
        HWAVEOUT__* __unnamed001,
        uint uMsg,
        ulong dwInstance,
        ulong dwParam1,
        ulong dwParam2)
    {
        // Only message code 957 is handled, by passing the instance value and the first parameter
        // to boe; every other message, and dwParam2, is ignored.
        if (uMsg == 957)
        {
            boe(dwInstance, dwParam1);
        }
    }

    internal static void HandleWaveContext(void* lpRelatedContext)
    {
        // Treats the context as a Waveform pointer and passes it to bof.
        bof(((CytaVan.Fundamentals.Audio.Waveform*)(lpRelatedContext)));
    }

    internal static void AssignIaCaps(std.ChunkInfo* _This, tagWAVEOUTCAPSW* _Val)
    {
        // Passes the caps value to boj for the storage.
        boj(_This, _Val);
    }

    internal static byte* OffsetBufferPointer(
        std.ChunkHeader* __this,
        ulong _Pos)
    {
        // Same arithmetic as OffsetBytePointer: the stored base plus _Pos, with no check.
        return (byte*)(*((long*)(__this)) + ((long)(_Pos)));
    }

    internal static void NoOpIaCapsRange(std.ChunkInfo* _This, tagWAVEOUTCAPSW* _First, tagWAVEOUTCAPSW* _Last)
    {
    }

    internal static void NoOpIlAllocator(std.il* _Left, std.it* _Al)
    {
    }

    internal static void NoOpIhSwap(std.ih* _This, std.ih* _Right)
    {
    }

    internal static void NoOpIlSwap(std.il* _This, std.il* _Right)
    {
    }

    internal static void NoOpIlInit(std.il* _This)
    {
    }

    internal static void NoOpIlDestroy(std.il* _Left)
    {
    }

    internal static tagWAVEOUTCAPSW* IdentityCapsA(tagWAVEOUTCAPSW* _Arg)
    {
        return (_Arg);
    }

    internal static tagWAVEOUTCAPSW* IdentityCapsB(tagWAVEOUTCAPSW* _Left)
    {
        return _Left;
    }

    internal static std.io* IdentityIo(std.io* _Arg)
    {
        return (_Arg);
    }

    internal static std.ChunkInfo* IdentityIa(std.ChunkInfo* _Arg)
    {
        return (_Arg);
    }

    internal static std.ib* IdentityIbAlt(std.ib* _Arg)
    {
        return (_Arg);
    }

    internal static void NoOpItSwap(std.it* _Left, std.it* _Right)
    {
    }

    internal static void SwapIjPointers(std.ij** _Left, std.ij** _Right)
    {
        // Swaps the two node pointers through a temporary.
        std.ij* _Tmp = (std.ij*)(*((long*)(_Left)));
        *((long*)(_Left)) = *((long*)(_Right));
        *((long*)(_Right)) = (long)(_Tmp);
    }

    internal static void SwapUlongs(ulong* _Left, ulong* _Right)
    {
        // Swaps the two 64-bit values as raw bits; passing them through a signed long does not
        // change them.
        ulong _Tmp = ((ulong)(*((long*)(_Left))));
        *((long*)(_Left)) = *((long*)(_Right));
        *((long*)(_Right)) = ((long)(_Tmp));
    }

    internal static void CopyCapsRange(std.ChunkInfo* e, tagWAVEOUTCAPSW* _First, tagWAVEOUTCAPSW* _Last, tagWAVEOUTCAPSW* _Dest)
    {
        // CopyCapsRange, CopyCapsRangeResult and CopyCapsRangeTagged all call bqi with the same
        // arguments; only the Result form returns bqi's pointer, and the tag is ignored.
        bqi(_First, _Last, _Dest, ((std.io*)(e)));
    }

    internal static tagWAVEOUTCAPSW* CopyCapsRangeResult(std.ChunkInfo* e, tagWAVEOUTCAPSW* _First, tagWAVEOUTCAPSW* _Last, tagWAVEOUTCAPSW* _Dest)
    {
        return bqi(_First, _Last, _Dest, ((std.io*)(e)));
    }

    internal static ulong MaxSizeOfIa(std.ChunkInfo* __this)
    {
        // 219604096115589900 is ulong.MaxValue / 84 rounded down: the largest caps count whose
        // byte size fits in 64 bits.
        return (219604096115589900);
    }

    internal static tagWAVEOUTCAPSW* AllocateCaps(std.io* __this, ulong _Count)
    {
        // 48 elements need 4032 bytes and go to AllocateMemory, while 49 need 4116 bytes and go to
        // awr; counts above 219604096115589900 are forced to ulong.MaxValue bytes.
        ulong _Ix = _Count * 84ul;
        if (((ulong)(219604096115589900)) < _Count)
        {
            _Ix = 18446744073709551615;
        }
        void* __t;
        if (_Ix >= ((ulong)(4096)))
        {
            __t = awr(_Ix);
        }
        else if (_Ix != ((ulong)(0)))
        {
            __t = AllocateMemory(_Ix);
        }
        else
        {
            __t = null;
        }
        return ((tagWAVEOUTCAPSW*)(__t));
    }

    internal static std.io* IdentityIoAlt(std.io* __this)
    {
        return __this;
    }

    internal static std.it* IdentityItAlt(std.it* _Arg)
    {
        return (_Arg);
    }

    internal static ulong MaxSizeOfIo(std.io* __unnamed001)
    {
        // Same bound as MaxSizeOfIa.
        return (219604096115589900);
    }

    internal static std.io* CastIhToIoAlias(std.ih* __this)
    {
        return (std.io*)(__this);
    }

    internal static void CopyCapsRangeTagged(std.ChunkInfo* e, tagWAVEOUTCAPSW* _First, tagWAVEOUTCAPSW* _Last, tagWAVEOUTCAPSW* _Dest, std.be __unnamed003)
    {
        bqi(_First, _Last, _Dest, ((std.io*)(e)));
    }

    internal static std.io* CastImToIoAlias(std.im* __this)
    {
        return (std.io*)(__this);
    }

    internal static void SwapIjPointersAlt(std.ij** _Left, std.ij** _Right)
    {
        // Swaps the two node pointers through a temporary, like SwapIjPointers.
        std.ij* _Tmp = (std.ij*)(*((long*)(_Left)));
        *((long*)(_Left)) = *((long*)(_Right));
        *((long*)(_Right)) = (long)(_Tmp);
    }

    internal static std.io* IdentityIoB(std.io* _Arg)
    {
        return (_Arg);
    }

    internal static void NoOpItSwapTagged(std.it* _Left, std.it* _Right, std.be __unnamed002)
    {
    }

    internal static ulong* IdentityUlongPointer(ulong* _Arg)
    {
        return (_Arg);
    }

    internal static long CapsDistance(tagWAVEOUTCAPSW** _First, tagWAVEOUTCAPSW** _Last)
    {
        // Byte distance divided by the 84-byte stride, so pointers 168 bytes apart give 2; the
        // division truncates toward zero.
        return (*((long*)(_Last)) - *((long*)(_First))) / 84L;
    }

    internal static ulong ClampCapsCount(ulong _Count)
    {
        // Returns _Count * 84, or ulong.MaxValue when _Count exceeds 219604096115589900 and the
        // product would wrap.
        ulong _Cnt = _Count * 84ul;
        ulong _Ix;
        if (((ulong)(219604096115589900)) >= _Count)
        {
            _Ix = _Cnt;
        }
        else
        {
            _Ix = 18446744073709551615;
        }
        _Cnt = _Ix;
        return _Cnt;
    }

    internal static std.ij** IdentityIjRefB(std.ij** _Arg)
    {
        return (_Arg);
    }

    internal static std.it* IdentityItB(std.it* _Arg)
    {
        return (_Arg);
    }

    internal static tagWAVEOUTCAPSW* IdentityCapsC(tagWAVEOUTCAPSW* _Arg)
    {
        return (_Arg);
    }

    internal static long CapsRandomDistance(tagWAVEOUTCAPSW** _First, tagWAVEOUTCAPSW** _Last, std.random_access_iterator_tag __unnamed002)
    {
        // Same element count as CapsDistance; the tag is ignored.
        return (*((long*)(_Last)) - *((long*)(_First))) / 84L;
    }

    internal static tagWAVEOUTCAPSW* IdentityCapsSource(tagWAVEOUTCAPSW* _Src, long __unnamed001)
    {
        // Returns _Src unchanged; the offset is ignored.
        return _Src;
    }

    internal static std._Really_trivial_ptr_iterator_tag* IdentityTagCaps(std._Really_trivial_ptr_iterator_tag* __this, tagWAVEOUTCAPSW** __unnamed001, tagWAVEOUTCAPSW** __unnamed002)
    {
        return __this;
    }

    /// <summary>
    /// Points the iterator at _UIt by overwriting its stored address.
    /// </summary>
    internal static void AssignCapsPointer(tagWAVEOUTCAPSW** _It, tagWAVEOUTCAPSW* _UIt)
    {
        *((long*)(_It)) = (long)(_UIt);
    }

    internal static void ReleaseIwStorage(std.iw* _Left, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool _Dealloc)
    {
        // The 16-byte block is deleted only when _Dealloc is true; with false nothing happens.
        if (_Dealloc)
        {
            delete(((void*)(_Left)), 16ul);
        }
    }

    [global::System.Runtime.ConstrainedExecution.ReliabilityContract(global::System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, global::System.Runtime.ConstrainedExecution.Cer.Success)]
    [global::System.Security.SecurityCritical]
    internal static void __ehvec_dtor(void* ptr, ulong size, int count, delegate*<void*, void> destructor)
    {
        // Calls the overload that takes a ulong count; the int is sign-extended, so a negative
        // count becomes a very large value.
        __ehvec_dtor(ptr, size, (ulong)count, destructor);
    }
}

#pragma warning restore 1591
