/*
 * Thin pointer-level helpers over native structs held in unmanaged memory: they swap and exchange
 * pointer slots, read a struct's first pointer-sized field, reinterpret one struct pointer as
 * another at the same address, or return a pointer unchanged. Several typed arrays get their
 * storage from AllocateBytes and give it back through FreeSized, each with a fixed per-element
 * size (for example 152, 120, 112, 72, 64 and 24 bytes), so an allocation and its release must use
 * the same count. The allocation helpers, and the reserve helpers before they call on, first
 * compare the count against a fixed limit equal to ulong.MaxValue divided by that element size.
 * Most destroy, construct and assign helpers hand the element pointer to one other routine. The
 * Destruct methods run teardown first and free the storage only when bit 0 of their flag is set.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 

internal static partial class Module1
{
	/// <summary>
	/// Returns the pointer stored in *_Val and overwrites that slot with the pointer read from
	/// *_New_val. *_New_val itself is not cleared, so after the call both slots hold the same
	/// pointer.
	/// </summary>
	internal unsafe static mipl.jq* ExchangeJqPointer(mipl.jq** _Val, mipl.jq** _New_val)
	{
		mipl.jq* result = *_Val;
		*_Val = *_New_val;
		return result;
	}

	/// <summary>
	/// Stores the byte pointer held in *A_2 into the first pointer-sized field of A_0 and returns
	/// A_0. A_1 only selects this overload and is never read.
	/// </summary>
	internal unsafe static std.bno* InitFromBytePointer(std.bno* A_0, std._Zero_then_variadic_args_t A_1, byte** A_2)
	{
		*(byte**)A_0 = *A_2;
		return A_0;
	}

	/// <summary>
	/// Performs the same exchange as ExchangeJqPointer, but the new value comes from an untyped
	/// slot and is cast to mipl.jq* when stored.
	/// </summary>
	internal unsafe static mipl.jq* ExchangeJqValue(mipl.jq** _Val, void** _New_val)
	{
		mipl.jq* result = *_Val;
		*_Val = (mipl.jq*)*_New_val;
		return result;
	}

	/// <summary>
	/// Reinterprets the address without reading or moving any bytes, so the result is only
	/// meaningful where std.blx data sits at offset zero of std.bmq.
	/// </summary>
	internal unsafe static std.blx* AsBlxPointer(std.bmq* A_0)
	{
		return (std.blx*)A_0;
	}

	/// <summary>
	/// The body is empty, so a call releases nothing.
	/// </summary>
	internal unsafe static void ReleaseBnt(std.bnt* A_0)
	{
	}

	/// <summary>
	/// Identity helpers like this one return their argument as given, without copying or null
	/// checking.
	/// </summary>
	internal unsafe static mipl.kb** PassThroughKbPointer(mipl.kb** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.jq** PassThroughJqPointer(mipl.jq** _Arg)
	{
		return _Arg;
	}

	internal unsafe static byte** PassThroughBytePointer(byte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.blx* PassThroughBlx(std.blx* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Copies the pointer held in *A_3 into the first field of A_0 and returns A_0. The tag A_1 and
	/// the pointer A_2 are not read.
	/// </summary>
	internal unsafe static std.bnj* InitFromJqPointer(std.bnj* A_0, std._One_then_variadic_args_t A_1, std.blx* A_2, mipl.jq** A_3)
	{
		*(mipl.jq**)A_0 = *A_3;
		return A_0;
	}

	/// <summary>
	/// Swaps the two slots through a temporary. If _Left and _Right are the same address, the value
	/// is unchanged.
	/// </summary>
	internal unsafe static void SwapBmvPointers(mipl.bmv** _Left, mipl.bmv** _Right)
	{
		mipl.bmv* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	/// <summary>
	/// Uses the same three-step swap, here on reference-count pointers. Only the pointers move, so
	/// no count is incremented or decremented.
	/// </summary>
	internal unsafe static void SwapRefCountPointers(std._Ref_count_base** _Left, std._Ref_count_base** _Right)
	{
		std._Ref_count_base* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	internal unsafe static void SwapJqPointers(mipl.jq** _Left, mipl.jq** _Right)
	{
		mipl.jq* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	internal unsafe static void SwapXtPointers(mipl.NativeImage** _Left, mipl.NativeImage** _Right)
	{
		mipl.NativeImage* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	internal unsafe static std.blx* AsBlxFromBnj(std.bnj* A_0)
	{
		return (std.blx*)A_0;
	}

	internal unsafe static mipl.bmv** PassThroughBmvPointer(mipl.bmv** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std._Ref_count_base** PassThroughRefCountPointer(std._Ref_count_base** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.jq** ForwardJqPointer(mipl.jq** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.NativeImage** PassThroughXtPointer(mipl.NativeImage** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Returns _Where unchanged and ignores the size A_0, so no memory is obtained. The caller must
	/// supply storage large enough for the object.
	/// </summary>
	internal unsafe static void* PlacementNew(ulong A_0, void* _Where, __clr_placement_new_t A_2)
	{
		return _Where;
	}

	/// <summary>
	/// This counterpart of PlacementNew has an empty body, so storage handed to PlacementNew is not
	/// freed on this path.
	/// </summary>
	internal unsafe static void delete(void* A_0, void* A_1, __clr_placement_new_t A_2)
	{
	}

	internal unsafe static std.kj* PassThroughKj(std.kj* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies by passing both addresses, viewed as std.zh, to yge, then returns A_0 so calls can be
	/// chained.
	/// </summary>
	internal unsafe static std.uu* CopyUu(std.uu* A_0, std.uu* _Right)
	{
		yge((std.zh*)A_0, (std.zh*)_Right);
		return A_0;
	}

	internal unsafe static std.ko* PassThroughKo(std.ko* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.uu* PassThroughUu(std.uu* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads the first pointer-sized field of A_0 and returns it as the interface pointer. A null
	/// field yields null.
	/// </summary>
	internal unsafe static mipl.ImageDetectionPublicInterface* GetImageDetectionInterface(std.atf* A_0)
	{
		return *(mipl.ImageDetectionPublicInterface**)A_0;
	}

	internal unsafe static std.ajo* PassThroughAjo(std.ajo* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Swaps two 64-bit values through a temporary; for example, 5 and 9 become 9 and 5.
	/// </summary>
	internal unsafe static void SwapULongs(ulong* _Left, ulong* _Right)
	{
		ulong value = *_Left;
		*_Left = *_Right;
		*_Right = value;
	}

	/// <summary>
	/// Overwrites the first pointer-sized field of A_0 with what wlt returns for the same address
	/// viewed as std.ajo.
	/// </summary>
	internal unsafe static void AssignFromAjo(std.zh* A_0)
	{
		*(void**)A_0 = wlt((std.ajo*)A_0);
	}

	internal unsafe static ulong* PassThroughULongPointer(ulong* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void SwapAqvPointers(std.aqv** _Left, std.aqv** _Right)
	{
		std.aqv* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	internal unsafe static std.aqv** PassThroughAqvPointer(std.aqv** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Tears down the node by treating its address as std.zb and calling DestroyZbRange.
	/// DestroyUxElement and DestroyUxAt take the same route.
	/// </summary>
	internal unsafe static void DestroyUxNode(std.ux* A_0)
	{
		DestroyZbRange((std.zb*)A_0);
	}

	/// <summary>
	/// Each destroy helper here recasts the same address to another struct view and passes it to a
	/// single teardown routine.
	/// </summary>
	internal unsafe static void DestroyVaNode(std.va* A_0)
	{
		uzt((std.zd*)A_0);
	}

	internal unsafe static void DestroyIrNode(std.ir* A_0)
	{
		yst((std.yt*)A_0);
	}

	internal unsafe static void DestroyIoNode(std.io* A_0)
	{
		yso((std.yp*)A_0);
	}

	internal unsafe static void DestroyIyNode(std.iy* A_0)
	{
		ysk((std.yo*)A_0);
	}

	internal unsafe static void DestroyBhoNode(std.bho* A_0)
	{
		ysg((std.yn*)A_0);
	}

	/// <summary>
	/// Copies by passing both addresses, viewed as std.cgq, to ymo, then returns A_0.
	/// </summary>
	internal unsafe static std.blf* CopyBlf(std.blf* A_0, std.blf* A_1)
	{
		ymo((std.cgq*)A_0, (std.cgq*)A_1);
		return A_0;
	}

	/// <summary>
	/// afji runs first. Only when bit 0 of A_1 is set does the 16-byte block also go to delete: A_1
	/// of 1 or 3 frees the storage, while 0 or 2 only tears the object down. The pointer is
	/// returned in both cases, so after a freeing call it must not be dereferenced.
	/// </summary>
	internal unsafe static void* DestructComposer(mipl.Composer* A_0, uint A_1)
	{
		afji(A_0);
		if ((A_1 & 1) != 0)
		{
			delete(A_0, 16uL);
		}
		return (void*)A_0;
	}

	internal unsafe static std.NativeToolRender* PassThroughGn(std.NativeToolRender* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.tq* PassThroughTq(std.tq* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Calls ysg directly, the same routine DestroyBhoNode reaches after its cast.
	/// </summary>
	internal unsafe static void DestroyYn(std.yn* A_0)
	{
		ysg(A_0);
	}

	internal unsafe static void DestroyYo(std.yo* A_0)
	{
		ysk(A_0);
	}

	internal unsafe static void DestroyYp(std.yp* A_0)
	{
		yso(A_0);
	}

	internal unsafe static void DestroyYt(std.yt* A_0)
	{
		yst(A_0);
	}

	internal unsafe static void ClearCgu(std.cgu* A_0)
	{
		yta(A_0);
	}

	/// <summary>
	/// Forwards the container and the element pointer to yqa; nothing else happens here.
	/// </summary>
	internal unsafe static void AppendParameterDefinition(std.chb* A_0, mipl.ParameterDefinition* A_1)
	{
		yqa(A_0, A_1);
	}

	internal unsafe static void ClearParameterDefinitions(std.chb* A_0)
	{
		ytb(A_0);
	}

	/// <summary>
	/// Reads the first pointer-sized field of A_0 as an EditInfo pointer. GetExtLayerInfoPointer
	/// and GetTransformation read their containers the same way.
	/// </summary>
	internal unsafe static mipl.EditInfo* GetEditInfoPointer(std.cgs* A_0)
	{
		return *(mipl.EditInfo**)A_0;
	}

	internal unsafe static void ClearEditInfos(std.cgs* A_0)
	{
		ytd(A_0);
	}

	internal unsafe static mipl.ExtLayerInfo* GetExtLayerInfoPointer(std.jc* A_0)
	{
		return *(mipl.ExtLayerInfo**)A_0;
	}

	internal unsafe static void ClearExtLayerInfos(std.jc* A_0)
	{
		ytf(A_0);
	}

	internal unsafe static void AppendAmm(std.chc* A_0, std.amm* A_1)
	{
		yqx(A_0, A_1);
	}

	internal unsafe static void ClearAmmCollection(std.chc* A_0)
	{
		yth(A_0);
	}

	internal unsafe static void AppendToolDescription(std.amm* A_0, mipl.ToolDescription* A_1)
	{
		yrd(A_0, A_1);
	}

	internal unsafe static void DestroyAmm(std.amm* A_0)
	{
		ytj(A_0);
	}

	/// <summary>
	/// Passes the same address twice, once viewed as std.ajc and once as std.ajd, so yrh receives
	/// two typed views of one object.
	/// </summary>
	internal unsafe static void DestroyZbRange(std.zb* A_0)
	{
		yrh((std.ajc*)A_0, (std.ajd*)A_0);
	}

	/// <summary>
	/// The element address is the base pointer stored at the start of A_0 plus _Pos times 72 bytes;
	/// for example, _Pos 3 gives base + 216. _Pos is used as given, so callers keep it below the
	/// element count.
	/// </summary>
	internal unsafe static mipl.EffectMaskInfo* GetEffectMaskAt(std.zc* A_0, ulong _Pos)
	{
		return (mipl.EffectMaskInfo*)(*(byte**)A_0 + _Pos * 72uL);
	}

	internal unsafe static void ClearEffectMasks(std.zc* A_0)
	{
		yto(A_0);
	}

	/// <summary>
	/// Assigns by passing both addresses, viewed as std.zb, to ytn, then returns A_0.
	/// </summary>
	internal unsafe static std.ux* AssignUx(std.ux* A_0, std.ux* _Right)
	{
		ytn((std.zb*)A_0, (std.zb*)_Right);
		return A_0;
	}

	internal unsafe static byte* GetImBytePointer(std.im* A_0)
	{
		return *(byte**)A_0;
	}

	/// <summary>
	/// Follows the DestructComposer pattern: vme runs first, and a set bit 0 in A_1 also passes the
	/// 24-byte block to delete. The pointer is returned either way.
	/// </summary>
	internal unsafe static void* DestructYx(std.yx* A_0, uint A_1)
	{
		vme(A_0);
		if ((A_1 & 1) != 0)
		{
			delete(A_0, 24uL);
		}
		return (void*)A_0;
	}

	/// <summary>
	/// The body is empty, so the range is left as it is.
	/// </summary>
	internal unsafe static void ReleaseByteRange(byte** _First, byte** _Last)
	{
	}

	internal unsafe static std.cgy* PassThroughCgy(std.cgy* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.cgz* PassThroughCgz(std.cgz* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.xx* PassThroughXx(std.xx* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.chu* PassThroughChu(std.chu* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Works like ExchangeJqValue through an untyped source slot: the old std.ux pointer is
	/// returned, and *_New_val is not cleared.
	/// </summary>
	internal unsafe static std.ux* ExchangeUxPointer(std.ux** _Val, void** _New_val)
	{
		std.ux* result = *_Val;
		*_Val = (std.ux*)*_New_val;
		return result;
	}

	internal unsafe static std.xz* PassThroughXz(std.xz* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.EditInfo* PassThroughEditInfo(mipl.EditInfo* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static std.chx* PassThroughChx(std.chx* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.EditInfo* ExchangeEditInfoPointer(mipl.EditInfo** _Val, void** _New_val)
	{
		mipl.EditInfo* result = *_Val;
		*_Val = (mipl.EditInfo*)*_New_val;
		return result;
	}

	internal unsafe static std.arl* PassThroughArl(std.arl* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Overwrites the slot with *_New_val cast to mipl.ManagedSlot* and returns the pointer that
	/// was there before.
	/// </summary>
	internal unsafe static mipl.ManagedSlot* ExchangeVjPointer(mipl.ManagedSlot** _Val, void** _New_val)
	{
		mipl.ManagedSlot* result = *_Val;
		*_Val = (mipl.ManagedSlot*)*_New_val;
		return result;
	}

	internal unsafe static mipl.ExtLayerInfo* PassThroughExtLayerInfo(mipl.ExtLayerInfo* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static std.chz* PassThroughChz(std.chz* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ExtLayerInfo* ExchangeExtLayerInfoPointer(mipl.ExtLayerInfo** _Val, void** _New_val)
	{
		mipl.ExtLayerInfo* result = *_Val;
		*_Val = (mipl.ExtLayerInfo*)*_New_val;
		return result;
	}

	internal unsafe static std.aja* PassThroughAja(std.aja* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.im* ExchangeImPointer(std.im** _Val, void** _New_val)
	{
		std.im* result = *_Val;
		*_Val = (std.im*)*_New_val;
		return result;
	}

	internal unsafe static std.chc* PassThroughChc(std.chc* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// The body is empty, so neither object changes.
	/// </summary>
	internal unsafe static void NoOpSwapCib(std.cib* A_0, std.cib* _Right)
	{
	}

	internal unsafe static std.amm* PassThroughAmm(std.amm* _Val)
	{
		return _Val;
	}

	internal unsafe static void NoOpSwapArm(std.arm* A_0, std.arm* _Right)
	{
	}

	internal unsafe static mipl.ToolDescription* PassThroughToolDescription(mipl.ToolDescription* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.cgt* PassThroughCgt(std.cgt* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.io* PassThroughIo(std.io* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.iy* PassThroughIy(std.iy* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.bho* PassThroughBho(std.bho* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ir* PassThroughIr(std.ir* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.iv* PassThroughIv(std.iv* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ux* PassThroughUx(std.ux* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.xy* PassThroughXy(std.xy* _Arg)
	{
		return _Arg;
	}

	internal unsafe static byte* PassThroughByte(byte* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Returns A_0 and never reads _Al.
	/// </summary>
	internal unsafe static std.chz* ReturnFirstChz(std.chz* A_0, std.chz* _Al)
	{
		return A_0;
	}

	internal unsafe static std.chx* ReturnFirstChx(std.chx* A_0, std.chx* _Al)
	{
		return A_0;
	}

	internal unsafe static mipl.Transformation* GetTransformation(std.amk* A_0)
	{
		return *(mipl.Transformation**)A_0;
	}

	/// <summary>
	/// The cast helpers from here on return the same address under another struct type and change
	/// no bytes. Each View variant does exactly what its plain counterpart does.
	/// </summary>
	internal unsafe static std.chu* CastToChu(std.cgu* A_0)
	{
		return (std.chu*)A_0;
	}

	internal unsafe static std.chx* CastToChx(std.cgs* A_0)
	{
		return (std.chx*)A_0;
	}

	internal unsafe static std.chx* CastToChxView(std.cgs* A_0)
	{
		return (std.chx*)A_0;
	}

	internal unsafe static std.chz* CastToChz(std.jc* A_0)
	{
		return (std.chz*)A_0;
	}

	internal unsafe static std.chz* CastToChzView(std.jc* A_0)
	{
		return (std.chz*)A_0;
	}

	internal unsafe static std.cib* CastToCib(std.chc* A_0)
	{
		return (std.cib*)A_0;
	}

	internal unsafe static std.cib* CastToCibView(std.chc* A_0)
	{
		return (std.cib*)A_0;
	}

	internal unsafe static std.arm* CastToArm(std.amm* A_0)
	{
		return (std.arm*)A_0;
	}

	internal unsafe static std.arm* CastToArmView(std.amm* A_0)
	{
		return (std.arm*)A_0;
	}

	internal unsafe static std.ajd* ReturnFirstAjd(std.ajd* A_0, std.ajd* _Al)
	{
		return A_0;
	}

	internal unsafe static std.ajc* CastToAjc(std.zb* A_0)
	{
		return (std.ajc*)A_0;
	}

	internal unsafe static std.ajd* CastToAjd(std.zb* A_0)
	{
		return (std.ajd*)A_0;
	}

	internal unsafe static std.ajd* CastToAjdView(std.zb* A_0)
	{
		return (std.ajd*)A_0;
	}

	/// <summary>
	/// Copies by passing both addresses, viewed as std.aca, to yye. Unlike CopyUu, it returns
	/// nothing.
	/// </summary>
	internal unsafe static void CopyIp(std.ip* A_0, std.ip* _Right)
	{
		yye((std.aca*)A_0, (std.aca*)_Right);
	}

	/// <summary>
	/// Returns A_0 without reading A_1, so this assignment copies no bytes. AssignChx, AssignArl,
	/// AssignChz and AssignAjd behave the same way.
	/// </summary>
	[SpecialName]
	internal unsafe static std.chu* AssignChu(std.chu* A_0, std.chu* A_1)
	{
		return A_0;
	}

	[SpecialName]
	internal unsafe static std.chx* AssignChx(std.chx* A_0, std.chx* A_1)
	{
		return A_0;
	}

	[SpecialName]
	internal unsafe static std.arl* AssignArl(std.arl* A_0, std.arl* A_1)
	{
		return A_0;
	}

	[SpecialName]
	internal unsafe static std.chz* AssignChz(std.chz* A_0, std.chz* A_1)
	{
		return A_0;
	}

	[SpecialName]
	internal unsafe static std.ajd* AssignAjd(std.ajd* A_0, std.ajd* A_1)
	{
		return A_0;
	}

	internal unsafe static std.vh* PassThroughVh(std.vh* _Arg)
	{
		return _Arg;
	}

	internal unsafe static byte* DerefByteIterator(byte** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Subtracts the pointer stored in *_First from the one in *_Last, giving a byte count. If
	/// *_First is p and *_Last is p + 10, the result is 10; it is negative when *_Last lies before
	/// *_First.
	/// </summary>
	internal unsafe static long ByteRangeDistance(byte** _First, byte** _Last)
	{
		return *_Last - *_First;
	}

	internal unsafe static byte* OffsetByteIterator(byte** _It, long _Off)
	{
		return *_It;
	}

	internal unsafe static byte* DerefByteValue(byte** _Val)
	{
		return *_Val;
	}

	internal unsafe static std.chu* ForwardChu(std.chu* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ux** ForwardUxPointer(std.ux** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ParameterDefinition* ForwardParameterDefinition(mipl.ParameterDefinition* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.chx* ForwardChx(std.chx* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.EditInfo** ForwardEditInfoPointer(mipl.EditInfo** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.EditInfo** ForwardEditInfoSlot(mipl.EditInfo** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The deref helpers read through exactly one level of indirection and do no null check on the
	/// slot.
	/// </summary>
	internal unsafe static mipl.EditInfo* DerefEditInfoIterator(mipl.EditInfo** _It)
	{
		return *_It;
	}

	internal unsafe static mipl.EditInfo* DerefEditInfoSentinel(mipl.EditInfo** _Se)
	{
		return *_Se;
	}

	internal unsafe static std.arl* ForwardArl(std.arl* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ManagedSlot** ForwardVjPointer(mipl.ManagedSlot** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.chz* ForwardChz(std.chz* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ExtLayerInfo** ForwardExtLayerInfoPointer(mipl.ExtLayerInfo** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ExtLayerInfo** ForwardExtLayerInfoSlot(mipl.ExtLayerInfo** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ExtLayerInfo* DerefExtLayerInfoIterator(mipl.ExtLayerInfo** _It)
	{
		return *_It;
	}

	internal unsafe static mipl.ExtLayerInfo* DerefExtLayerInfoSentinel(mipl.ExtLayerInfo** _Se)
	{
		return *_Se;
	}

	internal unsafe static std.im** ForwardImPointer(std.im** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.amm** ForwardAmmPointer(std.amm** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.amm* DerefAmmIterator(std.amm** _It)
	{
		return *_It;
	}

	internal unsafe static std.amm* ForwardAmm(std.amm* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ToolDescription** ForwardToolDescriptionPointer(mipl.ToolDescription** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ToolDescription* DerefToolDescriptionIterator(mipl.ToolDescription** _It)
	{
		return *_It;
	}

	internal unsafe static mipl.ToolDescription* ForwardToolDescription(mipl.ToolDescription* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Frees one 88-byte block, the size DeallocateAqrs frees per element, so DeallocateAqrs with a
	/// count of 1 releases the same amount.
	/// </summary>
	internal unsafe static void DeallocateAqrBlock(std.ajd* _Al, std.aqr* _Ptr)
	{
		FreeSized(_Ptr, 88uL);
	}

	internal unsafe static std.ajd* ForwardAjd(std.ajd* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ajc* ForwardAjc(std.ajc* _Val)
	{
		return _Val;
	}

	internal unsafe static std.ajd* ForwardAjdSlot(std.ajd* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.chz* CastToChzFromCia(std.cia* A_0)
	{
		return (std.chz*)A_0;
	}

	internal unsafe static std.chz* CastToChzFromCiaView(std.cia* A_0)
	{
		return (std.chz*)A_0;
	}

	/// <summary>
	/// Reads the first pointer field of A_0 as std.jc*. A null pointer skips ytf, so an empty
	/// holder releases nothing.
	/// </summary>
	internal unsafe static void ReleaseCip(std.cip* A_0)
	{
		std.jc* ptr = *(std.jc**)A_0;
		if (ptr != null)
		{
			ytf(ptr);
		}
	}

	internal unsafe static std.chx* CastToChxFromChy(std.chy* A_0)
	{
		return (std.chx*)A_0;
	}

	internal unsafe static std.chx* CastToChxFromChyView(std.chy* A_0)
	{
		return (std.chx*)A_0;
	}

	/// <summary>
	/// Performs the same null-checked release as ReleaseCip, but on a std.cgs* field and through
	/// ytd.
	/// </summary>
	internal unsafe static void ReleaseCir(std.cir* A_0)
	{
		std.cgs* ptr = *(std.cgs**)A_0;
		if (ptr != null)
		{
			ytd(ptr);
		}
	}

	internal unsafe static std.chu* CastToChuFromChv(std.chv* A_0)
	{
		return (std.chu*)A_0;
	}

	internal unsafe static std.yx* CastToYx(std.vh* A_0)
	{
		return (std.yx*)A_0;
	}

	/// <summary>
	/// Frees _Count times 16 bytes; 4 elements free 64 bytes, so _Count must equal the count used
	/// at allocation.
	/// </summary>
	internal unsafe static void DeallocateUxArray(std.chu* _Al, std.ux* _Ptr, ulong _Count)
	{
		FreeSized(_Ptr, _Count * 16uL);
	}

	internal unsafe static std.cil* CastToCil(std.chb* _Al)
	{
		return (std.cil*)_Al;
	}

	/// <summary>
	/// Frees _Count times 152 bytes, the stride AllocateParameterDefinitions reserves; 3 elements
	/// give 456 bytes.
	/// </summary>
	internal unsafe static void DeallocateParameterDefinitions(std.cil* _Al, mipl.ParameterDefinition* _Ptr, ulong _Count)
	{
		FreeSized(_Ptr, _Count * 152uL);
	}

	internal unsafe static std.cil* ForwardCil(std.cil* A_0)
	{
		return A_0;
	}

	/// <summary>
	/// Compares the request against MaxEditInfoCount. A larger request reaches zav before zaw is
	/// called, while a request at or below the limit goes straight to zaw.
	/// </summary>
	internal unsafe static void ReserveEditInfos(std.cgs* A_0, ulong _Newcapacity)
	{
		if (_Newcapacity > MaxEditInfoCount(A_0))
		{
			zav();
		}
		zaw(A_0, _Newcapacity);
	}

	internal unsafe static void DeallocateEditInfos(std.chx* _Al, mipl.EditInfo* _Ptr, ulong _Count)
	{
		// The freed size is count times 120. Passing a count other than the one allocated gives
		// FreeSized the wrong size.
		FreeSized(_Ptr, _Count * 120uL);
	}

	/// <summary>
	/// Follows the same order as ReserveEditInfos, checking against MaxExtLayerInfoCount: zay runs
	/// only for a request above the limit, and zaz is called after it.
	/// </summary>
	internal unsafe static void ReserveExtLayerInfos(std.jc* A_0, ulong _Newcapacity)
	{
		if (_Newcapacity > MaxExtLayerInfoCount(A_0))
		{
			zay();
		}
		zaz(A_0, _Newcapacity);
	}

	/// <summary>
	/// Frees _Count times 112 bytes; 2 elements give 224 bytes.
	/// </summary>
	internal unsafe static void DeallocateExtLayerInfos(std.chz* _Al, mipl.ExtLayerInfo* _Ptr, ulong _Count)
	{
		FreeSized(_Ptr, _Count * 112uL);
	}

	internal unsafe static std.cib* CastToCibFromCic(std.cic* A_0)
	{
		return (std.cib*)A_0;
	}

	internal unsafe static std.cib* CastToCibFromCicView(std.cic* A_0)
	{
		return (std.cib*)A_0;
	}

	/// <summary>
	/// Frees A_2 times 24 bytes; the allocator A_0 is not read.
	/// </summary>
	internal unsafe static void DeallocateAmms(std.cib* A_0, std.amm* A_1, ulong A_2)
	{
		FreeSized(A_1, A_2 * 24uL);
	}

	internal unsafe static std.cib* ForwardCib(std.cib* A_0)
	{
		return A_0;
	}

	internal unsafe static std.arm* CastToArmFromAjb(std.ajb* A_0)
	{
		return (std.arm*)A_0;
	}

	internal unsafe static std.arm* CastToArmFromAjbView(std.ajb* A_0)
	{
		return (std.arm*)A_0;
	}

	/// <summary>
	/// Frees A_2 times 64 bytes, the stride AllocateToolDescriptions uses; 5 elements give 320
	/// bytes.
	/// </summary>
	internal unsafe static void DeallocateToolDescriptions(std.arm* A_0, mipl.ToolDescription* A_1, ulong A_2)
	{
		FreeSized(A_1, A_2 * 64uL);
	}

	internal unsafe static std.arm* ForwardArm(std.arm* A_0)
	{
		return A_0;
	}

	internal unsafe static std.ajd* CastToAjdFromAtx(std.atx* A_0)
	{
		return (std.ajd*)A_0;
	}

	internal unsafe static std.ajd* CastToAjdFromAtxView(std.atx* A_0)
	{
		return (std.ajd*)A_0;
	}

	/// <summary>
	/// Overwrites the first pointer-sized field of A_0 with what yzx returns for the same address
	/// viewed as std.ajd.
	/// </summary>
	internal unsafe static void ClearZbLink(std.zb* A_0)
	{
		*(void**)A_0 = yzx((std.ajd*)A_0);
	}

	/// <summary>
	/// Returns A_1 and never reads A_0.
	/// </summary>
	internal unsafe static std.amp* ReturnAmp(std.zb* A_0, std.amp* A_1)
	{
		return A_1;
	}

	internal unsafe static std.arr* CastToArr(std.zc* A_0)
	{
		return (std.arr*)A_0;
	}

	/// <summary>
	/// Frees A_2 times 72 bytes, the same stride GetEffectMaskAt uses to locate elements.
	/// </summary>
	internal unsafe static void DeallocateEffectMasks(std.arr* A_0, mipl.EffectMaskInfo* A_1, ulong A_2)
	{
		FreeSized(A_1, A_2 * 72uL);
	}

	internal unsafe static std.yx* ForwardYx(std.yx* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Forwards to uzs and drops its result. AssignYxAt makes the same call but returns the result.
	/// </summary>
	internal unsafe static void AssignYx(std.yx* _Obj, std.yx* A_1)
	{
		uzs(_Obj, A_1);
	}

	internal unsafe static byte* ForwardByte(byte* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Compares only the single byte at each pointer, not a run of bytes, and never reads A_0; for
	/// example, two bytes both 0x41 give true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CompareBytesEqual(std.kw* A_0, byte* _Left, byte* _Right)
	{
		return *_Left == *_Right;
	}

	internal unsafe static mipl.ParameterDefinition* ForwardParameterDefinitionPtr(mipl.ParameterDefinition* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Constructs in place by passing the target and source to zbw; the allocator A_0 is not read.
	/// </summary>
	internal unsafe static void ConstructParameterDefinition(std.cil* A_0, mipl.ParameterDefinition* _Ptr, mipl.ParameterDefinition* A_2)
	{
		zbw(_Ptr, A_2);
	}

	/// <summary>
	/// Reads the requested count through _Count and allocates that many 152-byte elements, the
	/// stride DeallocateParameterDefinitions frees.
	/// </summary>
	internal unsafe static mipl.ParameterDefinition* AllocateParameterDefinitions(std.cil* _Al, ulong* _Count)
	{
		ulong num = *_Count;
		// 121360158379668102 times 152 is 18446744073709551504. One more element would pass
		// ulong.MaxValue, so this is the largest count whose byte size still fits.
		if (num > 121360158379668102uL)
		{
			// Counts past the limit go to ThrowBadArrayLength() before any allocation, so AllocateBytes never receives a
			// wrapped byte count.
			ThrowBadArrayLength();
		}
		// For example, a count of 2 requests 304 bytes.
		return (mipl.ParameterDefinition*)AllocateBytes(num * 152uL);
	}

	internal unsafe static mipl.ParameterDefinition* DerefParameterDefinitionIterator(mipl.ParameterDefinition** _It)
	{
		return *_It;
	}

	internal unsafe static mipl.EditInfo** ForwardEditInfoArray(mipl.EditInfo** _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ExtLayerInfo** ForwardExtLayerInfoArray(mipl.ExtLayerInfo** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.amm* ForwardAmmPtr(std.amm* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Destroys the element through ytj; the allocator A_0 is not read. DestroyAmm and DestroyAmmAt
	/// make the same call.
	/// </summary>
	internal unsafe static void DestroyAmmEntry(std.cib* A_0, std.amm* _Ptr)
	{
		ytj(_Ptr);
	}

	/// <summary>
	/// Passes the target and source to yol. ConstructAmm makes the same call, and AssignAmmAt does
	/// too but returns yol's result.
	/// </summary>
	internal unsafe static void AssignAmmEntry(std.cib* A_0, std.amm* _Ptr, std.amm* A_2)
	{
		yol(_Ptr, A_2);
	}

	internal unsafe static std.amm* AllocateAmms(std.cib* _Al, ulong* _Count)
	{
		ulong num = *_Count;
		// 768614336404564650 times 24 is 18446744073709551600, the largest multiple of 24 that
		// fits in a ulong, so the product below cannot wrap.
		if (num > 768614336404564650uL)
		{
			ThrowBadArrayLength();
		}
		// The 24 bytes per element here must match the size DeallocateAmms passes to FreeSized.
		return (std.amm*)AllocateBytes(num * 24uL);
	}

	internal unsafe static std.amm* DerefAmmSentinel(std.amm** _It)
	{
		return *_It;
	}

	internal unsafe static mipl.ToolDescription* ForwardToolDescriptionPtr(mipl.ToolDescription* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static mipl.ToolDescription* AllocateToolDescriptions(std.arm* _Al, ulong* _Count)
	{
		ulong num = *_Count;
		// 288230376151711743 times 64 is 18446744073709551552, and one more element would pass
		// ulong.MaxValue. Any count that would wrap therefore reaches ThrowBadArrayLength before
		// AllocateBytes.
		if (num > 288230376151711743uL)
		{
			ThrowBadArrayLength();
		}
		return (mipl.ToolDescription*)AllocateBytes(num * 64uL);
	}

	internal unsafe static mipl.ToolDescription* DerefToolDescriptionSentinel(mipl.ToolDescription** _It)
	{
		return *_It;
	}

	internal unsafe static mipl.ToolDescription* DerefToolDescriptionSlot(mipl.ToolDescription** _Se)
	{
		return *_Se;
	}

	internal unsafe static mipl.ToolDescription* DerefToolDescriptionCursor(mipl.ToolDescription** _It)
	{
		return *_It;
	}

	/// <summary>
	/// Returns the old pointer and copies the new one in; *_New_val keeps its value.
	/// </summary>
	internal unsafe static std.aqr* ExchangeAqrPointer(std.aqr** _Val, std.aqr** _New_val)
	{
		std.aqr* result = *_Val;
		*_Val = *_New_val;
		return result;
	}

	/// <summary>
	/// The body is empty, so neither the pointer nor its target changes.
	/// </summary>
	internal unsafe static void ReleaseAqrPointer(std.aqr** A_0)
	{
	}

	internal unsafe static std.ux* ForwardUxPtr(std.ux* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// The allocator is not read; teardown goes through DestroyZbRange, as in DestroyUxNode.
	/// </summary>
	internal unsafe static void DestroyUxElement(std.chu* A_0, std.ux* _Ptr)
	{
		DestroyZbRange((std.zb*)_Ptr);
	}

	/// <summary>
	/// Tears the element down through ymr, the same call DestroyParameterDefinitionAt makes.
	/// </summary>
	internal unsafe static void DestroyParameterDefinitionElement(std.cil* A_0, mipl.ParameterDefinition* _Ptr)
	{
		ymr(_Ptr);
	}

	internal unsafe static mipl.EditInfo* ForwardEditInfoPtr(mipl.EditInfo* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Tears the element down through afjd, the same call DestroyEditInfoAt makes.
	/// </summary>
	internal unsafe static void DestroyEditInfoElement(std.chx* A_0, mipl.EditInfo* _Ptr)
	{
		afjd(_Ptr);
	}

	internal unsafe static mipl.ExtLayerInfo* ForwardExtLayerInfoPtr(mipl.ExtLayerInfo* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Tears the element down through ymt, the same call DestroyExtLayerInfoAt makes.
	/// </summary>
	internal unsafe static void DestroyExtLayerInfoElement(std.chz* A_0, mipl.ExtLayerInfo* _Ptr)
	{
		ymt(_Ptr);
	}

	internal unsafe static mipl.EffectMaskInfo* ForwardEffectMaskInfoPtr(mipl.EffectMaskInfo* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Tears the element down through afjg, the same call DestroyEffectMaskInfoAt makes.
	/// </summary>
	internal unsafe static void DestroyEffectMaskInfoElement(std.arr* A_0, mipl.EffectMaskInfo* _Ptr)
	{
		afjg(_Ptr);
	}

	internal unsafe static std.yx* ForwardYxPtr(std.yx* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Swaps the two slots through a temporary, like the other pointer swaps in this class.
	/// </summary>
	internal unsafe static void SwapAqrPointers(std.aqr** A_0, std.aqr** _Right)
	{
		std.aqr* ptr = *A_0;
		*A_0 = *_Right;
		*_Right = ptr;
	}

	internal unsafe static std.aca* ForwardAca(std.aca* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.cil* CastToCilFromChw(std.chw* A_0)
	{
		return (std.cil*)A_0;
	}

	/// <summary>
	/// The body is empty, so neither A_1 nor A_2 is touched. NoOpConstructAmms and
	/// NoOpConstructToolDescriptions are empty as well.
	/// </summary>
	internal unsafe static void NoOpConstructParameterDefinitions(std.chb* A_0, mipl.ParameterDefinition* A_1, mipl.ParameterDefinition* A_2)
	{
	}

	/// <summary>
	/// Returns the same limit AllocateParameterDefinitions checks before it multiplies by 152.
	/// </summary>
	internal unsafe static ulong MaxParameterDefinitionCount(std.chb* A_0)
	{
		return 121360158379668102uL;
	}

	/// <summary>
	/// 153722867280912930 times 120 is 18446744073709551600, so this limit keeps the 120-byte
	/// stride that DeallocateEditInfos uses within a ulong.
	/// </summary>
	internal unsafe static ulong MaxEditInfoCount(std.cgs* A_0)
	{
		return 153722867280912930uL;
	}

	/// <summary>
	/// 164703072086692425 times 112 is 18446744073709551600, so the 112-byte stride of
	/// DeallocateExtLayerInfos stays within a ulong up to this limit.
	/// </summary>
	internal unsafe static ulong MaxExtLayerInfoCount(std.jc* A_0)
	{
		return 164703072086692425uL;
	}

	internal unsafe static void NoOpConstructAmms(std.chc* A_0, std.amm* A_1, std.amm* A_2)
	{
	}

	/// <summary>
	/// Returns the same value AllocateAmms checks before it multiplies by 24.
	/// </summary>
	internal unsafe static ulong MaxAmmCount(std.chc* A_0)
	{
		return 768614336404564650uL;
	}

	internal unsafe static void NoOpConstructToolDescriptions(std.amm* A_0, mipl.ToolDescription* A_1, mipl.ToolDescription* A_2)
	{
	}

	/// <summary>
	/// Returns the same value AllocateToolDescriptions checks before it multiplies by 64.
	/// </summary>
	internal unsafe static ulong MaxToolDescriptionCount(std.amm* A_0)
	{
		return 288230376151711743uL;
	}

	internal unsafe static std.arr* CastToArrFromAje(std.aje* A_0)
	{
		return (std.arr*)A_0;
	}

	/// <summary>
	/// Frees A_2 times 88 bytes; 3 blocks free 264 bytes.
	/// </summary>
	internal unsafe static void DeallocateAqrs(std.ajd* A_0, std.aqr* _Ptr, ulong A_2)
	{
		FreeSized(_Ptr, A_2 * 88uL);
	}

	internal unsafe static std.ajc* CastToAjcView(std.zb* A_0)
	{
		return (std.ajc*)A_0;
	}

	internal unsafe static std.amp* CastToAmp(std.zb* A_0)
	{
		return (std.amp*)A_0;
	}

	internal unsafe static std.yx* ForwardYxValue(std.yx* A_0)
	{
		return A_0;
	}

	/// <summary>
	/// Returns what uzs returns, so callers can chain on the assigned object.
	/// </summary>
	internal unsafe static std.yx* AssignYxAt(std.yx* A_0, std.yx* A_1)
	{
		return uzs(A_0, A_1);
	}

	internal unsafe static mipl.ParameterDefinition* ForwardParameterDefinitionValue(mipl.ParameterDefinition* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.EditInfo* ForwardEditInfoValue(mipl.EditInfo* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs in place by passing the target and source to afje; the allocator A_0 is not read.
	/// </summary>
	internal unsafe static void ConstructEditInfo(std.chx* A_0, mipl.EditInfo* _Ptr, mipl.EditInfo* A_2)
	{
		afje(_Ptr, A_2);
	}

	internal unsafe static mipl.ExtLayerInfo* ForwardExtLayerInfoValue(mipl.ExtLayerInfo* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs in place by passing the target and source to ymu; the allocator A_0 is not read.
	/// </summary>
	internal unsafe static void ConstructExtLayerInfo(std.chz* A_0, mipl.ExtLayerInfo* _Ptr, mipl.ExtLayerInfo* A_2)
	{
		ymu(_Ptr, A_2);
	}

	internal unsafe static std.amm* ForwardAmmValue(std.amm* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructAmm(std.cib* A_0, std.amm* _Ptr, std.amm* A_2)
	{
		yol(_Ptr, A_2);
	}

	internal unsafe static void DestroyAmmAt(std.amm* _Ptr)
	{
		ytj(_Ptr);
	}

	internal unsafe static std.amm* AssignAmmAt(std.amm* _Ptr, std.amm* A_2)
	{
		return yol(_Ptr, A_2);
	}

	internal unsafe static std.amm* ForwardAmmRef(std.amm* _Arg)
	{
		return _Arg;
	}

	internal unsafe static mipl.ToolDescription* ForwardToolDescriptionValue(mipl.ToolDescription* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ayx* ForwardAyx(std.ayx* A_0)
	{
		return A_0;
	}

	/// <summary>
	/// Tears down _Ptr through zek; the allocator A_0 is not read.
	/// </summary>
	internal unsafe static void DestroyAyxElement(std.ajd* A_0, std.ayx* _Ptr)
	{
		zek(_Ptr);
	}

	/// <summary>
	/// Returns what LocateNode gives for A_0 and A_1 and does no other work.
	/// </summary>
	internal unsafe static std.aqr* EmplaceAqr(std.zb* A_0, std.ayx* A_1)
	{
		return LocateNode(A_0, A_1);
	}

	internal unsafe static void DestroyUxAt(std.ux* A_0)
	{
		DestroyZbRange((std.zb*)A_0);
	}

	internal unsafe static void DestroyParameterDefinitionAt(mipl.ParameterDefinition* A_0)
	{
		ymr(A_0);
	}

	internal unsafe static void DestroyEditInfoAt(mipl.EditInfo* A_0)
	{
		afjd(A_0);
	}

	internal unsafe static void DestroyExtLayerInfoAt(mipl.ExtLayerInfo* A_0)
	{
		ymt(A_0);
	}

	internal unsafe static void DestroyEffectMaskInfoAt(mipl.EffectMaskInfo* A_0)
	{
		afjg(A_0);
	}

	/// <summary>
	/// Copies the pointer from *A_1 into *A_0. *A_1 keeps its value, so both slots then hold the
	/// same pointer.
	/// </summary>
	internal unsafe static void AssignAqrPointer(std.aqr** A_0, std.aqr** A_1)
	{
		*A_0 = *A_1;
	}

	internal unsafe static std.aqr** ForwardAqrPointer(std.aqr** _Obj)
	{
		return _Obj;
	}
}
