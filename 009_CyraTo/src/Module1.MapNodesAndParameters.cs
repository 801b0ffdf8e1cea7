/*
 * Gives Module1 a set of small unsafe helpers over raw native memory, used to walk, allocate, fill
 * and release node containers, parameter arrays, byte buffers and tagged variants. Most helpers do
 * one of three things: reinterpret a pointer as another layout, read or write the first 8-byte
 * word of a holder, or forward to a short-named native routine. Parameter iterators step in
 * 216-byte strides, map and tree nodes take 128 bytes each and element slots take 16 bytes, so
 * every allocate call must be paired with a deallocate call for the same count and element type.
 * ClassifyOptionalData is the only helper that works on managed objects: it maps a boxed optional
 * value onto CyraTo.OptionalDataEnum.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module1 {
    /// <summary>
    /// Passes the same tree address to aaye twice, once viewed as std.dsp and once as std.dsr, so
    /// one object fills both of aaye's parameters.
    /// </summary>
    internal static unsafe void ReleaseNodeSet(std.drs* tree) {
        aaye((std.dsp*)tree, (std.dsr*)tree);
    }

    /// <summary>
    /// Two iterators are equal when their first 8-byte words, which hold the current position
    /// address, match; no other bytes are compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsSameIterator(std.dru* iterator, std.dru* _Right) {
        return *(long*)iterator == *(long*)_Right;
    }

    /// <summary>
    /// Moves the stored address forward by one 216-byte parameter, the same stride
    /// GetParameterAtIndex uses; a position of 0x1000 becomes 0x10D8. The iterator is changed in
    /// place and also returned, so calls can be chained.
    /// </summary>
    internal static unsafe std.drv* AdvanceNode(std.drv* iterator) {
        *(long*)iterator = *(long*)iterator + 216L;
        return iterator;
    }

    /// <summary>
    /// Reads the current position, which is the address stored in the iterator's first word.
    /// </summary>
    internal static unsafe mipl.Parameter* GetParameterPointer(std.drv* iterator) {
        return *(mipl.Parameter**)iterator;
    }

    /// <summary>
    /// Writes the parameter address into the iterator's first word; container is accepted but never
    /// read.
    /// </summary>
    internal static unsafe std.drv* SetParameterPointer(std.drv* iterator, mipl.Parameter* parameter, std._Container_base0* container) {
        *(mipl.Parameter**)iterator = parameter;
        return iterator;
    }

    /// <summary>
    /// Copies the store's first word, the base address that GetParameterAtIndex indexes from, into
    /// the iterator, which positions it at index 0.
    /// </summary>
    internal static unsafe std.drv* CopyPointer(std.ParameterStore* source, std.drv* target) {
        *(long*)target = *(long*)source;
        return target;
    }

    /// <summary>
    /// A holder counts as set when its first 8-byte word is non-zero; a zero word means it is
    /// empty.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasValue(std.tq* holder) {
        return *(long*)holder != 0L;
    }

    /// <summary>
    /// Forwards the container to aazo.
    /// </summary>
    internal static unsafe void ClearContainer(std.abn* container) {
        aazo(container);
    }

    /// <summary>
    /// Returns the byte address kept in the holder's first word; GetByteAtOffset indexes from this
    /// same base.
    /// </summary>
    internal static unsafe byte* GetBytePointer(std.NodePointer* pointer) {
        return *(byte**)pointer;
    }

    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe std.abz* GetSelfAllocator(std.abz* allocator) {
        return allocator;
    }

    internal static unsafe mipl.ImageMetadata* PassThroughMetadata(mipl.ImageMetadata* _Val) {
        return _Val;
    }

    internal static unsafe mipl.EffectParametersContext* PassThroughEffectContext(mipl.EffectParametersContext* _Val) {
        return _Val;
    }

    internal static unsafe std.zk* PassThroughArg(std.zk* _Arg) {
        return _Arg;
    }

    internal static unsafe std.amv* PassThroughValue(std.amv* _Val) {
        return _Val;
    }

    internal static unsafe mipl.EffectParametersContext* GetEffectContext(std.dry* holder) {
        return *(mipl.EffectParametersContext**)holder;
    }

    /// <summary>
    /// Returns the first argument and ignores _Al, so no state moves between the two allocators.
    /// </summary>
    internal static unsafe std.dso* ReturnFirstNodeArg(std.dso* allocator, std.dso* _Al) {
        return allocator;
    }

    /// <summary>
    /// Reinterprets the map address as a node view; the address itself is not offset, so the map
    /// and this view start at the same byte.
    /// </summary>
    internal static unsafe std.dsm* CastToMapNode(std.drr* map) {
        return (std.dsm*)map;
    }

    internal static unsafe std.dso* CastToNodeBase(std.drr* map) {
        return (std.dso*)map;
    }

    internal static unsafe std.dso* CastToTreeBase(std.drr* map) {
        return (std.dso*)map;
    }

    internal static unsafe std.dsr* ReturnFirstTreeArg(std.dsr* allocator, std.dsr* _Al) {
        return allocator;
    }

    /// <summary>
    /// Like the map casts above, this and the next two helpers reinterpret the tree address in
    /// place, with no offset.
    /// </summary>
    internal static unsafe std.dsp* CastToTreeNodePtr(std.drs* tree) {
        return (std.dsp*)tree;
    }

    internal static unsafe std.dsr* CastToTreeRoot(std.drs* tree) {
        return (std.dsr*)tree;
    }

    internal static unsafe std.dsr* CastToTreeHead(std.drs* tree) {
        return (std.dsr*)tree;
    }

    /// <summary>
    /// Has no effect on either iterator.
    /// </summary>
    internal static unsafe void NoOpAssign(std.dru* iterator, std.dru* _Right) {
    }

    /// <summary>
    /// Same 216-byte step as AdvanceNode, applied to the other iterator layout.
    /// </summary>
    internal static unsafe std.dru* AdvanceIterator(std.dru* iterator) {
        *(long*)iterator = *(long*)iterator + 216L;
        return iterator;
    }

    /// <summary>
    /// Stores _Parg as the position; _Pvector is not read.
    /// </summary>
    internal static unsafe std.dru* SetIteratorPointer(std.dru* iterator, mipl.Parameter* _Parg, std._Container_base0* _Pvector) {
        *(mipl.Parameter**)iterator = _Parg;
        return iterator;
    }

    /// <summary>
    /// Views both lists as std.uv and calls aatb with list first and _Other second.
    /// </summary>
    internal static unsafe void MoveListNodes(std.drq* list, std.drq* _Other) {
        aatb((std.uv*)list, (std.uv*)_Other);
    }

    /// <summary>
    /// Views the list as std.uv and passes it to abbr.
    /// </summary>
    internal static unsafe void ClearListNodes(std.drq* list) {
        abbr((std.uv*)list);
    }

    /// <summary>
    /// Reads the metadata address held in the holder's first word.
    /// </summary>
    internal static unsafe mipl.ImageMetadata* GetImageMetadata(std.abm* holder) {
        return *(mipl.ImageMetadata**)holder;
    }

    /// <summary>
    /// Returns allocator and ignores _Al.
    /// </summary>
    internal static unsafe std.asb* ReturnFirstAllocator(std.asb* allocator, std.asb* _Al) {
        return allocator;
    }

    /// <summary>
    /// This cast and the next one reinterpret the container in place as its allocator layout.
    /// </summary>
    internal static unsafe std.asb* CastToAllocatorBase(std.abn* container) {
        return (std.asb*)container;
    }

    internal static unsafe std.asb* CastToAllocatorView(std.abn* container) {
        return (std.asb*)container;
    }

    /// <summary>
    /// Assignment between these allocators copies no data and returns the left operand; the two
    /// overloads below behave the same way.
    /// </summary>
    [SpecialName]
    internal static unsafe std.asb* AssignAllocator(std.asb* allocator, std.asb* other) {
        return allocator;
    }

    [SpecialName]
    internal static unsafe std.dso* AssignNodeAllocator(std.dso* allocator, std.dso* other) {
        return allocator;
    }

    [SpecialName]
    internal static unsafe std.dsr* AssignTreeAllocator(std.dsr* allocator, std.dsr* other) {
        return allocator;
    }

    /// <summary>
    /// Dereferences the iterator to get the byte address it points at.
    /// </summary>
    internal static unsafe byte* GetIteratorBytePointer(byte** _It) {
        return *_It;
    }

    /// <summary>
    /// Hands _First, _Last and _Dest to whg, then returns _Dest advanced by the distance from
    /// _First to _Last. For example, _First 0x100, _Last 0x110 and _Dest 0x200 return 0x210. An
    /// empty range returns _Dest unchanged; _Al is unused.
    /// </summary>
    internal static unsafe byte* CopyBytesAndAdvance(byte* _First, byte* _Last, byte* _Dest, std.abz* _Al) {
        whg(_First, _Last, _Dest);
        return (byte*)((nint)_Last - (nint)_First + (nint)_Dest);
    }

    /// <summary>
    /// Frees exactly one 128-byte node, the size AllocateNodes requests for a count of one.
    /// </summary>
    internal static unsafe void DeallocateNodes(std.dso* _Al, std.dsz* _Ptr) {
        FreeSized((void*)_Ptr, 128ul);
    }

    internal static unsafe std.dso* PassThroughNodeAlloc(std.dso* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Frees exactly one 128-byte tree node, matching AllocateTreeNodes with a count of one.
    /// </summary>
    internal static unsafe void DeallocateTreeNodes(std.dsr* _Al, std.dtb* _Ptr) {
        FreeSized((void*)_Ptr, 128ul);
    }

    internal static unsafe std.dsr* PassThroughTreeAlloc(std.dsr* _Arg) {
        return _Arg;
    }

    internal static unsafe std.asb* PassThroughAllocator(std.asb* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Returns the pointer-to-pointer unchanged; GetPointerFromIterator and GetPointerFromSentinel
    /// below dereference one level.
    /// </summary>
    internal static unsafe std.asa** PassThroughPointerRef(std.asa** _Arg) {
        return _Arg;
    }

    internal static unsafe std.asa* GetPointerFromIterator(std.asa** _It) {
        return *_It;
    }

    internal static unsafe std.asa* GetPointerFromSentinel(std.asa** _Se) {
        return *_Se;
    }

    /// <summary>
    /// Passes the metadata to afgz. Unlike DeleteImageMetadata, it never frees the metadata's own
    /// block.
    /// </summary>
    internal static unsafe void FreeImageMetadata(mipl.ImageMetadata* _Obj) {
        afgz(_Obj);
    }

    internal static unsafe std.dsm* PassThroughMapNode(std.dsm* _Val) {
        return _Val;
    }

    internal static unsafe std.dsp* PassThroughTreeNode(std.dsp* _Val) {
        return _Val;
    }

    internal static unsafe std.drp* PassThroughNodeHandle(std.drp* _Arg) {
        return _Arg;
    }

    internal static unsafe std.dso* CastToNodeAllocBase(std.dtg* node) {
        return (std.dso*)node;
    }

    internal static unsafe std.dso* CastToNodeAllocView(std.dtg* node) {
        return (std.dso*)node;
    }

    /// <summary>
    /// Ignores map and returns pointer unchanged.
    /// </summary>
    internal static unsafe std.amp* ReturnSecondPointer(std.drr* map, std.amp* pointer) {
        return pointer;
    }

    internal static unsafe std.dsr* CastToTreeNodeBase(std.dth* node) {
        return (std.dsr*)node;
    }

    internal static unsafe std.dsr* CastToTreeNodeView(std.dth* node) {
        return (std.dsr*)node;
    }

    internal static unsafe std.amp* ReturnSecondTreePointer(std.drs* tree, std.amp* pointer) {
        return pointer;
    }

    internal static unsafe std.asb* CastToAsbBase(std.ayn* value) {
        return (std.asb*)value;
    }

    internal static unsafe std.asb* CastToAsbView(std.ayn* value) {
        return (std.asb*)value;
    }

    /// <summary>
    /// Reads the owned value from the holder's first word and calls aazo only when it is non-zero,
    /// so an empty holder results in no call.
    /// </summary>
    internal static unsafe void ReleaseHolder(std.dtn* holder) {
        ulong held = (ulong)(*(long*)holder);
        if (held != 0ul) {
            aazo(held);
        }
    }

    /// <summary>
    /// Checks the request against GetMaxAllocatorSize, which returns a fixed limit without looking
    /// at the container. A larger request causes abdr to be called before abds receives the
    /// requested capacity.
    /// </summary>
    internal static unsafe void ReserveCapacity(std.abn* container, ulong _Newcapacity) {
        if (_Newcapacity > GetMaxAllocatorSize(container)) {
            abdr();
        }
        abds(container, _Newcapacity);
    }

    /// <summary>
    /// Frees _Count 16-byte slots; 4 elements release 64 bytes, matching AllocateElements for the
    /// same count.
    /// </summary>
    internal static unsafe void DeallocateElements(std.asb* allocator, std.asa* _Ptr, ulong _Count) {
        FreeSized((void*)_Ptr, _Count * 16ul);
    }

    /// <summary>
    /// Does nothing with the byte range.
    /// </summary>
    internal static unsafe void NoOpByteRange(std.NodePointer* pointer, byte* first, byte* last) {
    }

    /// <summary>
    /// Always runs afgz on the metadata, then frees its 720-byte block only when bit 0 of flags is
    /// set: flags 0 keeps the memory and flags 1 or 3 releases it. The same pointer is returned
    /// either way, so after a release it must not be dereferenced.
    /// </summary>
    internal static unsafe void* DeleteImageMetadata(mipl.ImageMetadata* metadata, uint flags) {
        afgz(metadata);
        if ((flags & 1u) != 0u) {
            delete((void*)metadata, 720ul);
        }
        return (void*)metadata;
    }

    internal static unsafe byte* PassThroughBytePtr(byte* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Stores *_New_val into *_Val and returns the node pointer that was replaced; *_New_val itself
    /// is left unchanged.
    /// </summary>
    internal static unsafe std.dsz* ExchangeNodePointer(std.dsz** _Val, std.dsz** _New_val) {
        std.dsz* previous = *_Val;
        *_Val = *_New_val;
        return previous;
    }

    /// <summary>
    /// Leaves the pointer untouched.
    /// </summary>
    internal static unsafe void NoOpNodePointer(std.dsz** _Obj) {
    }

    /// <summary>
    /// Same exchange as ExchangeNodePointer, for tree node pointers.
    /// </summary>
    internal static unsafe std.dtb* ExchangeTreePointer(std.dtb** _Val, std.dtb** _New_val) {
        std.dtb* previous = *_Val;
        *_Val = *_New_val;
        return previous;
    }

    internal static unsafe void NoOpTreePointer(std.dtb** _Obj) {
    }

    internal static unsafe std.asa** PassThroughElementPointer(std.asa** _Arg) {
        return _Arg;
    }

    internal static unsafe std.asa* PassThroughElement(std.asa* _Ptr) {
        return _Ptr;
    }

    internal static unsafe byte* PassThroughBytes(byte* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Frees _Count 128-byte nodes; 3 nodes release 384 bytes.
    /// </summary>
    internal static unsafe void DeallocateNodeArray(std.dso* _Al, std.dsz* _Ptr, ulong _Count) {
        FreeSized((void*)_Ptr, _Count * 128ul);
    }

    internal static unsafe std.dsm* CastToMapNodeView(std.drr* map) {
        return (std.dsm*)map;
    }

    internal static unsafe std.amp* CastToMapAllocView(std.drr* map) {
        return (std.amp*)map;
    }

    /// <summary>
    /// Frees _Count 128-byte tree nodes; the count must match the one passed to AllocateTreeNodes.
    /// </summary>
    internal static unsafe void DeallocateTreeArray(std.dsr* _Al, std.dtb* _Ptr, ulong _Count) {
        FreeSized((void*)_Ptr, _Count * 128ul);
    }

    internal static unsafe std.dsp* CastToTreeNodeView(std.drs* tree) {
        return (std.dsp*)tree;
    }

    internal static unsafe std.amp* CastToTreeAllocView(std.drs* tree) {
        return (std.amp*)tree;
    }

    /// <summary>
    /// Returns 2^60 - 1, the largest count whose size in 16-byte slots still fits in 64 bits;
    /// container is not consulted.
    /// </summary>
    internal static unsafe ulong GetMaxAllocatorSize(std.abn* container) {
        return 1152921504606846975ul;
    }

    /// <summary>
    /// Copies one byte from value to _Ptr; allocator is unused.
    /// </summary>
    internal static unsafe void ConstructByte(std.abz* allocator, byte* _Ptr, byte* value) {
        *_Ptr = *value;
    }

    internal static unsafe std.dts* PassThroughDts(std.dts* _Val) {
        return _Val;
    }

    /// <summary>
    /// Hands the value at _Ptr to abey; allocator is not consulted.
    /// </summary>
    internal static unsafe void DestroyNodeValue(std.dso* allocator, std.dts* _Ptr) {
        abey(_Ptr);
    }

    /// <summary>
    /// Delegates to EmplaceNodeFromArgs, which also supplies the map's head.
    /// </summary>
    internal static unsafe std.dsz* EmplaceNodeValue(std.drr* map, std.dts* _Val) {
        return EmplaceNodeFromArgs(map, _Val);
    }

    internal static unsafe std.dtt* PassThroughDtt(std.dtt* _Val) {
        return _Val;
    }

    /// <summary>
    /// Hands the tree value at _Ptr to abfc; allocator is unused.
    /// </summary>
    internal static unsafe void DestroyTreeValue(std.dsr* allocator, std.dtt* _Ptr) {
        abfc(_Ptr);
    }

    /// <summary>
    /// Delegates to EmplaceTreeFromArgs.
    /// </summary>
    internal static unsafe std.dtb* EmplaceTreeValue(std.drs* tree, std.dtt* _Val) {
        return EmplaceTreeFromArgs(tree, _Val);
    }

    internal static unsafe std.asa* PassThroughElementRef(std.asa* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Passes the destination slot and the source value to abfg, in that order.
    /// </summary>
    internal static unsafe void ConstructElementFrom(std.asb* allocator, std.asa* _Ptr, std.asa* value) {
        abfg(_Ptr, value);
    }

    /// <summary>
    /// Copies the pointer stored in *value into *_Obj.
    /// </summary>
    internal static unsafe void AssignTreePointer(std.dtb** _Obj, std.dtb** value) {
        *_Obj = *value;
    }

    internal static unsafe void AssignNodePointer(std.dsz** _Obj, std.dsz** value) {
        *_Obj = *value;
    }

    internal static unsafe std.dsm* PassThroughMapHead(std.dsm* _Val) {
        return _Val;
    }

    internal static unsafe std.dsp* PassThroughTreeHead(std.dsp* _Val) {
        return _Val;
    }

    /// <summary>
    /// Reads the count through the pointer and calls ThrowBadArrayLength when it exceeds 2^60 - 1,
    /// the point past which count*16 overflows 64 bits. It then requests count*16 bytes: a count of
    /// 3 asks AllocateBytes for 48 bytes and a count of 0 asks for 0.
    /// </summary>
    internal static unsafe std.asa* AllocateElements(std.asb* _Al, ulong* _Count) {
        ulong count = *_Count;
        if (count > 1152921504606846975ul) {
            ThrowBadArrayLength();
        }
        return (std.asa*)AllocateBytes(count * 16ul);
    }

    internal static unsafe std.amp* CastToDtaView(std.dta* value) {
        return (std.amp*)value;
    }

    /// <summary>
    /// 2^57 - 1 is the largest count whose size in 128-byte nodes fits in 64 bits; larger counts go
    /// to ThrowBadArrayLength before the multiply. A count of 2 requests 256 bytes.
    /// </summary>
    internal static unsafe std.dsz* AllocateNodes(std.dso* allocator, ulong _Count) {
        if (_Count > 144115188075855871ul) {
            ThrowBadArrayLength();
        }
        return (std.dsz*)AllocateBytes(_Count * 128ul);
    }

    /// <summary>
    /// Releases _Count 128-byte nodes, the counterpart of AllocateNodes.
    /// </summary>
    internal static unsafe void DeallocateNodeSpan(std.dso* allocator, std.dsz* _Ptr, ulong _Count) {
        FreeSized((void*)_Ptr, _Count * 128ul);
    }

    internal static unsafe std.amp* CastToDtcView(std.dtc* value) {
        return (std.amp*)value;
    }

    /// <summary>
    /// Uses the same 2^57 - 1 bound and 128-byte size as AllocateNodes, but for tree nodes.
    /// </summary>
    internal static unsafe std.dtb* AllocateTreeNodes(std.dsr* allocator, ulong _Count) {
        if (_Count > 144115188075855871ul) {
            ThrowBadArrayLength();
        }
        return (std.dtb*)AllocateBytes(_Count * 128ul);
    }

    /// <summary>
    /// Releases _Count 128-byte tree nodes, the counterpart of AllocateTreeNodes.
    /// </summary>
    internal static unsafe void DeallocateTreeSpan(std.dsr* allocator, std.dtb* _Ptr, ulong _Count) {
        FreeSized((void*)_Ptr, _Count * 128ul);
    }

    /// <summary>
    /// Returns the same fixed 2^60 - 1 limit as GetMaxAllocatorSize, for 16-byte elements.
    /// </summary>
    internal static unsafe ulong GetMaxElementCount(std.asb* allocator) {
        return 1152921504606846975ul;
    }

    /// <summary>
    /// Copies one byte and returns the destination address.
    /// </summary>
    internal static unsafe byte* CopyByteAndReturn(byte* _Location, byte* value) {
        *_Location = *value;
        return _Location;
    }

    /// <summary>
    /// Views the value as std.dtx and passes it to abgu, the same routine DestroyDtxContents calls.
    /// </summary>
    internal static unsafe void DestroyDtuContents(std.dtu* value) {
        abgu((std.dtx*)value);
    }

    /// <summary>
    /// Reads the map's first word as its head and passes the map, that head and args to abfw,
    /// returning the node abfw yields.
    /// </summary>
    internal static unsafe std.dsz* EmplaceNodeFromArgs(std.drr* map, std.dts* args) {
        long head = *(long*)map;
        return abfw((std.dso*)map, head, args);
    }

    /// <summary>
    /// Views the value as std.dtw and passes it to abgt, as DestroyDtwContents does.
    /// </summary>
    internal static unsafe void DestroyDtvContents(std.dtv* value) {
        abgt((std.dtw*)value);
    }

    /// <summary>
    /// Tree counterpart of EmplaceNodeFromArgs: the head comes from the tree's first word and abfy
    /// does the work.
    /// </summary>
    internal static unsafe std.dtb* EmplaceTreeFromArgs(std.drs* tree, std.dtt* args) {
        long head = *(long*)tree;
        return abfy((std.dsr*)tree, head, args);
    }

    internal static unsafe std.dtb** PassThroughTreePtr(std.dtb** _Val) {
        return _Val;
    }

    internal static unsafe std.dtb** PassThroughTreePtrArg(std.dtb** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Copies the tree pointer and returns the destination slot so calls can be chained.
    /// </summary>
    internal static unsafe std.dtb** AssignTreePointerReturn(std.dtb** _Location, std.dtb** value) {
        *_Location = *value;
        return _Location;
    }

    internal static unsafe std.dsz** PassThroughNodePtr(std.dsz** _Val) {
        return _Val;
    }

    internal static unsafe std.dsz** PassThroughNodePtrArg(std.dsz** _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Copies the node pointer and returns the destination slot.
    /// </summary>
    internal static unsafe std.dsz** AssignNodePointerReturn(std.dsz** _Location, std.dsz** value) {
        *_Location = *value;
        return _Location;
    }

    /// <summary>
    /// Returns the byte size of _Count 128-byte nodes, rejecting counts above 2^57 - 1 through
    /// ThrowBadArrayLength; 3 nodes give 384 bytes.
    /// </summary>
    internal static ulong GetNodeAllocationBytes(ulong _Count) {
        if (_Count > 144115188075855871ul) {
            ThrowBadArrayLength();
        }
        return _Count * 128ul;
    }

    /// <summary>
    /// Same check and 16-byte sizing as AllocateElements, but takes the count by value.
    /// </summary>
    internal static unsafe std.asa* AllocateElementsChecked(std.asb* allocator, ulong _Count) {
        if (_Count > 1152921504606846975ul) {
            ThrowBadArrayLength();
        }
        return (std.asa*)AllocateBytes(_Count * 16ul);
    }

    internal static unsafe std.dts* PassThroughDtsArg(std.dts* _Arg) {
        return _Arg;
    }

    internal static unsafe std.dtt* PassThroughDttArg(std.dtt* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Forwards to abgt with no cast.
    /// </summary>
    internal static unsafe void DestroyDtwContents(std.dtw* value) {
        abgt(value);
    }

    internal static unsafe void DestroyDtxContents(std.dtx* value) {
        abgu(value);
    }

    /// <summary>
    /// Does nothing; neither pointer is read. NoOpTreeNode below behaves the same way.
    /// </summary>
    internal static unsafe void NoOpMapNode(std.dsm* map, std.dsz* _Ptr) {
    }

    internal static unsafe void NoOpTreeNode(std.dsp* tree, std.dtb* _Ptr) {
    }

    /// <summary>
    /// Hands the destination and source to abhm; the allocator is unused.
    /// </summary>
    internal static unsafe void ConstructNodeValue(std.dso* allocator, std.dts* _Ptr, std.dts* value) {
        abhm(_Ptr, value);
    }

    internal static unsafe void CopyNodePointer(std.dsz** _Obj, std.dsz** value) {
        *_Obj = *value;
    }

    /// <summary>
    /// Tree counterpart of ConstructNodeValue, forwarding to abhn.
    /// </summary>
    internal static unsafe void ConstructTreeValue(std.dsr* allocator, std.dtt* _Ptr, std.dtt* value) {
        abhn(_Ptr, value);
    }

    internal static unsafe void CopyTreePointer(std.dtb** _Obj, std.dtb** value) {
        *_Obj = *value;
    }

    /// <summary>
    /// Returns whatever abhm returns for the destination and source.
    /// </summary>
    internal static unsafe std.dts* AssignDtsValue(std.dts* _Location, std.dts* value) {
        return abhm(_Location, value);
    }

    internal static unsafe std.dsz** PassThroughNodeHandle(std.dsz** _Arg) {
        return _Arg;
    }

    internal static unsafe std.dsz** AssignNodeHandle(std.dsz** _Location, std.dsz** value) {
        *_Location = *value;
        return _Location;
    }

    /// <summary>
    /// Returns whatever abhn returns for the destination and source.
    /// </summary>
    internal static unsafe std.dtt* AssignDttValue(std.dtt* _Location, std.dtt* value) {
        return abhn(_Location, value);
    }

    internal static unsafe std.dtb** PassThroughTreeHandle(std.dtb** _Arg) {
        return _Arg;
    }

    internal static unsafe std.dtb** AssignTreeHandle(std.dtb** _Location, std.dtb** value) {
        *_Location = *value;
        return _Location;
    }

    /// <summary>
    /// Exchanges with an untyped replacement: *_New_val is cast to std.dtb* before it is stored,
    /// and the old pointer is returned.
    /// </summary>
    internal static unsafe std.dtb* ExchangeTreeWithVoid(std.dtb** _Val, void** _New_val) {
        std.dtb* previous = *_Val;
        *_Val = (std.dtb*)*_New_val;
        return previous;
    }

    /// <summary>
    /// Same as ExchangeTreeWithVoid but for node pointers.
    /// </summary>
    internal static unsafe std.dsz* ExchangeNodeWithVoid(std.dsz** _Val, void** _New_val) {
        std.dsz* previous = *_Val;
        *_Val = (std.dsz*)*_New_val;
        return previous;
    }

    /// <summary>
    /// Placement form: returns _Where as the object address and ignores size, so storage is owned
    /// by the caller. Each tag type has its own overload pair, and the matching delete does
    /// nothing.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, g.__clr_placement_new_t tag) {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, g.__clr_placement_new_t tag) {
    }

    /// <summary>
    /// Gets the std.NativeToolRender alternative of the variant through abkp; the next two helpers
    /// use abkr and abkt for the other alternatives.
    /// </summary>
    internal static unsafe std.NativeToolRender* GetGnFromVar(std.tt* _Var) {
        return abkp(_Var);
    }

    internal static unsafe std.FloatStore* GetScFromVar(std.tt* _Var) {
        return abkr(_Var);
    }

    internal static unsafe std.amz* GetAmzFromVar(std.tt* _Var) {
        return abkt(_Var);
    }

    /// <summary>
    /// Equality is decided entirely by aazu.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreGnEqual(std.NativeToolRender* _Left, std.NativeToolRender* _Right) {
        return aazu(_Left, _Right);
    }

    /// <summary>
    /// Tests only the first word against zero; nullValue is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullDfv(std.dfv* _Left, void* nullValue) {
        return *(long*)_Left == 0L;
    }

    /// <summary>
    /// Reads the effect address from the holder's first word.
    /// </summary>
    internal static unsafe mipl.Effect* GetEffectFromDfv(std.dfv* holder) {
        return *(mipl.Effect**)holder;
    }

    /// <summary>
    /// Views the list as std.dwo, passes it to ablq, and returns the same list pointer.
    /// </summary>
    internal static unsafe std.dwn* ResetDwnList(std.dwn* list) {
        ablq((std.dwo*)list);
        return list;
    }

    /// <summary>
    /// Reads the address stored in the list's first word and adds 32 bytes; a stored 0x2000 yields
    /// 0x2020.
    /// </summary>
    internal static unsafe std.ListNode* GetDwnSentinel(std.dwn* list) {
        return (std.ListNode*)(*(long*)list + 32L);
    }

    /// <summary>
    /// Indexes 32-byte entries from the base address in the store's first word, so position 3 lands
    /// 96 bytes past the base. _Pos is not bounds-checked.
    /// </summary>
    internal static unsafe std.NativeToolRender* GetGnAtIndex(std.NodeValueStore* store, ulong _Pos) {
        return (std.NativeToolRender*)(*(byte**)store + _Pos * 32ul);
    }

    /// <summary>
    /// Indexes with the 216-byte stride used by AdvanceNode, so position 2 lands 432 bytes past the
    /// base. _Pos is not range-checked.
    /// </summary>
    internal static unsafe mipl.Parameter* GetParameterAtIndex(std.ParameterStore* store, ulong _Pos) {
        return (mipl.Parameter*)(*(byte**)store + _Pos * 216ul);
    }

    internal static unsafe std.azu* GetAzuPointer(std.amz* store) {
        return *(std.azu**)store;
    }

    internal static unsafe float* GetFloatPointer(std.FloatStore* store) {
        return *(float**)store;
    }

    /// <summary>
    /// Stores node as the iterator's position; list is not kept.
    /// </summary>
    internal static unsafe std.dwn* InitDwnFromNode(std.dwn* iterator, std.aqv* node, std.ajm* list) {
        *(std.aqv**)iterator = node;
        return iterator;
    }

    internal static unsafe std.azu* PassThroughAzu(std.azu* _Ptr) {
        return _Ptr;
    }

    internal static unsafe float* PassThroughFloatPtr(float* _Ptr) {
        return _Ptr;
    }

    internal static unsafe mipl.Effect* GetEffectFromDgx(std.dgx* holder) {
        return *(mipl.Effect**)holder;
    }

    /// <summary>
    /// Same address arithmetic as GetDwnSentinel: the stored address plus 32.
    /// </summary>
    internal static unsafe std.ListNode* GetDwoSentinel(std.dwo* list) {
        return (std.ListNode*)(*(long*)list + 32L);
    }

    internal static unsafe std.dwo* InitDwoFromNode(std.dwo* iterator, std.aqv* _Pnode, std.ajm* _Plist) {
        *(std.aqv**)iterator = _Pnode;
        return iterator;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ar.__clr_placement_new_t tag) {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, ar.__clr_placement_new_t tag) {
    }

    /// <summary>
    /// Tests the runtime type in order: a List&lt;float&gt; maps to ArrayReal, any string maps to
    /// String, and a list of string-to-dictionary tuples maps to ArrayParameter. Strings have
    /// already returned by the last line, so every other input, including null (which fails every
    /// test), yields the enum value 0.
    /// </summary>
    internal static CyraTo.OptionalDataEnum ClassifyOptionalData(object data) {
        if (data is List<float>) {
            return CyraTo.OptionalDataEnum.ArrayReal;
        }
        if (data as string != null) {
            return CyraTo.OptionalDataEnum.String;
        }
        if (data is List<Tuple<string, Dictionary<string, float>>>) {
            return CyraTo.OptionalDataEnum.ArrayParameter;
        }
        return (CyraTo.OptionalDataEnum)((data as string != null) ? 4 : 0);
    }

    /// <summary>
    /// Tags the variant with gwk and has absl set it up with no payload, viewing the variant as
    /// std.aad.
    /// </summary>
    internal static unsafe std.tt* InitTtWithDefault(std.tt* variant) {
        std.kx tag = gwk;
        absl((std.aad*)variant, tag);
        return variant;
    }

    internal static unsafe float* ConvertToFloatPtr(std.FloatStore* store, float* value) {
        return abpa(store, value);
    }

    internal static unsafe std.dwl* ConstructDwl(std.uu* source, std.dwl* target, std.dwk* _Val) {
        abpe((std.ListIteratorSource*)source, target, _Val);
        return target;
    }

    internal static unsafe std.azu* CopyAzuFromAmz(std.amz* store, std.azu* target) {
        return abpg(store, target);
    }

    /// <summary>
    /// Tags with gwj and passes the object to absm, which stores it alongside the tag.
    /// </summary>
    internal static unsafe std.tt* InitTtWithGn(std.tt* variant, std.NativeToolRender* _Obj) {
        std.ky tag = gwj;
        absm((std.aad*)variant, tag, _Obj);
        return variant;
    }

    /// <summary>
    /// Tags with gwk and passes the float store to abqe through the std.tw view.
    /// </summary>
    internal static unsafe std.tt* InitTtWithSc(std.tt* variant, std.FloatStore* _Obj) {
        std.kx tag = gwk;
        abqe((std.tw*)variant, tag, _Obj);
        return variant;
    }

    /// <summary>
    /// Tags with pan and passes the object to abrl through the std.tx view.
    /// </summary>
    internal static unsafe std.tt* InitTtWithAmz(std.tt* variant, std.amz* _Obj) {
        std.dvz tag = pan;
        abrl((std.tx*)variant, tag, _Obj);
        return variant;
    }

    /// <summary>
    /// Reads the parameter address in the store's first word, which is index 0 for
    /// GetParameterAtIndex.
    /// </summary>
    internal static unsafe mipl.Parameter* GetParameterFromAab(std.ParameterStore* store) {
        return *(mipl.Parameter**)store;
    }

    internal static unsafe std.FloatAllocator* PassThroughAgk(std.FloatAllocator* allocator) {
        return allocator;
    }

    /// <summary>
    /// Like InitTtWithDefault, but the tag comes from the caller; the tu, tv, tw, tx and aac
    /// families below follow the same absl, absm, abqe and abrl split.
    /// </summary>
    internal static unsafe std.tu* InitTuWithKx(std.tu* variant, std.kx tagArg) {
        std.kx tag = tagArg;
        absl((std.aad*)variant, tag);
        return variant;
    }

    internal static unsafe float* PassThroughFloatArg(float* _Arg) {
        return _Arg;
    }

    internal static unsafe sbyte** PassThroughSbytePtr(sbyte** _Arg) {
        return _Arg;
    }

    internal static unsafe std.dwk* PassThroughDwk(std.dwk* _Arg) {
        return _Arg;
    }

    internal static unsafe std.uu* PassThroughUu2(std.uu* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Stores the caller's tag together with the value through absm.
    /// </summary>
    internal static unsafe std.tu* InitTuWithKy(std.tu* variant, std.ky tagArg, std.NativeToolRender* value) {
        std.ky tag = tagArg;
        absm((std.aad*)variant, tag, value);
        return variant;
    }

    internal static unsafe std.tu* InitTuWithKxSc(std.tu* variant, std.kx tagArg, std.FloatStore* value) {
        std.kx tag = tagArg;
        abqe((std.tw*)variant, tag, value);
        return variant;
    }

    internal static unsafe std.tu* InitTuWithDvz(std.tu* variant, std.dvz tagArg, std.amz* value) {
        std.dvz tag = tagArg;
        abrl((std.tx*)variant, tag, value);
        return variant;
    }

    internal static unsafe mipl.Parameter* PassThroughParameterPtr(mipl.Parameter* _Ptr) {
        return _Ptr;
    }

    /// <summary>
    /// Stores node as the position; list is ignored, as in InitDwnFromNode.
    /// </summary>
    internal static unsafe std.ListIteratorCopy* InitDxcFromNode(std.ListIteratorCopy* iterator, std.aqv* node, std.ajm* list) {
        *(std.aqv**)iterator = node;
        return iterator;
    }

    internal static unsafe std.ListIterator* InitDxdFromNode(std.ListIterator* iterator, std.aqv* node, std.ajm* list) {
        *(std.aqv**)iterator = node;
        return iterator;
    }

    internal static unsafe std.tv* InitTvWithKx(std.tv* variant, std.kx tagArg) {
        std.kx tag = tagArg;
        absl((std.aad*)variant, tag);
        return variant;
    }

    internal static unsafe std.tv* InitTvWithKy(std.tv* variant, std.ky tagArg, std.NativeToolRender* value) {
        std.ky tag = tagArg;
        absm((std.aad*)variant, tag, value);
        return variant;
    }

    /// <summary>
    /// Passes the tag straight to abqe without a local copy; the result is the same as
    /// InitTuWithKxSc.
    /// </summary>
    internal static unsafe std.tv* InitTvWithKxSc(std.tv* variant, std.kx tagArg, std.FloatStore* value) {
        abqe((std.tw*)variant, tagArg, value);
        return variant;
    }

    internal static unsafe std.tv* InitTvWithDvz(std.tv* variant, std.dvz tagArg, std.amz* value) {
        std.dvz tag = tagArg;
        abrl((std.tx*)variant, tag, value);
        return variant;
    }

    internal static unsafe std.azv* PassThroughAzv(std.azv* value) {
        return value;
    }

    internal static unsafe std.tw* InitTwWithKx(std.tw* variant, std.kx tagArg) {
        std.kx tag = tagArg;
        absl((std.aad*)variant, tag);
        return variant;
    }

    internal static unsafe std.tw* InitTwWithKy(std.tw* variant, std.ky tagArg, std.NativeToolRender* value) {
        std.ky tag = tagArg;
        absm((std.aad*)variant, tag, value);
        return variant;
    }

    internal static unsafe std.tw* InitTwWithDvz(std.tw* variant, std.dvz tagArg, std.amz* value) {
        abrl((std.tx*)variant, tagArg, value);
        return variant;
    }

    /// <summary>
    /// Copies one float value.
    /// </summary>
    internal static unsafe void AssignFloat(float* _Obj, float* value) {
        *_Obj = *value;
    }

    /// <summary>
    /// Copies the float into place; allocator is unused.
    /// </summary>
    internal static unsafe void ConstructFloat(std.FloatAllocator* allocator, float* _Ptr, float* value) {
        *_Ptr = *value;
    }

    internal static unsafe float* GetFloatFromIterator(float** _It) {
        return *_It;
    }

    /// <summary>
    /// Reinterprets the list node address as std.NativeToolRender with no offset applied.
    /// </summary>
    internal static unsafe std.NativeToolRender* CastAzaToGn(std.ListNode* _Val) {
        return (std.NativeToolRender*)_Val;
    }

    internal static unsafe std.ListIteratorCopy* PassThroughDxc(std.ListIteratorCopy* _Arg) {
        return _Arg;
    }

    internal static unsafe bool* PassThroughBoolPtr(bool* _Arg) {
        return _Arg;
    }

    internal static unsafe std.azu* GetAzuFromIterator(std.azu** _It) {
        return *_It;
    }

    internal static unsafe std.amp* PassThroughAmp(std.amp* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Does nothing with the range; NoOpFloatRange below behaves the same way.
    /// </summary>
    internal static unsafe void NoOpAzuRange(std.amz* store, std.azu* first, std.azu* last) {
    }

    internal static unsafe void NoOpFloatRange(std.FloatStore* store, float* first, float* last) {
    }

    internal static unsafe std.tx* InitTxWithKx(std.tx* variant, std.kx tagArg) {
        std.kx tag = tagArg;
        absl((std.aad*)variant, tag);
        return variant;
    }

    internal static unsafe std.tx* InitTxWithKy(std.tx* variant, std.ky tagArg, std.NativeToolRender* value) {
        std.ky tag = tagArg;
        absm((std.aad*)variant, tag, value);
        return variant;
    }

    internal static unsafe float* PassThroughFloatVal(float* _Val) {
        return _Val;
    }

    /// <summary>
    /// Copies the float and returns the destination address.
    /// </summary>
    internal static unsafe float* AssignFloatReturn(float* _Location, float* value) {
        *_Location = *value;
        return _Location;
    }

    internal static unsafe float* PassThroughFloatRef(float* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Hands the node slot and the source value to absg.
    /// </summary>
    internal static unsafe void ConstructAzaFromDwk(std.ajo* allocator, std.ListNode* _Ptr, std.dwk* value) {
        absg(_Ptr, value);
    }

    internal static unsafe std.aqv** PassThroughNodeRef(std.aqv** _Arg) {
        return _Arg;
    }

    internal static unsafe std.azu* PassThroughAzuRef(std.azu* _Arg) {
        return _Arg;
    }

    internal static unsafe std.ajo* PassThroughAjo2(std.ajo* value) {
        return value;
    }

    /// <summary>
    /// Returns a fixed element-count ceiling without reading source; GetMaxAjoCount returns the
    /// same value.
    /// </summary>
    internal static unsafe ulong GetMaxZhCount(std.ListIteratorSource* source) {
        return 256204778801521550ul;
    }

    internal static unsafe std.aac* InitAacWithKx(std.aac* variant, std.kx tagArg) {
        absl((std.aad*)variant, tagArg);
        return variant;
    }

    internal static unsafe std.aac* InitAacWithKy(std.aac* variant, std.ky tagArg, std.NativeToolRender* value) {
        absm((std.aad*)variant, tagArg, value);
        return variant;
    }

    internal static unsafe std.azu* PassThroughAzuHandle(std.azu* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Passes the destination and source to absp; allocator is unused.
    /// </summary>
    internal static unsafe void ConstructAzuFrom(std.azv* allocator, std.azu* _Ptr, std.azu* value) {
        absp(_Ptr, value);
    }

    internal static unsafe ulong GetMaxAjoCount(std.ajo* allocator) {
        return 256204778801521550ul;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bj.__clr_placement_new_t tag) {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, bj.__clr_placement_new_t tag) {
    }

    internal static unsafe mipl.Parameter* PassThroughParameter(mipl.Parameter* _Val) {
        return _Val;
    }

    internal static unsafe std.dfu* PassThroughDfu(std.dfu* _Arg) {
        return _Arg;
    }

    /// <summary>
    /// Reads the parameter address from the holder's first word.
    /// </summary>
    internal static unsafe mipl.Parameter* GetParameterFromDhx(std.dhx* holder) {
        return *(mipl.Parameter**)holder;
    }

    /// <summary>
    /// Forwards to afhi with the destination first and the source second.
    /// </summary>
    internal static unsafe void AssignParameter(mipl.Parameter* _Obj, mipl.Parameter* value) {
        afhi(_Obj, value);
    }

    /// <summary>
    /// Hands the parameter to afhh.
    /// </summary>
    internal static unsafe void DestroyParameter(mipl.Parameter* _Obj) {
        afhh(_Obj);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ac.__clr_placement_new_t tag) {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, ac.__clr_placement_new_t tag) {
    }

    /// <summary>
    /// Reads the mask image address from the holder's first word; the dge and aah variants below do
    /// the same.
    /// </summary>
    internal static unsafe mipl.MaskImage* GetMaskImageFromKk(std.kk* holder) {
        return *(mipl.MaskImage**)holder;
    }

    internal static unsafe mipl.MaskImage* GetMaskImageFromDge(std.dge* holder) {
        return *(mipl.MaskImage**)holder;
    }

    /// <summary>
    /// Null test on the first word only; nullValue is ignored.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullJj(std.NativeMaskPreview* _Left, void* nullValue) {
        return *(long*)_Left == 0L;
    }

    /// <summary>
    /// Adds _Pos to the base byte address in the holder's first word; base 0x3000 with position 5
    /// gives 0x3005, with no bounds check.
    /// </summary>
    internal static unsafe byte* GetByteAtOffset(std.NodePointer* pointer, ulong _Pos) {
        return *(byte**)pointer + _Pos;
    }

    /// <summary>
    /// Forwards the holder and the new byte address to abyb.
    /// </summary>
    internal static unsafe void AssignBytePointer(std.NodePointer* pointer, byte* _Val) {
        abyb(pointer, _Val);
    }

    internal static unsafe byte* PassThroughByteArg(byte* _Arg) {
        return _Arg;
    }

    internal static unsafe mipl.MaskImage* PassThroughMaskImage(mipl.MaskImage* _Val) {
        return _Val;
    }

    internal static unsafe mipl.MaskImage* GetMaskImageFromAah(std.aah* holder) {
        return *(mipl.MaskImage**)holder;
    }

    /// <summary>
    /// Reads the address from the holder's first word.
    /// </summary>
    internal static unsafe mipl.anj* GetAnjFromUt(std.ut* holder) {
        return *(mipl.anj**)holder;
    }

    internal static unsafe void AssignByte(byte* _Obj, byte* value) {
        *_Obj = *value;
    }

    internal static unsafe void ConstructByteAt(std.abz* allocator, byte* _Ptr, byte* value) {
        *_Ptr = *value;
    }

    internal static unsafe byte* PassThroughByteVal(byte* _Val) {
        return _Val;
    }

    /// <summary>
    /// Copies the byte and returns the destination.
    /// </summary>
    internal static unsafe byte* AssignByteReturn(byte* _Location, byte* value) {
        *_Location = *value;
        return _Location;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ap.__clr_placement_new_t tag) {
        return _Where;
    }

    internal static unsafe void delete(void* pointer, void* place, ap.__clr_placement_new_t tag) {
    }

    internal static unsafe mipl.eil* GetEilFromJw(std.jw* holder) {
        return *(mipl.eil**)holder;
    }

    /// <summary>
    /// Treats each holder's first word as a handle: afhx gives the count and afhy the source
    /// address from src, and anng resolves the target from dst. afvm then receives source, target
    /// and count in that order, with the count read before the target is resolved.
    /// </summary>
    internal static unsafe void CopyKaToKl(std.ka* src, std.kl* dst) {
        mipl.PackedVector* target;
        ulong count = afhx(*(long*)src);
        target = anng(*(long*)dst);
        afvm(afhy(*(long*)src), target, count);
    }

    internal static unsafe mipl.eim* GetEimFromJz(std.jz* holder) {
        return *(mipl.eim**)holder;
    }

    /// <summary>
    /// Same sequence as CopyKaToKl with other routines: afve for the count, afhu for the target,
    /// afvf for the source, and afvn for the transfer.
    /// </summary>
    internal static unsafe void CopyJzToJy(std.jz* src, std.jy* dst) {
        mipl.kb* target;
        ulong count = afve(*(long*)src);
        target = afhu(*(long*)dst);
        afvn(afvf(*(long*)src), target, count);
    }

    /// <summary>
    /// Sets the first word to zero without releasing what it held; nullValue is not read.
    /// </summary>
    internal static unsafe std.ein* ResetEinToNull(std.ein* holder, void* nullValue) {
        *(long*)holder = 0L;
        return holder;
    }

    /// <summary>
    /// Moves ownership of a packed block from _Right into holder; when both point to the same
    /// holder nothing changes.
    /// </summary>
    internal static unsafe std.ein* MoveAssignEin(std.ein* holder, std.ein* _Right) {
        if ((nint)holder != (nint)_Right) {
            mipl.PackedBlock* previous;
            // _Right is zeroed immediately after its block is taken, so afterwards only holder
            // refers to that block.
            mipl.PackedBlock* incoming = *(mipl.PackedBlock**)_Right;
            *(long*)_Right = 0L;
            previous = *(mipl.PackedBlock**)holder;
            *(mipl.PackedBlock**)holder = incoming;
            // The old block is released through afhr only after the new one is installed, and only
            // when it was non-null, so moving into an empty holder makes no afhr call.
            if (previous != null) {
                afhr((void*)previous);
            }
        }
        return holder;
    }

    /// <summary>
    /// Passes the source, destination and size to afvo in that order.
    /// </summary>
    internal static unsafe void CopyJlToKf(mipl.PackedVector* src, mipl.PackedBlock* dst, ulong size) {
        afvo(src, dst, size);
    }

    /// <summary>
    /// Null test on the first word only; the nullValue argument plays no part.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullKj(std.kj* _Left, void* nullValue) {
        return *(long*)_Left == 0L;
    }

    /// <summary>
    /// Reads the address from the holder's first word.
    /// </summary>
    internal static unsafe mipl.eio* GetEioFromKj(std.kj* holder) {
        return *(mipl.eio**)holder;
    }

    /// <summary>
    /// Null test on the first word only, matching IsNullKj.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNullKk(std.kk* _Left, void* nullValue) {
        return *(long*)_Left == 0L;
    }

    /// <summary>
    /// Passes the float source, destination and size to afvp in that order.
    /// </summary>
    internal static unsafe void CopyFloatToJq(float* src, mipl.jq* dst, ulong size) {
        afvp(src, dst, size);
    }
}
