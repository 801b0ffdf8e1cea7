internal partial class Module1 {
    /// <summary>
    /// Returns the pointer that was in *_Val and puts the pointer read from *_New_val in its place.
    /// *_New_val is only read, so afterwards both slots hold the same address.
    /// </summary>
    internal unsafe static global::std.aqv* ExchangeAqvPointer(global::std.aqv** _Val, global::std.aqv** _New_val) {
        long result = default(long);
        // The old pointer is saved as a 64-bit integer before *_Val is overwritten. Swapping these
        // two steps would return the new pointer instead of the previous one.
        result = (long)(*_Val);
        *_Val = *_New_val;
        return (global::std.aqv*)result;
    }
    /// <summary>
    /// Neither the slot nor the object it points to is touched here. ReleaseAqwPointerSlot,
    /// ReleaseAqyPointerSlot, ReleaseCharPointerSlot and ReleaseSbytePointerSlot have the same
    /// empty body.
    /// </summary>
    internal unsafe static void ReleaseAqvPointerSlot(global::std.aqv** _Obj) {
    }
    /// <summary>
    /// Returns its argument unchanged. Every single-argument Pass... and Forward... helper in this
    /// class has this shape: no memory is read or written and only the static pointer type is kept.
    /// </summary>
    internal unsafe static global::mipl.Person** PassPersonPointerRef(global::mipl.Person** _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.AIMaskingObject** PassMaskingObjectRef(global::mipl.AIMaskingObject** _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.AIMaskingObject* PassMaskingObjectPtr(global::mipl.AIMaskingObject* _Val) {
        return _Val;
    }
    internal unsafe static global::mipl.AIMaskingObject* ForwardMaskingObjectPtr(global::mipl.AIMaskingObject* _Ptr) {
        return _Ptr;
    }
    internal unsafe static global::std.NativeToolRender** PassGnRef(global::std.NativeToolRender** _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.Parameter** PassParameterRef(global::mipl.Parameter** _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Same read-then-write swap as ExchangeAqvPointer, applied to an aqw slot. The returned
    /// pointer is the one held before the call.
    /// </summary>
    internal unsafe static global::std.aqw* ExchangeAqwPointer(global::std.aqw** _Val, global::std.aqw** _New_val) {
        long result = default(long);
        result = (long)(*_Val);
        *_Val = *_New_val;
        return (global::std.aqw*)result;
    }
    internal unsafe static void ReleaseAqwPointerSlot(global::std.aqw** _Obj) {
    }
    internal unsafe static global::std.ani* PassAniPtr(global::std.ani* _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.aqy* PassAqyPtr(global::std.aqy* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// The ake argument is not read. _Ptr and _1 go to wqt unchanged, so whatever *_Ptr ends up
    /// holding is decided there.
    /// </summary>
    internal unsafe static void ConstructAqyElement(global::std.ake* _, global::std.aqy* _Ptr, global::std.aqy* _1) {
        wqt(_Ptr, _1);
    }
    internal unsafe static byte** PassBytePointerRef(byte** _Arg) {
        return _Arg;
    }
    internal unsafe static byte* PassBytePtr(byte* _Val) {
        return _Val;
    }
    /// <summary>
    /// The count arrives through a pointer and is read once into num. The value that passes the
    /// bound check is therefore the same value that is multiplied. AllocateVoidPointerRange does
    /// the same work with the count passed by value.
    /// </summary>
    internal unsafe static void** AllocateVoidPointerArray(global::std.alo* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        // Count above 2305843009213693951 (the largest value that times 8 fits in 64 bits) goes to
        // ThrowBadArrayLength() before multiplying, so num * 8 cannot wrap to a small size and yield an undersized
        // block.
        if (num > 2305843009213693951uL) {
            ThrowBadArrayLength();
        }
        return (void**)AllocateBytes(num * 8);
    }
    internal unsafe static void** PassVoidPointerRef(void** _Ptr) {
        return _Ptr;
    }
    internal unsafe static void** PassVoidPointerPtr(void** _Val) {
        return _Val;
    }
    internal unsafe static float* PassFloatPtr(float* _Ptr) {
        return _Ptr;
    }
    internal unsafe static float* ForwardFloatPtr(float* _Val) {
        return _Val;
    }
    internal unsafe static global::mipl.ManagedSlot* PassManagedSlotPtr(global::mipl.ManagedSlot* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// The arl argument is not read. The element goes to wuz with 0, the same call that
    /// ClearManagedSlot makes for a single slot.
    /// </summary>
    internal unsafe static void ClearManagedSlotElement(global::std.arl* _, global::mipl.ManagedSlot* _Ptr) {
        wuz(_Ptr, 0u);
    }
    internal unsafe static global::std.im* PassImPtr(global::std.im* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// Runs vpa on the element in place and frees no memory. DestroyImAndFree makes the same vpa
    /// call and then can also release the 24-byte block.
    /// </summary>
    internal unsafe static void DestroyImElement(global::std.aja* _, global::std.im* _Ptr) {
        vpa(_Ptr);
    }
    internal unsafe static global::std._Zero_then_variadic_args_t* PassZeroArgTagPtr(global::std._Zero_then_variadic_args_t* _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.Person* PassPersonPtr(global::mipl.Person* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// Runs wrc on the Person in place without freeing it. DestroyPersonSlot and
    /// DestroyPersonAndFree make the same call.
    /// </summary>
    internal unsafe static void DestroyPersonElement(global::std.ajr* _, global::mipl.Person* _Ptr) {
        wrc(_Ptr);
    }
    internal unsafe static global::std.NativeToolRender* PassGnPtr(global::std.NativeToolRender* _Ptr) {
        return _Ptr;
    }
    internal unsafe static global::mipl.Parameter* PassParameterPtr(global::mipl.Parameter* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// Runs afhh on the Parameter in place without freeing it. DestroyParameterSlot and
    /// DestroyParameterAndFree make the same call.
    /// </summary>
    internal unsafe static void DestroyParameterElement(global::std.ajy* _, global::mipl.Parameter* _Ptr) {
        afhh(_Ptr);
    }
    internal unsafe static global::std.ani* ForwardAniPtr(global::std.ani* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Copies the pointer stored in *_Val into *_Location, not the characters behind it. It returns
    /// _Location so the call can be chained. AssignSbytePointer does the same for sbyte pointers.
    /// </summary>
    internal unsafe static char** AssignCharPointer(char** _Location, char** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static sbyte** AssignSbytePointer(sbyte** _Location, sbyte** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static global::std.NativePersonsList* PassJgPtr(global::std.NativePersonsList* _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.NativeAiMaskingResult* PassJfPtr(global::std.NativeAiMaskingResult* _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.PresetInfo* PassPresetInfoPtr(global::mipl.PresetInfo* _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.StateInfo* PassStateInfoPtr(global::mipl.StateInfo* _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.NativeHistogramData* PassJdPtr(global::std.NativeHistogramData* _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.RenderedData* PassRenderedDataPtr(global::mipl.RenderedData* _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.NativeDetectionResult* PassJePtr(global::std.NativeDetectionResult* _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.RawRender.AdditionalImages* PassAdditionalImagesPtr(global::mipl.RawRender.AdditionalImages* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// 1152921504606846975 is 2^60 - 1, and times 16 that gives 2^64 - 16, the largest multiple of
    /// 16 that fits in 64 bits. A count of 3 returns 48, while a count of 2^60 goes to
    /// ThrowBadArrayLength() before the multiplication.
    /// </summary>
    internal static ulong ComputeSixteenByteSize(ulong _Count) {
        if (_Count > 1152921504606846975uL) {
            ThrowBadArrayLength();
        }
        return _Count * 16;
    }
    internal unsafe static void ReleaseAqyPointerSlot(global::std.aqy** _Obj) {
    }
    /// <summary>
    /// Hands back the caller's result buffer untouched. The ake argument is not read.
    /// </summary>
    internal unsafe static global::std.ayb* PassAybPtr(global::std.ayb* __return_buffer, global::std.ake* _Al) {
        return __return_buffer;
    }
    /// <summary>
    /// 384307168202282325 * 48 stays under 2^64. Any larger count goes to ThrowBadArrayLength() rather than
    /// returning a wrapped size.
    /// </summary>
    internal static ulong ComputeFortyEightByteSize(ulong _Count) {
        if (_Count > 384307168202282325uL) {
            ThrowBadArrayLength();
        }
        return _Count * 48;
    }
    internal unsafe static void ReleaseCharPointerSlot(char** _Obj) {
    }
    internal unsafe static void ReleaseSbytePointerSlot(sbyte** _Obj) {
    }
    internal static ulong PassCountThrough(ulong _Count) {
        return _Count;
    }
    internal unsafe static void ReleaseAxnPtr(global::std.axn* _) {
    }
    internal unsafe static void ReleaseAxdPtr(global::std.axd* _) {
    }
    /// <summary>
    /// Free helpers pass the byte size to FreeSized, recomputed from the count. A count different from
    /// the one used to allocate gives a wrong size.
    /// </summary>
    internal unsafe static void FreeContainerProxyBlock(global::std.akd* _Al, global::std._Container_proxy* _Ptr, ulong _Count) {
        // Uses 16 bytes per _Container_proxy, the same factor as FreeContainerProxyRange. Freeing
        // 4 proxies passes 64 bytes to FreeSized.
        FreeSized(_Ptr, _Count * 16);
    }
    internal unsafe static void ReleaseAwqPtr(global::std.awq* _) {
    }
    internal unsafe static void ReleaseAwhPtr(global::std.awh* _) {
    }
    internal unsafe static void FreeAgsBlock(global::std.aiw* _Al, global::std.ags* _Ptr, ulong _Count) {
        // Uses 64 bytes per ags, the factor AllocateAgsBlock multiplies by. A block allocated for
        // 5 ags is released as 320 bytes.
        FreeSized(_Ptr, _Count * 64);
    }
    internal unsafe static global::std.agt* CastToAgt(global::std.ye* @__that) {
        // Reinterprets the same address as another type. No bytes move and nothing is checked, so
        // the caller relies on both types sharing their layout at offset 0. Every CastTo... helper
        // below works this way.
        return (global::std.agt*)@__that;
    }
    internal unsafe static global::std.aqq* CastToAqq(global::std.ye* @__that) {
        return (global::std.aqq*)@__that;
    }
    internal unsafe static global::std.arl* CastToArl(global::std.ayf* @__that) {
        return (global::std.arl*)@__that;
    }
    internal unsafe static global::std.aja* CastToAja(global::std.aiz* @__that) {
        return (global::std.aja*)@__that;
    }
    /// <summary>
    /// 768614336404564650 is (2^64 - 1) / 24 rounded down. It is the same bound that
    /// AllocateImBlock, AllocateImRange and ComputeTwentyFourByteSize check before multiplying by
    /// 24. The yx argument is not read.
    /// </summary>
    internal unsafe static ulong GetMaxCountYx(global::std.yx* _) {
        return 768614336404564650uL;
    }
    internal unsafe static void ReleaseAqsElement(global::std.ajf* _, global::std.aqs* _Ptr) {
    }
    internal unsafe static void FreeAqsBlock(global::std.ajh* _Al, global::std.aqs* _Ptr, ulong _Count) {
        // Uses 96 bytes per aqs, matching AllocateAqsBlock and FreeAqsRange. A block for 2 aqs is
        // released as 192 bytes.
        FreeSized(_Ptr, _Count * 96);
    }
    internal unsafe static global::std.ajf* CastToAjf(global::std.zd* @__that) {
        return (global::std.ajf*)@__that;
    }
    internal unsafe static global::std.amp* CastToAmp(global::std.zd* @__that) {
        return (global::std.amp*)@__that;
    }
    internal unsafe static void FreeAqvBlock(global::std.ajo* _Al, global::std.aqv* _Ptr, ulong _Count) {
        // Uses 72 bytes per aqv, matching AllocateAqvBlock and FreeAqvRange.
        FreeSized(_Ptr, _Count * 72);
    }
    internal unsafe static ulong GetMaxCountJg(global::std.NativePersonsList* _) {
        // Returns the same 56-byte bound that AllocatePersonBlock checks. 329406144173384850 * 56
        // is the largest multiple of 56 under 2^64.
        return 329406144173384850uL;
    }
    internal unsafe static global::std.ajx* CastToAjx(global::std.ajw* @__that) {
        return (global::std.ajx*)@__that;
    }
    internal unsafe static ulong GetMaxCountJf(global::std.NativeAiMaskingResult* _) {
        // 4611686018427387903 is 2^62 - 1, the bound the 4-byte allocators check. GetMaxCountAea,
        // GetMaxCountSc, GetMaxCountAsj, GetMaxCountAjt and GetMaxCountAgk return the same value.
        return 4611686018427387903uL;
    }
    internal unsafe static ulong GetMaxCountZz(global::std.zz* _) {
        // 576460752303423487 is 2^59 - 1, the bound AllocateGnBlock and ComputeThirtyTwoByteSize
        // check for 32-byte elements. GetMaxCountAjx returns the same value.
        return 576460752303423487uL;
    }
    internal unsafe static ulong GetMaxCountAab(global::std.aab* _) {
        // Returns the same bound as AllocateParameterBlock. 85401592933840516 is (2^64 - 1) / 216
        // rounded down, and GetMaxCountAjy returns it too.
        return 85401592933840516uL;
    }
    internal unsafe static void ReleaseAqwElement(global::std.aka* _, global::std.aqw* _Ptr) {
    }
    internal unsafe static void FreeAqwBlock(global::std.akc* _Al, global::std.aqw* _Ptr, ulong _Count) {
        // Uses 72 bytes per aqw, the factor of AllocateAqwBlock and FreeAqwRange.
        FreeSized(_Ptr, _Count * 72);
    }
    internal unsafe static global::std.ani* CastToAni(global::std.aam* @__that) {
        return (global::std.ani*)@__that;
    }
    internal unsafe static void FreeAqyPointerBlock(global::std.ayb* _, global::std.aqy** _Ptr, ulong _Count) {
        // Uses 8 bytes per stored pointer, matching AllocateAqyPointerBlock. A block of 10
        // pointers is released as 80 bytes.
        FreeSized(_Ptr, _Count * 8);
    }
    /// <summary>
    /// Uses the same 2^60 - 1 bound as ComputeSixteenByteSize for 16-byte aqy elements.
    /// FreeAqyBlock releases such a block with the same factor of 16.
    /// </summary>
    internal unsafe static global::std.aqy* AllocateAqyBlock(global::std.ake* _Al, ulong _Count) {
        if (_Count > 1152921504606846975uL) {
            ThrowBadArrayLength();
        }
        return (global::std.aqy*)AllocateBytes(_Count * 16);
    }
    internal unsafe static void FreeAqyBlock(global::std.ake* _Al, global::std.aqy* _Ptr, ulong _Count) {
        FreeSized(_Ptr, _Count * 16);
    }
    /// <summary>
    /// Bytes are size 1, so no overflow check is needed before AllocateBytes.
    /// </summary>
    internal unsafe static byte* AllocateByteBlock(global::std.abz* _Al, ulong _Count) {
        return (byte*)AllocateBytes(_Count);
    }
    internal unsafe static ulong GetMaxCountAdl(global::std.adl* _) {
        // 2305843009213693951 is 2^61 - 1, the bound every 8-byte allocator in this class checks.
        // GetMaxCountAlo returns the same value.
        return 2305843009213693951uL;
    }
    internal unsafe static global::std.asj* CastToAsj(global::std.alt* @__that) {
        return (global::std.asj*)@__that;
    }
    /// <summary>
    /// Returns the result buffer as given. The second asj pointer is not read.
    /// </summary>
    internal unsafe static global::std.asj* ReturnAsjFirstArg(global::std.asj* __return_buffer, global::std.asj* _Al) {
        return __return_buffer;
    }
    internal unsafe static global::std.asj* CastToAsjFromAea(global::std.aea* @__that) {
        return (global::std.asj*)@__that;
    }
    internal unsafe static ulong GetMaxCountAea(global::std.aea* _) {
        // ReserveAeaCapacity checks requested capacities against this value before calling wza.
        return 4611686018427387903uL;
    }
    internal unsafe static void AssignSbyteValue(sbyte* _Dest, sbyte* _Src) {
        *_Dest = *_Src;
    }
    internal unsafe static void FreeCharBlock(global::std.wv* _, char* _Ptr, ulong _Count) {
        // Uses 2 bytes per char, the factor AllocateCharBlock multiplies by. A 6-char block is
        // released as 12 bytes.
        FreeSized(_Ptr, _Count * 2);
    }
    internal unsafe static ulong GetMaxCountSc(global::std.sc* _) {
        return 4611686018427387903uL;
    }
    [global::System.Runtime.CompilerServices.SpecialName]
    internal unsafe static global::std.asj* AssignAsj(global::std.asj* @__that, global::std.asj* __unnamed001) {
        return @__that;
    }
    [global::System.Runtime.CompilerServices.SpecialName]
    internal unsafe static global::Concurrency.details.cf.__l5.pp* AssignPp(global::Concurrency.details.cf.__l5.pp* @__that, global::Concurrency.details.cf.__l5.pp* _Val) {
        *@__that = *_Val;
        return @__that;
    }
    internal unsafe static void ReleaseArwSource(global::std.arw* @__that, global::std.md __unnamed001) {
    }
    internal unsafe static global::mipl.RawRender.AdditionalImages* AssignAdditionalImages(global::mipl.RawRender.AdditionalImages* _Location, global::mipl.RawRender.AdditionalImages* _Val) {
        // The whole assignment is handed to wpk, and whatever pointer wpk returns is passed
        // straight back.
        return wpk(_Location, _Val);
    }
    internal unsafe static global::std.vl* PassVlPtr(global::std.vl* _Val) {
        return _Val;
    }
    /// <summary>
    /// Only forwards to EmplaceAgsNode, which does the actual work of reading the container's first
    /// field.
    /// </summary>
    internal unsafe static global::std.ags* EmplaceVlNode(global::std.ye* @__that, global::std.vl* _Val) {
        return EmplaceAgsNode(@__that, _Val);
    }
    internal unsafe static global::std.im* ForwardImPtr(global::std.im* _Arg) {
        return _Arg;
    }
    internal unsafe static void CopyImElement(global::std.aja* _, global::std.im* _Ptr, global::std.im* _1) {
        // Uses vcq, the same call that AssignImValue makes, to put _1 into the element at _Ptr.
        // The aja argument is not read.
        vcq(_Ptr, _1);
    }
    internal unsafe static global::std.ayy* PassAyyPtr(global::std.ayy* _Val) {
        return _Val;
    }
    internal unsafe static void DestroyAyyElement(global::std.ajh* _, global::std.ayy* _Ptr) {
        // Runs wvm on the ayy element in place. The ajh argument is not read.
        wvm(_Ptr);
    }
    internal unsafe static global::std.aqs* EmplaceAyyNode(global::std.zd* @__that, global::std.ayy* _Val) {
        // Forwards to EmplaceAqsNode, which reads the container's first 8 bytes before calling
        // wzw.
        return EmplaceAqsNode(@__that, _Val);
    }
    internal unsafe static global::std.aza* PassAzaPtr(global::std.aza* _Val) {
        return _Val;
    }
    internal unsafe static global::mipl.Person* ForwardPersonPtr(global::mipl.Person* _Arg) {
        return _Arg;
    }
    internal unsafe static void CopyPersonElement(global::std.ajr* _, global::mipl.Person* _Ptr, global::mipl.Person* _1) {
        // Uses wzg, the same call as AssignPersonValue, so copying an element and assigning one
        // behave alike.
        wzg(_Ptr, _1);
    }
    internal unsafe static global::mipl.AIMaskingObject* ForwardMaskingObjectRef(global::mipl.AIMaskingObject* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// AIMaskingObject is copied by plain struct assignment, unlike Person, Parameter or
    /// NativeToolRender, which go through helper calls. AssignMaskingObjectValue copies it the same
    /// way.
    /// </summary>
    internal unsafe static void CopyMaskingObjectElement(global::std.ajt* _, global::mipl.AIMaskingObject* _Ptr, global::mipl.AIMaskingObject* _1) {
        *_Ptr = *_1;
    }
    internal unsafe static global::std.NativeToolRender* ForwardGnPtr(global::std.NativeToolRender* _Arg) {
        return _Arg;
    }
    internal unsafe static void CopyGnElement(global::std.ajx* _, global::std.NativeToolRender* _Ptr, global::std.NativeToolRender* _1) {
        // Uses vdx, the same call as AssignGnValue and EmplaceGnNode.
        vdx(_Ptr, _1);
    }
    internal unsafe static global::mipl.Parameter* ForwardParameterPtr(global::mipl.Parameter* _Arg) {
        return _Arg;
    }
    internal unsafe static void CopyParameterElement(global::std.ajy* _, global::mipl.Parameter* _Ptr, global::mipl.Parameter* _1) {
        // Uses afhi, the same call as AssignParameterValue.
        afhi(_Ptr, _1);
    }
    internal unsafe static global::std.ia* PassIaPtr(global::std.ia* _Val) {
        return _Val;
    }
    internal unsafe static global::std.aqw* EmplaceIaNode(global::std.aam* @__that, global::std.ia* _Val) {
        // Forwards to EmplaceAqwNode, which reads the container's first 8 bytes before calling
        // wzy.
        return EmplaceAqwNode(@__that, _Val);
    }
    internal unsafe static void CopyByteElement(global::std.abz* _, byte* _Ptr, byte* _1) {
        *_Ptr = *_1;
    }
    internal unsafe static void** ForwardVoidPointerRef(void** _Arg) {
        return _Arg;
    }
    internal unsafe static void CopyVoidPointerElement(global::std.alo* _, void** _Ptr, void** _1) {
        *_Ptr = *_1;
    }
    internal unsafe static float* ForwardFloatRef(float* _Arg) {
        return _Arg;
    }
    internal unsafe static void CopyFloatElement(global::std.agk* _, float* _Ptr, float* _1) {
        *_Ptr = *_1;
    }
    internal unsafe static void ClearManagedSlot(global::mipl.ManagedSlot* _Location) {
        // Passes 0 to wuz for a single slot, the same call ClearManagedSlotElement makes for a
        // container element.
        wuz(_Location, 0u);
    }
    internal unsafe static void DestroyImSlot(global::std.im* _Location) {
        vpa(_Location);
    }
    internal unsafe static void DestroyPersonSlot(global::mipl.Person* _Location) {
        wrc(_Location);
    }
    internal unsafe static void DestroyParameterSlot(global::mipl.Parameter* _Location) {
        afhh(_Location);
    }
    internal unsafe static global::std.ia* ForwardIaPtr(global::std.ia* _Arg) {
        return _Arg;
    }
    internal unsafe static void AssignAqwPointer(global::std.aqw** _Obj, global::std.aqw** _1) {
        *_Obj = *_1;
    }
    internal unsafe static void AssignAqsPointer(global::std.aqs** _Obj, global::std.aqs** _1) {
        *_Obj = *_1;
    }
    internal unsafe static void AssignAgsPointer(global::std.ags** _Obj, global::std.ags** _1) {
        *_Obj = *_1;
    }
    internal unsafe static void AssignAqvPointer(global::std.aqv** _Obj, global::std.aqv** _1) {
        *_Obj = *_1;
    }
    internal unsafe static uint* LoadUintPointer(uint** _Val) {
        // Reads the pointer stored at *_Val. The cast keeps the type unchanged, so this behaves
        // exactly like LoadUintIterator.
        return (uint*)(*_Val);
    }
    internal unsafe static global::std.asj* PassAsjPtr(global::std.asj* _Arg) {
        return _Arg;
    }
    internal unsafe static uint** PassUintPointerRef(uint** _Arg) {
        return _Arg;
    }
    internal unsafe static uint* LoadUintIterator(uint** _It) {
        // One dereference yields the current uint position. LoadUintSentinel reads the end
        // position the same way.
        return *_It;
    }
    internal unsafe static uint* LoadUintSentinel(uint** _Se) {
        return *_Se;
    }
    internal unsafe static global::std.agt* PassAgtPtr(global::std.agt* _Val) {
        return _Val;
    }
    /// <summary>
    /// Uses 24 bytes per im. A count of 10 asks AllocateBytes for 240 bytes, while any count above
    /// 768614336404564650 goes to ThrowBadArrayLength() before multiplying.
    /// </summary>
    internal unsafe static global::std.im* AllocateImBlock(global::std.aja* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 768614336404564650uL) {
            ThrowBadArrayLength();
        }
        return (global::std.im*)AllocateBytes(num * 24);
    }
    internal static ulong ComputeEightByteSize(ulong _Count) {
        // 2^61 - 1 times 8 is 2^64 - 8. A count of 2^61 would wrap to 0 bytes if it reached the
        // multiplication.
        if (_Count > 2305843009213693951uL) {
            ThrowBadArrayLength();
        }
        return _Count * 8;
    }
    internal unsafe static global::std.ajf* PassAjfPtr(global::std.ajf* _Val) {
        return _Val;
    }
    /// <summary>
    /// Uses 56 bytes per Person. A count of 3 requests 168 bytes. The bound equals GetMaxCountAjr
    /// and GetMaxCountJg, so a count those report as allowed always passes here.
    /// </summary>
    internal unsafe static global::mipl.Person* AllocatePersonBlock(global::std.ajr* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 329406144173384850uL) {
            ThrowBadArrayLength();
        }
        return (global::mipl.Person*)AllocateBytes(num * 56);
    }
    /// <summary>
    /// Uses 4 bytes per AIMaskingObject under the 2^62 - 1 bound. A count of 100 requests 400
    /// bytes.
    /// </summary>
    internal unsafe static global::mipl.AIMaskingObject* AllocateMaskingObjectBlock(global::std.ajt* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 4611686018427387903uL) {
            ThrowBadArrayLength();
        }
        return (global::mipl.AIMaskingObject*)AllocateBytes(num * 4);
    }
    /// <summary>
    /// Uses 32 bytes per NativeToolRender under the 2^59 - 1 bound. A count of 4 requests 128
    /// bytes.
    /// </summary>
    internal unsafe static global::std.NativeToolRender* AllocateGnBlock(global::std.ajx* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 576460752303423487uL) {
            ThrowBadArrayLength();
        }
        return (global::std.NativeToolRender*)AllocateBytes(num * 32);
    }
    /// <summary>
    /// Uses 216 bytes per Parameter. A count of 2 requests 432 bytes. The bound matches
    /// GetMaxCountAjy and GetMaxCountAab.
    /// </summary>
    internal unsafe static global::mipl.Parameter* AllocateParameterBlock(global::std.ajy* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 85401592933840516uL) {
            ThrowBadArrayLength();
        }
        return (global::mipl.Parameter*)AllocateBytes(num * 216);
    }
    internal unsafe static global::std.aqy* ForwardAqyPtr(global::std.aqy* _Ptr) {
        return _Ptr;
    }
    /// <summary>
    /// Allocates 8 bytes per aqy pointer. FreeAqyPointerBlock must get the same count to pass
    /// FreeSized the same size.
    /// </summary>
    internal unsafe static global::std.aqy** AllocateAqyPointerBlock(global::std.ayb* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 2305843009213693951uL) {
            ThrowBadArrayLength();
        }
        return (global::std.aqy**)AllocateBytes(num * 8);
    }
    /// <summary>
    /// Hands the copy straight to CopyAqyRangeUnchecked, which returns whatever xax returns for the
    /// half-open range [_First, _Last).
    /// </summary>
    internal unsafe static global::std.aqy** CopyAqyRange(global::std.aqy** _First, global::std.aqy** _Last, global::std.aqy** _Dest) {
        return CopyAqyRangeUnchecked(_First, _Last, _Dest);
    }
    internal unsafe static global::std.aqy** LoadAqyIterator(global::std.aqy*** _It) {
        return *_It;
    }
    internal unsafe static long CountAqyRange(global::std.aqy*** _First, global::std.aqy*** _Last) {
        // The byte distance between the two positions is shifted right by 3, which divides it by
        // the 8-byte pointer size. Positions 24 bytes apart give 3. Because the shift is
        // arithmetic on a signed value, _Last before _First gives a negative count.
        return (long)(((nint)(*_Last) - (nint)(*_First)) >> 3);
    }
    internal unsafe static global::std.aqy** OffsetAqyIterator(global::std.aqy*** _It, long _Off) {
        return *_It;
    }
    internal unsafe static void ClearAqyRange(global::std.aqy** _First, global::std.aqy** _Last) {
    }
    internal static ulong ComputeTwentyFourByteSize(ulong _Count) {
        // (2^64 - 1) / 24 rounded down. Count 768614336404564650 gives 18446744073709551600 bytes,
        // still below 2^64.
        if (_Count > 768614336404564650uL) {
            ThrowBadArrayLength();
        }
        return _Count * 24;
    }
    internal static ulong ComputeSixtyFourByteSize(ulong _Count) {
        // 288230376151711743 is 2^58 - 1. Times 64 it gives 2^64 - 64, the largest multiple of 64
        // that fits.
        if (_Count > 288230376151711743uL) {
            ThrowBadArrayLength();
        }
        return _Count * 64;
    }
    internal static ulong ComputeThirtyTwoByteSize(ulong _Count) {
        // 2^59 - 1 times 32 is 2^64 - 32. The same bound guards AllocateGnBlock.
        if (_Count > 576460752303423487uL) {
            ThrowBadArrayLength();
        }
        return _Count * 32;
    }
    /// <summary>
    /// Uses 4 bytes per float under the 2^62 - 1 bound that GetMaxCountAgk reports.
    /// </summary>
    internal unsafe static float* AllocateFloatBlock(global::std.agk* _Al, ulong* _Count) {
        ulong num = default(ulong);
        num = (ulong)(*_Count);
        if (num > 4611686018427387903uL) {
            ThrowBadArrayLength();
        }
        return (float*)AllocateBytes(num * 4);
    }
    /// <summary>
    /// Reinterprets the ia address as FullImageCacheType without moving data.
    /// CastToFullImageCacheFromIa does exactly the same.
    /// </summary>
    internal unsafe static global::mipl.FullImageCacheType* CastToFullImageCacheType(global::std.ia* _Val) {
        return (global::mipl.FullImageCacheType*)_Val;
    }
    internal unsafe static global::std.aqq* CastToAqqFromAqp(global::std.aqp* @__that) {
        return (global::std.aqq*)@__that;
    }
    /// <summary>
    /// Uses 64 bytes per ags under the 2^58 - 1 bound. FreeAgsBlock and FreeAgsRange release with
    /// the same factor.
    /// </summary>
    internal unsafe static global::std.ags* AllocateAgsBlock(global::std.aiw* @__that, ulong _Count) {
        if (_Count > 288230376151711743uL) {
            ThrowBadArrayLength();
        }
        return (global::std.ags*)AllocateBytes(_Count * 64);
    }
    internal unsafe static void FreeAgsRange(global::std.aiw* @__that, global::std.ags* _Ptr, ulong _Count) {
        FreeSized(_Ptr, _Count * 64);
    }
    internal unsafe static ulong GetMaxCountAjt(global::std.ajt* _) {
        return 4611686018427387903uL;
    }
    internal unsafe static ulong GetMaxCountAjr(global::std.ajr* _) {
        return 329406144173384850uL;
    }
    internal unsafe static ulong GetMaxCountAja(global::std.aja* _) {
        return 768614336404564650uL;
    }
    internal unsafe static global::std.amp* CastToAmpFromAqt(global::std.aqt* @__that) {
        return (global::std.amp*)@__that;
    }
    /// <summary>
    /// 192153584101141162 is (2^64 - 1) / 96 rounded down. A count of 3 requests 288 bytes.
    /// </summary>
    internal unsafe static global::std.aqs* AllocateAqsBlock(global::std.ajh* @__that, ulong _Count) {
        if (_Count > 192153584101141162uL) {
            ThrowBadArrayLength();
        }
        return (global::std.aqs*)AllocateBytes(_Count * 96);
    }
    internal unsafe static void FreeAqsRange(global::std.ajh* @__that, global::std.aqs* _Ptr, ulong _Count) {
        FreeSized(_Ptr, _Count * 96);
    }
    /// <summary>
    /// 256204778801521550 is (2^64 - 1) / 72 rounded down. FreeAqvBlock and FreeAqvRange multiply
    /// by the same 72.
    /// </summary>
    internal unsafe static global::std.aqv* AllocateAqvBlock(global::std.ajo* @__that, ulong _Count) {
        if (_Count > 256204778801521550uL) {
            ThrowBadArrayLength();
        }
        return (global::std.aqv*)AllocateBytes(_Count * 72);
    }
    internal unsafe static void FreeAqvRange(global::std.ajo* @__that, global::std.aqv* _Ptr, ulong _Count) {
        FreeSized(_Ptr, _Count * 72);
    }
    internal unsafe static ulong GetMaxCountAjx(global::std.ajx* _) {
        return 576460752303423487uL;
    }
    internal unsafe static ulong GetMaxCountAjy(global::std.ajy* _) {
        return 85401592933840516uL;
    }
    internal unsafe static global::std.azs* CastToAzs2(global::std.anb* @__that) {
        return (global::std.azs*)@__that;
    }
    internal unsafe static void FreeCloneActionBlock(global::std.azs* @__that, global::mipl.CloneAction* _Ptr, ulong _Count) {
        // Uses 72 bytes per CloneAction. That is the factor ComputeSeventyTwoByteSize bounds.
        FreeSized(_Ptr, _Count * 72);
    }
    internal unsafe static global::std.azt* CastToAzt2(global::std.ana* @__that) {
        return (global::std.azt*)@__that;
    }
    internal unsafe static void FreeEraseActionBlock(global::std.azt* @__that, global::mipl.EraseAction* _Ptr, ulong _Count) {
        // Uses 96 bytes per EraseAction. That is the factor ComputeNinetySixByteSize bounds.
        FreeSized(_Ptr, _Count * 96);
    }
    internal unsafe static global::std.azv* CastToAzv2(global::std.amz* @__that) {
        return (global::std.azv*)@__that;
    }
    internal unsafe static void FreeAzuBlock(global::std.azv* @__that, global::std.azu* _Ptr, ulong _Count) {
        // Uses 48 bytes per azu. That is the factor ComputeFortyEightByteSize bounds.
        FreeSized(_Ptr, _Count * 48);
    }
    internal unsafe static global::std.ani* CastToAniFromAqx(global::std.aqx* @__that) {
        return (global::std.ani*)@__that;
    }
    /// <summary>
    /// Uses the same 72-byte bound as AllocateAqvBlock. A count of 2 requests 144 bytes.
    /// </summary>
    internal unsafe static global::std.aqw* AllocateAqwBlock(global::std.akc* _Al, ulong _Count) {
        if (_Count > 256204778801521550uL) {
            ThrowBadArrayLength();
        }
        return (global::std.aqw*)AllocateBytes(_Count * 72);
    }
    internal unsafe static void FreeAqwRange(global::std.akc* _Al, global::std.aqw* _Ptr, ulong _Count) {
        FreeSized(_Ptr, _Count * 72);
    }
    internal unsafe static global::std.akc* ForwardAkcPtr(global::std.akc* __return_buffer) {
        return __return_buffer;
    }
    internal unsafe static void FreeContainerProxyRange(global::std.akd* _Al, global::std._Container_proxy* _Ptr, ulong _Count) {
        FreeSized(_Ptr, _Count * 16);
    }
    internal unsafe static ulong GetMaxCountAap(global::std.aap* _) {
        // 2^60 - 1, the bound for 16-byte elements, as in ComputeSixteenByteSize and
        // AllocateAqyBlock.
        return 1152921504606846975uL;
    }
    internal unsafe static ulong GetMaxCountAlo(global::std.alo* _) {
        return 2305843009213693951uL;
    }
    internal unsafe static void** AllocateVoidPointerRange(global::std.alo* _Al, ulong _Count) {
        if (_Count > 2305843009213693951uL) {
            ThrowBadArrayLength();
        }
        // Same bound and 8-byte factor as AllocateVoidPointerArray, with the count taken by value
        // instead of through a pointer.
        return (void**)AllocateBytes(_Count * 8);
    }
    internal unsafe static global::std.asj* CastToAsjFromAlt(global::std.alt* @__that) {
        return (global::std.asj*)@__that;
    }
    internal unsafe static void ReleaseBafBuffer(global::std.baf* _Al) {
        ulong num = default(ulong);
        // The first 8 bytes of *_Al are read as a ulong, and vpy is called only when that value is
        // non-zero. A zero value skips the call entirely.
        num = *(ulong*)_Al;
        if (num != 0) {
            vpy(num);
        }
    }
    internal unsafe static ulong GetMaxCountAsj(global::std.asj* _) {
        return 4611686018427387903uL;
    }
    internal unsafe static void ReserveAeaCapacity(global::std.aea* _, ulong _Newcapacity) {
        // The requested capacity is compared with GetMaxCountAea (2^62 - 1) before wza runs. A
        // request of 2^62 therefore reaches wyz first, while 2^62 - 1 goes straight to wza.
        if (_Newcapacity > GetMaxCountAea(_)) {
            wyz();
        }
        wza(_, _Newcapacity);
    }
    internal unsafe static char* AllocateCharBlock(global::std.wv* _Al, ulong _Count) {
        // 9223372036854775807 is 2^63 - 1. Times 2 it gives 2^64 - 2, so any larger char count
        // would wrap.
        if (_Count > 9223372036854775807uL) {
            ThrowBadArrayLength();
        }
        return (char*)AllocateBytes(_Count * 2);
    }
    internal unsafe static ulong GetMaxCountAgk(global::std.agk* _) {
        return 4611686018427387903uL;
    }
    internal unsafe static void* DestroyImAndFree(global::std.im* _This, uint _Flags) {
        // vpa always runs first. Bit 0 of _Flags then decides whether the 24-byte block is also
        // passed to delete, and the other bits are ignored. The same pointer is returned in both
        // cases, so after a freeing call it no longer refers to live memory.
        vpa(_This);
        if ((_Flags & 1u) != 0) {
            delete(_This, 24u);
        }
        return _This;
    }
    internal unsafe static void* DestroyPersonAndFree(global::mipl.Person* _This, uint _Flags) {
        // With _Flags bit 0 set, 56 bytes go to delete, the Person size used by
        // AllocatePersonBlock. With the bit clear, only wrc runs.
        wrc(_This);
        if ((_Flags & 1u) != 0) {
            delete(_This, 56u);
        }
        return _This;
    }
    internal unsafe static void* DestroyParameterAndFree(global::mipl.Parameter* _This, uint _Flags) {
        // With _Flags bit 0 set, 216 bytes go to delete, the Parameter size used by
        // AllocateParameterBlock.
        afhh(_This);
        if ((_Flags & 1u) != 0) {
            delete(_This, 216u);
        }
        return _This;
    }
    [global::System.Runtime.CompilerServices.SpecialName]
    internal unsafe static global::Concurrency.details.bw.__l34.adf* AssignAdf(global::Concurrency.details.bw.__l34.adf* @__that, global::Concurrency.details.bw.__l34.adf* _Val) {
        *@__that = *_Val;
        return @__that;
    }
    internal unsafe static void EmplaceScNode(global::std.amx* @__that, global::std.lp* _0, global::std.sc* _1) {
        global::std.amx* _ = @__that;
        // _0 is not read. The amx address itself is reinterpreted as sc, and vea receives it
        // together with _1.
        vea((global::std.sc*)_, _1);
    }
    internal unsafe static global::std.ags* EmplaceAgsNode(global::std.ye* @__that, global::std.vl* _Val) {
        long @this = default(long);
        // The container's first 8 bytes are read as a long and passed to wzu along with the same
        // address viewed as aiw. EmplaceAqsNode and EmplaceAqwNode repeat this with wzw and wzy.
        @this = *(long*)@__that;
        return wzu((global::std.aiw*)@__that, @this, _Val);
    }
    internal unsafe static global::std.im* AssignImValue(global::std.im* _Location, global::std.im* _Val) {
        return vcq(_Location, _Val);
    }
    internal unsafe static global::std.aqs* EmplaceAqsNode(global::std.zd* @__that, global::std.ayy* _Val) {
        long @this = default(long);
        @this = *(long*)@__that;
        return wzw((global::std.ajh*)@__that, @this, _Val);
    }
    internal unsafe static global::mipl.Person* AssignPersonValue(global::mipl.Person* _Location, global::mipl.Person* _Val) {
        return wzg(_Location, _Val);
    }
    internal unsafe static global::mipl.AIMaskingObject* AssignMaskingObjectValue(global::mipl.AIMaskingObject* _Location, global::mipl.AIMaskingObject* _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static global::std.NativeToolRender* AssignGnValue(global::std.NativeToolRender* _Location, global::std.NativeToolRender* _Val) {
        return vdx(_Location, _Val);
    }
    internal unsafe static global::mipl.Parameter* AssignParameterValue(global::mipl.Parameter* _Location, global::mipl.Parameter* _Val) {
        return afhi(_Location, _Val);
    }
    internal unsafe static global::std.aqw* EmplaceAqwNode(global::std.aam* @__that, global::std.ia* _Val) {
        long @this = default(long);
        @this = *(long*)@__that;
        return wzy((global::std.akc*)@__that, @this, _Val);
    }
    internal unsafe static byte* AssignByteValue(byte* _Location, byte* _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static void** AssignVoidPointerValue(void** _Location, void** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static float* AssignFloatValue(float* _Location, float* _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static void EmplaceGnNode(global::std.amx* @__that, global::std.na* _0, global::std.NativeToolRender* _1) {
        global::std.amx* _ = @__that;
        // The amx address is viewed as NativeToolRender and filled from _1 through vdx. _0 is not
        // read.
        vdx((global::std.NativeToolRender*)_, _1);
    }
    internal unsafe static void EmplaceAmzNode(global::std.amx* @__that, global::std.nb* _0, global::std.amz* _1) {
        // Unlike EmplaceScNode and EmplaceGnNode, the tag value *_0 is read and passed by value to
        // AssignFromAmz.
        AssignFromAmz(@__that, *_0, _1);
    }
    internal unsafe static void EmplaceAnbNode(global::std.amx* @__that, global::std.nd* _0, global::std.anb* _1) {
        wzn(@__that, *_0, _1);
    }
    internal unsafe static void EmplaceCloneGeometryNode(global::std.amx* @__that, global::std.ne* _0, global::mipl.CloneGeometry* _1) {
        wzo(@__that, *_0, _1);
    }
    internal unsafe static global::mipl.FullImageCacheType* CastToFullImageCacheFromIa(global::std.ia* _Val) {
        return (global::mipl.FullImageCacheType*)_Val;
    }
    internal unsafe static void CopyIaElement(global::std.akc* _, global::std.ia* _Ptr, global::std.ia* _1) {
        // xao receives the destination ia and the source; the akc argument is not read.
        xao(_Ptr, _1);
    }
    internal unsafe static void AssignAqwPointerCopy(global::std.aqw** _Obj, global::std.aqw** _1) {
        *_Obj = *_1;
    }
    internal unsafe static uint* ForwardUintPtr(uint* _Ptr) {
        return _Ptr;
    }
    internal unsafe static global::std.aqw** PassAqwPointerRef(global::std.aqw** _Val) {
        return _Val;
    }
    internal unsafe static global::std.aqw** ForwardAqwPointerRef(global::std.aqw** _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.aqw** AssignAqwPointerValue(global::std.aqw** _Location, global::std.aqw** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static global::std.aqs** PassAqsPointerRef(global::std.aqs** _Val) {
        return _Val;
    }
    internal unsafe static global::std.aqs** ForwardAqsPointerRef(global::std.aqs** _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.aqs** AssignAqsPointerValue(global::std.aqs** _Location, global::std.aqs** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static global::std.ags** PassAgsPointerRef(global::std.ags** _Val) {
        return _Val;
    }
    internal unsafe static global::std.ags** ForwardAgsPointerRef(global::std.ags** _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.ags** AssignAgsPointerValue(global::std.ags** _Location, global::std.ags** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static global::std.aqv** PassAqvPointerRef(global::std.aqv** _Val) {
        return _Val;
    }
    internal unsafe static global::std.aqv** ForwardAqvPointerRef(global::std.aqv** _Arg) {
        return _Arg;
    }
    internal unsafe static global::std.aqv** AssignAqvPointerValue(global::std.aqv** _Location, global::std.aqv** _Val) {
        *_Location = *_Val;
        return _Location;
    }
    internal unsafe static uint* PassUintPtr(uint* _Val) {
        return _Val;
    }
    internal unsafe static uint** ForwardUintPointerRef(uint** _Arg) {
        return _Arg;
    }
    internal unsafe static global::mipl.CloneAction* ForwardCloneActionPtr(global::mipl.CloneAction* _Ptr) {
        return _Ptr;
    }
    internal unsafe static void DestroyCloneActionElement(global::std.azs* _, global::mipl.CloneAction* _Ptr) {
        afhj(_Ptr);
    }
    internal unsafe static global::mipl.EraseAction* ForwardEraseActionPtr(global::mipl.EraseAction* _Ptr) {
        return _Ptr;
    }
    internal unsafe static void DestroyEraseActionElement(global::std.azt* _, global::mipl.EraseAction* _Ptr) {
        afhk(_Ptr);
    }
    internal unsafe static global::std.azu* ForwardAzuPtr(global::std.azu* _Ptr) {
        return _Ptr;
    }
    internal unsafe static void DestroyAzuElement(global::std.azv* _, global::std.azu* _Ptr) {
        xav(_Ptr);
    }
    internal unsafe static void ClearAqyIteratorRange(global::std.aqy*** _First, global::std.aqy*** _Last) {
    }
    internal unsafe static global::std.aqy** CopyAqyRangeUnchecked(global::std.aqy** _First, global::std.aqy** _Last, global::std.aqy** _Dest) {
        // Returns xax's result directly. CopyAqyRange reaches xax only through this method.
        return xax(_First, _Last, _Dest);
    }
    internal unsafe static void AssignAqyIterator(global::std.aqy*** _It, global::std.aqy*** _UIt) {
        *_It = *_UIt;
    }
    internal unsafe static global::std.aqy** LoadAqyIteratorValue(global::std.aqy*** _Val) {
        return (global::std.aqy**)(*_Val);
    }
    /// <summary>
    /// Works like ExchangeAqwPointer, except the new value comes from a void pointer slot and is
    /// cast to aqw. The old pointer is saved before the write.
    /// </summary>
    internal unsafe static global::std.aqw* ExchangeAqwWithVoid(global::std.aqw** _Val, void** _New_val) {
        long result = default(long);
        result = (long)(*_Val);
        *_Val = (global::std.aqw*)(*_New_val);
        return (global::std.aqw*)result;
    }
    internal static ulong ComputeNinetySixByteSize(ulong _Count) {
        // (2^64 - 1) / 96 rounded down. AllocateAqsBlock checks the same bound.
        if (_Count > 192153584101141162uL) {
            ThrowBadArrayLength();
        }
        return _Count * 96;
    }
    internal static ulong ComputeFiftySixByteSize(ulong _Count) {
        // Same 56-byte bound as AllocatePersonBlock. A count of 10 returns 560.
        if (_Count > 329406144173384850uL) {
            ThrowBadArrayLength();
        }
        return _Count * 56;
    }
    internal static ulong ComputeSeventyTwoByteSize(ulong _Count) {
        // Same 72-byte bound as AllocateAqvBlock and AllocateAqwBlock. A count of 10 returns 720.
        if (_Count > 256204778801521550uL) {
            ThrowBadArrayLength();
        }
        return _Count * 72;
    }
    internal unsafe static global::std.ajx* ForwardAjxPtr(global::std.ajx* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Same save-then-overwrite order as ExchangeAqwWithVoid, for NativeToolRender slots.
    /// </summary>
    internal unsafe static global::std.NativeToolRender* ExchangeGnPointer(global::std.NativeToolRender** _Val, void** _New_val) {
        long result = default(long);
        result = (long)(*_Val);
        *_Val = (global::std.NativeToolRender*)(*_New_val);
        return (global::std.NativeToolRender*)result;
    }
    internal static ulong ComputeFourByteSize(ulong _Count) {
        // 2^62 - 1 times 4 is 2^64 - 4. A count of 5 returns 20.
        if (_Count > 4611686018427387903uL) {
            ThrowBadArrayLength();
        }
        return _Count * 4;
    }
    internal static ulong ComputeTwoByteSize(ulong _Count) {
        // A count of 7 returns 14. Any count with its top bit set goes to ThrowBadArrayLength().
        if (_Count > 9223372036854775807uL) {
            ThrowBadArrayLength();
        }
        return _Count * 2;
    }
    internal unsafe static void ReleaseBanPtr(global::std.ban* _) {
    }
    /// <summary>
    /// Count by value, with the same 24-byte bound as AllocateImBlock, which reads its count
    /// through a pointer.
    /// </summary>
    internal unsafe static global::std.im* AllocateImRange(global::std.aja* _Al, ulong _Count) {
        if (_Count > 768614336404564650uL) {
            ThrowBadArrayLength();
        }
        return (global::std.im*)AllocateBytes(_Count * 24);
    }
    /// <summary>
    /// Same 56-byte bound as AllocatePersonBlock, with the count by value.
    /// </summary>
    internal unsafe static global::mipl.Person* AllocatePersonRange(global::std.ajr* _Al, ulong _Count) {
        if (_Count > 329406144173384850uL) {
            ThrowBadArrayLength();
        }
        return (global::mipl.Person*)AllocateBytes(_Count * 56);
    }
    /// <summary>
    /// Same 2^62 - 1 bound and 4-byte factor as AllocateMaskingObjectBlock.
    /// </summary>
    internal unsafe static global::mipl.AIMaskingObject* AllocateMaskingObjectRange(global::std.ajt* _Al, ulong _Count) {
        if (_Count > 4611686018427387903uL) {
            ThrowBadArrayLength();
        }
        return (global::mipl.AIMaskingObject*)AllocateBytes(_Count * 4);
    }
    /// <summary>
    /// Same 216-byte bound as AllocateParameterBlock, with the count by value.
    /// </summary>
    internal unsafe static global::mipl.Parameter* AllocateParameterRange(global::std.ajy* _Al, ulong _Count) {
        if (_Count > 85401592933840516uL) {
            ThrowBadArrayLength();
        }
        return (global::mipl.Parameter*)AllocateBytes(_Count * 216);
    }
    /// <summary>
    /// Reinterprets the address as azs, the type FreeCloneActionBlock takes as its first argument.
    /// </summary>
    internal unsafe static global::std.azs* CastToAzsFromBax2(global::std.bax* @__that) {
        return (global::std.azs*)@__that;
    }
    internal unsafe static global::std.azt* CastToAztFromBay2(global::std.bay* @__that) {
        return (global::std.azt*)@__that;
    }
    internal unsafe static global::std.azv* CastToAzvFromBaz2(global::std.baz* @__that) {
        return (global::std.azv*)@__that;
    }
}
