/*
 * Bridges managed code to native image, histogram, brush, list and color-profile objects that sit
 * behind pointer-sized wrappers whose first eight bytes hold the target address. Most helpers read
 * that address, compare it with zero, swap it, or pass their argument back unchanged. Ownership
 * moves through two patterns: Release and Exchange hand the old address back and leave the slot
 * zeroed or replaced, while Reset and MoveAssign store the new address first and only then free
 * the old target. Sized frees use fixed element sizes (48-byte list nodes, 32-byte pair elements),
 * and the rest wraps C stdio byte I/O, managed string conversion and export enum mappings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using CyraTo;

internal static partial class Module1
{
    /// <summary>
    /// Reads the wrapper as one 64-bit slot and reports true only when that slot is zero; the
    /// second argument is ignored, and the result is marshaled as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsOwnedPointerANull(std.OwnedPointerA* _Left, void* __unnamed001) => *(long*)_Left == 0L;

    /// <summary>
    /// Same zero test on the first eight bytes, applied to the B wrapper; the second argument is
    /// unused.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsOwnedPointerBNull(std.OwnedPointerB* _Left, void* __unnamed001) => *(long*)_Left == 0L;

    /// <summary>
    /// Same zero test for the C wrapper; no other field of the wrapper is looked at.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsOwnedPointerCNull(std.OwnedPointerC* _Left, void* __unnamed001) => *(long*)_Left == 0L;

    /// <summary>
    /// Returns the stored address without giving up ownership, so the wrapper still frees the block
    /// when it is destroyed or reset.
    /// </summary>
    internal static unsafe mipl.PackedBlock* GetPackedBlock(std.PackedBlockPtr* a) => *(mipl.PackedBlock**)a;

    /// <summary>
    /// Frees the held block only when the slot is non-null; the slot is not zeroed afterward, so
    /// the wrapper must not be destroyed or read again.
    /// </summary>
    internal static unsafe void DestroyPackedBlockPtr(std.PackedBlockPtr* a)
    {
        void* ptr = *(void**)a;
        if (ptr != null)
        {
            FreeBlock(ptr);
        }
    }

    internal static unsafe mipl.HistogramData* GetHistogramData(std.HistogramDataPtr* a) => *(mipl.HistogramData**)a;

    internal static unsafe mipl.ImageChannel* GetImageChannel(std.ImageChannelPtr* a) => *(mipl.ImageChannel**)a;

    internal static unsafe mipl.HistogramChannel* GetHistogramChannel(std.HistogramChannelPtr* a) => *(mipl.HistogramChannel**)a;

    internal static unsafe mipl.ImageChannel* ForwardImageChannel(mipl.ImageChannel* _Val) => _Val;

    /// <summary>
    /// Passes all three arguments through to CopyFloatData unchanged; the size is not scaled here.
    /// </summary>
    internal static unsafe void CopyKaToKl(float* src, mipl.PackedVector* dst, ulong size) => CopyFloatData(src, dst, size);

    internal static unsafe std.NativeColorProfile* ForwardColorProfile(std.NativeColorProfile* _Arg) => _Arg;

    internal static unsafe mipl.ChannelView* ForwardChannelView(mipl.ChannelView* _Val) => _Val;

    internal static unsafe void CopyJzToJy(mipl.RangeSource* src, mipl.RangeBuffer* dst, ulong size) => CopyRangeData(src, dst, size);

    /// <summary>
    /// Zeroes the single pointer slot so the storage starts out owning nothing; the tag argument
    /// only selects this overload.
    /// </summary>
    internal static unsafe std.PointerPairStorage* InitPointerPairStorage(std.PointerPairStorage* a, std._Zero_then_variadic_args_t A_0)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Writes the address straight into the slot without freeing anything already there, so use it
    /// only on storage that holds nothing yet.
    /// </summary>
    internal static unsafe std.PackedBlockPtr* InitPackedBlockPtr(std.PackedBlockPtr* a, mipl.PackedBlock* _Ptr)
    {
        *(mipl.PackedBlock**)a = _Ptr;
        return a;
    }

    internal static unsafe std.PackedBlockPtr* ForwardPackedBlockPtr(std.PackedBlockPtr* _Val) => _Val;

    /// <summary>
    /// Stores the new address before freeing the old one, so the wrapper never points at a block
    /// while FreeBlock is releasing it. Example: holding A, Reset(B) leaves B and frees A;
    /// Reset(null) frees A and leaves the wrapper empty.
    /// </summary>
    internal static unsafe void ResetPackedBlockPtr(std.PackedBlockPtr* a, mipl.PackedBlock* _Ptr)
    {
        mipl.PackedBlock* ptr = *(mipl.PackedBlock**)a;
        *(mipl.PackedBlock**)a = _Ptr;
        if (ptr != null)
        {
            FreeBlock(ptr);
        }
    }

    internal static unsafe std.PointerPairBase* ForwardPointerPairBase(std.PointerPairBase* _Arg) => _Arg;

    /// <summary>
    /// Frees _Ptr unconditionally with no null check, unlike the destroy and reset helpers; the
    /// first argument is not used.
    /// </summary>
    internal static unsafe void DeletePackedBlock(std.PointerPairBase* a, mipl.PackedBlock* _Ptr)
    {
        FreeBlock(_Ptr);
    }

    internal static unsafe std.OwnedPointerB* ForwardOwnedPointerB(std.OwnedPointerB* _Arg) => _Arg;

    internal static unsafe std.OwnedPointerA* ForwardOwnedPointerA(std.OwnedPointerA* _Arg) => _Arg;

    /// <summary>
    /// Reinterprets the storage as its base view at the same address; nothing is copied.
    /// </summary>
    internal static unsafe std.PointerPairBase* AsPointerPairBase(std.PointerPairStorage* a) => (std.PointerPairBase*)a;

    /// <summary>
    /// Hands ownership to the caller: the old address is returned and the slot is zeroed, so a
    /// later destroy frees nothing. Example: holding P returns P and leaves the wrapper empty.
    /// </summary>
    internal static unsafe mipl.PackedBlock* ReleasePackedBlock(std.PackedBlockPtr* a)
    {
        mipl.PackedBlock* ptr = *(mipl.PackedBlock**)a;
        *(long*)a = 0L;
        return ptr;
    }

    /// <summary>
    /// Relies on OwnedPointerA sharing the ImageChannelPtr layout, so both are reinterpreted and
    /// swapped through SwapImageChannelPtr.
    /// </summary>
    internal static unsafe void SwapOwnedPointerA(std.OwnedPointerA* a, std.OwnedPointerA* _Other)
    {
        SwapImageChannelPtr((std.ImageChannelPtr*)a, (std.ImageChannelPtr*)_Other);
    }

    /// <summary>
    /// Copies the eight bytes at b into the storage; b's slot is left as it was, so both places
    /// hold the same address until one of them is cleared.
    /// </summary>
    internal static unsafe std.PointerPairStorage* InitPointerPairStorageWith(std.PointerPairStorage* a, std._Zero_then_variadic_args_t __unnamed000, mipl.PackedBlock** b)
    {
        *(long*)a = *(long*)b;
        return a;
    }

    /// <summary>
    /// Writes *_New_val into *_Val and returns the previous value; the new-value slot itself is not
    /// modified. Example: *_Val = P and *_New_val = Q give *_Val = Q and return P.
    /// </summary>
    internal static unsafe mipl.PackedBlock* ExchangePackedBlock(mipl.PackedBlock** _Val, mipl.PackedBlock** _New_val)
    {
        long ptr = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.PackedBlock*)ptr;
    }

    /// <summary>
    /// Same exchange, but the new value comes from any pointer-sized slot, such as a null pointer
    /// variable, so the result can leave *_Val zero.
    /// </summary>
    internal static unsafe mipl.PackedBlock* ExchangePackedBlockWithNull(mipl.PackedBlock** _Val, void** _New_val)
    {
        long a = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.PackedBlock*)a;
    }

    internal static unsafe mipl.PackedBlock** ForwardPackedBlockSlot(mipl.PackedBlock** _Arg) => _Arg;

    /// <summary>
    /// Swaps through a temporary, moving the full 64-bit address in each direction.
    /// </summary>
    internal static unsafe void SwapImageChannelSlots(mipl.ImageChannel** _Left, mipl.ImageChannel** _Right)
    {
        mipl.ImageChannel* _Left2 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = _Left2;
    }

    internal static unsafe mipl.ImageChannel** ForwardImageChannelSlot(mipl.ImageChannel** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Placement form: returns _Where unchanged and ignores the size, because the caller already
    /// owns that memory; the tag type only picks the overload.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeA.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    /// <summary>
    /// Matching placement delete does nothing, since the storage belongs to the caller.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, ScopeA.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe mipl.HistogramColors* ForwardHistogramColors(mipl.HistogramColors* _Val) => _Val;

    internal static unsafe std.StreamState* ForwardStreamState(std.StreamState* _Arg) => _Arg;

    /// <summary>
    /// Empty destructor; a ResourceCounter holds nothing this helper releases.
    /// </summary>
    internal static unsafe void DestroyResourceCounter(std.ResourceCounter* a)
    {
    }

    /// <summary>
    /// Reads the held address without checking it; a zero slot yields a null pointer.
    /// </summary>
    internal static unsafe mipl.HistogramColors* GetHistogramColors(std.HistogramColorsPtr* a) => *(mipl.HistogramColors**)a;

    internal static unsafe mipl.ImageHistogram* GetImageHistogram(std.ImageHistogramPtr* a) => *(mipl.ImageHistogram**)a;

    internal static unsafe void DestroyHistogramColors(mipl.HistogramColors* _Obj)
    {
    }

    /// <summary>
    /// Same pass-through placement overload, chosen by the ScopeB tag.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeB.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeB.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe mipl.BrushSetting* GetBrushSetting(std.BrushSettingPtr* a) => *(mipl.BrushSetting**)a;

    /// <summary>
    /// True when the optional base layer's first eight bytes are zero; the second argument is
    /// ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsBaseLayerEmpty(std.OptionalBaseLayer* _Left, void* __unnamed001) => *(long*)_Left == 0L;

    /// <summary>
    /// Returns the stored address with no emptiness check, so call IsBaseLayerEmpty first where the
    /// value may be absent.
    /// </summary>
    internal static unsafe mipl.BaseLayer* GetBaseLayer(std.OptionalBaseLayer* a) => *(mipl.BaseLayer**)a;

    /// <summary>
    /// Appends by delegating to EmplaceBrushLayer; growth and copying happen there.
    /// </summary>
    internal static unsafe void AddBrushLayer(std.BrushLayerVector* a, mipl.LayerEntry* _Val)
    {
        EmplaceBrushLayer(a, _Val);
    }

    internal static unsafe std.OptionalBaseLayer* ForwardOptionalBaseLayer(std.OptionalBaseLayer* _Arg) => _Arg;

    internal static unsafe mipl.BrushLayer* ForwardBrushLayer(mipl.BrushLayer* _Val) => _Val;

    internal static unsafe std.ErrorInfo* ForwardErrorInfo(std.ErrorInfo* _Arg) => _Arg;

    internal static unsafe mipl.BrushController* ForwardBrushController(mipl.BrushController* _Val) => _Val;

    internal static unsafe mipl.BrushSetting* ForwardBrushSetting(mipl.BrushSetting* _Val) => _Val;

    internal static unsafe std.OptionalBaseLayer* MoveOptionalBaseLayer(std.OptionalBaseLayer* _Arg) => _Arg;

    internal static unsafe std.BrushSettingPtr* ForwardBrushSettingPtr(std.BrushSettingPtr* _Arg) => _Arg;

    internal static unsafe std.OptionalAccessError* ForwardOptionalAccessError(std.OptionalAccessError* _Arg) => _Arg;

    internal static unsafe std.OptionalBaseLayer* PassOptionalBaseLayer(std.OptionalBaseLayer* _Arg) => _Arg;

    internal static unsafe std.ExceptionInfo* ForwardExceptionInfo(std.ExceptionInfo* _Arg) => _Arg;

    internal static unsafe void DestroyBrushSettingHolder(std.BrushSettingHolder* a)
    {
    }

    /// <summary>
    /// Reads the address from the first slot of the shared holder; any reference count stored
    /// beside it is not touched.
    /// </summary>
    internal static unsafe mipl.BrushSetting* GetSharedBrushSetting(std.SharedBrushSetting* a) => *(mipl.BrushSetting**)a;

    internal static unsafe mipl.BrushController* GetSharedBrushController(std.SharedBrushController* a) => *(mipl.BrushController**)a;

    internal static unsafe mipl.BaseLayer* GetSharedBaseLayer(std.SharedBaseLayer* a) => *(mipl.BaseLayer**)a;

    internal static unsafe mipl.LayerEntry* ForwardLayerEntry(mipl.LayerEntry* _Arg) => _Arg;

    internal static unsafe void DestroyBrushSetting(mipl.BrushSetting* _Obj)
    {
    }

    internal static unsafe std.ErrorInfo* PassErrorInfo(std.ErrorInfo* _Arg) => _Arg;

    /// <summary>
    /// Returns a unchanged; nothing is copied into it.
    /// </summary>
    internal static unsafe std.AllocFailure* AssignOperatorBci(std.AllocFailure* a) => a;

    internal static unsafe mipl.LayerEntry* DereferenceLayerEntry(mipl.LayerEntry** _It) => *_It;

    /// <summary>
    /// Empty: layer entries in this range need no per-element cleanup here.
    /// </summary>
    internal static unsafe void DestroyLayerRange(std.BrushLayerVector* a, mipl.LayerEntry* A_0, mipl.LayerEntry* A_1)
    {
    }

    internal static unsafe mipl.LayerEntry* MoveLayerEntry(mipl.LayerEntry* _Val) => _Val;

    internal static unsafe mipl.LayerEntry* PassLayerEntry(mipl.LayerEntry* _Arg) => _Arg;

    internal static unsafe mipl.LayerEntry* ReturnLayerEntry(mipl.LayerEntry* _Arg) => _Arg;

    /// <summary>
    /// Same pass-through placement overload, selected by the ScopeC tag.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeC.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeC.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Treats both image-data objects as image sources with the same layout and swaps them through
    /// SwapImageSource.
    /// </summary>
    internal static unsafe void SwapImageData(std.NativeImageData* a, std.NativeImageData* _Other)
    {
        SwapImageSource((std.NativeImageSource*)a, (std.NativeImageSource*)_Other);
    }

    /// <summary>
    /// Swaps two image slots through a temporary, moving the whole 64-bit address.
    /// </summary>
    internal static unsafe void SwapNativeImageSlots(mipl.NativeImage** _Left, mipl.NativeImage** _Right)
    {
        mipl.NativeImage* _Left2 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = _Left2;
    }

    internal static unsafe mipl.NativeImage** ForwardNativeImageSlot(mipl.NativeImage** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeD.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeD.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Constant false, marshaled as a one-byte bool.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReturnsFalse()
    {
        return false;
    }

    /// <summary>
    /// Reinterprets the wrapper as its allocation base and destroys that base, which is all the
    /// wrapper contains.
    /// </summary>
    internal static unsafe void DestroyWrapAlloc(std.WrapAllocA* a)
    {
        DestroyAllocBase((std.AllocBaseA*)a);
    }

    internal static unsafe void DestroyAllocBaseWrapper(std.AllocBaseA* a)
    {
        DestroyAllocBase(a);
    }

    /// <summary>
    /// The identity check matters: destroying a first would release what _Right shares before it
    /// could be copied. Otherwise the old contents are destroyed and then replaced with a copy of
    /// _Right.
    /// </summary>
    internal static unsafe std.WrapAllocA* AssignWrapAlloc(std.WrapAllocA* a, std.WrapAllocA* _Right)
    {
        if (a != _Right)
        {
            DestroyAllocBase((std.AllocBaseA*)a);
            CopyAllocBase((std.AllocBaseA*)a, (std.AllocBaseA*)_Right);
        }
        return a;
    }

    /// <summary>
    /// Self-assignment returns at once; otherwise the old string is destroyed before the copy so
    /// its storage is released first.
    /// </summary>
    internal static unsafe std.NativeString* AssignNativeString(std.NativeString* a, std.NativeString* _Right)
    {
        if (a == _Right)
        {
            return a;
        }
        DestroyNativeString(a);
        CopyNativeString(a, _Right);
        return a;
    }

    internal static unsafe std.WrapAllocA* ForwardWrapAlloc(std.WrapAllocA* _Val) => _Val;

    internal static unsafe std.WrapAllocA* PassWrapAlloc(std.WrapAllocA* _Arg) => _Arg;

    internal static unsafe std.NativeString* ForwardNativeString(std.NativeString* _Val) => _Val;

    /// <summary>
    /// Stateless allocators have nothing to exchange.
    /// </summary>
    internal static unsafe void SwapEmptyAllocators(std.EmptyAllocator* _Left, std.EmptyAllocator* _Right)
    {
    }

    /// <summary>
    /// Returns a without copying from A_0, because the counter type carries no state that this
    /// assignment copies.
    /// </summary>
    [SpecialName]
    internal static unsafe std.AtomicCounter* AssignAtomicCounter(std.AtomicCounter* a, std.AtomicCounter* A_0) => a;

    /// <summary>
    /// Runs no per-member cleanup; when _Dealloc is true it also frees the 16-byte object through
    /// the sized delete, and when false it leaves the memory to the caller.
    /// </summary>
    internal static unsafe void DestroyRefCountBase(std.RefCountBase* a, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete((void*)a, 16ul);
        }
    }

    internal static unsafe std.RefCountHolder* ForwardRefCountHolder(std.RefCountHolder* a) => a;

    internal static unsafe uint* ForwardCounter(uint* _Arg) => _Arg;

    /// <summary>
    /// Pass-through placement overload for the ScopeE tag; the size is ignored.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeE.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeE.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeF.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeF.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Zeroes the slot so the pointer wrapper starts empty.
    /// </summary>
    internal static unsafe std.RangeBufferPtr* InitRangeBufferPtr(std.RangeBufferPtr* a)
    {
        *(long*)a = 0L;
        return a;
    }

    /// <summary>
    /// Takes _Right's address, clears _Right, installs the address in a, then frees a's previous
    /// buffer. Example: a holds X and _Right holds Y, leaving a with Y, _Right empty and X freed;
    /// when a and _Right are the same object nothing changes.
    /// </summary>
    internal static unsafe std.RangeBufferPtr* MoveAssignRangeBufferPtr(std.RangeBufferPtr* a, std.RangeBufferPtr* _Right)
    {
        if (a != _Right)
        {
            mipl.RangeBuffer* ptr;
            mipl.RangeBuffer* ptr2 = *(mipl.RangeBuffer**)_Right;
            *(long*)_Right = 0L;
            ptr = *(mipl.RangeBuffer**)a;
            *(mipl.RangeBuffer**)a = ptr2;
            if (ptr != null)
            {
                FreeBlock(ptr);
            }
        }
        return a;
    }

    /// <summary>
    /// Passes all three arguments through to CopyPackedRange unchanged.
    /// </summary>
    internal static unsafe void CopyPackedVectorToRange(mipl.PackedVector* src, mipl.RangeBuffer* dst, ulong size) => CopyPackedRange(src, dst, size);

    /// <summary>
    /// Zeroes the first eight bytes so the storage owns no buffer; the tag argument only selects
    /// this overload.
    /// </summary>
    internal static unsafe std.RangeBufferStorage* InitRangeBufferStorage(std.RangeBufferStorage* a, std._Zero_then_variadic_args_t A_0)
    {
        *(long*)a = 0L;
        return a;
    }

    internal static unsafe std.RangeBufferPtr* ForwardRangeBufferPtr(std.RangeBufferPtr* _Val) => _Val;

    /// <summary>
    /// Stores first and frees after, as in the packed-block reset; a null old value skips
    /// FreeBlock.
    /// </summary>
    internal static unsafe void ResetRangeBufferPtr(std.RangeBufferPtr* a, mipl.RangeBuffer* _Ptr)
    {
        mipl.RangeBuffer* ptr = *(mipl.RangeBuffer**)a;
        *(mipl.RangeBuffer**)a = _Ptr;
        if (ptr != null)
        {
            FreeBlock(ptr);
        }
    }

    internal static unsafe std.RangeBufferAlloc* ForwardRangeBufferAlloc(std.RangeBufferAlloc* _Arg) => _Arg;

    /// <summary>
    /// Returns the buffer and zeroes the slot, so the caller now owns it and the wrapper's later
    /// cleanup frees nothing.
    /// </summary>
    internal static unsafe mipl.RangeBuffer* ReleaseRangeBuffer(std.RangeBufferPtr* a)
    {
        mipl.RangeBuffer* ptr = *(mipl.RangeBuffer**)a;
        *(long*)a = 0L;
        return ptr;
    }

    /// <summary>
    /// Returns the old address after copying the new one in; the source slot stays as it was.
    /// </summary>
    internal static unsafe mipl.RangeBuffer* ExchangeRangeBuffer(mipl.RangeBuffer** _Val, mipl.RangeBuffer** _New_val)
    {
        long ptr = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.RangeBuffer*)ptr;
    }

    /// <summary>
    /// Accepts the new value from an untyped slot, for example a null pointer variable that empties
    /// *_Val.
    /// </summary>
    internal static unsafe mipl.RangeBuffer* ExchangeRangeBufferWithNull(mipl.RangeBuffer** _Val, void** _New_val)
    {
        long a = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.RangeBuffer*)a;
    }

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeG.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeG.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeH.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeH.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Uses C roundf, which rounds halfway cases away from zero: 2.5 becomes 3 and -2.5 becomes -3.
    /// </summary>
    internal static float round(float _Xx) => roundf(_Xx);

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeI.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeI.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Two iterators are equal only when their node addresses match; only the first eight bytes of
    /// each are compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreListIteratorsEqual(std.ListIterator* a, std.ListIterator* _Right) => *(long*)a == *(long*)_Right;

    /// <summary>
    /// The element value is read at a fixed 16-byte offset from the node's start, so a node at 1000
    /// yields its value at 1016.
    /// </summary>
    internal static unsafe std.NativeToolRender* GetNodeToolRender(std.ListNodeRef* a) => (std.NativeToolRender*)(*(long*)a + 16L);

    /// <summary>
    /// Copies the list's first eight bytes into b and returns b, so the reference starts at
    /// whatever node that field points to.
    /// </summary>
    internal static unsafe std.ListNodeRef* GetListHead(std.ListStorage* a, std.ListNodeRef* b)
    {
        *(long*)b = *(long*)a;
        return b;
    }

    /// <summary>
    /// Node release is done by DestroyListNodes; this only forwards the list.
    /// </summary>
    internal static unsafe void DestroyListStorage(std.ListStorage* a)
    {
        DestroyListNodes(a);
    }

    /// <summary>
    /// Keeps only the node address; the header argument is ignored.
    /// </summary>
    internal static unsafe std.ListNodeRef* InitListNodeRef(std.ListNodeRef* a, std.ListNode* A_0, std.ListHeader* A_1)
    {
        *(std.ListNode**)a = A_0;
        return a;
    }

    /// <summary>
    /// Same 16-byte offset as GetNodeToolRender, reached through an iterator that holds the node
    /// address.
    /// </summary>
    internal static unsafe std.NativeToolRender* GetIteratorToolRender(std.ListIterator* a) => (std.NativeToolRender*)(*(long*)a + 16L);

    internal static unsafe std.ListIterator* InitListIterator(std.ListIterator* a, std.ListNode* _Pnode, std.ListHeader* _Plist)
    {
        *(std.ListNode**)a = _Pnode;
        return a;
    }

    /// <summary>
    /// Frees exactly one 48-byte node; the allocator argument is unused.
    /// </summary>
    internal static unsafe void DeleteListNode(std.ListNodeAllocator* _Al, std.ListNode* _Ptr)
    {
        FreeSized(_Ptr, 48ul);
    }

    internal static unsafe std.ListNodeAllocator* GetListNodeAllocator(std.ListStorage* a) => (std.ListNodeAllocator*)a;

    internal static unsafe void DestroyListNodeSlot(std.ListNode** _Obj)
    {
    }

    internal static unsafe std.NativeToolRender* ForwardToolRender(std.NativeToolRender* _Val) => _Val;

    internal static unsafe std.ListNodeAllocator* GetBaseNodeAllocator(std.ListAllocatorBase* a) => (std.ListNodeAllocator*)a;

    /// <summary>
    /// Frees a block of _Count nodes at 48 bytes each, so 3 nodes release 144 bytes.
    /// </summary>
    internal static unsafe void DeallocateListNodes(std.ListNodeAllocator* _Al, std.ListNode* _Ptr, ulong _Count)
    {
        FreeSized(_Ptr, _Count * 48ul);
    }

    /// <summary>
    /// Same sized free as DeallocateListNodes, called through the list's allocator view.
    /// </summary>
    internal static unsafe void ReleaseListNodes(std.ListNodeAllocator* a, std.ListNode* _Ptr, ulong _Count)
    {
        FreeSized(_Ptr, _Count * 48ul);
    }

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeJ.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeJ.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// fgetc returns -1 for end of file or an error, in which case *_Byte is left untouched and
    /// false comes back. Any other result is a 0 to 255 value truncated into sbyte, so 200 is
    /// stored as -56.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryReadByte(sbyte* _Byte, _iobuf* _File)
    {
        int num = fgetc(_File);
        if (num == -1)
        {
            return false;
        }
        *_Byte = (sbyte)num;
        return true;
    }

    /// <summary>
    /// fputc reports failure as -1; any other return counts as success, and the flag is marshaled
    /// as one byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryWriteByte(sbyte _Byte, _iobuf* _File)
    {
        int a;
        if (fputc(_Byte, _File) == -1)
        {
            a = 0;
        }
        else
        {
            a = 1;
        }
        return (byte)a != 0;
    }

    /// <summary>
    /// The byte is cast to unsigned before ungetc so that a stored -1 is pushed back as 255 rather
    /// than passed as the -1 that ungetc treats as failure.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryUnreadByte(sbyte* _Byte, _iobuf* _File)
    {
        int a;
        if (ungetc((byte)(*_Byte), _File) == -1)
        {
            a = 0;
        }
        else
        {
            a = 1;
        }
        return (byte)a != 0;
    }

    internal static unsafe sbyte* DereferenceCharSlot(sbyte** _Val) => *_Val;

    /// <summary>
    /// The first eight bytes of the profile file hold the address of its character buffer.
    /// </summary>
    internal static unsafe std.CharVector* GetProfileFileBuffer(std.NativeProfileFile* a)
    {
        return *(std.CharVector**)a;
    }

    /// <summary>
    /// Returns the buffer's first field, which is its data pointer; a null vector yields whatever
    /// that field holds.
    /// </summary>
    internal static unsafe sbyte* GetCharBufferData(std.CharVector* a) => *(sbyte**)a;

    internal static unsafe sbyte* GetToolRenderData(std.NativeToolRender* a) => GetVectorData((std.VectorData*)a);

    /// <summary>
    /// Stores the facet address without touching any previous value.
    /// </summary>
    internal static unsafe std.FacetPtr* InitFacetPtr(std.FacetPtr* a, std._Facet_base* _Ptr)
    {
        *(std._Facet_base**)a = _Ptr;
        return a;
    }

    internal static unsafe sbyte* ForwardChars(sbyte* _Ptr) => _Ptr;

    internal static unsafe sbyte* PassChars(sbyte* _Val) => _Val;

    internal static unsafe sbyte* ReturnChars(sbyte* _Arg) => _Arg;

    internal static unsafe std.CharVector* ForwardCharVector(std.CharVector* _Val) => _Val;

    internal static unsafe std.NativeProfileFile* ForwardProfileFile(std.NativeProfileFile* _Arg) => _Arg;

    internal static unsafe std.CharVector* GetCharVector(std.CharVectorPtr* a) => *(std.CharVector**)a;

    /// <summary>
    /// Gives up the facet: returns the stored address and zeroes the slot so the holder no longer
    /// refers to it.
    /// </summary>
    internal static unsafe std._Facet_base* ReleaseFacet(std.FacetPtr* a)
    {
        std._Facet_base* ptr = *(std._Facet_base**)a;
        *(long*)a = 0L;
        return ptr;
    }

    internal static unsafe sbyte* GetToolRenderChars(std.NativeToolRender* a) => GetVectorData((std.VectorData*)a);

    /// <summary>
    /// Maps the end-of-file value -1 to 0 and passes everything else through: -1 becomes 0 and 65
    /// stays 65.
    /// </summary>
    internal static int NormalizeEof(int _Meta)
    {
        int ptr;
        if (_Meta == -1)
        {
            ptr = 0;
        }
        else
        {
            ptr = _Meta;
        }
        return ptr;
    }

    /// <summary>
    /// Widening through byte keeps char values non-negative, so sbyte -1 becomes 255 and cannot be
    /// mistaken for the -1 end-of-file value.
    /// </summary>
    internal static int ToUnsignedChar(sbyte _Ch) => (byte)_Ch;

    /// <summary>
    /// Keeps only the low eight bits, so 255 turns back into -1.
    /// </summary>
    internal static sbyte ToChar(int _Meta) => (sbyte)_Meta;

    /// <summary>
    /// Copies the facet address from b; b's slot keeps its value.
    /// </summary>
    internal static unsafe std.FacetHolder* InitFacetHolder(std.FacetHolder* a, std._Zero_then_variadic_args_t __unnamed000, std._Facet_base** b)
    {
        *(long*)a = *(long*)b;
        return a;
    }

    internal static unsafe sbyte* DereferenceChars(sbyte** _It) => *_It;

    internal static unsafe void DestroyCharRange(sbyte* _First, sbyte* _Last, std.CharAllocator* _Al)
    {
    }

    internal static unsafe void DestroyCharVector(std.CharVector* _Obj)
    {
        DestroyCharVectorContents(_Obj);
    }

    /// <summary>
    /// Returns the previous facet and writes the new address, which may come from a null pointer
    /// variable.
    /// </summary>
    internal static unsafe std._Facet_base* ExchangeFacet(std._Facet_base** _Val, void** _New_val)
    {
        long ptr = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std._Facet_base*)ptr;
    }

    internal static unsafe std.CharTypeFacet* ForwardCharTypeFacet(std.CharTypeFacet* _Val) => _Val;

    internal static unsafe std.PunctFacet* ForwardPunctFacet(std.PunctFacet* _Val) => _Val;

    internal static unsafe std.FacetGuard* AsFacetGuard(std.FacetHolder* a) => (std.FacetGuard*)a;

    internal static unsafe std.CharAllocator* GetCharAllocator(std.CharVector* a) => (std.CharAllocator*)a;

    internal static unsafe void DestroyCharVectorRange(std.CharVector* a, sbyte* A_0, sbyte* A_1)
    {
    }

    /// <summary>
    /// Always destroys the contents; frees the 24-byte vector object itself only when bit 0 of A_0
    /// is set, and returns a in either case. Flag 1 releases both, flag 0 only the contents.
    /// </summary>
    internal static unsafe void* DeleteCharVector(std.CharVector* a, uint A_0)
    {
        DestroyCharVectorContents(a);
        if ((A_0 & 1u) != 0u)
        {
            delete((void*)a, 24ul);
        }
        return a;
    }

    internal static unsafe std._Facet_base** ForwardFacetSlot(std._Facet_base** _Arg) => _Arg;

    internal static unsafe sbyte** ForwardCharSlot(sbyte** _Arg) => _Arg;

    /// <summary>
    /// Moves the bytes with MoveChars and returns the end of the written range: copying 5 chars to
    /// D returns D + 5. The allocator is unused.
    /// </summary>
    internal static unsafe sbyte* CopyChars(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.CharAllocator* _Al)
    {
        MoveChars(_First, _Last, _Dest);
        return (sbyte*)((nint)_Last - (nint)_First + (nint)_Dest);
    }

    internal static unsafe void DestroyIteratorGuard(std.IteratorGuard* a)
    {
    }

    internal static unsafe std.CharAllocator* GetVectorBaseAllocator(std.CharVectorBase* _Arg) => (std.CharAllocator*)_Arg;

    /// <summary>
    /// Fixed limit of 2^63 - 1 elements, whatever the vector holds.
    /// </summary>
    internal static unsafe ulong GetCharVectorMaxSize(std.CharVector* a) => 9223372036854775807ul;

    internal static unsafe void ClearCharVector(std.CharVector* a) => DestroyCharVectorContents(a);

    internal static unsafe std.CharAllocator* GetCharVectorAllocator(std.CharVector* a) => (std.CharAllocator*)a;

    internal static unsafe sbyte* ForwardCharPointer(sbyte* _Arg) => _Arg;

    /// <summary>
    /// Copies one char from a into _Ptr; the allocator is not used.
    /// </summary>
    internal static unsafe void ConstructChar(std.CharAllocator* __unnamed000, sbyte* _Ptr, sbyte* a) => *_Ptr = *a;

    internal static unsafe std.CharAllocator* GetBaseCharAllocator(std.CharVectorBase* _Arg) => (std.CharAllocator*)_Arg;

    /// <summary>
    /// Copies one char into _Location and returns that address.
    /// </summary>
    internal static unsafe sbyte* PlaceChar(sbyte* _Location, sbyte* a)
    {
        *_Location = *a;
        return _Location;
    }

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeK.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeK.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// Reads the profile address from the wrapper's first slot with no null check.
    /// </summary>
    internal static unsafe mipl.ColorProfile* GetColorProfile(std.NativeColorProfile* a) => *(mipl.ColorProfile**)a;

    internal static unsafe std.ProfileIterator* ForwardProfileIterator(std.ProfileIterator* _It) => _It;

    internal static unsafe void DestroyProfileRange(std.ProfileIterator* _First, std.ProfileIterator* _Last)
    {
    }

    /// <summary>
    /// Equality is decided by IteratorsEqual; this only forwards both iterators.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreProfileIteratorsEqual(std.ProfileIterator* _Left, std.ProfileIterator* _Right) => IteratorsEqual(_Left, _Right);

    internal static unsafe std.ProfileIterator* PassProfileIterator(std.ProfileIterator* _Arg) => _Arg;

    internal static unsafe mipl.Blob* ForwardBlob(mipl.Blob* _Arg) => _Arg;

    internal static unsafe mipl.ColorProfile* ForwardProfile(mipl.ColorProfile* _Val) => _Val;

    /// <summary>
    /// Advances the iterator in place and returns it, so the caller sees the moved position.
    /// </summary>
    internal static unsafe std.ProfileIterator* IncrementProfileIterator(std.ProfileIterator* a)
    {
        AdvanceProfileIterator(a);
        return a;
    }

    internal static unsafe std.CharAllocator* ForwardCharAllocator(std.CharAllocator* _Arg) => _Arg;

    /// <summary>
    /// Builds the profile in the given storage from the blob, through ColorProfileConstructor.
    /// </summary>
    internal static unsafe void LoadColorProfile(mipl.ColorProfile* _Obj, mipl.Blob* a)
    {
        ColorProfileConstructor(_Obj, a);
    }

    internal static unsafe void DestroyColorProfile(mipl.ColorProfile* _Obj)
    {
        ColorProfileDestructor(_Obj);
    }

    /// <summary>
    /// Releases the held memory through ReleaseNative when the slot is non-null; the slot is not
    /// cleared afterward.
    /// </summary>
    internal static unsafe void FreeMallocPtr(std.MallocPtr* a)
    {
        void* ptr = *(void**)a;
        if (ptr != null)
        {
            ReleaseNative(ptr);
        }
    }

    /// <summary>
    /// Always runs the profile destructor; frees the 80-byte object only when bit 0 of A_0 is set,
    /// then returns a.
    /// </summary>
    internal static unsafe void* DeleteColorProfile(mipl.ColorProfile* a, uint A_0)
    {
        ColorProfileDestructor(a);
        if ((A_0 & 1u) != 0u)
        {
            delete((void*)a, 80ul);
        }
        return a;
    }

    /// <summary>
    /// Builds a profile at _Location from the blob and returns whatever the constructor returns.
    /// </summary>
    internal static unsafe mipl.ColorProfile* ConstructColorProfileAt(mipl.ColorProfile* _Location, mipl.Blob* a) => ColorProfileConstructor(_Location, a);

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeL.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    /// <summary>
    /// The string constructor takes an int length, so counts above 2147483647 are rejected before
    /// the cast could wrap to a negative value. It reads exactly _count UTF-16 chars from _src and
    /// needs no terminator.
    /// </summary>
    internal static unsafe string ToManagedString(char* _src, ulong _count)
    {
        if (_count > 2147483647ul)
        {
            throw new ArgumentOutOfRangeException("Size of string exceeds INT_MAX.");
        }
        return new string(_src, 0, (int)_count);
    }

    /// <summary>
    /// The char* string constructor reads up to the first null char, so the native string must be
    /// terminated.
    /// </summary>
    internal static unsafe string NativeStringToManaged(std.NativeString* value) => new string(GetNativeStringChars((std.NativeStringData*)value));

    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeM.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeM.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// RLE and LZV map directly; every other value, including undefined ones, becomes None.
    /// </summary>
    internal static mipl.CompressionType ToCompressionType(ExportCompressionTypeEnum compression) => compression switch
    {
        ExportCompressionTypeEnum.RLE => mipl.CompressionType.RLE,
        ExportCompressionTypeEnum.LZV => mipl.CompressionType.LZV,
        _ => mipl.CompressionType.None,
    };

    /// <summary>
    /// TIF and TIFF both map to TIFF, and any unlisted value also falls back to TIFF.
    /// </summary>
    internal static mipl.ExportFileType ToExportFileType(ExportFileTypeEnum filetype) => filetype switch
    {
        ExportFileTypeEnum.GIF => mipl.ExportFileType.GIF,
        ExportFileTypeEnum.JPEG => mipl.ExportFileType.JPEG,
        ExportFileTypeEnum.JPG => mipl.ExportFileType.JPG,
        ExportFileTypeEnum.JP2 => mipl.ExportFileType.JP2,
        ExportFileTypeEnum.PDF => mipl.ExportFileType.PDF,
        ExportFileTypeEnum.PNG => mipl.ExportFileType.PNG,
        ExportFileTypeEnum.PSD => mipl.ExportFileType.PSD,
        ExportFileTypeEnum.TIF or ExportFileTypeEnum.TIFF => mipl.ExportFileType.TIFF,
        ExportFileTypeEnum.DNG => mipl.ExportFileType.DNG,
        _ => mipl.ExportFileType.TIFF,
    };

    /// <summary>
    /// Only DPC keeps centimeters; every other value becomes DPI.
    /// </summary>
    internal static mipl.ResolutionUnits ToResolutionUnits(ResolutionUnitsEnum units) => units == ResolutionUnitsEnum.DPC ? mipl.ResolutionUnits.DPC : mipl.ResolutionUnits.DPI;

    internal static unsafe mipl.NativeImage* GetNativeImage(std.NativeImageData* a) => *(mipl.NativeImage**)a;

    internal static unsafe mipl.HistogramData* GetHeldHistogramData(std.HistogramDataHolder* a) => *(mipl.HistogramData**)a;

    internal static unsafe void DestroyStringPairVector(std.StringPairVector* a)
    {
        DestroyStringPairs(a);
    }

    /// <summary>
    /// A self-assignment returns early, because releasing a's storage first would destroy the
    /// source. Otherwise the old storage goes through ReleaseNative before CopyToolRender fills a
    /// again.
    /// </summary>
    internal static unsafe std.NativeToolRender* AssignToolRender(std.NativeToolRender* a, std.NativeToolRender* _Right)
    {
        if (a == _Right)
        {
            return a;
        }
        ReleaseNative(a);
        CopyToolRender(a, _Right);
        return a;
    }

    internal static unsafe std.ConstructArgs* ForwardConstructArgs(std.ConstructArgs* _Arg) => _Arg;

    internal static unsafe void SwapCharAllocators(std.CharAllocator* _Left, std.CharAllocator* _Right)
    {
    }

    internal static unsafe mipl.HistogramData* GetSharedHistogramData(std.SharedHistogramData* a) => *(mipl.HistogramData**)a;

    /// <summary>
    /// Reinterprets both profiles as their storage and exchanges them with SwapProfileStorage.
    /// </summary>
    internal static unsafe void SwapColorProfiles(std.NativeColorProfile* a, std.NativeColorProfile* _Other)
    {
        SwapProfileStorage((std.ProfileStorage*)a, (std.ProfileStorage*)_Other);
    }

    /// <summary>
    /// Copies the 64-bit element address from a into _Obj.
    /// </summary>
    internal static unsafe void CopyPairSlot(std.PairElement** _Obj, std.PairElement** a)
    {
        *(long*)_Obj = *(long*)a;
    }

    /// <summary>
    /// Frees one 32-byte pair element; the allocator is unused.
    /// </summary>
    internal static unsafe void DeletePairElement(std.PairAllocator* _Al, std.PairElement* _Ptr)
    {
        FreeSized(_Ptr, 32ul);
    }

    /// <summary>
    /// 576460752303423487 is 2^59 - 1, the largest count whose size at 32 bytes each still fits in
    /// 64 bits, so larger requests reach ThrowBadArrayLength instead of a wrapped byte count.
    /// </summary>
    internal static unsafe std.PairElement* AllocatePairElements(std.PairAllocator* a, ulong _Count)
    {
        if (_Count > 576460752303423487ul)
        {
            ThrowBadArrayLength();
        }
        return (std.PairElement*)AllocateBytes(_Count * 32ul);
    }

    internal static unsafe std.PairAllocator* ForwardPairAllocator(std.PairAllocator* a) => a;

    internal static unsafe std.PairAllocator* GetPairAllocator(std.StringPairVector* a) => (std.PairAllocator*)a;

    /// <summary>
    /// Same 2^59 - 1 limit that AllocatePairElements checks.
    /// </summary>
    internal static unsafe ulong GetPairVectorMaxSize(std.StringPairVector* a) => 576460752303423487ul;

    internal static unsafe std.NativeImageData* ForwardImageData(std.NativeImageData* _Val) => _Val;

    /// <summary>
    /// Builds the image data in place with ImageDataConstructor; the allocator is ignored.
    /// </summary>
    internal static unsafe void ConstructImageData(std.PairAllocator* __unnamed000, std.NativeImageData* _Ptr, std.ConstructArgs* a) => ImageDataConstructor(_Ptr, a);

    internal static unsafe std.PairElement** ForwardPairSlot(std.PairElement** _Val) => _Val;

    internal static unsafe std.PairElement** PassPairSlot(std.PairElement** _Arg) => _Arg;

    /// <summary>
    /// Writes the element address into _Location and returns that location.
    /// </summary>
    internal static unsafe std.PairElement** PlacePairSlot(std.PairElement** _Location, std.PairElement** a)
    {
        *(long*)_Location = *(long*)a;
        return _Location;
    }

    internal static unsafe void DestroyPairSlot(std.PairElement** _Obj)
    {
    }

    internal static unsafe void AssignPairSlot(std.PairElement** _Obj, std.PairElement** a)
    {
        *(long*)_Obj = *(long*)a;
    }

    internal static unsafe void SwapColorProfileSlots(mipl.ColorProfile** _Left, mipl.ColorProfile** _Right)
    {
        mipl.ColorProfile* _Left2 = *_Left;
        *(long*)_Left = *(long*)_Right;
        *_Right = _Left2;
    }

    internal static unsafe std.PairAllocator* GetPairBaseAllocator(std.PairVectorBase* a) => (std.PairAllocator*)a;

    internal static unsafe ulong GetPairAllocatorMaxSize(std.PairAllocator* A_0) => 576460752303423487ul;

    /// <summary>
    /// Frees _Count elements at 32 bytes each, so 4 elements release 128 bytes.
    /// </summary>
    internal static unsafe void DeallocatePairElements(std.PairAllocator* _Al, std.PairElement* _Ptr, ulong _Count)
    {
        FreeSized(_Ptr, _Count * 32ul);
    }

    internal static unsafe std.PairAllocator* GetPairVectorAllocator(std.StringPairVector* a) => (std.PairAllocator*)a;

    internal static unsafe std.PairElement** ReturnPairSlot(std.PairElement** _Arg) => _Arg;

    internal static unsafe std.PairElement** StorePairSlot(std.PairElement** _Location, std.PairElement** a)
    {
        *(long*)_Location = *(long*)a;
        return _Location;
    }

    internal static unsafe mipl.ColorProfile** ForwardColorProfileSlot(mipl.ColorProfile** _Arg) => _Arg;

    internal static unsafe std.PairAllocator* GetPairStorageAllocator(std.PairVectorBase* a) => (std.PairAllocator*)a;

    internal static unsafe void ReleasePairElements(std.PairAllocator* a, std.PairElement* _Ptr, ulong _Count)
    {
        FreeSized(_Ptr, _Count * 32ul);
    }

    /// <summary>
    /// Pass-through placement overload for the ScopeN tag; ownership stays with the caller.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, ScopeN.__clr_placement_new_t __unnamed002)
    {
        return _Where;
    }

    internal static unsafe void delete(void* A_0, void* A_1, ScopeN.__clr_placement_new_t A_2)
    {
    }

    /// <summary>
    /// The path object is read as its native string at the same address; nothing is copied.
    /// </summary>
    internal static unsafe std.NativeString* GetPathString(std.filesystem.PathPointer* a) => (std.NativeString*)a;

    /// <summary>
    /// True when the optional task's first slot is zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsTaskEmpty(std.OptionalTask* _Left, void* __unnamed001) => *(long*)_Left == 0L;

    /// <summary>
    /// Reports true only when the shared holder's pointer slot is non-zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasToolRender(std.SharedToolRender* a)
    {
        byte b;
        if (*(long*)a == 0L)
        {
            b = 0;
        }
        else
        {
            b = 1;
        }
        byte num = b;
        return num != 0;
    }

    /// <summary>
    /// Returns the held address without checking it; call HasToolRender first when it may be empty.
    /// </summary>
    internal static unsafe std.NativeToolRender* GetToolRender(std.SharedToolRender* a) => *(std.NativeToolRender**)a;
}
