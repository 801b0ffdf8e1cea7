/*
 * Provides raw-pointer helpers, all static members of Module1, for containers of clone actions,
 * erase actions and related records, and for single-pointer holders of image data. Each allocation
 * helper first checks an element count against the largest count whose product with the element
 * size still fits in 64 bits, calls ThrowBadArrayLength above that limit, and only then hands the
 * byte size to AllocateBytes. The pointer holders keep their pointer in the first eight bytes, so
 * the getters, setters, exchanges and frees here read or write that one 64-bit slot. The owning
 * frees pass a non-zero slot to a release routine such as afhr. Copy, assign and destroy helpers
 * forward to other Module1 routines, and many members just return an argument or reinterpret one
 * pointer type as another.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Writes the node pointer into the first eight bytes of self and returns self. _Plist takes no
    /// part, so only the node is recorded.
    /// </summary>
    internal static unsafe std.bba* SetNodePointer(std.bba* self, std.aqw* _Pnode, std.aka* _Plist)
    { *(long*)(self)=(long)_Pnode; return self; }
    /// <summary>
    /// Returns a fixed ceiling equal to the count guard in AllocateCloneActions for 72-byte
    /// elements: 72 × 256204778801521550 = 18446744073709551600, which is just under 2^64.
    /// </summary>
    internal static unsafe ulong MaxCount72(std.aam* self)
    { return 256204778801521550ul; }
    /// <summary>
    /// Orders two entries only by the 32-bit integer at the start of each, so the rest of each
    /// structure has no effect. For example, 3 against 5 gives true and 5 against 5 gives false, so
    /// equal keys never compare as less in either direction.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLessThan(std.ani* self, mipl.FullImageCacheType* _Left, mipl.FullImageCacheType* _Right)
    { return *(int*)(_Left)<*(int*)(_Right); }
    /// <summary>
    /// Returns raw storage from AllocateBytes for _Count pointer slots. Nothing is written into the
    /// block here.
    /// </summary>
    internal static unsafe std.aqy** AllocatePointerArray(std.ayb* self, ulong _Count)
    {
        // The guard runs before the multiply so the byte size cannot wrap. The limit is the
        // largest count whose product with 8 fits in 64 bits, which is 2^61 - 1. Larger counts go
        // to ThrowBadArrayLength and never reach the multiply.
        if ((_Count>2305843009213693951ul)) { ThrowBadArrayLength(); }
        return (std.aqy**)AllocateBytes(_Count*8UL);
    }
    /// <summary>
    /// Returns a fixed ceiling without reading the allocator argument.
    /// </summary>
    internal static unsafe ulong MaxCount8(std.ake* allocator)
    { return 1152921504606846975ul; }
    /// <summary>
    /// The guard is 2^59 − 1 because 32 × (2^59 − 1) = 2^64 − 32, the largest multiple of 32 that
    /// fits. One more element would wrap the byte size.
    /// </summary>
    internal static unsafe std.NativeToolRender* AllocateNodes32(std.ajx* self, ulong _Count)
    {
        if ((_Count>576460752303423487ul)) { ThrowBadArrayLength(); }
        return (std.NativeToolRender*)AllocateBytes(_Count*32UL);
    }
    /// <summary>
    /// The guard is 2^62 − 1 for 4-byte floats, so the largest accepted request is 2^64 − 4 bytes
    /// and the multiply cannot wrap.
    /// </summary>
    internal static unsafe float* AllocateFloats(std.agk* self, ulong _Count)
    {
        if ((_Count>4611686018427387903ul)) { ThrowBadArrayLength(); }
        return (float*)AllocateBytes(_Count*4UL);
    }
    /// <summary>
    /// The tag argument only selects this overload. The copy is done by vea, with self
    /// reinterpreted as the source type, and self is returned for chaining. The Gn and Amz
    /// overloads below follow the same pattern through vdx and xdv.
    /// </summary>
    internal static unsafe std.amx* AssignFromSc(std.amx* self, std.lp tag, std.sc* source)
    { vea((std.sc*)self,source); return self; }
    internal static unsafe std.amx* AssignFromGn(std.amx* self, std.na tag, std.NativeToolRender* source)
    { vdx((std.NativeToolRender*)self,source); return self; }
    internal static unsafe std.amx* AssignFromAmz(std.amx* self, std.nb tag, std.amz* source)
    { xdv((std.amz*)self,source); return self; }
    /// <summary>
    /// Returns its argument unchanged. Every one-argument Return helper in this class behaves the
    /// same way.
    /// </summary>
    internal static unsafe std.amx* ReturnAmx(std.amx* _Val)
    { return _Val; }
    internal static unsafe std.lp* ReturnLp(std.lp* _Arg)
    { return _Arg; }
    internal static unsafe std.sc* ReturnSc(std.sc* _Arg)
    { return _Arg; }
    /// <summary>
    /// Reads the tag into a local and keeps _Location in another. The result comes only from vea
    /// copying source into _Location, which ends the same way as AssignFromSc.
    /// </summary>
    internal static unsafe std.amx* AssignFromScWithLp(std.amx* _Location, std.lp* tagSource, std.sc* source)
    {
        std.lp tag;
        std.amx* location;
        location = _Location;
        tag = *(std.lp*)tagSource;
        vea((std.sc*)_Location,source);
        return _Location;
    }
    internal static unsafe std.vl* ReturnVl(std.vl* _Arg)
    { return _Arg; }
    internal static unsafe std.ayy* ReturnAyy(std.ayy* _Arg)
    { return _Arg; }
    internal static unsafe std.ia* ReturnIa(std.ia* _Arg)
    { return _Arg; }
    internal static unsafe std.na* ReturnNa(std.na* _Arg)
    { return _Arg; }
    internal static unsafe std.NativeToolRender* ReturnGn(std.NativeToolRender* _Arg)
    { return _Arg; }
    /// <summary>
    /// Follows the same pattern as AssignFromScWithLp, but the copy goes through vdx, so the
    /// outcome matches AssignFromGn.
    /// </summary>
    internal static unsafe std.amx* AssignFromNaGn(std.amx* _Location, std.na* tagSource, std.NativeToolRender* source)
    {
        std.na tag;
        std.amx* location;
        location = _Location;
        tag = *(std.na*)tagSource;
        vdx((std.NativeToolRender*)_Location,source);
        return _Location;
    }
    internal static unsafe std.nb* ReturnNb(std.nb* _Arg)
    { return _Arg; }
    internal static unsafe std.amz* ReturnAmz(std.amz* _Arg)
    { return _Arg; }
    /// <summary>
    /// Dereferences the tag and delegates to AssignFromAmz, so the copy is done by xdv and
    /// _Location is returned.
    /// </summary>
    internal static unsafe std.amx* AssignFromNbAmz(std.amx* _Location, std.nb* tagSource, std.amz* source)
    { return AssignFromAmz(_Location,*(std.nb*)tagSource,source); }
    internal static unsafe std.nc* ReturnNc(std.nc* _Arg)
    { return _Arg; }
    internal static unsafe std.ana* ReturnAna(std.ana* _Arg)
    { return _Arg; }
    internal static unsafe std.nd* ReturnNd(std.nd* _Arg)
    { return _Arg; }
    internal static unsafe std.anb* ReturnAnb(std.anb* _Arg)
    { return _Arg; }
    /// <summary>
    /// Dereferences the tag and hands the whole assignment to wzn, returning whatever wzn returns.
    /// </summary>
    internal static unsafe std.amx* AssignFromNdAnb(std.amx* _Location, std.nd* tagSource, std.anb* source)
    { return wzn(_Location,*(std.nd*)tagSource,source); }
    internal static unsafe std.ne* ReturnNe(std.ne* _Arg)
    { return _Arg; }
    internal static unsafe mipl.CloneGeometry* ReturnCloneGeometry(mipl.CloneGeometry* _Arg)
    { return _Arg; }
    /// <summary>
    /// Dereferences the tag and returns the result of wzo, which performs the assignment from the
    /// geometry.
    /// </summary>
    internal static unsafe std.amx* AssignFromNeGeometry(std.amx* _Location, std.ne* tagSource, mipl.CloneGeometry* source)
    { return wzo(_Location,*(std.ne*)tagSource,source); }
    internal static unsafe std.aqw** ReturnAqwPointer(std.aqw** _Arg)
    { return _Arg; }
    /// <summary>
    /// Copies the 64-bit pointer value, not the object it names, so both slots afterwards refer to
    /// the same object and neither owns a separate copy.
    /// </summary>
    internal static unsafe std.aqw** CopyAqwPointer(std.aqw** _Location, std.aqw** source)
    { *(long*)(_Location)=*(long*)(source); return _Location; }
    internal static unsafe uint* ReturnUintPointer(uint* _Arg)
    { return _Arg; }
    /// <summary>
    /// Copies one 32-bit value. The allocator argument is not read.
    /// </summary>
    internal static unsafe void CopyUint(std.asj* allocator, uint* _Ptr, uint* source)
    { *(int*)(_Ptr)=*(int*)(source); }
    /// <summary>
    /// Runs the afhj teardown in place and frees no memory, unlike DeleteCloneAction, which can
    /// also release the 72 bytes.
    /// </summary>
    internal static unsafe void DestroyCloneAction(mipl.CloneAction* _Location)
    { afhj(_Location); }
    /// <summary>
    /// Runs the afhk teardown in place without releasing the 96-byte block.
    /// </summary>
    internal static unsafe void DestroyEraseAction(mipl.EraseAction* _Location)
    { afhk(_Location); }
    internal static unsafe std.aqy*** ReturnAqyPointer3(std.aqy*** _Arg)
    { return _Arg; }
    internal static unsafe std.aqy** ReturnAqyPointer(std.aqy** _Val)
    { return _Val; }
    internal static unsafe std.NativeToolRender** ReturnGnPointer(std.NativeToolRender** _Arg)
    { return _Arg; }
    /// <summary>
    /// Returns a byte size instead of allocating. The guard is floor((2^64 − 1) / 216), and
    /// 85401592933840516 × 216 = 18446744073709551456, which still fits in 64 bits.
    /// </summary>
    internal static ulong MaxCount216(ulong _Count)
    {
        if ((_Count>85401592933840516ul)) { ThrowBadArrayLength(); }
        return _Count*216ul;
    }
    /// <summary>
    /// Reads the count through the pointer, then applies the same 4-byte guard as
    /// AllocateUintsCount before allocating.
    /// </summary>
    internal static unsafe uint* AllocateUints(std.asj* _Al, ulong* _Count)
    {
        ulong _V = *(ulong*)_Count; if ((_V>4611686018427387903ul)) { ThrowBadArrayLength(); }
        return (uint*)AllocateBytes(_V*4ul);
    }
    /// <summary>
    /// Has nothing to release and returns at once. DisposeAuq, DisposeAuo, DisposeAum, DisposeAuk
    /// and DisposeBdi behave the same way.
    /// </summary>
    internal static unsafe void DisposeBbi(std.bbi* self) { return; }
    internal static unsafe void NoOpAgt(std.agt* self, std.ags* _Ptr) { return; }
    internal static unsafe ulong MaxCount72Akc(std.akc* allocator)
    { return 256204778801521550ul; }
    /// <summary>
    /// Runs the afhj teardown, then frees the 72-byte block only when bit 0 of flags is set. With
    /// flags 0 the object is torn down but its storage remains. With bit 0 set, the returned
    /// pointer names freed memory.
    /// </summary>
    internal static unsafe void* DeleteCloneAction(mipl.CloneAction* self, uint flags)
    { afhj(self); if ((flags&1)!=0) { delete((void*)self,72ul); } return (void*)self; }
    /// <summary>
    /// Works like DeleteCloneAction but uses afhk and a 96-byte block. The block is released only
    /// when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DeleteEraseAction(mipl.EraseAction* self, uint flags)
    { afhk(self); if ((flags&1)!=0) { delete((void*)self,96ul); } return (void*)self; }
    /// <summary>
    /// As in the amx overloads, the tag only picks the overload. The copy goes to vdx, xdv or xee
    /// depending on the source type, and self is returned.
    /// </summary>
    internal static unsafe std.auq* AssignAuqFromGn(std.auq* self, std.lp tag, std.NativeToolRender* source)
    { vdx((std.NativeToolRender*)self,source); return self; }
    internal static unsafe std.auq* AssignAuqFromAmz(std.auq* self, std.na tag, std.amz* source)
    { xdv((std.amz*)self,source); return self; }
    internal static unsafe std.auq* AssignAuqFromAna(std.auq* self, std.nb tag, std.ana* source)
    { xee((std.ana*)self,source); return self; }
    /// <summary>
    /// Ignores the allocator and forwards the destination and source to xdc. CopyAyy, CopyIa and
    /// CopyAzu do the same through xdf, xdi and xgx.
    /// </summary>
    internal static unsafe void CopyVl(std.aiw* allocator, std.vl* _Ptr, std.vl* source)
    { xdc(_Ptr,source); }
    /// <summary>
    /// Copies only the pointer value, so both slots share one object.
    /// </summary>
    internal static unsafe void CopyAgsPointer(std.ags** _Obj, std.ags** source)
    { *(long*)(_Obj)=*(long*)(source); }
    internal static unsafe void CopyAyy(std.ajh* allocator, std.ayy* _Ptr, std.ayy* source)
    { xdf(_Ptr,source); }
    internal static unsafe void CopyAqsPointer(std.aqs** _Obj, std.aqs** source)
    { *(long*)(_Obj)=*(long*)(source); }
    internal static unsafe void CopyIa(std.akc* allocator, std.ia* _Ptr, std.ia* source)
    { xdi(_Ptr,source); }
    internal static unsafe uint* CopyUintPointer(uint* _Location, uint* source)
    { *(int*)(_Location)=*(int*)(source); return _Location; }
    internal static unsafe std.aqy*** ReturnAqyPointer3Copy(std.aqy*** _Arg)
    { return _Arg; }
    internal static unsafe void DisposeAuq(std.auq* self) { return; }
    /// <summary>
    /// Forwards the whole object to xdm, the same routine that FreeBdh calls with a non-zero first
    /// word.
    /// </summary>
    internal static unsafe void ClearBbx(std.bbx* self)
    { xdm(self); }
    internal static unsafe uint* AllocateUintsCount(std.asj* self, ulong _Count)
    {
        if ((_Count>4611686018427387903ul)) { ThrowBadArrayLength(); }
        return (uint*)AllocateBytes(_Count*4UL);
    }
    internal static unsafe std.auo* AssignAuoFromAmz(std.auo* self, std.lp tag, std.amz* source)
    { xdv((std.amz*)self,source); return self; }
    internal static unsafe std.auo* AssignAuoFromAna(std.auo* self, std.na tag, std.ana* source)
    { xee((std.ana*)self,source); return self; }
    internal static unsafe std.auo* AssignAuoFromAnb(std.auo* self, std.nb tag, std.anb* source)
    { xes((std.anb*)self,source); return self; }
    internal static unsafe std.aqy** ReturnAqyPointerDb(std.aqy** _Val)
    { return _Val; }
    internal static unsafe std.ags** ReturnAgsPointer(std.ags** _Arg)
    { return _Arg; }
    internal static unsafe std.ags** CopyAgsPointerValue(std.ags** _Location, std.ags** source)
    { *(long*)(_Location)=*(long*)(source); return _Location; }
    internal static unsafe std.aqs** ReturnAqsPointer(std.aqs** _Arg)
    { return _Arg; }
    internal static unsafe std.aqs** CopyAqsPointerValue(std.aqs** _Location, std.aqs** source)
    { *(long*)(_Location)=*(long*)(source); return _Location; }
    /// <summary>
    /// Reads the old pointer, stores the value found at _New_val, and returns the old one. The
    /// caller receives the previous pointer and the slot holds the new one. If _New_val points at a
    /// null, the slot becomes null.
    /// </summary>
    internal static unsafe std.aqs* ExchangeAqs(std.aqs** _Val, void** _New_val)
    { long _Old_val; _Old_val = *(long*)(_Val); *(long*)(_Val)=*(long*)(_New_val); return (std.aqs*)_Old_val; }
    /// <summary>
    /// Follows the same exchange order as ExchangeAqs, for ags pointers.
    /// </summary>
    internal static unsafe std.ags* ExchangeAgs(std.ags** _Val, void** _New_val)
    { long _Old_val; _Old_val = *(long*)(_Val); *(long*)(_Val)=*(long*)(_New_val); return (std.ags*)_Old_val; }
    internal static unsafe void DisposeAuo(std.auo* self) { return; }
    /// <summary>
    /// Returns self without reading other, so assignment copies no state between these allocator
    /// objects.
    /// </summary>
    internal static unsafe std.are* AssignOperatorAre(std.are* self, std.are* other)
    { return self; }
    internal static unsafe std.arf* AssignOperatorArf(std.arf* self, std.arf* other)
    { return self; }
    internal static unsafe std.aum* AssignAumFromAna(std.aum* self, std.lp tag, std.ana* source)
    { xee((std.ana*)self,source); return self; }
    internal static unsafe std.aum* AssignAumFromAnb(std.aum* self, std.na tag, std.anb* source)
    { xes((std.anb*)self,source); return self; }
    /// <summary>
    /// Does nothing for any range, so aeg elements get no per-element teardown before
    /// DeallocateAegs releases them.
    /// </summary>
    internal static unsafe void DestroyRange(mipl.aeg* _First, mipl.aeg* _Last, std.bci* _Al) { return; }
    internal static unsafe void DisposeAum(std.aum* self) { return; }
    /// <summary>
    /// Reinterprets the same address as another type and performs no adjustment or copy.
    /// </summary>
    internal static unsafe std.bci* CastToBci(std.bbx* self)
    { return (std.bci*)(self); }
    /// <summary>
    /// Frees _Count × 8 bytes through FreeSized, so _Count must be the count used when allocating.
    /// For example, 4 elements release 32 bytes.
    /// </summary>
    internal static unsafe void DeallocateAegs(std.bci* self, mipl.aeg* _Ptr, ulong _Count)
    { FreeSized((void*)_Ptr,_Count*8); }
    internal static unsafe std.auk* AssignAukFromAnb(std.auk* self, std.lp tag, std.anb* source)
    { xes((std.anb*)self,source); return self; }
    internal static unsafe void DisposeAuk(std.auk* self) { return; }
    internal static unsafe std.azv* ReturnAzv(std.azv* self, std.azv* _Al)
    { return self; }
    internal static unsafe std.azv* CastToAzv(std.amz* self)
    { return (std.azv*)(self); }
    internal static unsafe std.bci* CastToBciFromBcp(std.bcp* self)
    { return (std.bci*)(self); }
    internal static unsafe std.azv* AssignOperatorAzv(std.azv* self, std.azv* other)
    { return self; }
    internal static unsafe std.azv* ReturnAzvArg(std.azv* _Arg)
    { return _Arg; }
    internal static unsafe std.azu** ReturnAzuPointer(std.azu** _Arg)
    { return _Arg; }
    /// <summary>
    /// Reads the first eight bytes of the iterator as the element pointer.
    /// </summary>
    internal static unsafe std.azu* DereferenceAzuIt(std.azu** _It)
    { return (std.azu*)*(long*)(_It); }
    internal static unsafe std.azu* DereferenceAzuSe(std.azu** _Se)
    { return (std.azu*)*(long*)(_Se); }
    internal static unsafe std.azt* ReturnAzt(std.azt* self, std.azt* _Al)
    { return self; }
    internal static unsafe std.azv* CastToAzvFromBaz(std.baz* self)
    { return (std.azv*)(self); }
    /// <summary>
    /// Reads the first eight bytes and passes them to wof only when non-zero, so an empty holder is
    /// skipped. The slot keeps its value afterwards.
    /// </summary>
    internal static unsafe void FreeBcv(std.bcv* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { wof(_V); }
    }
    internal static unsafe std.azt* CastToAzt(std.ana* self)
    { return (std.azt*)(self); }
    /// <summary>
    /// Compares the requested capacity with MaxCountAmz, calls xfl when it is larger, then passes
    /// the capacity to xfm.
    /// </summary>
    internal static unsafe void ReserveAmz(std.amz* self, ulong _Newcapacity)
    {
        if ((_Newcapacity>MaxCountAmz(self))) { xfl(); }
        xfm(self,_Newcapacity);
    }
    internal static unsafe std.azt* AssignOperatorAzt(std.azt* self, std.azt* other)
    { return self; }
    internal static unsafe std.azu** ReturnAzuPointerArg(std.azu** _Arg)
    { return _Arg; }
    internal static unsafe std.azt* ReturnAztArg(std.azt* _Arg)
    { return _Arg; }
    internal static unsafe mipl.EraseAction** ReturnEraseActionPointer(mipl.EraseAction** _Arg)
    { return _Arg; }
    internal static unsafe mipl.EraseAction* DereferenceEraseActionIt(mipl.EraseAction** _It)
    { return (mipl.EraseAction*)*(long*)(_It); }
    internal static unsafe mipl.EraseAction* DereferenceEraseActionSe(mipl.EraseAction** _Se)
    { return (mipl.EraseAction*)*(long*)(_Se); }
    internal static unsafe std.azs* ReturnAzs(std.azs* self, std.azs* _Al)
    { return self; }
    internal static unsafe std.azt* CastToAztFromBay(std.bay* self)
    { return (std.azt*)(self); }
    /// <summary>
    /// Has the same shape as FreeBcv, but the non-zero value goes to woe.
    /// </summary>
    internal static unsafe void FreeBcz(std.bcz* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { woe(_V); }
    }
    internal static unsafe std.azs* CastToAzs(std.anb* self)
    { return (std.azs*)(self); }
    /// <summary>
    /// Checks against MaxCountAna, which equals the 96-byte EraseAction guard, calls xgg when
    /// exceeded, then grows through xgh.
    /// </summary>
    internal static unsafe void ReserveAna(std.ana* self, ulong _Newcapacity)
    {
        if ((_Newcapacity>MaxCountAna(self))) { xgg(); }
        xgh(self,_Newcapacity);
    }
    /// <summary>
    /// Equals the 48-byte guard used by AllocateAzu: 48 × 384307168202282325 =
    /// 18446744073709551600.
    /// </summary>
    internal static unsafe ulong MaxCountAmz(std.amz* self)
    { return 384307168202282325ul; }
    internal static unsafe std.azs* AssignOperatorAzs(std.azs* self, std.azs* other)
    { return self; }
    internal static unsafe std.azu* ReturnAzuArg(std.azu* _Arg)
    { return _Arg; }
    /// <summary>
    /// Ignores the allocator and copies the element through xgx.
    /// </summary>
    internal static unsafe void CopyAzu(std.azv* allocator, std.azu* _Ptr, std.azu* source)
    { xgx(_Ptr,source); }
    internal static unsafe mipl.EraseAction** ReturnEraseActionPointerArg(mipl.EraseAction** _Arg)
    { return _Arg; }
    internal static unsafe std.azs* ReturnAzsArg(std.azs* _Arg)
    { return _Arg; }
    internal static unsafe mipl.CloneAction** ReturnCloneActionPointer(mipl.CloneAction** _Arg)
    { return _Arg; }
    internal static unsafe mipl.CloneAction* DereferenceCloneActionIt(mipl.CloneAction** _It)
    { return (mipl.CloneAction*)*(long*)(_It); }
    internal static unsafe mipl.CloneAction* DereferenceCloneActionSe(mipl.CloneAction** _Se)
    { return (mipl.CloneAction*)*(long*)(_Se); }
    /// <summary>
    /// Reads the count through the pointer and guards for 48-byte elements, so the largest request
    /// is 18446744073709551600 bytes.
    /// </summary>
    internal static unsafe std.azu* AllocateAzu(std.azv* _Al, ulong* _Count)
    {
        ulong _V = *(ulong*)_Count; if ((_V>384307168202282325ul)) { ThrowBadArrayLength(); }
        return (std.azu*)AllocateBytes(_V*48ul);
    }
    internal static unsafe std.azs* CastToAzsFromBax(std.bax* self)
    { return (std.azs*)(self); }
    /// <summary>
    /// Passes a non-zero first word to wod and skips a zero one.
    /// </summary>
    internal static unsafe void FreeBdc(std.bdc* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { wod(_V); }
    }
    internal static unsafe ulong MaxCountAzv(std.azv* allocator)
    { return 384307168202282325ul; }
    /// <summary>
    /// Checks against MaxCountAnb, which equals the 72-byte CloneAction guard, calls xgt above it,
    /// then grows through xgu.
    /// </summary>
    internal static unsafe void ReserveAnb(std.anb* self, ulong _Newcapacity)
    {
        if ((_Newcapacity>MaxCountAnb(self))) { xgt(); }
        xgu(self,_Newcapacity);
    }
    internal static unsafe ulong MaxCountAna(std.ana* self)
    { return 192153584101141162ul; }
    /// <summary>
    /// Returns whatever xgx returns, while CopyAzu discards that result.
    /// </summary>
    internal static unsafe std.azu* AssignAzu(std.azu* _Location, std.azu* source)
    { return xgx(_Location,source); }
    internal static unsafe mipl.EraseAction* ReturnEraseAction(mipl.EraseAction* _Arg)
    { return _Arg; }
    /// <summary>
    /// Ignores the allocator and copies through afhl. AssignEraseAction uses the same routine but
    /// returns its result.
    /// </summary>
    internal static unsafe void CopyEraseAction(std.azt* allocator, mipl.EraseAction* _Ptr, mipl.EraseAction* source)
    { afhl(_Ptr,source); }
    internal static unsafe mipl.CloneAction** ReturnCloneActionPointerCopy(mipl.CloneAction** _Arg)
    { return _Arg; }
    /// <summary>
    /// The guard keeps 96-byte elements within range: 192153584101141162 × 96 =
    /// 18446744073709551552.
    /// </summary>
    internal static unsafe mipl.EraseAction* AllocateEraseActions(std.azt* _Al, ulong* _Count)
    {
        ulong _V = *(ulong*)_Count; if ((_V>192153584101141162ul)) { ThrowBadArrayLength(); }
        return (mipl.EraseAction*)AllocateBytes(_V*96ul);
    }
    internal static unsafe ulong MaxCountAzt(std.azt* allocator)
    { return 192153584101141162ul; }
    internal static unsafe ulong MaxCountAnb(std.anb* self)
    { return 256204778801521550ul; }
    /// <summary>
    /// Matches AllocateAzu but takes the count by value.
    /// </summary>
    internal static unsafe std.azu* AllocateAzuCount(std.azv* self, ulong _Count)
    {
        if ((_Count>384307168202282325ul)) { ThrowBadArrayLength(); }
        return (std.azu*)AllocateBytes(_Count*48UL);
    }
    internal static unsafe mipl.EraseAction* AssignEraseAction(mipl.EraseAction* _Location, mipl.EraseAction* source)
    { return afhl(_Location,source); }
    internal static unsafe mipl.CloneAction* ReturnCloneAction(mipl.CloneAction* _Arg)
    { return _Arg; }
    /// <summary>
    /// Ignores the allocator and copies the clone action through afhm.
    /// </summary>
    internal static unsafe void CopyCloneAction(std.azs* allocator, mipl.CloneAction* _Ptr, mipl.CloneAction* source)
    { afhm(_Ptr,source); }
    /// <summary>
    /// Guards for 72-byte elements, so the largest request is 18446744073709551600 bytes.
    /// </summary>
    internal static unsafe mipl.CloneAction* AllocateCloneActions(std.azs* _Al, ulong* _Count)
    {
        ulong _V = *(ulong*)_Count; if ((_V>256204778801521550ul)) { ThrowBadArrayLength(); }
        return (mipl.CloneAction*)AllocateBytes(_V*72ul);
    }
    internal static unsafe ulong MaxCountAzs(std.azs* allocator)
    { return 256204778801521550ul; }
    /// <summary>
    /// Matches AllocateEraseActions but takes the count by value.
    /// </summary>
    internal static unsafe mipl.EraseAction* AllocateEraseActionsCount(std.azt* self, ulong _Count)
    {
        if ((_Count>192153584101141162ul)) { ThrowBadArrayLength(); }
        return (mipl.EraseAction*)AllocateBytes(_Count*96UL);
    }
    internal static unsafe mipl.CloneAction* AssignCloneAction(mipl.CloneAction* _Location, mipl.CloneAction* source)
    { return afhm(_Location,source); }
    internal static unsafe std.ajo* ReturnAjo(std.ajo* self, std.ajo* _Al)
    { return self; }
    internal static unsafe std.ajo* CastToAjo(std.zh* self)
    { return (std.ajo*)(self); }
    /// <summary>
    /// Matches AllocateCloneActions but takes the count by value.
    /// </summary>
    internal static unsafe mipl.CloneAction* AllocateCloneActionsCount(std.azs* self, ulong _Count)
    {
        if ((_Count>256204778801521550ul)) { ThrowBadArrayLength(); }
        return (mipl.CloneAction*)AllocateBytes(_Count*72UL);
    }
    internal static unsafe std.ajo* AssignOperatorAjo(std.ajo* self, std.ajo* other)
    { return self; }
    internal static unsafe std.ajo* ReturnAjoArg(std.ajo* _Arg)
    { return _Arg; }
    internal static unsafe std.ajo* CastToAjoFromAuc(std.auc* self)
    { return (std.ajo*)(self); }
    /// <summary>
    /// Returns value, not self, unlike the other two-argument Return helpers, which return self.
    /// </summary>
    internal static unsafe std.amp* ReturnAmp(std.zh* self, std.amp* value)
    { return value; }
    internal static unsafe std.ajm* CastToAjm(std.zh* self)
    { return (std.ajm*)(self); }
    internal static unsafe std.amp* CastToAmp(std.zh* self)
    { return (std.amp*)(self); }
    internal static unsafe std.bci* ReturnBci(std.bci* self, std.bci* _Al)
    { return self; }
    internal static unsafe std.bci* CastToBciFromBbx(std.bbx* self)
    { return (std.bci*)(self); }
    internal static unsafe std.bci* AssignOperatorBci(std.bci* self, std.bci* other)
    { return self; }
    /// <summary>
    /// Delegates directly to GetAqvFromZhAza.
    /// </summary>
    internal static unsafe std.aqv* GetAqvFromZh(std.zh* self, std.aza* _Val)
    { return GetAqvFromZhAza(self,_Val); }
    internal static unsafe std.bci* ReturnBciArg(std.bci* _Arg)
    { return _Arg; }
    internal static unsafe mipl.aeg** ReturnAegPointer(mipl.aeg** _Arg)
    { return _Arg; }
    internal static unsafe mipl.aeg* DereferenceAegIt(mipl.aeg** _It)
    { return (mipl.aeg*)*(long*)(_It); }
    internal static unsafe mipl.aeg* DereferenceAegSe(mipl.aeg** _Se)
    { return (mipl.aeg*)*(long*)(_Se); }
    internal static unsafe mipl.aeg* DereferenceAegVal(mipl.aeg** _Val)
    { return (mipl.aeg*)*(long*)(_Val); }
    internal static unsafe std.ajm* ReturnAjm(std.ajm* _Val)
    { return _Val; }
    internal static unsafe std.amp* CastToAmpFromArv(std.arv* self)
    { return (std.amp*)(self); }
    internal static unsafe std.bci* CastToBciFromBcp2(std.bcp* self)
    { return (std.bci*)(self); }
    /// <summary>
    /// Passes a non-zero first word to xdm and skips zero.
    /// </summary>
    internal static unsafe void FreeBdh(std.bdh* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { xdm(_V); }
    }
    /// <summary>
    /// Checks against MaxCountBbx, which equals the 8-byte guard of 2^61 − 1, calls xiy above it,
    /// then grows through xiz.
    /// </summary>
    internal static unsafe void ReserveBbx(std.bbx* self, ulong _Newcapacity)
    {
        if ((_Newcapacity>MaxCountBbx(self))) { xiy(); }
        xiz(self,_Newcapacity);
    }
    /// <summary>
    /// Reads the first eight bytes of self as a back value and passes it to xjc, with self viewed
    /// as an ajo, together with the value to insert.
    /// </summary>
    internal static unsafe std.aqv* GetAqvFromZhAza(std.zh* self, std.aza* value)
    { long _Pback = *(long*)(self); return xjc((std.ajo*)self,_Pback,value); }
    internal static unsafe mipl.aeg** ReturnAegPointerArg(mipl.aeg** _Arg)
    { return _Arg; }
    internal static unsafe mipl.aeg* ReturnAeg(mipl.aeg* _Val)
    { return _Val; }
    internal static unsafe mipl.aeg* ReturnAegPtr(mipl.aeg* _Ptr)
    { return _Ptr; }
    internal static unsafe void DisposeBdi(std.bdi* self) { return; }
    internal static unsafe ulong MaxCountBbx(std.bbx* self)
    { return 2305843009213693951ul; }
    internal static unsafe std.aza* ReturnAza(std.aza* _Arg)
    { return _Arg; }
    internal static unsafe mipl.aeg* ReturnAegArg(mipl.aeg* _Arg)
    { return _Arg; }
    /// <summary>
    /// Reads the count through the pointer and applies the same 8-byte guard as
    /// AllocatePointerArray.
    /// </summary>
    internal static unsafe mipl.aeg* AllocateAegs(std.bci* _Al, ulong* _Count)
    {
        ulong _V = *(ulong*)_Count; if ((_V>2305843009213693951ul)) { ThrowBadArrayLength(); }
        return (mipl.aeg*)AllocateBytes(_V*8ul);
    }
    /// <summary>
    /// Performs no action, so an aqv element gets no teardown through this call.
    /// </summary>
    internal static unsafe void DestroyAjm(std.ajm* self, std.aqv* _Ptr) { return; }
    internal static unsafe ulong MaxCountBci(std.bci* allocator)
    { return 2305843009213693951ul; }
    internal static unsafe void CopyAqvPointer(std.aqv** _Obj, std.aqv** source)
    { *(long*)(_Obj)=*(long*)(source); }
    internal static unsafe mipl.aeg* AllocateAegsCount(std.bci* self, ulong _Count)
    {
        if ((_Count>2305843009213693951ul)) { ThrowBadArrayLength(); }
        return (mipl.aeg*)AllocateBytes(_Count*8UL);
    }
    internal static unsafe std.aqv** ReturnAqvPointer(std.aqv** _Arg)
    { return _Arg; }
    internal static unsafe std.aqv** AssignAqvPointer2(std.aqv** _Location, std.aqv** source)
    { *(long*)(_Location)=*(long*)(source); return _Location; }
    /// <summary>
    /// Follows the same read-old, store-new, return-old order as ExchangeAqs.
    /// </summary>
    internal static unsafe std.aqv* ExchangeAqv(std.aqv** _Val, void** _New_val)
    { long _Old_val; _Old_val = *(long*)(_Val); *(long*)(_Val)=*(long*)(_New_val); return (std.aqv*)_Old_val; }
    /// <summary>
    /// Returns _Where unchanged and does not read size, so construction at that address is up to
    /// the caller.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, bb.__clr_placement_new_t tag)
    { return _Where; }
    /// <summary>
    /// Performs no action, since placement storage is not released here.
    /// </summary>
    internal static unsafe void delete(void* block, void* place, bb.__clr_placement_new_t tag)
    { return; }
    internal static unsafe void DisposeRefCount(std._Ref_count_base* self) { return; }
    /// <summary>
    /// Returns null for any type_info passed in.
    /// </summary>
    internal static unsafe void* GetRefCountTypeInfo(std._Ref_count_base* self, type_info* type)
    { return null; }
    /// <summary>
    /// Reads the first eight bytes of self as a char pointer.
    /// </summary>
    internal static unsafe char* GetCharPointer(std.gt* self)
    { return (char*)*(long*)(self); }
    internal static unsafe std.sa* ReturnSa(std.sa* _Arg)
    { return _Arg; }
    /// <summary>
    /// Compares only the first 64-bit word of each side, so two holders are equal exactly when they
    /// hold the same pointer.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreEqualIw(std.NativeColorProfile* _Left, std.NativeColorProfile* _Right)
    { return *(long*)(_Left)==*(long*)(_Right); }
    /// <summary>
    /// Tests the first word against zero. The nullValue argument is not read.
    /// </summary>
    [return:MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullJx(std.NativeImageData* _Left, void* nullValue)
    { return *(long*)(_Left)==0L; }
    /// <summary>
    /// Reads the stored pointer from the first eight bytes, as the other Get helpers below do.
    /// </summary>
    internal static unsafe mipl.NativeImage* GetXtFromKl(std.kl* self)
    { return (mipl.NativeImage*)*(long*)(self); }
    [return:MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullKa(std.ka* _Left, void* nullValue)
    { return *(long*)(_Left)==0L; }
    [return:MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullIw(std.NativeColorProfile* _Left, void* nullValue)
    { return *(long*)(_Left)==0L; }
    /// <summary>
    /// Forwards source, destination and size to afin. MoveJqToJl and MoveJlToJq forward to afio and
    /// afip.
    /// </summary>
    internal static unsafe void MoveKbToJl(mipl.kb* src, mipl.PackedVector* dst, ulong size)
    { afin(src,dst,size); }
    internal static unsafe void MoveJqToJl(mipl.jq* src, mipl.PackedVector* dst, ulong size)
    { afio(src,dst,size); }
    internal static unsafe void MoveJlToJq(mipl.PackedVector* src, mipl.jq* dst, ulong size)
    { afip(src,dst,size); }
    /// <summary>
    /// Writes zero without releasing any pointer already held, unlike ReplaceJqPointer, which frees
    /// the old one.
    /// </summary>
    internal static unsafe std.bmq* ResetBmq(std.bmq* self, void* nullValue)
    { *(long*)(self)=0L; return self; }
    internal static unsafe mipl.bmv* GetBmvFromJy(std.jy* self)
    { return (mipl.bmv*)*(long*)(self); }
    /// <summary>
    /// Transfers the pointer from _Right to self and releases whatever self held before. The check
    /// against self skips the transfer when both are the same holder, so self assignment leaves the
    /// slot as it is.
    /// </summary>
    internal static unsafe std.bmq* MoveAssignBmq(std.bmq* self, std.bmq* _Right)
    {
        if ((self!=_Right))
        {
            long tmp;
            mipl.jq* _Ptr;
            // Takes _Right's pointer and clears _Right first, so the source no longer refers to
            // the block self now holds.
            tmp = *(long*)(_Right);
            *(long*)(_Right)=0L;
            // The old pointer is stored in self before afhr runs, so the slot already holds the
            // new value when the old block is released.
            _Ptr = (mipl.jq*)*(long*)(self);
            *(long*)(self)=tmp;
            if ((_Ptr!=null)) { afhr((void*)_Ptr); }
        }
        return self;
    }
    internal static unsafe mipl.anj* GetAnjFromKa(std.ka* self)
    { return (mipl.anj*)*(long*)(self); }
    internal static unsafe void MoveFloatsToBytes(float* src, byte* dst, ulong size)
    { afiq(src,dst,size); }
    internal static unsafe mipl.jq* GetJqFromBmi(std.bmi* self)
    { return (mipl.jq*)*(long*)(self); }
    internal static unsafe mipl.jq* GetJqFromBmq(std.bmq* self)
    { return (mipl.jq*)*(long*)(self); }
    /// <summary>
    /// Scales the index by 3 bytes before adding the base pointer, so index 2 addresses the base
    /// plus 6.
    /// </summary>
    internal static unsafe mipl.jq* GetJqAtIndex(std.bmq* self, ulong _Idx)
    { return (mipl.jq*)((long)(_Idx*3ul)+*(long*)(self)); }
    /// <summary>
    /// Releases the held pointer through afhr only when it is non-zero, and leaves the slot
    /// unchanged. FreeBmm and FreeBmw follow the same pattern.
    /// </summary>
    internal static unsafe void FreeBmq(std.bmq* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { afhr((void*)_V); }
    }
    internal static unsafe mipl.kb* GetKbFromBmm(std.bmm* self)
    { return (mipl.kb*)*(long*)(self); }
    internal static unsafe void FreeBmm(std.bmm* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { afhr((void*)_V); }
    }
    [return:MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasValueKl(std.kl* self)
    { return (*(long*)(self)==0L)?false:true; }
    internal static unsafe byte* GetBytePointerBmw(std.bmw* self)
    { return (byte*)*(long*)(self); }
    internal static unsafe void FreeBmw(std.bmw* self)
    {
        ulong _V = *(ulong*)self;
        if ((_V!=0)) { afhr((void*)_V); }
    }
    /// <summary>
    /// Reinterprets self as rk and returns what vqc gives.
    /// </summary>
    internal static unsafe char* GetCharFromJk(std.jk* self)
    { return vqc((std.rk*)(self)); }
    internal static unsafe std.wv* ReturnWv(std.wv* self)
    { return self; }
    internal static unsafe std.NativeColorProfile* ReturnIw(std.NativeColorProfile* _Arg)
    { return _Arg; }
    internal static unsafe mipl.NativeImage* ReturnXt(mipl.NativeImage* _Val)
    { return _Val; }
    internal static unsafe mipl.ij* ReturnIj(mipl.ij* _Arg)
    { return _Arg; }
    internal static unsafe std.NativeColorProfile* ReturnIwArg(std.NativeColorProfile* _Arg)
    { return _Arg; }
    internal static unsafe std.NativeMaskPreview* ReturnJj(std.NativeMaskPreview* _Arg)
    { return _Arg; }
    internal static unsafe mipl.ij* ReturnIjArg(mipl.ij* _Arg)
    { return _Arg; }
    /// <summary>
    /// Overwrites the slot without releasing the earlier pointer. SetJqPointer and
    /// SetBytePointerBmw do the same.
    /// </summary>
    internal static unsafe std.bmm* SetKbPointer(std.bmm* self, mipl.kb* _Ptr)
    { *(long*)(self)=(long)_Ptr; return self; }
    internal static unsafe std.bmq* SetJqPointer(std.bmq* self, mipl.jq* _Ptr)
    { *(long*)(self)=(long)_Ptr; return self; }
    internal static unsafe std.bmq* ReturnBmq(std.bmq* _Arg)
    { return _Arg; }
    /// <summary>
    /// Only clears the first eight bytes. The tag selects this initialisation.
    /// </summary>
    internal static unsafe std.bnj* ZeroBnj(std.bnj* self, std._Zero_then_variadic_args_t tag)
    { *(long*)(self)=0L; return self; }
    internal static unsafe std.bmq* ReturnBmqVal(std.bmq* _Val)
    { return _Val; }
    /// <summary>
    /// Stores the new pointer first and frees the old one afterwards, so the slot already holds
    /// _Ptr when afhr runs. A null old pointer, such as on the first set, is skipped.
    /// </summary>
    internal static unsafe void ReplaceJqPointer(std.bmq* self, mipl.jq* _Ptr)
    {
        mipl.jq* old = (mipl.jq*)*(long*)(self);
        *(long*)(self)=(long)_Ptr;
        if ((old!=null)) { afhr((void*)old); }
    }
    internal static unsafe std.blx* ReturnBlx(std.blx* _Arg)
    { return _Arg; }
    internal static unsafe std.bmw* SetBytePointerBmw(std.bmw* self, byte* _Ptr)
    { *(long*)(self)=(long)_Ptr; return self; }
    /// <summary>
    /// Passes _Ptr straight to afhr, with no null check at this level. FreeBnkKb and FreeBnlBytes
    /// work the same way.
    /// </summary>
    internal static unsafe void FreeBlxJq(std.blx* self, mipl.jq* _Ptr)
    { afhr((void*)_Ptr); }
    internal static unsafe void FreeBnkKb(std.bnk* self, mipl.kb* _Ptr)
    { afhr((void*)_Ptr); }
    internal static unsafe std.jy* ReturnJy(std.jy* _Arg)
    { return _Arg; }
    internal static unsafe void FreeBnlBytes(std.bnl* self, byte* _Ptr)
    { afhr((void*)_Ptr); }
    internal static unsafe mipl.bmv* GetBmvFromBna(std.bna* self)
    { return (mipl.bmv*)*(long*)(self); }
    /// <summary>
    /// Reinterprets both holders as bmi and lets xrh do the assignment. AssignJy and AssignKl
    /// forward to xrg and xrj in the same way.
    /// </summary>
    internal static unsafe void AssignBmh(std.bmh* self, std.bmh* _Other)
    { xrh((std.bmi*)(self),(std.bmi*)(_Other)); }
    internal static unsafe std.blx* CastToBlx(std.bnj* self)
    { return (std.blx*)(self); }
    /// <summary>
    /// Returns the held pointer and zeroes the slot, so a later FreeBmq sees zero and frees
    /// nothing. The caller then becomes responsible for the block.
    /// </summary>
    internal static unsafe mipl.jq* ReleaseJq(std.bmq* self)
    {
        mipl.jq* _Result; _Result = (mipl.jq*)*(long*)(self); *(long*)(self)=0L;
        return _Result;
    }
    internal static unsafe std.bnk* CastToBnk(std.bnm* self)
    { return (std.bnk*)(self); }
    internal static unsafe mipl.NativeImage* GetXtFromUg(std.ug* self)
    { return (mipl.NativeImage*)*(long*)(self); }
    internal static unsafe void AssignJy(std.jy* self, std.jy* _Other)
    { xrg((std.bna*)(self),(std.bna*)(_Other)); }
    internal static unsafe void AssignKl(std.kl* self, std.kl* _Other)
    { xrj((std.ug*)(self),(std.ug*)(_Other)); }
    /// <summary>
    /// Reads the first eight bytes of self as the profile pointer.
    /// </summary>
    internal static unsafe mipl.ColorProfile* GetColorProfileAhb(std.ahb* self)
    { return (mipl.ColorProfile*)*(long*)(self); }
    internal static unsafe std.bnl* CastToBnl(std.bno* self)
    { return (std.bnl*)(self); }
    internal static unsafe std.blx* ReturnBlxArg(std.blx* _Arg)
    { return _Arg; }
    internal static unsafe std.wv* ReturnWvArg(std.wv* _Arg)
    { return _Arg; }
    /// <summary>
    /// Copies the pointer value read through source into self and leaves source unchanged, so both
    /// now hold the same pointer. InitBnjFromJq does the same for jq.
    /// </summary>
    internal static unsafe std.bnm* InitBnmFromKb(std.bnm* self, std._Zero_then_variadic_args_t tag, mipl.kb** source)
    { *(long*)(self)=*(long*)(source); return self; }
    internal static unsafe std.bnj* InitBnjFromJq(std.bnj* self, std._Zero_then_variadic_args_t tag, mipl.jq** source)
    { *(long*)(self)=*(long*)(source); return self; }
}
