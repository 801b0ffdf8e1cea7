/*
 * Low-level helpers for native memory that back several layer, edit, tool, image and path
 * structures. They cover sized allocation with overflow guards, teardown that can also free the
 * storage, pointer exchanges and swaps, and casts that view one address as another struct type.
 * Each allocator multiplies an element count by a fixed element size only after checking the count
 * against the largest value whose product still fits in 64 bits. The matching *MaxCount and *Bytes
 * helpers report that same limit and stride. Destroy helpers run a per-type teardown call first
 * and free the block only when bit 0 of their flags is set. Many handle accessors read the first 8
 * bytes of a wrapper struct as the object pointer it holds.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Reads the element count through a pointer as a signed long and then treats it as ulong, so a
    /// negative stored count becomes a huge unsigned value and fails the length check. It then
    /// requests count * 120 bytes of raw, unconstructed EditInfo storage.
    /// </summary>
    internal static unsafe mipl.EditInfo* AllocateEditInfos(std.chx* _Al, ulong* _Count)
    {
        ulong count = (ulong)(*(long*)_Count);
        // 153722867280912930 is the largest count whose product with 120 still fits in a ulong.
        // One more would need 18446744073709551720 bytes, which is past 2^64 - 1, and the
        // unchecked multiply would wrap to a tiny size.
        if (count > 153722867280912930u)
        {
            ThrowBadArrayLength();
        }
        // No constructor runs here; each slot still has to be built, for example through
        // MoveConstructEditInfo.
        return (mipl.EditInfo*)AllocateBytes(count * 120u);
    }

    /// <summary>
    /// Same pattern as AllocateEditInfos, but with 112-byte ExtLayerInfo elements; the count is
    /// again read through the pointer as a signed long before being used as unsigned.
    /// </summary>
    internal static unsafe mipl.ExtLayerInfo* AllocateExtLayerInfos(std.chz* _Al, ulong* _Count)
    {
        ulong count = (ulong)(*(long*)_Count);
        // 164703072086692425 * 112 is the largest multiple of 112 that does not exceed 2^64 - 1,
        // so the byte count below cannot wrap once this check passes.
        if (count > 164703072086692425u)
        {
            ThrowBadArrayLength();
        }
        return (mipl.ExtLayerInfo*)AllocateBytes(count * 112u);
    }

    internal static unsafe std.ajc* PassThroughPointer(std.ajc* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Returns the same limit that AllocateParameterDefinitions and ParameterDefinitionBytes check
    /// against; the allocator argument is not read, so any value, including null, gives this
    /// answer.
    /// </summary>
    internal static unsafe ulong ParameterDefinitionMaxCount(std.cil* allocator)
    {
        return 121360158379668102uL;
    }

    /// <summary>
    /// A constant matching the guard in the ExtLayerInfo allocators and ExtLayerInfoBytes; the
    /// limit and the 112-byte stride have to change together.
    /// </summary>
    internal static unsafe ulong ExtLayerInfoMaxCount(std.chz* allocator)
    {
        return 164703072086692425uL;
    }

    /// <summary>
    /// A constant matching the guard in both EditInfo allocators and EditInfoBytes, tied to the
    /// 120-byte stride.
    /// </summary>
    internal static unsafe ulong EditInfoMaxCount(std.chx* allocator)
    {
        return 153722867280912930uL;
    }

    /// <summary>
    /// Reinterprets the pointer without adjusting the address, so both types are read from the same
    /// starting byte.
    /// </summary>
    internal static unsafe std.cil* CastToBaseIterator(std.chb* source)
    {
        return (std.cil*)source;
    }

    /// <summary>
    /// Takes the count by value. The 121360158379668102 limit keeps _Count * 152 within 64 bits;
    /// for example, a count of 10 requests 1520 bytes.
    /// </summary>
    internal static unsafe mipl.ParameterDefinition* AllocateParameterDefinitions(std.cil* allocator, ulong _Count)
    {
        if (_Count > 121360158379668102u)
        {
            ThrowBadArrayLength();
        }
        return (mipl.ParameterDefinition*)AllocateBytes(_Count * 152u);
    }

    /// <summary>
    /// The limit for 24-byte pair slots, floor((2^64 - 1) / 24), matching the check in
    /// AllocatePairs.
    /// </summary>
    internal static unsafe ulong PairMaxCount(std.cib* allocator)
    {
        return 768614336404564650uL;
    }

    /// <summary>
    /// For example, _Count 4 yields a 96-byte block; the storage stays uninitialized until
    /// MoveConstructPair or AssignPair writes each pair.
    /// </summary>
    internal static unsafe std.amm* AllocatePairs(std.cib* allocator, ulong _Count)
    {
        if (_Count > 768614336404564650u)
        {
            ThrowBadArrayLength();
        }
        return (std.amm*)AllocateBytes(_Count * 24u);
    }

    /// <summary>
    /// 288230376151711743 is (2^64 - 1) / 64 rounded down, the same limit AllocateToolDescriptions
    /// enforces for its 64-byte elements.
    /// </summary>
    internal static unsafe ulong ToolDescriptionMaxCount(std.arm* allocator)
    {
        return 288230376151711743uL;
    }

    /// <summary>
    /// For example, 3 descriptions request 192 bytes; the memory returned is raw and unconstructed.
    /// </summary>
    internal static unsafe mipl.ToolDescription* AllocateToolDescriptions(std.arm* allocator, ulong _Count)
    {
        if (_Count > 288230376151711743u)
        {
            ThrowBadArrayLength();
        }
        return (mipl.ToolDescription*)AllocateBytes(_Count * 64u);
    }

    internal static unsafe std.amp* ViewAsPair(std.arq* source)
    {
        return (std.amp*)source;
    }

    /// <summary>
    /// Allocates raw node storage of 88 bytes per node, behind the same overflow guard that
    /// NodeBytes applies.
    /// </summary>
    internal static unsafe std.aqr* AllocateNodes(std.ajd* allocator, ulong _Count)
    {
        if (_Count > 209622091746699450u)
        {
            ThrowBadArrayLength();
        }
        return (std.aqr*)AllocateBytes(_Count * 88u);
    }

    /// <summary>
    /// Recomputes the size as _Count * 88 without a range check, so the count passed must be the
    /// one used with AllocateNodes; the sized free is given that exact byte total.
    /// </summary>
    internal static unsafe void DeallocateNodes(std.ajd* allocator, std.aqr* _Ptr, ulong _Count)
    {
        FreeSized(_Ptr, _Count * 88u);
    }

    /// <summary>
    /// Runs ytj on the pair, then frees its 24 bytes only if bit 0 of flags is set; other flag bits
    /// are ignored. The original pointer is returned in both cases, so after a freeing call it must
    /// not be dereferenced.
    /// </summary>
    internal static unsafe void* DestroyPair(std.amm* pair, uint flags)
    {
        ytj(pair);
        if ((flags & 1) != 0)
        {
            delete(pair, 24uL);
        }
        return pair;
    }

    /// <summary>
    /// Tears down the contents through DestroyZbRange, viewing the block as a std.zb, then frees
    /// the 16-byte block under the same bit-0 rule as DestroyPair.
    /// </summary>
    internal static unsafe void* DestroyBlock(std.ux* block, uint flags)
    {
        DestroyZbRange((std.zb*)block);
        if ((flags & 1) != 0)
        {
            delete(block, 16uL);
        }
        return block;
    }

    /// <summary>
    /// Same teardown-then-optional-free shape: ymr runs on the definition first, and bit 0 of flags
    /// releases its 152 bytes.
    /// </summary>
    internal static unsafe void* DestroyParameterDefinition(mipl.ParameterDefinition* definition, uint flags)
    {
        ymr(definition);
        if ((flags & 1) != 0)
        {
            delete(definition, 152uL);
        }
        return definition;
    }

    /// <summary>
    /// afjd runs first; bit 0 of flags then frees the 120-byte record.
    /// </summary>
    internal static unsafe void* DestroyEditInfo(mipl.EditInfo* info, uint flags)
    {
        afjd(info);
        if ((flags & 1) != 0)
        {
            delete(info, 120uL);
        }
        return info;
    }

    /// <summary>
    /// ymt runs first; bit 0 of flags then frees the 112-byte record.
    /// </summary>
    internal static unsafe void* DestroyExtLayerInfo(mipl.ExtLayerInfo* info, uint flags)
    {
        ymt(info);
        if ((flags & 1) != 0)
        {
            delete(info, 112uL);
        }
        return info;
    }

    /// <summary>
    /// afjg runs first; bit 0 of flags then frees the 72-byte record.
    /// </summary>
    internal static unsafe void* DestroyEffectMaskInfo(mipl.EffectMaskInfo* info, uint flags)
    {
        afjg(info);
        if ((flags & 1) != 0)
        {
            delete(info, 72uL);
        }
        return info;
    }

    internal static unsafe mipl.ParameterDefinition* PassParameterDefinition(mipl.ParameterDefinition* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The allocator argument is unused; zex does the whole copy into _Ptr.
    /// </summary>
    internal static unsafe void AssignParameterDefinition(std.cil* allocator, mipl.ParameterDefinition* _Ptr, mipl.ParameterDefinition* source)
    {
        zex(_Ptr, source);
    }

    /// <summary>
    /// Builds the record at _Location from source through afje and returns afje's result unchanged.
    /// </summary>
    internal static unsafe mipl.EditInfo* MoveConstructEditInfo(mipl.EditInfo* _Location, mipl.EditInfo* source)
    {
        return afje(_Location, source);
    }

    internal static unsafe mipl.ExtLayerInfo* MoveConstructExtLayerInfo(mipl.ExtLayerInfo* _Location, mipl.ExtLayerInfo* source)
    {
        return ymu(_Location, source);
    }

    internal static unsafe std.amm* MoveConstructPair(std.amm* _Location, std.amm* source)
    {
        return yol(_Location, source);
    }

    internal static unsafe std.amm* PassPair(std.amm* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Uses the same anlo call as MoveAssignPair but discards its result; the allocator argument is
    /// not read.
    /// </summary>
    internal static unsafe void AssignPair(std.cib* allocator, std.amm* _Ptr, std.amm* source)
    {
        anlo(_Ptr, source);
    }

    /// <summary>
    /// Reads the first 8 bytes of the tree as its head node pointer. It passes that pointer, the
    /// tree viewed as std.ajd, and the key to zfa, whose result is returned.
    /// </summary>
    internal static unsafe std.aqr* LocateNode(std.zb* tree, std.ayx* key)
    {
        long head = *(long*)tree;
        return zfa((std.ajd*)tree, head, key);
    }

    internal static unsafe std.aqr** PassNodeSlot(std.aqr** _Val)
    {
        return _Val;
    }

    internal static unsafe std.aqr** PassNodeHandle(std.aqr** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Copies only the 8-byte pointer value, not the node it points to, so both slots then refer to
    /// the same node.
    /// </summary>
    internal static unsafe std.aqr** AssignNodeHandle(std.aqr** _Location, std.aqr** source)
    {
        *(long*)_Location = *(long*)source;
        return _Location;
    }

    /// <summary>
    /// Byte-size counterpart of AllocateParameterDefinitions, with the same limit and the same
    /// 152-byte stride; for example, 2 definitions give 304 bytes.
    /// </summary>
    internal static ulong ParameterDefinitionBytes(ulong _Count)
    {
        if (_Count > 121360158379668102u)
        {
            ThrowBadArrayLength();
        }
        return _Count * 152u;
    }

    /// <summary>
    /// For example, 5 EditInfo records give 600 bytes, the same size AllocateEditInfoBlock would
    /// request.
    /// </summary>
    internal static ulong EditInfoBytes(ulong _Count)
    {
        if (_Count > 153722867280912930u)
        {
            ThrowBadArrayLength();
        }
        return _Count * 120u;
    }

    /// <summary>
    /// For example, 3 nodes give 264 bytes, which matches what DeallocateNodes frees for the same
    /// count.
    /// </summary>
    internal static ulong NodeBytes(ulong _Count)
    {
        if (_Count > 209622091746699450u)
        {
            ThrowBadArrayLength();
        }
        return _Count * 88u;
    }

    internal static unsafe std.cil* CastToByteView(std.chw* source)
    {
        return (std.cil*)source;
    }

    /// <summary>
    /// Same effect as AllocateEditInfos except that the count arrives by value; both enforce the
    /// same 120-byte limit.
    /// </summary>
    internal static unsafe mipl.EditInfo* AllocateEditInfoBlock(std.chx* allocator, ulong _Count)
    {
        if (_Count > 153722867280912930u)
        {
            ThrowBadArrayLength();
        }
        return (mipl.EditInfo*)AllocateBytes(_Count * 120u);
    }

    /// <summary>
    /// Same effect as AllocateExtLayerInfos with the count passed by value.
    /// </summary>
    internal static unsafe mipl.ExtLayerInfo* AllocateExtLayerInfoBlock(std.chz* allocator, ulong _Count)
    {
        if (_Count > 164703072086692425u)
        {
            ThrowBadArrayLength();
        }
        return (mipl.ExtLayerInfo*)AllocateBytes(_Count * 112u);
    }

    internal static unsafe std.amm* MoveAssignPair(std.amm* _Location, std.amm* source)
    {
        return anlo(_Location, source);
    }

    internal static unsafe std.ayx* PassKey(std.ayx* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// For example, 2 ExtLayerInfo records give 224 bytes.
    /// </summary>
    internal static ulong ExtLayerInfoBytes(ulong _Count)
    {
        if (_Count > 164703072086692425u)
        {
            ThrowBadArrayLength();
        }
        return _Count * 112u;
    }

    /// <summary>
    /// Returns first unchanged; the allocator argument is not read.
    /// </summary>
    internal static unsafe std.arm* PassFirstToolDescription(std.arm* first, std.arm* _Al)
    {
        return first;
    }

    /// <summary>
    /// Does nothing, so nodes passed here are neither torn down nor freed by this call.
    /// </summary>
    internal static unsafe void ReleaseNodeNoOp(std.ajc* allocator, std.aqr* _Ptr)
    {
    }

    /// <summary>
    /// Both base-assignment helpers view their operands as std.tv, let anft do the copy, and return
    /// target so calls can be chained.
    /// </summary>
    internal static unsafe std.tt* CopyAssignBase(std.tt* target, std.tt* source)
    {
        anft((std.tv*)target, (std.tv*)source);
        return target;
    }

    internal static unsafe std.tu* CopyAssignBaseIterator(std.tu* target, std.tu* source)
    {
        anft((std.tv*)target, (std.tv*)source);
        return target;
    }

    internal static unsafe std.arm* AssignToolDescription(std.arm* target, std.arm* source)
    {
        return target;
    }

    internal static unsafe mipl.ToolDescription** PassToolDescriptionHandle(mipl.ToolDescription** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The allocator argument is unused; zfq copies the key into _Ptr.
    /// </summary>
    internal static unsafe void AssignKey(std.ajd* allocator, std.ayx* _Ptr, std.ayx* source)
    {
        zfq(_Ptr, source);
    }

    internal static unsafe void AssignNodeSlot(std.aqr** _Obj, std.aqr** source)
    {
        *(long*)_Obj = *(long*)source;
    }

    internal static unsafe std.arm* PassToolDescriptionValue(std.arm* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Treats the first 8 bytes of the buffer as a pointer and calls ytj only when it is non-zero,
    /// so an empty buffer is skipped. The stored pointer itself is left as it was.
    /// </summary>
    internal static unsafe void ReleaseBuffer(std.cjl* buffer)
    {
        ulong pointer = (ulong)(*(long*)buffer);
        if (pointer != 0)
        {
            ytj(pointer);
        }
    }

    /// <summary>
    /// Compares the requested capacity with the limit MaxToolDescriptionCount reports for the pair
    /// and calls zbk when that limit is exceeded. There is no else branch, so zbm runs with the new
    /// capacity whenever control comes back from the check.
    /// </summary>
    internal static unsafe void ReserveSlots(std.amm* pair, ulong _Newcapacity)
    {
        if (_Newcapacity > MaxToolDescriptionCount(pair))
        {
            zbk();
        }
        zbm(pair, _Newcapacity);
    }

    internal static unsafe std.aqr** PassNodeReference(std.aqr** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aqr** AssignNodeReference(std.aqr** _Location, std.aqr** source)
    {
        *(long*)_Location = *(long*)source;
        return _Location;
    }

    /// <summary>
    /// Stores the new pointer into *_Val and returns the one it replaced. For example, a slot
    /// holding node A given B ends up holding B and returns A. Only 8-byte pointer values move;
    /// nothing is freed.
    /// </summary>
    internal static unsafe std.aqr* ExchangeNode(std.aqr** _Val, void** _New_val)
    {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.aqr*)previous;
    }

    internal static unsafe std.arm* PassToolDescriptionRef(std.arm* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// The same exchange for a tool description slot: the old pointer is returned after the new one
    /// is written.
    /// </summary>
    internal static unsafe mipl.ToolDescription* ExchangeToolDescription(mipl.ToolDescription** _Val, void** _New_val)
    {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.ToolDescription*)previous;
    }

    /// <summary>
    /// The As* helpers view one std.amx address as each of its related types with no offset
    /// applied, so every view starts at the object's first byte.
    /// </summary>
    internal static unsafe std.sc* AsPropertyBase(std.amx* _Obj)
    {
        return (std.sc*)_Obj;
    }

    internal static unsafe std.NativeToolRender* AsGnView(std.amx* _Obj)
    {
        return (std.NativeToolRender*)_Obj;
    }

    internal static unsafe std.amz* AsAmzView(std.amx* _Obj)
    {
        return (std.amz*)_Obj;
    }

    internal static unsafe std.ana* AsAnaView(std.amx* _Obj)
    {
        return (std.ana*)_Obj;
    }

    internal static unsafe std.anb* AsAnbView(std.amx* _Obj)
    {
        return (std.anb*)_Obj;
    }

    internal static unsafe mipl.CloneGeometry* AsCloneGeometry(std.amx* _Obj)
    {
        return (mipl.CloneGeometry*)_Obj;
    }

    internal static unsafe mipl.ToolDescription** PassToolDescriptionSlot(mipl.ToolDescription** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.aad* PassAadValue(std.aad* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Passes the index on shifted by one, so _Idx 0 reaches zgh as 1. The callable is passed
    /// before the object, the reverse of this method's parameter order.
    /// </summary>
    internal static unsafe void InvokeFromIndex(ulong _Idx, std.amx* _Obj, std.arw* _Func)
    {
        zgh(_Idx + 1u, _Func, _Obj);
    }

    /// <summary>
    /// The CastTo* helpers below keep the address unchanged and only change the pointer type.
    /// </summary>
    internal static unsafe mipl.CloneGeometry* CastToCloneGeometry(std.aui* source)
    {
        return (mipl.CloneGeometry*)source;
    }

    internal static unsafe std.anb* CastToAnb(std.auk* source)
    {
        return (std.anb*)source;
    }

    internal static unsafe std.ana* CastToAna(std.aum* source)
    {
        return (std.ana*)source;
    }

    internal static unsafe std.amz* CastToAmz(std.auo* source)
    {
        return (std.amz*)source;
    }

    internal static unsafe std.NativeToolRender* CastToGn(std.auq* source)
    {
        return (std.NativeToolRender*)source;
    }

    internal static unsafe std.sc* CastToSc(std.amx* source)
    {
        return (std.sc*)source;
    }

    internal static unsafe std.amx* CastToAmx(std.aad* source)
    {
        return (std.amx*)source;
    }

    internal static unsafe mipl.CloneGeometry* PassCloneGeometry(mipl.CloneGeometry* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.anb* PassAnb(std.anb* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.ana* PassAna(std.ana* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.amz* PassAmz(std.amz* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.sc* PassSc(std.sc* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Does nothing with either argument.
    /// </summary>
    internal static unsafe void IgnoreCallback(std.arw* function, std.cjo* _Source)
    {
    }

    /// <summary>
    /// The tag parameters of the Assign helpers only select the overload. AssignSc and AssignGn
    /// ignore them and call anhj or anhi on _Obj viewed as the source's type; the other Assign
    /// helpers dereference the tag and pass it on.
    /// </summary>
    internal static unsafe void AssignSc(std.amx* _Obj, std.lp* tag, std.sc* source)
    {
        anhj((std.sc*)_Obj, source);
    }

    internal static unsafe void AssignGn(std.amx* _Obj, std.na* tag, std.NativeToolRender* source)
    {
        anhi((std.NativeToolRender*)_Obj, source);
    }

    /// <summary>
    /// BindAmz receives the tag value but does not read it; anjz performs the assignment.
    /// </summary>
    internal static unsafe void AssignAmz(std.amx* _Obj, std.nb* tag, std.amz* source)
    {
        BindAmz(_Obj, *tag, source);
    }

    /// <summary>
    /// zhe and zhf receive the dereferenced tag along with the object and the source.
    /// </summary>
    internal static unsafe void AssignAnb(std.amx* _Obj, std.nd* tag, std.anb* source)
    {
        zhe(_Obj, *tag, source);
    }

    internal static unsafe void AssignCloneGeometry(std.amx* _Obj, std.ne* tag, mipl.CloneGeometry* source)
    {
        zhf(_Obj, *tag, source);
    }

    /// <summary>
    /// The Bind helpers perform the same assignment as the Assign helpers but return target so
    /// calls can be chained; the tag is not read here.
    /// </summary>
    internal static unsafe std.amx* BindSc(std.amx* target, std.lp tag, std.sc* source)
    {
        anhj((std.sc*)target, source);
        return target;
    }

    internal static unsafe std.amx* BindGn(std.amx* target, std.na tag, std.NativeToolRender* source)
    {
        anhi((std.NativeToolRender*)target, source);
        return target;
    }

    internal static unsafe std.amx* BindAmz(std.amx* target, std.nb tag, std.amz* source)
    {
        anjz((std.amz*)target, source);
        return target;
    }

    internal static unsafe std.sc* PassScRef(std.sc* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Same as BindSc, with the tag passed by pointer and left unread.
    /// </summary>
    internal static unsafe std.amx* ReturnBoundSc(std.amx* _Location, std.lp* tag, std.sc* source)
    {
        anhj((std.sc*)_Location, source);
        return _Location;
    }

    internal static unsafe std.NativeToolRender* PassGn(std.NativeToolRender* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.amx* ReturnBoundGn(std.amx* _Location, std.na* tag, std.NativeToolRender* source)
    {
        anhi((std.NativeToolRender*)_Location, source);
        return _Location;
    }

    internal static unsafe std.amz* PassAmzRef(std.amz* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Forwards to BindAmz, which ignores the tag after this dereference.
    /// </summary>
    internal static unsafe std.amx* ReturnBoundAmz(std.amx* _Location, std.nb* tag, std.amz* source)
    {
        return BindAmz(_Location, *tag, source);
    }

    internal static unsafe std.ana* PassAnaRef(std.ana* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.anb* PassAnbRef(std.anb* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.amx* ReturnBoundAnb(std.amx* _Location, std.nd* tag, std.anb* source)
    {
        return zhe(_Location, *tag, source);
    }

    internal static unsafe mipl.CloneGeometry* PassCloneGeometryRef(mipl.CloneGeometry* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.amx* ReturnBoundCloneGeometry(std.amx* _Location, std.ne* tag, mipl.CloneGeometry* source)
    {
        return zhf(_Location, *tag, source);
    }

    /// <summary>
    /// The *View, *Owner, *Source and *Target binders view target as the source's type and call the
    /// matching assigner: anhi for NativeToolRender, anjz for amz, ankb for ana and ankd for anb.
    /// The tag type differs per overload but is never read.
    /// </summary>
    internal static unsafe std.auq* BindGnView(std.auq* target, std.lp tag, std.NativeToolRender* source)
    {
        anhi((std.NativeToolRender*)target, source);
        return target;
    }

    internal static unsafe std.auq* BindAmzView(std.auq* target, std.na tag, std.amz* source)
    {
        anjz((std.amz*)target, source);
        return target;
    }

    internal static unsafe std.auq* BindAnaView(std.auq* target, std.nb tag, std.ana* source)
    {
        ankb((std.ana*)target, source);
        return target;
    }

    internal static unsafe std.auo* BindAmzOwner(std.auo* target, std.lp tag, std.amz* source)
    {
        anjz((std.amz*)target, source);
        return target;
    }

    internal static unsafe std.auo* BindAnaOwner(std.auo* target, std.na tag, std.ana* source)
    {
        ankb((std.ana*)target, source);
        return target;
    }

    internal static unsafe std.auo* BindAnbOwner(std.auo* target, std.nb tag, std.anb* source)
    {
        ankd((std.anb*)target, source);
        return target;
    }

    internal static unsafe std.agk* PassAgk(std.agk* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Stores the new float pointer and returns the previous one; the floats themselves are not
    /// touched.
    /// </summary>
    internal static unsafe float* ExchangeFloatPointer(float** _Val, void** _New_val)
    {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (float*)previous;
    }

    internal static unsafe std.aum* BindAnaSource(std.aum* target, std.lp tag, std.ana* source)
    {
        ankb((std.ana*)target, source);
        return target;
    }

    internal static unsafe std.aum* BindAnbSource(std.aum* target, std.na tag, std.anb* source)
    {
        ankd((std.anb*)target, source);
        return target;
    }

    internal static unsafe float** PassFloatPointer(float** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.auk* BindAnbTarget(std.auk* target, std.lp tag, std.anb* source)
    {
        ankd((std.anb*)target, source);
        return target;
    }

    internal static unsafe std.azv* PassAzv(std.azv* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Pointer exchange for std.azu slots, with the same return-the-old-value rule as ExchangeNode.
    /// </summary>
    internal static unsafe std.azu* ExchangeAzu(std.azu** _Val, void** _New_val)
    {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (std.azu*)previous;
    }

    internal static unsafe std.azu** PassAzuSlot(std.azu** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.azt* PassAzt(std.azt* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Pointer exchange for EraseAction slots; nothing is freed.
    /// </summary>
    internal static unsafe mipl.EraseAction* ExchangeEraseAction(mipl.EraseAction** _Val, void** _New_val)
    {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.EraseAction*)previous;
    }

    internal static unsafe mipl.EraseAction** PassEraseActionSlot(mipl.EraseAction** _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.azs* PassAzs(std.azs* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Pointer exchange for CloneAction slots; nothing is freed.
    /// </summary>
    internal static unsafe mipl.CloneAction* ExchangeCloneAction(mipl.CloneAction** _Val, void** _New_val)
    {
        long previous = *(long*)_Val;
        *(long*)_Val = *(long*)_New_val;
        return (mipl.CloneAction*)previous;
    }

    internal static unsafe mipl.CloneAction** PassCloneActionSlot(mipl.CloneAction** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Returns _Where unchanged and ignores size, so the caller supplies storage large enough for
    /// the object. The tag type only picks this overload, and the other PlacementNew overloads
    /// below behave the same way.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, j.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Paired with the PlacementNew above and does nothing, because the storage it would release
    /// belongs to the caller.
    /// </summary>
    internal static unsafe void delete(void* pointer, void* place, j.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// afpt runs on the generator; bit 0 of flags then frees its 16 bytes, and the pointer is
    /// returned either way.
    /// </summary>
    internal static unsafe void* DestroyBarcThumbnailGenerator(mipl.BarcThumbnailGenerator* generator, uint flags)
    {
        afpt(generator);
        if ((flags & 1) != 0)
        {
            delete(generator, 16uL);
        }
        return generator;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bl.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, bl.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Unlike the flag-based destroy helpers, these take a bool marshaled as one byte and run no
    /// teardown call. They only free the 16-byte block when _Dealloc is true.
    /// </summary>
    internal static unsafe void DestroyCpd(std.cpd* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(block, 16uL);
        }
    }

    internal static unsafe void DestroyCpc(std.cpc* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(block, 16uL);
        }
    }

    internal static unsafe void DestroyCpb(std.cpb* block, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
    {
        if (_Dealloc)
        {
            delete(block, 16uL);
        }
    }

    internal static unsafe std.atr* PassAtr(std.atr* value)
    {
        return value;
    }

    internal static unsafe std.ato* PassAto(std.ato* value)
    {
        return value;
    }

    internal static unsafe std.atp* PassAtp(std.atp* value)
    {
        return value;
    }

    internal static unsafe std.NativeMaskPreview* PassJj(std.NativeMaskPreview* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mipl.EImageInpaintStatus* PassInpaintStatus(mipl.EImageInpaintStatus* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ao.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, ao.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Reads the pointer held in the first 8 bytes, zeroes that slot, and returns the pointer.
    /// Afterwards the holder reports null and only the caller has the address.
    /// </summary>
    internal static unsafe sbyte* DetachRawPointer(msclr.interop.details.crj* holder)
    {
        long pointer = *(long*)holder;
        *(long*)holder = 0;
        return (sbyte*)pointer;
    }

    /// <summary>
    /// Reads the held pointer without clearing it, so the holder still refers to the same memory.
    /// </summary>
    internal static unsafe sbyte* GetRawPointer(msclr.interop.details.crj* holder)
    {
        return (sbyte*)(*(long*)holder);
    }

    /// <summary>
    /// Passes the held pointer to afhr; this call does not reset the holder's field.
    /// </summary>
    internal static unsafe void FreeRawPointer(msclr.interop.details.crj* holder)
    {
        afhr(*(long*)holder);
    }

    /// <summary>
    /// Stores the result of afif(_size) in the holder and returns the holder; any pointer held
    /// before is overwritten without being passed to afhr.
    /// </summary>
    internal static unsafe msclr.interop.details.crj* AllocateRawPointer(msclr.interop.details.crj* holder, ulong _size)
    {
        *(long*)holder = afif(_size);
        return holder;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, aw.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, aw.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// afpy runs on the composer; bit 0 of flags then frees its 160 bytes.
    /// </summary>
    internal static unsafe void* DestroyBarcPreviewComposer(mipl.BarcPreviewComposer* composer, uint flags)
    {
        afpy(composer);
        if ((flags & 1) != 0)
        {
            delete(composer, 160uL);
        }
        return composer;
    }

    internal static unsafe mipl.Composer* PassComposer(mipl.Composer* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mipl.Composer* PassComposerSlot(mipl.Composer* _Val)
    {
        return _Val;
    }

    internal static unsafe std.bkz* PassBkz(std.bkz* _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// AssignComposer and MoveAssignComposer both go through afjh; only MoveAssignComposer returns
    /// its result.
    /// </summary>
    internal static unsafe void AssignComposer(mipl.Composer* _Obj, mipl.Composer* source)
    {
        afjh(_Obj, source);
    }

    /// <summary>
    /// Delegates entirely to afji.
    /// </summary>
    internal static unsafe void ResetComposer(mipl.Composer* _Obj)
    {
        afji(_Obj);
    }

    internal static unsafe mipl.Composer* MoveAssignComposer(mipl.Composer* _Location, mipl.Composer* source)
    {
        return afjh(_Location, source);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, be.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, be.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ay.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, ay.__clr_placement_new_t tag)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, l.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, l.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// uwr runs on the settings; bit 0 of flags then frees their 128 bytes.
    /// </summary>
    internal static unsafe void* DestroyStateSettings(mipl.StateSettings* settings, uint flags)
    {
        uwr(settings);
        if ((flags & 1) != 0)
        {
            delete(settings, 128uL);
        }
        return settings;
    }

    internal static unsafe mipl.StateSettings* PassStateSettings(mipl.StateSettings* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, af.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, af.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Tests only whether the handle's first 8 bytes are zero; nullValue is not read, so the result
    /// depends on the handle alone.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullHandle(std.dge* _Left, void* nullValue)
    {
        return *(long*)_Left == 0;
    }

    /// <summary>
    /// This and the other Get* handle accessors read the first 8 bytes of the wrapper as the object
    /// pointer and return it without a null check, so an empty handle yields null.
    /// </summary>
    internal static unsafe mipl.MaskImage* GetMaskImage(std.dge* handle)
    {
        return (mipl.MaskImage*)(*(long*)handle);
    }

    internal static unsafe int* PassIntRef(int* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mipl.AdjustmentLayer* PassAdjustmentLayer(mipl.AdjustmentLayer* _Val)
    {
        return _Val;
    }

    internal static unsafe std.dfx* PassDfx(std.dfx* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.dfv* PassDfv(std.dfv* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.dge* PassDge(std.dge* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mipl.AdjustmentLayer* GetAdjustmentLayer(std.dgt* handle)
    {
        return (mipl.AdjustmentLayer*)(*(long*)handle);
    }

    internal static unsafe mipl.MaskImage* GetMaskImageHandle(std.dgy* handle)
    {
        return (mipl.MaskImage*)(*(long*)handle);
    }

    /// <summary>
    /// -1 marks a missing index; for example, AreEqual(InvalidIndex(), 3) is false, while
    /// AreEqual(InvalidIndex(), -1) is true.
    /// </summary>
    internal static int InvalidIndex()
    {
        return -1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreEqual(int _Left, int _Right)
    {
        return _Left == _Right;
    }

    internal static unsafe std.dgn* AssignDgn(std.dgn* target, std.dgn* source)
    {
        return target;
    }

    internal static unsafe std.vr* PassVr(std.vr* _Val)
    {
        return _Val;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, aj.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, aj.__clr_placement_new_t tag)
    {
    }

    internal static unsafe mipl.Image* GetImage(std.km* handle)
    {
        return (mipl.Image*)(*(long*)handle);
    }

    /// <summary>
    /// Both affine-transform casts keep the address and only change the pointer type.
    /// </summary>
    internal static unsafe mipl.AffineTransform* CastToAffineTransform(std.aqc* _Obj)
    {
        return (mipl.AffineTransform*)_Obj;
    }

    internal static unsafe std.km* PassKm(std.km* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mipl.ImageLayer* PassImageLayer(mipl.ImageLayer* _Val)
    {
        return _Val;
    }

    internal static unsafe std.dim* PassDim(std.dim* _Arg)
    {
        return _Arg;
    }

    internal static unsafe mipl.ImageLayer* GetImageLayer(std.din* handle)
    {
        return (mipl.ImageLayer*)(*(long*)handle);
    }

    internal static unsafe mipl.Image* GetImageHandle(std.uv* handle)
    {
        return (mipl.Image*)(*(long*)handle);
    }

    internal static unsafe mipl.AffineTransform* ViewAsAffineTransform(std.aqc* source)
    {
        return (mipl.AffineTransform*)source;
    }

    internal static unsafe std.aqc* CastToAqc(std.aim* source)
    {
        return (std.aqc*)source;
    }

    /// <summary>
    /// Does nothing with the value.
    /// </summary>
    internal static unsafe void ReleaseAim(std.aim* value)
    {
    }

    internal static unsafe std.aqc* PassAqc(std.aqc* _Val)
    {
        return _Val;
    }

    internal static unsafe mipl.AffineTransform* PassAffineTransform(mipl.AffineTransform* _Arg)
    {
        return _Arg;
    }

    internal static unsafe std.km* PassKmRef(std.km* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bk.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, bk.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Returns _Right only when it is strictly larger, so ties keep _Left: with 5 and 5 the left
    /// pointer comes back, with 5 and 7 the right one. The pointers are returned, not copies of the
    /// values.
    /// </summary>
    internal static unsafe long* LargerOf(long* _Left, long* _Right)
    {
        if (*_Left < *_Right)
        {
            return _Right;
        }
        return _Left;
    }

    /// <summary>
    /// These category release helpers have empty bodies.
    /// </summary>
    internal static unsafe void ReleaseErrorCategory(std.error_category* category)
    {
    }

    /// <summary>
    /// Reads the first 4 bytes of the condition as its integer value.
    /// </summary>
    internal static unsafe int GetErrorConditionValue(std.error_condition* condition)
    {
        return *(int*)condition;
    }

    /// <summary>
    /// Hands the stored message pointer to the runtime's __std_system_error_deallocate_message; the
    /// field is not cleared.
    /// </summary>
    internal static unsafe void FreeSystemErrorMessage(std._System_error_message* message)
    {
        __std_system_error_deallocate_message(*(long*)message);
    }

    internal static unsafe void ReleaseGenericCategory(std._Generic_error_category* category)
    {
    }

    internal static unsafe void ReleaseSystemCategory(std._System_error_category* category)
    {
    }

    /// <summary>
    /// Returns the pointer held in the first 8 bytes of the string object as it is.
    /// </summary>
    internal static unsafe sbyte* GetStringPointer(std.gk* text)
    {
        return (sbyte*)(*(long*)text);
    }

    /// <summary>
    /// Views the path as std.rk and lets anic produce the character pointer; GetPathCharsPtr does
    /// the same through vqc.
    /// </summary>
    internal static unsafe char* GetPathCString(std.jk* source)
    {
        return anic((std.rk*)source);
    }

    /// <summary>
    /// Copies through aarr with both paths viewed as std.jk, then returns target for chaining.
    /// </summary>
    internal static unsafe std.filesystem.path* AssignPath(std.filesystem.path* target, std.filesystem.path* source)
    {
        aarr((std.jk*)target, (std.jk*)source);
        return target;
    }

    /// <summary>
    /// Runs vds on the path, viewed as std.jk, and returns the same path.
    /// </summary>
    internal static unsafe std.filesystem.path* ClearPath(std.filesystem.path* target)
    {
        vds((std.jk*)target);
        return target;
    }

    /// <summary>
    /// No element in the range is touched.
    /// </summary>
    internal static unsafe void ReleaseRange(sbyte** _First, sbyte** _Last)
    {
    }

    /// <summary>
    /// True up to 2147483647 inclusive; 2147483648 returns false, so a true result means the value
    /// can be cast to int without changing sign.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool FitsInInt32(ulong _Value)
    {
        return _Value <= int.MaxValue;
    }

    /// <summary>
    /// The three converter queries return constants: 0 as the minimum and 6 as the maximum bytes
    /// per character, and false for statefulness. None of them reads the converter.
    /// </summary>
    internal static unsafe int GetMinBytesPerChar(std.doj* converter)
    {
        return 0;
    }

    internal static unsafe int GetMaxBytesPerChar(std.doj* converter)
    {
        return 6;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStateful(std.doj* converter)
    {
        return false;
    }

    /// <summary>
    /// Passes the converter, state, input range and count to aarx unchanged and returns its count.
    /// </summary>
    internal static unsafe int ConvertMultibyte(std.doj* converter, _Mbstatet* _State, sbyte* _First1, sbyte* _Last1, ulong _Count)
    {
        return aarx(converter, _State, _First1, _Last1, _Count);
    }

    /// <summary>
    /// Writes nothing to the output: it sets *_Mid2 to _First2, the start of the output range, so
    /// zero bytes are reported, and returns the constant 3. The state and last arguments are not
    /// read.
    /// </summary>
    internal static unsafe int ConvertMultibyteMid(std.doj* converter, _Mbstatet* state, sbyte* _First2, sbyte* last, sbyte** _Mid2)
    {
        *(long*)_Mid2 = (long)_First2;
        return 3;
    }

    internal static unsafe char* GetPathCharsPtr(std.jk* source)
    {
        return vqc((std.rk*)source);
    }

    internal static unsafe std.jk* PassPath(std.jk* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Both swap helpers for std.wv and std.we leave their arguments untouched.
    /// </summary>
    internal static unsafe void SwapWvNoOp(std.wv* _Left, std.wv* _Right)
    {
    }

    internal static unsafe std.NativeToolRender* PassGnRef(std.NativeToolRender* _Val)
    {
        return _Val;
    }

    internal static unsafe void SwapWeNoOp(std.we* _Left, std.we* _Right)
    {
    }

    /// <summary>
    /// Swaps through aatb with both images viewed as std.uv.
    /// </summary>
    internal static unsafe void SwapImages(std.km* target, std.km* _Other)
    {
        aatb((std.uv*)target, (std.uv*)_Other);
    }

    internal static unsafe sbyte* GetGnCString(std.NativeToolRender* text)
    {
        return vqg((std.aem*)text);
    }

    /// <summary>
    /// Copies _Count 2-byte chars, so the byte length is doubled; for example, 5 chars move 10
    /// bytes. memmove keeps the copy correct when the two ranges overlap.
    /// </summary>
    internal static unsafe char* MoveChars(char* _First1, char* _First2, ulong _Count)
    {
        memmove(_First1, _First2, _Count * 2);
        return _First1;
    }

    /// <summary>
    /// Same as MoveChars but with 1-byte elements, so _Count is already the byte count.
    /// </summary>
    internal static unsafe sbyte* MoveBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        memmove(_First1, _First2, _Count);
        return _First1;
    }

    /// <summary>
    /// Swaps the two stored pointers through a temporary; the images themselves are not moved or
    /// copied.
    /// </summary>
    internal static unsafe void SwapImagePointers(mipl.Image** _Left, mipl.Image** _Right)
    {
        mipl.Image* value = (mipl.Image*)(*(long*)_Left);
        *(long*)_Left = *(long*)_Right;
        *(long*)_Right = (long)value;
    }

    internal static unsafe mipl.Image** PassImageSlot(mipl.Image** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, n.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, n.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Views the value as std.drs and hands it to aawq.
    /// </summary>
    internal static unsafe void ReleaseDrk(std.drk* value)
    {
        aawq((std.drs*)value);
    }

    /// <summary>
    /// Forwards to ReleaseDrr, which ends in aayc.
    /// </summary>
    internal static unsafe void ReleaseDrl(std.drl* value)
    {
        ReleaseDrr((std.drr*)value);
    }

    /// <summary>
    /// Runs aaxu on the value viewed as std.aim together with the static gwk, then returns the
    /// value.
    /// </summary>
    internal static unsafe std.ik* InitializeIk(std.ik* value)
    {
        aaxu((std.aim*)value, gwk);
        return value;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GnEqualsCString(std.NativeToolRender* _Left, sbyte* _Right)
    {
        // The comparison is done entirely by aazu.
        return aazu(_Left, _Right);
    }

    /// <summary>
    /// Like IsNullHandle: only the first 8 bytes are tested, and nullValue is ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsKlNull(std.kl* _Left, void* nullValue)
    {
        return *(long*)_Left == 0;
    }

    internal static unsafe mipl.ColorProfile* GetColorProfile(std.NativeColorProfile* handle)
    {
        return (mipl.ColorProfile*)(*(long*)handle);
    }

    internal static unsafe mipl.NativeImage* GetKlTarget(std.kl* handle)
    {
        return (mipl.NativeImage*)(*(long*)handle);
    }

    internal static unsafe mipl.ImageLayer* GetImageLayerFromDim(std.dim* handle)
    {
        return (mipl.ImageLayer*)(*(long*)handle);
    }

    internal static unsafe mipl.EffectParametersContext* GetEffectParametersContext(std.drp* handle)
    {
        return (mipl.EffectParametersContext*)(*(long*)handle);
    }

    internal static unsafe mipl.ImageMetadata* GetImageMetadata(std.tq* handle)
    {
        return (mipl.ImageMetadata*)(*(long*)handle);
    }

    /// <summary>
    /// Identical to GetImageMetadata; both return the same pointer for the same handle.
    /// </summary>
    internal static unsafe mipl.ImageMetadata* GetImageMetadataAlias(std.tq* handle)
    {
        return (mipl.ImageMetadata*)(*(long*)handle);
    }

    /// <summary>
    /// Passes one address as both arguments of aayc, viewed once as std.dsm and once as std.dso.
    /// </summary>
    internal static unsafe void ReleaseDrr(std.drr* value)
    {
        aayc((std.dsm*)value, (std.dso*)value);
    }
}
