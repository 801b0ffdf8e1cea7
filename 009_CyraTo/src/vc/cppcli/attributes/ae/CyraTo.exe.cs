/*
 * Startup and shutdown support for a module that mixes managed and native code, plus a managed
 * wrapper that owns a native composer object. InitializeModule increments the shared ModuleCount
 * and then runs language-support setup. If setup fails, it undoes the count through
 * ReleaseAfterFailure and throws a load exception that carries the message last stored in the GC
 * handle slot. The handle-slot helpers keep that message in a GCHandle whose raw value sits in the
 * slot's first eight bytes, so AllocateHandleSlot must run before any Set or Get call and
 * FreeHandleSlot must run last. OnUnloadEvent and ReleaseAfterFailure share one
 * decrement-then-cleanup path, and only the decrement that reaches zero runs RunModuleCleanup.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Sized deallocation; both callers here, FreeFacetNode and ReleaseComposer, pass 16 as the
    /// size.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void delete(void* p0, ulong p1);
    /// <summary>
    /// AllocateMemory calls this only when malloc returns null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void afho();
    /// <summary>
    /// RunExitCallbacks calls this only while NativeStartupOwned is set.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* malloc(ulong p0);
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void free(void* p0);
    /// <summary>
    /// Set to 1 by the first OnUnloadEvent that gets past Interlocked.Exchange, so later unload
    /// events skip the callbacks; ResetUnloadGuard puts it back to 0. FixedAddressValueType keeps
    /// each of these statics at one fixed address for its lifetime.
    /// </summary>
    [FixedAddressValueType]internal static int UnloadGuard;
    /// <summary>
    /// The Reset helpers below clear the Progress fields to their default value.
    /// </summary>
    [FixedAddressValueType]internal static CrtSupport.Progress CurrentProgress;
    [FixedAddressValueType]internal static CrtSupport.Progress PendingProgress;
    /// <summary>
    /// While this stays 0, OnUnloadEvent does nothing at all.
    /// </summary>
    [FixedAddressValueType]internal static int UnloadRegistered;
    [FixedAddressValueType]internal static bool StartupComplete;
    [FixedAddressValueType]internal static CrtSupport.Progress LoadProgress;
    [FixedAddressValueType]internal static CrtSupport.Progress UnloadProgress;
    /// <summary>
    /// Packs the load failure and the later cleanup failure into one exception, so the first cause
    /// is not lost.
    /// </summary>
    internal static void ThrowNestedException(System.Exception innerException, System.Exception nestedException)
    {
        throw new CrtSupport.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void ThrowLoadException(string errorMessage)
    {
        throw new CrtSupport.ModuleLoadException(errorMessage);
    }
    internal static void ThrowLoadException(string errorMessage, System.Exception innerException)
    {
        throw new CrtSupport.ModuleLoadException(errorMessage, innerException);
    }
    internal static void RegisterUnloadHandler(System.EventHandler handler)
    {
        CrtSupport.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    /// <summary>
    /// Returns false for the reason values 0 and 1 and true for any other value; for example, 2
    /// gives true.
    /// </summary>
    internal static bool __scrt_is_safe_for_managed_code()
    {
        uint num = Module1.__scrt_native_dllmain_reason;
        return num != 0u && num != 1u;
    }
    /// <summary>
    /// Ignores the cookie and always returns 0.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static int AtExitNoOp(void* cookie)
    {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }
    /// <summary>
    /// Returns true when the native part exists but NativeInitialized is false, or when the
    /// per-process part exists, PerProcessInitialized is false and the native startup state is
    /// still uninitialized. For example, HasNative true with NativeInitialized false gives true
    /// whatever the per-process flags are.
    /// </summary>
    [SecuritySafeCritical]
    internal static bool CanRunCleanup()
    {
        int result;
        if ((Module1.HasNative() && !Module1.NativeInitialized) || (Module1.HasPerProcess() && !Module1.PerProcessInitialized && Module1.__scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized))
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result != 0;
    }
    internal static bool IsLoaded()
    {
        return Module1.ModuleLoaded;
    }
    /// <summary>
    /// Each Reset helper returns exactly one static field to its zero or default value.
    /// </summary>
    internal static void ResetUnloadRegistered()
    {
        Module1.UnloadRegistered = 0;
    }
    internal static void ResetUnloadGuard()
    {
        Module1.UnloadGuard = 0;
    }
    internal static void ResetStartupComplete()
    {
        Module1.StartupComplete = false;
    }
    internal static void ResetLoadProgress()
    {
        Module1.LoadProgress = default(CrtSupport.Progress);
    }
    internal static void ResetCurrentProgress()
    {
        Module1.CurrentProgress = default(CrtSupport.Progress);
    }
    internal static void ResetUnloadProgress()
    {
        Module1.UnloadProgress = default(CrtSupport.Progress);
    }
    internal static void ResetPendingProgress()
    {
        Module1.PendingProgress = default(CrtSupport.Progress);
    }
    /// <summary>
    /// The failure message is stored first, so a caller that reads the slot with GetHandleMessage
    /// after InitializeDefaultDomain throws reports this step.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeAppDomain(CrtSupport.LanguageSupport* languageSupport)
    {
        Module1.SetHandleMessage((GcHandleSlot*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        Module1.InitializeDefaultDomain();
    }
    /// <summary>
    /// Stores this step's failure message, then hooks OnUnloadEvent to the module uninitializer.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal unsafe static void RegisterUnloadEvents(CrtSupport.LanguageSupport* languageSupport)
    {
        Module1.SetHandleMessage((GcHandleSlot*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        Module1.RegisterUnloadHandler(new EventHandler(Module1.OnUnloadEvent));
    }
    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        Module1._app_exit_callback();
    }
    /// <summary>
    /// Order matters here. Exit callbacks run first and the native flag is cleared. Only a module
    /// that owns native startup calls _cexit and resets the startup state. The per-process flag is
    /// cleared last. It returns 0 with the same cookie signature as AtExitNoOp.
    /// </summary>
    [SecurityCritical]
    internal unsafe static int RunExitCallbacks(void* cookie)
    {
        Module1._exit_callback();
        Module1.NativeInitialized = false;
        if (Module1.NativeStartupOwned)
        {
            Module1._cexit();
            Module1.__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
            Module1.NativeStartupOwned = false;
        }
        Module1.PerProcessInitialized = false;
        return 0;
    }
    /// <summary>
    /// Nothing happens until UnloadRegistered is nonzero. After that, the Exchange lets just one
    /// caller through: UnloadGuard goes from 0 to 1 once.
    /// </summary>
    [PrePrepareMethod]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnUnloadEvent(object sender, EventArgs e)
    {
        if (Module1.UnloadRegistered != 0 && Interlocked.Exchange(ref Module1.UnloadGuard, 1) == 0)
        {
            // The count is taken before the app-exit callback runs. With ModuleCount at 2, it
            // drops to 1 and only the callback runs; at 1, it drops to 0 and RunModuleCleanup also
            // runs.
            bool flag = Interlocked.Decrement(ref Module1.ModuleCount) == 0;
            Module1.RunAppExitCallback();
            if (flag)
            {
                Module1.RunModuleCleanup();
            }
        }
    }
    /// <summary>
    /// Undoes the increment made in InitializeModule. Any exception raised during that cleanup is
    /// rethrown as a nested exception that keeps innerException, so the caller's ThrowLoadException
    /// is then not reached.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal unsafe static void ReleaseAfterFailure(CrtSupport.LanguageSupport* languageSupport, System.Exception innerException)
    {
        try
        {
            bool flag = Interlocked.Decrement(ref Module1.ModuleCount) == 0;
            Module1.RunAppExitCallback();
            if (flag)
            {
                Module1.RunModuleCleanup();
            }
        }
        catch (System.Exception nestedException)
        {
            Module1.ThrowNestedException(innerException, nestedException);
        }
    }
    /// <summary>
    /// Treats the start of languageSupport as the handle slot and returns the same pointer.
    /// </summary>
    [SecurityCritical]
    internal unsafe static CrtSupport.LanguageSupport* AllocHandleSlot(CrtSupport.LanguageSupport* languageSupport)
    {
        Module1.AllocateHandleSlot((GcHandleSlot*)languageSupport);
        return languageSupport;
    }
    [SecurityCritical]
    internal unsafe static void ReleaseHandleSlot(CrtSupport.LanguageSupport* languageSupport)
    {
        Module1.FreeHandleSlot((GcHandleSlot*)languageSupport);
    }
    [SecurityCritical]
    [DebuggerStepThrough]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void InitializeModule(CrtSupport.LanguageSupport* languageSupport)
    {
        // Records whether the increment happened, so the catch block decrements only a count it
        // actually raised.
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            Module1.SetHandleMessage((GcHandleSlot*)languageSupport, "The C++ module failed to load.\n");
            // The increment and the flag are set in the finally block of an empty constrained try.
            // Code in such a finally block is not cut short by a thread abort, so the count and
            // the flag never disagree.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref Module1.ModuleCount);
                flag = true;
            }
            Module1.InitializeLanguageSupport(languageSupport);
        }
        catch (System.Exception ex)
        {
            if (flag)
            {
                Module1.ReleaseAfterFailure(languageSupport, ex);
            }
            // The slot is read after cleanup. The message therefore names whichever step last
            // called SetHandleMessage.
            Module1.ThrowLoadException(Module1.GetHandleMessage((GcHandleSlot*)languageSupport), ex);
        }
    }
    /// <summary>
    /// Rebuilds the GCHandle from the 64-bit value in the slot. Its target is null until
    /// SetHandleMessage stores a string.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static string GetHandleMessage(GcHandleSlot* slot)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)slot);
        GCHandle gchandle = (GCHandle)intPtr;
        return (string)gchandle.Target;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static GcHandleSlot* SetHandleMessage(GcHandleSlot* slot, string message)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)slot);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Target = message;
        return slot;
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeHandleSlot(GcHandleSlot* slot)
    {
        System.IntPtr intPtr = new System.IntPtr(*(long*)slot);
        GCHandle gchandle = (GCHandle)intPtr;
        gchandle.Free();
        *(long*)slot = 0L;
    }
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal unsafe static GcHandleSlot* AllocateHandleSlot(GcHandleSlot* slot)
    {
        System.IntPtr intPtr = (System.IntPtr)GCHandle.Alloc(null);
        *(long*)slot = (long)intPtr;
        return slot;
    }
    /// <summary>
    /// A size of 0 is raised to 1, so malloc always gets a non-zero request; 0 becomes 1 and 24
    /// stays 24. On a null result afho is called before the pointer is returned.
    /// </summary>
    internal unsafe static void* AllocateMemory(ulong size)
    {
        void* ptr = Module1.malloc((ulong)((long)((size <= 0UL) ? 1UL : size)));
        if (ptr == null)
        {
            Module1.afho();
        }
        return ptr;
    }
    internal unsafe static void FreeMemory(void* pointer)
    {
        Module1.free(pointer);
    }
    /// <summary>
    /// Walks a singly linked list whose first eight bytes in each node hold the next pointer. The
    /// head moves forward before the node is destroyed and freed, so freed memory is never read,
    /// and the loop ends with FacetRegistryHead null.
    /// </summary>
    internal unsafe static void TidyFacetRegistry(std._Fac_tidy_reg_t* registry)
    {
        if (Module1.FacetRegistryHead != null)
        {
            do
            {
                std._Fac_node* ptr = (std._Fac_node*)Module1.FacetRegistryHead;
                Module1.FacetRegistryHead = (std._Fac_node*)(*(long*)Module1.FacetRegistryHead);
                Module1.DestroyFacetNode(ptr);
                Module1.free((void*)ptr);
            }
            while (Module1.FacetRegistryHead != null);
        }
    }
    /// <summary>
    /// Always destroys the node. Bit 1 of flags decides whether its memory is released; bit 4 picks
    /// the sized delete of 16 bytes instead of free. For example, flags 1 frees, flags 5 deletes,
    /// and flags 0 or 4 only destroys. The node pointer is returned in every case.
    /// </summary>
    internal unsafe static void* FreeFacetNode(std._Fac_node* node, uint flags)
    {
        Module1.DestroyFacetNode(node);
        if ((flags & 1u) != 0u)
        {
            if ((flags & 4u) == 0u)
            {
                Module1.free((void*)node);
            }
            else
            {
                Module1.delete((void*)node, 16UL);
            }
        }
        return (void*)node;
    }
    /// <summary>
    /// Registers TidyFacetRegistryAtExit through _atexit_m, so the facet list is torn down at exit.
    /// </summary>
    internal unsafe static void RegisterAtExit()
    {
        Module1._atexit_m((delegate*<void>)(&Module1.TidyFacetRegistryAtExit));
    }
    /// <summary>
    /// Resolves through the type CrtSupport.ThisModule, so the handle is that of the module holding
    /// this code.
    /// </summary>
    [DebuggerStepThrough]
    internal static ModuleHandle GetThisModuleHandle()
    {
        return typeof(CrtSupport.ThisModule).Module.ModuleHandle;
    }
    /// <summary>
    /// The incoming pointer value is a metadata token, not an address. It is resolved to a method
    /// in this module, and that method's native entry point is returned.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        RuntimeMethodHandle methodHandle = Module1.GetThisModuleHandle().ResolveMethodHandle((int)(nint)methodToken);
        return (delegate*<void*>)methodHandle.GetFunctionPointer().ToPointer();
    }
}

namespace vc.cppcli.attributes.ae
{
    /// <summary>
    /// An assembly-level marker that may appear many times; the constructor discards name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }
    }
}

namespace vc.cppcli.modopts
{
    /// <summary>
    /// Empty marker types with no members or state.
    /// </summary>
    internal class IsChar8_t
    {
    }
    internal class IsChar16_t
    {
    }
    internal class IsChar32_t
    {
    }
    internal class ThisPointer
    {
    }
}
namespace ImageProcessing
{
    /// <summary>
    /// Each method forwards to the native composer through _miplApi and then calls
    /// GC.KeepAlive(this). That keeps the wrapper reachable until the native call has returned.
    /// </summary>
    internal class MiplApi : IDisposable
    {
        /// <summary>
        /// Both accessors are Synchronized, so they lock the instance while they combine or remove
        /// handlers.
        /// </summary>
        public virtual event Action ImageDataChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._imageDataChanged = (Action)Delegate.Combine(this._imageDataChanged, value);
                GC.KeepAlive(this);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._imageDataChanged = (Action)Delegate.Remove(this._imageDataChanged, value);
                GC.KeepAlive(this);
            }
        }
        /// <summary>
        /// Copies the delegate into a local first, so a remove that happens between the null check
        /// and the call cannot leave it null.
        /// </summary>
        protected virtual void raise_ImageDataChanged()
        {
            Action handler = this._imageDataChanged;
            if (handler != null)
            {
                handler();
            }
        }
        /// <summary>
        /// false selects Composer and true selects ExportComposer.
        /// </summary>
        public unsafe void SetProcessingMode(bool isExportComposer)
        {
            mipl.ComposerProcessingMode composerProcessingMode;
            if (!isExportComposer)
            {
                composerProcessingMode = mipl.ComposerProcessingMode.Composer;
            }
            else
            {
                composerProcessingMode = mipl.ComposerProcessingMode.ExportComposer;
            }
            Module1.Composer_SetProcessingMode(this._miplApi, composerProcessingMode);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Joins both strings with no separator, so "a" and "b" log as "ab".
        /// </summary>
        public void PrintCLI(string str, string @string)
        {
            Trace.TraceInformation(str + @string);
            GC.KeepAlive(this);
        }
        public unsafe void SetMaskPreviewSize(mipl.MaskDimensions size)
        {
            Module1.Composer_SetMaskPreviewSize(this._miplApi, size);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Indices pass through unchanged; no range check happens on this side.
        /// </summary>
        public unsafe void MoveLayers(ulong sourceIdx, ulong destinationIdx)
        {
            Module1.Composer_MoveLayers(this._miplApi, sourceIdx, destinationIdx);
            GC.KeepAlive(this);
        }
        public unsafe void MoveAdjustmentLayers(ulong sourceIdx, ulong destinationIdx)
        {
            Module1.Composer_MoveAdjustmentLayers(this._miplApi, sourceIdx, destinationIdx);
            GC.KeepAlive(this);
        }
        public unsafe void DumpState()
        {
            Module1.Composer_DumpState(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void CancelRender()
        {
            Module1.Composer_CancelRender(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void ForceShutDown()
        {
            Module1.Composer_ForceShutDown(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void ShutDown()
        {
            Module1.Composer_ShutDown(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void CopyMask()
        {
            Module1.Composer_CopyMask(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void PasteMask()
        {
            Module1.Composer_PasteMask(this._miplApi);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Settings are converted to native luminosity brackets before the composer receives them.
        /// </summary>
        public unsafe void AddLuminosity(Common.ImageProcessing.Primitives.LuminositySettings settings, bool applyToPreview)
        {
            mipl.Composer* miplApi = this._miplApi;
            Common.ImageProcessing.Primitives.LuminositySettings luminositySettings = settings;
            mipl.LuminosityBrackets luminosityBrackets = Module1.ToMiplLuminosityBrackets(luminositySettings);
            Module1.Composer_AddLuminosity(miplApi, luminosityBrackets, applyToPreview);
            GC.KeepAlive(this);
        }
        public unsafe void FinishSAMPreviewMode()
        {
            Module1.Composer_FinishSAMPreviewMode(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void CancelMaskingPreview()
        {
            Module1.Composer_CancelMaskingPreview(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void ResetLuminosityMask()
        {
            Module1.Composer_ResetLuminosityMask(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void FinishEraseMode()
        {
            Module1.Composer_FinishEraseMode(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void CancelPreview()
        {
            Module1.Composer_CancelPreview(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void FinishCloneAndStampMode()
        {
            Module1.Composer_FinishCloneAndStampMode(this._miplApi);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Converts the object to its native form and adds it as a mask; TakeAwayObjectMask uses
        /// the same conversion to remove one.
        /// </summary>
        public unsafe void AddObjectMask(Common.ImageProcessing.Primitives.AIMaskingObject @object)
        {
            mipl.Composer* miplApi = this._miplApi;
            Common.ImageProcessing.Primitives.AIMaskingObject aiMaskingObject = @object;
            mipl.AIMaskingObject aiMaskingObject2 = Module1.ToMiplAIMaskingObject(aiMaskingObject);
            Module1.Composer_AddObjectMask(miplApi, aiMaskingObject2);
            GC.KeepAlive(this);
        }
        public unsafe void TakeAwayObjectMask(Common.ImageProcessing.Primitives.AIMaskingObject @object)
        {
            mipl.Composer* miplApi = this._miplApi;
            Common.ImageProcessing.Primitives.AIMaskingObject aiMaskingObject = @object;
            mipl.AIMaskingObject aiMaskingObject2 = Module1.ToMiplAIMaskingObject(aiMaskingObject);
            Module1.Composer_TakeAwayObjectMask(miplApi, aiMaskingObject2);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The managed mode is mapped through ToMiplRefinementMode before forwarding.
        /// </summary>
        public unsafe void SetRefinementMode(Common.ImageProcessing.Primitives.RefinementMode mode)
        {
            mipl.Composer* miplApi = this._miplApi;
            Common.ImageProcessing.Primitives.RefinementMode refinementMode = mode;
            mipl.RefinementMode refinementMode2 = Module1.ToMiplRefinementMode(refinementMode);
            Module1.Composer_SetRefinementMode(miplApi, refinementMode2);
            GC.KeepAlive(this);
        }
        public unsafe void BeginCompareBlindMode()
        {
            Module1.Composer_BeginCompareBlindMode(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void FinishCompareBlindMode()
        {
            Module1.Composer_FinishCompareBlindMode(this._miplApi);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// The caller supplies the storage. The composer fills it, and the same pointer is
        /// returned.
        /// </summary>
        public unsafe mipl.CropDescription* GetCropDescription(mipl.CropDescription* description)
        {
            Module1.Composer_GetCropDescription(this._miplApi, description);
            GC.KeepAlive(this);
            return description;
        }
        public unsafe void DisableHighResolution()
        {
            Module1.Composer_DisableHighResolution(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void EnableHighResolution()
        {
            Module1.Composer_EnableHighResolution(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void StartSetup()
        {
            Module1.Composer_StartSetup(this._miplApi);
            GC.KeepAlive(this);
        }
        public unsafe void FinishSetup()
        {
            Module1.Composer_FinishSetup(this._miplApi);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Returns the raw pointer without handing over ownership. It is null after ReleaseComposer
        /// has run.
        /// </summary>
        public unsafe mipl.Composer* GetMiplComposer()
        {
            return this._miplApi;
        }
        /// <summary>
        /// Destroys the composer, then frees its 16-byte block, and nulls the field so a second
        /// call does nothing.
        /// </summary>
        private unsafe void ReleaseComposer()
        {
            mipl.Composer* miplApi = this._miplApi;
            if (miplApi != null)
            {
                Module1.Composer_Destroy(miplApi);
                Module1.delete((void*)miplApi, 16UL);
                this._miplApi = null;
            }
            GC.KeepAlive(this);
        }
        /// <summary>
        /// With disposing false nothing is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseComposer();
            }
        }
        /// <summary>
        /// Releases the composer and suppresses finalization of this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
        private Action _imageDataChanged;
        /// <summary>
        /// Owned by this wrapper from creation until ReleaseComposer. The forwarding methods pass
        /// it on without a null check.
        /// </summary>
        private unsafe mipl.Composer* _miplApi;
    }
}
