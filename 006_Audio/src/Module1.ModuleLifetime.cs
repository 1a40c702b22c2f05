/*
 * Loads and unloads the mixed managed and native module. LoadModuleSafely stores a default failure
 * text, raises the shared counter aqo inside a constrained region and calls bso. If anything
 * throws, it unwinds through ExitAfterFailure and rethrows as b.ModuleLoadException carrying the
 * stored text. The text lives in a GCHandle whose value fills the first eight bytes of the
 * language-support block, so AllocateFailureMessage must run before any Set or Get, and
 * FreeFailureMessage must run last. OnModuleUnloading and ExitAfterFailure share one teardown
 * order: decrement aqo, run the app exit callback, then call bsr only if the count reached zero. A
 * lock scope counts its nesting in LockDepth, and both exit-list initializers rely on it.
 */
#pragma warning disable 1591

internal unsafe partial class Module1
{
    /// <summary>
    /// Used when cleanup after a failed load throws again: innerException is the first failure, and
    /// nestedException is the cleanup's own exception, or null when a non-Exception object was
    /// thrown.
    /// </summary>
    internal static void ThrowNestedLoadFailure(System.Exception innerException, System.Exception nestedException)
    {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }

    internal static void ThrowLoadFailure(string errorMessage)
    {
        throw new b.ModuleLoadException(errorMessage);
    }

    /// <summary>
    /// Wrapping keeps the root cause reachable through InnerException; LoadModuleSafely passes null
    /// when the thrown object was not a System.Exception.
    /// </summary>
    internal static void ThrowLoadFailureWithInner(string errorMessage, System.Exception innerException)
    {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }

    /// <summary>
    /// Adds handler to b.ModuleUninitializer's list; FailUnloadRegistration uses this to hook
    /// OnModuleUnloading.
    /// </summary>
    internal static void RegisterUninitializeHandler(System.EventHandler handler)
    {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        // Reason values 0 and 1 give false and any larger value gives true; the U1 marshaling
        // returns the answer as a one-byte boolean.
        return __scrt_native_dllmain_reason > 1u;
    }

    [System.Security.SecuritySafeCritical]
    internal static int KeepModuleAlive(void* cookie)
    {
        // cookie is never read and the result is always 0.
        System.GC.KeepAlive(int.MaxValue);
        return (0);
    }

    [System.Security.SecuritySafeCritical]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool ShouldRunStartup()
    {
        // && binds tighter than ||, so this is true when brw() holds and aqn is false, or when
        // brx() holds, aqt is false and the native startup state is still uninitialized;
        // RunExitCleanup resets that state so the second branch can pass again.
        return brw() && !aqn
               || brx() && !aqt && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsStartupComplete()
    {
        return aql;
    }

    internal static void ResetLockDepth()
    {
        // Clears ShutdownRequested and leaves LockDepth alone; while ShutdownRequested is 0,
        // OnModuleUnloading does nothing.
        ShutdownRequested = 0;
    }

    internal static void ResetShutdownStarted()
    {
        // With ShutdownStarted back at 0, the next OnModuleUnloading call can win the
        // Interlocked.Exchange and run teardown again.
        ShutdownStarted = 0;
    }

    internal static void ResetExitHookRegistered()
    {
        ExitHookRegistered = false;
    }

    internal static void ResetActiveProgressA()
    {
        // Each of the four Reset*Progress methods returns one Active or Pending progress field to
        // b.Progress.None and touches nothing else.
        ActiveProgressA = b.Progress.None;
    }

    internal static void ResetPendingProgressA()
    {
        PendingProgressA = b.Progress.None;
    }

    internal static void ResetActiveProgressB()
    {
        ActiveProgressB = b.Progress.None;
    }

    internal static void ResetPendingProgressB()
    {
        PendingProgressB = b.Progress.None;
    }

    [System.Security.SecuritySafeCritical]
    internal static void FailDefaultAppDomainInit(b.LanguageSupport* __unnamed000)
    {
        // The cast to km* treats the start of the language-support block as the handle slot that
        // AllocateFailureMessage filled; the text is stored before bsa runs.
        SetFailureMessage(((km*)(__unnamed000)), "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        bsa();
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void FailUnloadRegistration(b.LanguageSupport* __unnamed000)
    {
        SetFailureMessage(((km*)(__unnamed000)), "The C++ module failed to load during registration for the unload events.\n");
        // The registration runs after the message is stored, so a failure during it reports this
        // text.
        RegisterUninitializeHandler(new System.EventHandler(OnModuleUnloading));
    }

    [System.Security.SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [System.Security.SecurityCritical]
    internal static int RunExitCleanup(void* cookie)
    {
        // The order matters: the exit callback runs first, and _cexit runs only when aqq was set.
        // After _cexit the native startup state returns to uninitialized, and aqq is cleared so a
        // second call does not run _cexit again.
        _exit_callback();

        aqn = false;

        if (aqq)
        {
            _cexit();
            __scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            aqq = false;
        }

        // aqt is cleared on every path; together with the state reset above, this lets the second
        // branch of ShouldRunStartup pass again.
        aqt = false;

        return 0;
    }

    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnModuleUnloading(object __unnamed000, System.EventArgs __unnamed001)
    {
        // Teardown needs ShutdownRequested to be nonzero, and only the caller that swaps
        // ShutdownStarted from 0 to 1 proceeds. Repeated or concurrent unload events therefore
        // decrement aqo at most once.
        if (ShutdownRequested != 0 && System.Threading.Interlocked.Exchange(ref ShutdownStarted, 1) == 0)
        {
            // The result of the decrement is captured before the callback runs, so bsr runs only
            // if this call took aqo to zero; with aqo at 2, the count becomes 1 and bsr is
            // skipped.
            bool noReferences = System.Threading.Interlocked.Decrement(ref aqo) == 0;
            RunAppExitCallback();
            if (noReferences)
            {
                bsr();
            }
        }
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void ExitAfterFailure(b.LanguageSupport* __unnamed000, System.Exception ex)
    {
        try
        {
            // Undoes the increment LoadModuleSafely made, in the same decrement, callback, bsr
            // order as OnModuleUnloading.
            bool noReferences = System.Threading.Interlocked.Decrement(ref aqo) == 0;

            RunAppExitCallback();

            if (noReferences)
            {
                bsr();
            }
        }
        catch (System.Exception ex2)
        {
            // If teardown itself throws, the original failure and the new one are reported
            // together as a ModuleLoadExceptionHandlerException.
            ThrowNestedLoadFailure(ex, ex2);
        }
        catch
        {
            ThrowNestedLoadFailure(ex, null);
        }
    }

    [System.Security.SecurityCritical]
    internal static b.LanguageSupport* InitializeLanguageSupport(b.LanguageSupport* _This)
    {
        // The handle slot must exist before SetFailureMessage or GetFailureMessage use it; the
        // block pointer is returned unchanged so calls can chain.
        AllocateFailureMessage(((km*)(_This)));
        return (_This);
    }

    [System.Security.SecurityCritical]
    internal static void ReleaseLanguageSupport(b.LanguageSupport* __this)
    {
        // After this the slot is zero, so no Set or Get may follow.
        FreeFailureMessage(((km*)(__this)));
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void LoadModuleSafely(b.LanguageSupport* _This)
    {
        bool __EHRegistration1Success = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // This default text stays unless something replaces it through SetFailureMessage;
            // whatever the slot holds when a failure occurs becomes the exception message.
            SetFailureMessage(((km*)(_This)), "The C++ module failed to load.\n");

            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The increment and the flag sit in the finally of an empty try, so they complete
            // together even during a thread abort; the catch blocks then know for certain whether
            // aqo was raised.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref aqo);
                __EHRegistration1Success = true;
            }

            // bso runs only after the count is registered, so any exception it throws is unwound
            // by ExitAfterFailure.
            bso(_This);
        }
        catch (System.Exception ex)
        {
            // An exception thrown before the increment means aqo was never raised and must not be
            // decremented.
            if (__EHRegistration1Success)
            {
                ExitAfterFailure(_This, ex);
            }

            // Reached only if ExitAfterFailure did not throw; that method raises
            // ModuleLoadExceptionHandlerException when cleanup fails.
            ThrowLoadFailureWithInner(GetFailureMessage(((km*)(_This))), ex);
        }
        catch
        {
            if (__EHRegistration1Success)
            {
                ExitAfterFailure(_This, null);
            }

            ThrowLoadFailureWithInner(GetFailureMessage(((km*)(_This))), null);
        }
    }

    [System.Security.SecuritySafeCritical]
    internal static string GetFailureMessage(km* _This)
    {
        // The first eight bytes of the block hold the handle value as a long. GCHandle refuses to
        // convert a zero value, so this must not run after FreeFailureMessage.
        System.IntPtr __p = new System.IntPtr(*((long*)(_This)));
        System.Runtime.InteropServices.GCHandle __handle = ((System.Runtime.InteropServices.GCHandle)(__p));
        return (string)__handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static km* SetFailureMessage(km* _This, string value)
    {
        System.IntPtr __p = new System.IntPtr(*((long*)(_This)));
        System.Runtime.InteropServices.GCHandle __handle = ((System.Runtime.InteropServices.GCHandle)(__p));
        // Replaces only the target; the handle value in the slot stays the same, so nothing is
        // allocated or freed.
        __handle.Target = (object)value;
        return _This;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void FreeFailureMessage(km* _This)
    {
        System.IntPtr __p = new System.IntPtr(*((long*)(_This)));
        System.Runtime.InteropServices.GCHandle __handle = ((System.Runtime.InteropServices.GCHandle)(__p));
        // The slot is zeroed after the free so that no stale handle value is left behind.
        __handle.Free();
        *((long*)(_This)) = 0;
    }

    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static km* AllocateFailureMessage(km* _This)
    {
        // Allocates a normal handle with a null target; SetFailureMessage fills it in later.
        System.IntPtr __p = (System.IntPtr)(System.Runtime.InteropServices.GCHandle.Alloc(null));
        *((long*)(_This)) = (long)(__p.ToPointer());
        return _This;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static System.ValueType GetThreadFlsValue()
    {
        // A null slot gives null. Otherwise the raw pointer is turned back into a GCHandle and
        // returned boxed as a ValueType.
        if (ThreadHandleSlot != null)
        {
            System.IntPtr __p = new System.IntPtr(ThreadHandleSlot);
            return (System.ValueType)System.Runtime.InteropServices.GCHandle.FromIntPtr(__p);
        }
        return null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void SetThreadFlsValue(object value)
    {
        // ThreadHandleSlot is cleared before btd stores the new value.
        ThreadHandleSlot = null;
        btd(value);
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool HasThreadFlsValue()
    {
        // Every lock-scope and module-lock helper below depends on this check of bte().
        return bte() != null;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static void EnterLockScope()
    {
        // When no object is stored yet, one is created and the depth restarts at 0, so after the
        // increment the first entry always leaves depth 1.
        if (!HasThreadFlsValue())
        {
            SetThreadFlsValue(new object());
            LockDepth = 0;
        }
        LockDepth = LockDepth + 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitLockScope()
    {
        // Enter and exit calls must pair. With two EnterLockScope calls the depth is 2; the first
        // exit leaves 1, and the second reaches 0 and calls btf.
        LockDepth = LockDepth + -1;
        if (LockDepth == 0)
        {
            btf();
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void EnterModuleLock()
    {
        // Locks on the object bte() returns; Monitor.Enter throws on null, which is why the Try
        // variants check HasThreadFlsValue first.
        System.Threading.Monitor.Enter(bte());
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitModuleLock()
    {
        // The calling thread must own the lock, or Monitor.Exit throws.
        System.Threading.Monitor.Exit(bte());
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryEnterModuleLock()
    {
        bool entered = false;
        // Returns false without locking when no object is stored; TryExitModuleLock should be
        // called only after a true result.
        if (HasThreadFlsValue())
        {
            EnterModuleLock();
            entered = true;
        }
        return entered;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool TryExitModuleLock()
    {
        bool exited = false;
        if (HasThreadFlsValue())
        {
            ExitModuleLock();
            exited = true;
        }
        return exited;
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnsureThreadFls()
    {
        // The lock scope is entered even when this returns false, so every call needs a matching
        // ExitThreadFls.
        EnterLockScope();
        return HasThreadFlsValue();
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static void ExitThreadFls()
    {
        ExitLockScope();
    }

    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        int result = 0;
        // Returns 1 only when the scope object exists. The 256-byte block then holds 32 eight-byte
        // function-pointer slots (256 / 8 = 32), and begin and end start out equal, which means
        // the list is empty.
        if (EnsureThreadFls())
        {
            System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            // The block address is stored encoded and must go through DecodePointer before it can
            // be dereferenced.
            asn = (delegate*<void>*)EncodePointer(block.ToPointer());
            asr = asn;
            aso = 32ul;
            result = 1;
        }
        return result;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static int _initatexit_app_domain()
    {
        // Same setup as _initatexit_m for the app-domain list, except that it returns 1 even when
        // EnsureThreadFls fails and no block is allocated.
        if (EnsureThreadFls())
        {
            System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(256);
            __onexitbegin_app_domain = (delegate*<void>*)EncodePointer(block.ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32ul;
        }
        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetThisModuleHandle()
    {
        // b.ThisModule is used only to find the module that contains this code.
        return typeof(b.ThisModule).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
    {
        System.ModuleHandle handle = GetThisModuleHandle();
        // The pointer value is treated as a metadata token; the cast through nint to int keeps
        // only the low 32 bits.
        System.RuntimeMethodHandle method = handle.ResolveMethodHandle((int)(nint)methodToken);
        System.IntPtr pointer = method.GetFunctionPointer();
        return (delegate*<void*>)pointer.ToPointer();
    }
}

#pragma warning restore 1591
