#pragma warning disable 1591
using global::System;

using global::System.Runtime.CompilerServices;

using global::System.Runtime.InteropServices;

internal partial class Module1
{
	/// <summary>
	/// Reads the struct's first eight bytes as an address and reports whether it is nonzero. The
	/// buffer pointer itself is dereferenced without a check, so it must be valid.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAllocated(std.ful* buffer)
	{
		byte result;
		if (*(long*)buffer == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Returns the same stored address as an int pointer; it is zero exactly when IsAllocated
	/// reports false.
	/// </summary>
	internal unsafe static int* GetPointer(std.ful* buffer)
	{
		return (int*)(*(long*)buffer);
	}

	/// <summary>
	/// Frees the stored address with an element size of 4, but only when it is nonzero, so an empty
	/// holder is skipped. The stored word is left unchanged, so a holder must not be released
	/// twice.
	/// </summary>
	internal unsafe static void ReleaseBuffer(std.ful* buffer)
	{
		ulong pointer = (ulong)(*(long*)buffer);
		if (pointer != 0)
		{
			delete(pointer, 4ul);
		}
	}

	/// <summary>
	/// Same nonzero test as IsAllocated, applied to the fum holder that GetDoublePointer and
	/// ReleaseDoubleBuffer read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasDoubleBuffer(std.fum* buffer)
	{
		byte result;
		if (*(long*)buffer == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	internal unsafe static double* GetDoublePointer(std.fum* buffer)
	{
		return (double*)(*(long*)buffer);
	}

	/// <summary>
	/// Same pattern as ReleaseBuffer, but passes an element size of 8 to match the double elements.
	/// </summary>
	internal unsafe static void ReleaseDoubleBuffer(std.fum* buffer)
	{
		ulong pointer = (ulong)(*(long*)buffer);
		if (pointer != 0)
		{
			delete(pointer, 8ul);
		}
	}

	/// <summary>
	/// Only reinterprets the pointer; no bytes are read or converted.
	/// </summary>
	internal unsafe static std.fuz* ReinterpretAsFuz(std.fuy* value)
	{
		return (std.fuz*)value;
	}

	internal unsafe static std.fvb* ReinterpretAsFvb(std.fva* value)
	{
		return (std.fvb*)value;
	}

	/// <summary>
	/// The allocator argument is never read. Unlike ReleaseBuffer there is no zero check here, so
	/// the caller decides whether _Ptr holds an address.
	/// </summary>
	internal unsafe static void ReleaseIntBuffer(std.fvb* allocator, int* _Ptr)
	{
		delete((void*)_Ptr, 4ul);
	}

	internal unsafe static std.fvd* ReinterpretAsFvd(std.fvc* value)
	{
		return (std.fvd*)value;
	}

	/// <summary>
	/// Same as ReleaseIntBuffer with an element size of 8.
	/// </summary>
	internal unsafe static void ReleaseDoubleArray(std.fvd* allocator, double* _Ptr)
	{
		delete((void*)_Ptr, 8ul);
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, k.__clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Matching delete for the tagged placement new; it does nothing because the caller owns the
	/// storage.
	/// </summary>
	internal unsafe static void delete(void* pointer, void* place, k.__clr_placement_new_t placement)
	{
	}

	internal unsafe static bool* PassThroughBool(bool* _Val)
	{
		return _Val;
	}

	internal unsafe static void ReleaseFyf(std.fyf* value)
	{
	}

	/// <summary>
	/// Copies the raw byte, so a source byte other than 0 or 1 is carried over as is.
	/// </summary>
	internal unsafe static void CopyBool(bool* _Obj, bool* source)
	{
		*(byte*)_Obj = *(byte*)source;
	}

	internal unsafe static void DestroyBool(bool* _Obj)
	{
	}

	/// <summary>
	/// Assigns through the pointer and returns the destination so calls can be chained.
	/// </summary>
	internal unsafe static bool* AssignBool(bool* _Location, bool* source)
	{
		*_Location = *source;
		return _Location;
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, o.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, o.__clr_placement_new_t placement)
	{
	}

	/// <summary>
	/// Reads the first stored word as a char pointer; a zero word yields a null pointer.
	/// </summary>
	internal unsafe static sbyte* GetFileName(boost.source_location* location)
	{
		return (sbyte*)(*(long*)location);
	}

	/// <summary>
	/// Stores only the address of _Val, not its characters, so the text must outlive target.
	/// Returns target for chaining, as do the sibling setters below.
	/// </summary>
	internal unsafe static boost.gal* SetStringPointer(boost.gal* target, sbyte* _Val)
	{
		*(long*)target = (long)_Val;
		return target;
	}

	internal unsafe static boost.gam* SetStringPointerAlt(boost.gam* target, sbyte* _Val)
	{
		*(long*)target = (long)_Val;
		return target;
	}

	/// <summary>
	/// Writes a 4-byte int into the start of target.
	/// </summary>
	internal unsafe static boost.gan* SetIntValue(boost.gan* target, int _Val)
	{
		*(int*)target = _Val;
		return target;
	}

	internal unsafe static boost.gao* SetIntValueAlt(boost.gao* target, int _Val)
	{
		*(int*)target = _Val;
		return target;
	}

	internal unsafe static void ResetException(std.exception* exception)
	{
	}

	/// <summary>
	/// The tag argument only picks the overload; nothing is written.
	/// </summary>
	internal unsafe static boost.optional_ns.in_place_init_t* InitInPlace(boost.optional_ns.in_place_init_t* target, boost.optional_ns.in_place_init_t.init_tag tag)
	{
		return target;
	}

	internal unsafe static boost.optional_ns.in_place_init_if_t* InitInPlaceIf(boost.optional_ns.in_place_init_if_t* target, boost.optional_ns.in_place_init_if_t.init_tag tag)
	{
		return target;
	}

	/// <summary>
	/// Writes 1 into the guard's first byte.
	/// </summary>
	internal unsafe static void SetDismissed(boost.multi_index.detail.scope_guard_impl_base* guard)
	{
		*(sbyte*)guard = (sbyte)1;
	}

	/// <summary>
	/// Copies the first byte of other into guard, then writes 1 into other's first byte. After the
	/// move, other ends in the same state that SetDismissed produces.
	/// </summary>
	[SpecialName]
	internal unsafe static boost.multi_index.detail.scope_guard_impl_base* MoveAssignScopeGuard(boost.multi_index.detail.scope_guard_impl_base* guard, boost.multi_index.detail.scope_guard_impl_base* other)
	{
		*(byte*)guard = *(byte*)other;
		*(sbyte*)other = (sbyte)1;
		return guard;
	}

	/// <summary>
	/// Nothing is copied; the helper is returned as is.
	/// </summary>
	[SpecialName]
	internal unsafe static boost.multi_index.detail.unbounded_helper* AssignUnboundedHelper(boost.multi_index.detail.unbounded_helper* helper, boost.multi_index.detail.unbounded_helper* other)
	{
		return helper;
	}

	/// <summary>
	/// Calls afzu on the flag, reinterpreted as afr, with 1 and relaxed ordering.
	/// </summary>
	internal unsafe static void ReleaseAtomicFlag(std.vm* flag)
	{
		afzu((std.afr*)flag, 1, std.memory_order.memory_order_relaxed);
	}

	/// <summary>
	/// The category is never read. The result is ev != 0: 0 gives false, and -5 or 2 give true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasErrorCode(boost.system.error_category* category, int ev)
	{
		int result;
		if (ev == 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Stores _Val into the tag's first four bytes.
	/// </summary>
	internal unsafe static boost.system.detail.generic_value_tag* SetGenericValueTag(boost.system.detail.generic_value_tag* tag, int _Val)
	{
		*(int*)tag = _Val;
		return tag;
	}

	/// <summary>
	/// Puts s at bit 10 and above and p in the low bits. For example, p = 3 and s = 2 gives 2048 +
	/// 3 = 2051. p is not masked, so a p of 1024 or more also sets bits in s's range.
	/// </summary>
	internal static ushort PackBitFields(ushort p, ushort s)
	{
		return (ushort)((s << 10) | p);
	}

	internal static uint GetZeroUInt()
	{
		return 0u;
	}

	/// <summary>
	/// Passes the stored address to LocalFree without a zero check and leaves the stored word
	/// unchanged.
	/// </summary>
	internal unsafe static void FreeLocalMemory(boost.system.detail.local_free* memory)
	{
		LocalFree((void*)(*(long*)memory));
	}

	/// <summary>
	/// Forwards to aegk with the same arguments; buffer and len describe the caller's output space.
	/// </summary>
	internal unsafe static sbyte* GetErrorMessage(int ev, sbyte* buffer, ulong len)
	{
		return aegk(ev, buffer, len);
	}

	/// <summary>
	/// Maps an input number to an output code through a fixed table; inputs that are not listed
	/// give -1.
	/// </summary>
	internal static int MapWin32ErrorToCode(int ev)
	{
		// A negative value whose bits 16 to 28 (mask 0x1FFF0000) equal 7 is cut to its low 16 bits
		// before lookup. For example, 0x80070005 becomes 5 and then maps to 13. A negative value
		// with any other pattern is looked up as is and gives -1.
		if (ev < 0 && (ev & 536805376) == 458752)
		{
			ev &= 65535;
		}
		// Several inputs share a result. For example, 2, 3, 53, 67 and 123 all give 2, and both 4
		// and 10024 give 24.
		switch (ev)
		{
		case 0:
			return 0;
		case 1:
			return 40;
		case 2:
		case 3:
		case 53:
		case 67:
		case 123:
			return 2;
		case 4:
			return 24;
		case 5:
		case 12:
		case 16:
		case 19:
		case 32:
		case 82:
		case 998:
		case 10013:
			return 13;
		case 6:
		case 87:
		case 131:
		case 267:
		case 4393:
		case 10022:
			return 22;
		case 8:
		case 14:
			return 12;
		case 15:
		case 20:
		case 55:
			return 19;
		case 17:
			return 18;
		case 21:
		case 1237:
			return 11;
		case 25:
		case 29:
		case 30:
		case 110:
		case 1011:
		case 1012:
		case 1013:
			return 5;
		case 33:
		case 212:
			return 39;
		case 39:
		case 112:
			return 28;
		case 50:
			return 129;
		case 80:
		case 183:
			return 17;
		case 109:
			return 32;
		case 111:
		case 206:
		case 10063:
			return 38;
		case 121:
		case 258:
		case 1460:
		case 10060:
			return 138;
		case 142:
		case 170:
		case 2401:
		case 2404:
			return 16;
		case 145:
			return 41;
		case 995:
			return 105;
		case 1236:
		case 10053:
			return 106;
		case 10004:
			return 4;
		case 10009:
			return 9;
		case 10014:
			return 14;
		case 10024:
			return 24;
		case 10035:
			return 140;
		case 10036:
			return 112;
		case 10037:
			return 103;
		case 10038:
			return 128;
		case 10039:
			return 109;
		case 10040:
			return 115;
		case 10041:
			return 136;
		case 10042:
			return 123;
		case 10043:
			return 135;
		case 10045:
			return 130;
		case 10047:
			return 102;
		case 10048:
			return 100;
		case 10049:
			return 101;
		case 10050:
			return 116;
		case 10051:
			return 118;
		case 10052:
			return 117;
		case 10054:
			return 108;
		case 10055:
			return 119;
		case 10056:
			return 113;
		case 10057:
			return 126;
		case 10061:
			return 107;
		case 10065:
			return 110;
		// Every value not listed, positive or negative, lands here, so callers must treat -1 as
		// "no mapping".
		default:
			return -1;
		}
	}

	/// <summary>
	/// The category is never read; this behaves exactly like GetErrorMessage.
	/// </summary>
	internal unsafe static sbyte* GetSystemErrorMessage(boost.system.detail.system_error_category* category, int ev, sbyte* buffer, ulong len)
	{
		return aegk(ev, buffer, len);
	}

	/// <summary>
	/// Forwards to aegy, reordering the arguments to code, condition, category.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualsErrorCondition(boost.system.error_category* category, boost.system.error_code* code, int condition)
	{
		return aegy(code, condition, category);
	}

	internal unsafe static boost.asio.detail.noncopyable* GetNoncopyable(boost.asio.detail.noncopyable* value)
	{
		return value;
	}

	internal unsafe static void ReleaseNoncopyable(boost.asio.detail.noncopyable* value)
	{
	}

	internal unsafe static boost.asio.execution_context.id* GetExecutionContextId(boost.asio.execution_context.id* id)
	{
		return id;
	}

	/// <summary>
	/// Copies the stored address from other into executor. When that address is nonzero, it calls
	/// afzu on the word 8 bytes past it with 1 and relaxed ordering. A zero address is copied
	/// without the call.
	/// </summary>
	[SpecialName]
	internal unsafe static boost.asio.execution.detail.shared_target_executor* AssignSharedExecutor(boost.asio.execution.detail.shared_target_executor* executor, boost.asio.execution.detail.shared_target_executor* other)
	{
		long target = *(long*)other;
		*(long*)executor = target;
		if (target != 0)
		{
			afzu((std.afr*)(target + 8), 1, std.memory_order.memory_order_relaxed);
		}
		return executor;
	}

	/// <summary>
	/// Reads the holder's first word as a mipl_core pointer.
	/// </summary>
	internal unsafe static mipl.mipl_core* GetMiplCore(std.gbg* holder)
	{
		return (mipl.mipl_core*)(*(long*)holder);
	}

	internal unsafe static boost.exception_detail.error_info_container* GetErrorInfoContainer(boost.exception_detail.gbs* holder)
	{
		return (boost.exception_detail.error_info_container*)(*(long*)holder);
	}

	/// <summary>
	/// Passes holder together with other's first stored word to aekj; other itself is not modified.
	/// </summary>
	internal unsafe static boost.exception_detail.gbs* AssignExceptionDetail(boost.exception_detail.gbs* holder, boost.exception_detail.gbs* other)
	{
		aekj(holder, *(long*)other);
		return holder;
	}

	/// <summary>
	/// Only zeroes the stored address; nothing is called on the previous value.
	/// </summary>
	internal unsafe static boost.exception_detail.gbs* ResetExceptionDetail(boost.exception_detail.gbs* holder)
	{
		*(long*)holder = 0L;
		return holder;
	}

	/// <summary>
	/// Appends one character through aasq and returns text so calls can be chained.
	/// </summary>
	internal unsafe static std.NativeToolRender* AppendChar(std.NativeToolRender* text, sbyte _Ch)
	{
		aasq(text, _Ch);
		return text;
	}

	/// <summary>
	/// Reinterprets the source as an int pointer without reading it.
	/// </summary>
	internal unsafe static int* AsIntPointer(std.aly* _Source)
	{
		return (int*)_Source;
	}

	internal unsafe static mipl.mipl_core* GetMiplCoreFromGcn(std.gcn* holder)
	{
		return (mipl.mipl_core*)(*(long*)holder);
	}

	/// <summary>
	/// Neither argument is read, so any two values compare equal.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AlwaysEqual(std.we* _Lhs, std.we* _Rhs)
	{
		return true;
	}

	internal unsafe static void ReleaseGby(boost.gby* value, void* unused)
	{
	}

	internal unsafe static std.we* IdentityWe(std.we* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// RegisterExitHandlerA registers OnExitB, and RegisterExitHandlerB registers OnExitA. Both
	/// handlers have empty bodies, so nothing observable runs at exit.
	/// </summary>
	internal unsafe static void RegisterExitHandlerA()
	{
		_atexit_m((delegate*<void>)(&OnExitB));
	}

	internal unsafe static void RegisterExitHandlerB()
	{
		_atexit_m((delegate*<void>)(&OnExitA));
	}

	internal static void OnExitA()
	{
	}

	internal static void OnExitB()
	{
	}

	internal unsafe static boost.asio.detail.gdf* GetGdfIdentity(boost.asio.detail.gdf* value)
	{
		return value;
	}

	internal unsafe static void ReleaseGdf(boost.asio.detail.gdf* value)
	{
	}

	internal unsafe static void ReleaseExecutionContext(boost.asio.execution_context.id* id)
	{
	}

	internal unsafe static boost.asio.detail.gde* GetGdeIdentity(boost.asio.detail.gde* value)
	{
		return value;
	}

	internal unsafe static void ReleaseGde(boost.asio.detail.gde* value)
	{
	}

	internal unsafe static void* PlacementNew(ulong size, void* _Where, ai.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void delete(void* pointer, void* place, ai.__clr_placement_new_t placement)
	{
	}

	/// <summary>
	/// Casts the numeric value to CyraTo.MiplBlendMode and boxes it. The cast from object to the
	/// interface succeeds only if that enum type implements IMiplBlendMode; otherwise it throws
	/// InvalidCastException.
	/// </summary>
	internal static Common.ImageProcessing.Primitives.IMiplBlendMode ToPrimitiveBlendMode(mipl.BlendModeType blendMode)
	{
		return (Common.ImageProcessing.Primitives.IMiplBlendMode)(object)(CyraTo.MiplBlendMode)blendMode;
	}

	/// <summary>
	/// Any status other than the three listed keeps the default UnsupportedFormat.
	/// </summary>
	internal static Common.ImageProcessing.Primitives.ImageInpaintStatuses ToPrimitiveInpaintStatus(mipl.EImageInpaintStatus imageInpaintStatus)
	{
		Common.ImageProcessing.Primitives.ImageInpaintStatuses result = Common.ImageProcessing.Primitives.ImageInpaintStatuses.UnsupportedFormat;
		switch (imageInpaintStatus)
		{
		case mipl.EImageInpaintStatus.SUCCESS:
			result = Common.ImageProcessing.Primitives.ImageInpaintStatuses.Success;
			break;
		case mipl.EImageInpaintStatus.UNSUPPORTED_FORMAT:
			result = Common.ImageProcessing.Primitives.ImageInpaintStatuses.UnsupportedFormat;
			break;
		case mipl.EImageInpaintStatus.MASK_AND_SOURCE_SIZES_NOT_MATCH:
			result = Common.ImageProcessing.Primitives.ImageInpaintStatuses.SizesMismatch;
			break;
		}
		return result;
	}

	/// <summary>
	/// One-to-one over twelve members. Unlisted values give NoResize, and ToMiplScaleMode is the
	/// reverse over the same twelve.
	/// </summary>
	internal static Common.ImageProcessing.Primitives.ScaleMode ToPrimitiveScaleMode(mipl.ComposerScaleMode mode)
	{
		Common.ImageProcessing.Primitives.ScaleMode result = Common.ImageProcessing.Primitives.ScaleMode.NoResize;
		switch (mode)
		{
		case mipl.ComposerScaleMode.NORESIZE:
			result = Common.ImageProcessing.Primitives.ScaleMode.NoResize;
			break;
		case mipl.ComposerScaleMode.NEAREST:
			result = Common.ImageProcessing.Primitives.ScaleMode.Nearest;
			break;
		case mipl.ComposerScaleMode.LINEAR:
			result = Common.ImageProcessing.Primitives.ScaleMode.Linear;
			break;
		case mipl.ComposerScaleMode.CUBIC:
			result = Common.ImageProcessing.Primitives.ScaleMode.Cubic;
			break;
		case mipl.ComposerScaleMode.SINC:
			result = Common.ImageProcessing.Primitives.ScaleMode.Sinc;
			break;
		case mipl.ComposerScaleMode.LANCZOS:
			result = Common.ImageProcessing.Primitives.ScaleMode.Lanczos;
			break;
		case mipl.ComposerScaleMode.BOX:
			result = Common.ImageProcessing.Primitives.ScaleMode.Box;
			break;
		case mipl.ComposerScaleMode.TRIANGLE:
			result = Common.ImageProcessing.Primitives.ScaleMode.Triangle;
			break;
		case mipl.ComposerScaleMode.BELL:
			result = Common.ImageProcessing.Primitives.ScaleMode.Bell;
			break;
		case mipl.ComposerScaleMode.BSPLINE:
			result = Common.ImageProcessing.Primitives.ScaleMode.BSpline;
			break;
		case mipl.ComposerScaleMode.MITCHELL:
			result = Common.ImageProcessing.Primitives.ScaleMode.Mitchell;
			break;
		case mipl.ComposerScaleMode.LINEAR_UPSCALE:
			result = Common.ImageProcessing.Primitives.ScaleMode.LinearUpscale;
			break;
		}
		return result;
	}

	/// <summary>
	/// Any mipl value other than the ten listed gives ALL.
	/// </summary>
	internal static Common.ImageProcessing.Primitives.AIMaskingObject ToPrimitiveAIMaskingObject(mipl.AIMaskingObject miplObject)
	{
		Common.ImageProcessing.Primitives.AIMaskingObject result = Common.ImageProcessing.Primitives.AIMaskingObject.ALL;
		switch (miplObject)
		{
		case mipl.AIMaskingObject.PEOPLE:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.PEOPLE;
			break;
		case mipl.AIMaskingObject.SHADOW:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.SHADOW;
			break;
		case mipl.AIMaskingObject.REFLECTION:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.REFLECTION;
			break;
		case mipl.AIMaskingObject.WATER:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.WATER;
			break;
		case mipl.AIMaskingObject.SKY:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.SKY;
			break;
		case mipl.AIMaskingObject.WINDOW:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.WINDOW;
			break;
		case mipl.AIMaskingObject.CAR:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.CAR;
			break;
		case mipl.AIMaskingObject.BUILDING:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.BUILDING;
			break;
		case mipl.AIMaskingObject.OBJECT:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.OBJECT;
			break;
		case mipl.AIMaskingObject.HAIR:
			result = Common.ImageProcessing.Primitives.AIMaskingObject.HAIR;
			break;
		}
		return result;
	}

	/// <summary>
	/// DEFAULT maps to Default, not to None. None is returned only for values outside the six
	/// listed.
	/// </summary>
	internal static Common.ImageProcessing.Primitives.PersonGroupType ToPrimitivePersonGroup(mipl.PersonGroup miplPersonGroup)
	{
		Common.ImageProcessing.Primitives.PersonGroupType result = Common.ImageProcessing.Primitives.PersonGroupType.None;
		switch (miplPersonGroup)
		{
		case mipl.PersonGroup.DEFAULT:
			result = Common.ImageProcessing.Primitives.PersonGroupType.Default;
			break;
		case mipl.PersonGroup.PERSON:
			result = Common.ImageProcessing.Primitives.PersonGroupType.Person;
			break;
		case mipl.PersonGroup.FACE:
			result = Common.ImageProcessing.Primitives.PersonGroupType.Face;
			break;
		case mipl.PersonGroup.NECK:
			result = Common.ImageProcessing.Primitives.PersonGroupType.Neck;
			break;
		case mipl.PersonGroup.CLOTHES:
			result = Common.ImageProcessing.Primitives.PersonGroupType.Clothes;
			break;
		case mipl.PersonGroup.SKIN:
			result = Common.ImageProcessing.Primitives.PersonGroupType.Skin;
			break;
		}
		return result;
	}

	/// <summary>
	/// Forwards to ToMiplAIMaskingObject, so it shares that method's mapping and default.
	/// </summary>
	internal static mipl.AIMaskingObject ToMiplAIMaskingObjectDirect(Common.ImageProcessing.Primitives.AIMaskingObject maskingObject)
	{
		return ToMiplAIMaskingObject(maskingObject);
	}

	/// <summary>
	/// Passes the rectangle to afhd in the order X, Y, Width, Height.
	/// </summary>
	internal unsafe static mipl.ElementRecord* WriteIntRect(mipl.ElementRecord* record, Common.ImageProcessing.Primitives.IntRect rect)
	{
		int rectLeft = rect.X;
		int rectTop = rect.Y;
		int rectWidth = rect.Width;
		int rectHeight = rect.Height;
		afhd(record, rectLeft, rectTop, rectWidth, rectHeight);
		return record;
	}

	/// <summary>
	/// Narrows each coordinate to float, so values beyond float precision are rounded before afhe
	/// receives them.
	/// </summary>
	internal unsafe static mipl.aeg* WriteOffset(mipl.aeg* target, Common.ImageProcessing.Primitives.Offset point)
	{
		float x = (float)point.X;
		float y = (float)point.Y;
		afhe(target, x, y);
		return target;
	}

	/// <summary>
	/// Passes X then Y unchanged to afhf.
	/// </summary>
	internal unsafe static mipl.aeh* WriteIntPoint(mipl.aeh* target, Common.ImageProcessing.Primitives.IntPoint point)
	{
		int x = point.X;
		int y = point.Y;
		afhf(target, x, y);
		return target;
	}

	/// <summary>
	/// Covers nine members; any other value, HAIR included, yields PEOPLE. A value produced as HAIR
	/// by ToPrimitiveAIMaskingObject therefore comes back as PEOPLE here.
	/// </summary>
	internal static mipl.AIMaskingObject ToMiplAIMaskingObject(Common.ImageProcessing.Primitives.AIMaskingObject maskingObject)
	{
		mipl.AIMaskingObject result = mipl.AIMaskingObject.PEOPLE;
		switch (maskingObject)
		{
		case Common.ImageProcessing.Primitives.AIMaskingObject.PEOPLE:
			result = mipl.AIMaskingObject.PEOPLE;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.SHADOW:
			result = mipl.AIMaskingObject.SHADOW;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.REFLECTION:
			result = mipl.AIMaskingObject.REFLECTION;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.WATER:
			result = mipl.AIMaskingObject.WATER;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.SKY:
			result = mipl.AIMaskingObject.SKY;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.WINDOW:
			result = mipl.AIMaskingObject.WINDOW;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.CAR:
			result = mipl.AIMaskingObject.CAR;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.BUILDING:
			result = mipl.AIMaskingObject.BUILDING;
			break;
		case Common.ImageProcessing.Primitives.AIMaskingObject.OBJECT:
			result = mipl.AIMaskingObject.OBJECT;
			break;
		}
		return result;
	}

	/// <summary>
	/// Only BLACK_WHITE, HIGH_CONTRAST and ADVANCED are matched; every other value gives KEEP_GRAY.
	/// </summary>
	internal static mipl.RefinementMode ToMiplRefinementMode(Common.ImageProcessing.Primitives.RefinementMode mode)
	{
		mipl.RefinementMode result = mipl.RefinementMode.KEEP_GRAY;
		switch (mode) {
		case Common.ImageProcessing.Primitives.RefinementMode.BLACK_WHITE:
			result = mipl.RefinementMode.BLACK_WHITE;
			break;
		case Common.ImageProcessing.Primitives.RefinementMode.HIGH_CONTRAST:
			result = mipl.RefinementMode.HIGH_CONTRAST;
			break;
		case Common.ImageProcessing.Primitives.RefinementMode.ADVANCED:
			result = mipl.RefinementMode.ADVANCED;
			break;
		}
		return result;
	}

	/// <summary>
	/// Erase maps to Blur, the other three map by name, and any unlisted value gives Normal.
	/// </summary>
	internal static mipl.ComposerBrushMode ToMiplBrushMode(Common.ImageProcessing.Primitives.BrushModesEnum mode)
	{
		mipl.ComposerBrushMode result = mipl.ComposerBrushMode.Normal;
		switch (mode) {
		case Common.ImageProcessing.Primitives.BrushModesEnum.Normal:
			result = mipl.ComposerBrushMode.Normal;
			break;
		case Common.ImageProcessing.Primitives.BrushModesEnum.HardLight:
			result = mipl.ComposerBrushMode.HardLight;
			break;
		case Common.ImageProcessing.Primitives.BrushModesEnum.SoftLight:
			result = mipl.ComposerBrushMode.SoftLight;
			break;
		case Common.ImageProcessing.Primitives.BrushModesEnum.Erase:
			result = mipl.ComposerBrushMode.Blur;
			break;
		}
		return result;
	}

	/// <summary>
	/// Normal gives INKING, HardLight gives ERASE and SoftLight gives ASSIST. Erase and any other
	/// value fall back to INKING.
	/// </summary>
	internal static DrawingMode ToDrawingMode(Common.ImageProcessing.Primitives.BrushModesEnum mode)
	{
		DrawingMode result = DrawingMode.INKING;
		switch (mode) {
		case Common.ImageProcessing.Primitives.BrushModesEnum.Normal:
			result = DrawingMode.INKING;
			break;
		case Common.ImageProcessing.Primitives.BrushModesEnum.HardLight:
			result = DrawingMode.ERASE;
			break;
		case Common.ImageProcessing.Primitives.BrushModesEnum.SoftLight:
			result = DrawingMode.ASSIST;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPrimitiveScaleMode; unlisted values give NORESIZE.
	/// </summary>
	internal static mipl.ComposerScaleMode ToMiplScaleMode(Common.ImageProcessing.Primitives.ScaleMode mode)
	{
		mipl.ComposerScaleMode result = mipl.ComposerScaleMode.NORESIZE;
		switch (mode) {
		case Common.ImageProcessing.Primitives.ScaleMode.NoResize:
			result = mipl.ComposerScaleMode.NORESIZE;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Nearest:
			result = mipl.ComposerScaleMode.NEAREST;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Linear:
			result = mipl.ComposerScaleMode.LINEAR;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Cubic:
			result = mipl.ComposerScaleMode.CUBIC;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Sinc:
			result = mipl.ComposerScaleMode.SINC;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Lanczos:
			result = mipl.ComposerScaleMode.LANCZOS;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Box:
			result = mipl.ComposerScaleMode.BOX;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Triangle:
			result = mipl.ComposerScaleMode.TRIANGLE;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Bell:
			result = mipl.ComposerScaleMode.BELL;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.BSpline:
			result = mipl.ComposerScaleMode.BSPLINE;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.Mitchell:
			result = mipl.ComposerScaleMode.MITCHELL;
			break;
		case Common.ImageProcessing.Primitives.ScaleMode.LinearUpscale:
			result = mipl.ComposerScaleMode.LINEAR_UPSCALE;
			break;
		}
		return result;
	}

	/// <summary>
	/// Five members map by name; unlisted values give NONE.
	/// </summary>
	internal static mipl.LayerMaskType ToMiplLayerMaskType(Common.ImageProcessing.Primitives.LayerMaskingType maskingType)
	{
		mipl.LayerMaskType result = mipl.LayerMaskType.NONE;
		switch (maskingType) {
		case Common.ImageProcessing.Primitives.LayerMaskingType.NONE:
			result = mipl.LayerMaskType.NONE;
			break;
		case Common.ImageProcessing.Primitives.LayerMaskingType.BACKGROUND:
			result = mipl.LayerMaskType.BACKGROUND;
			break;
		case Common.ImageProcessing.Primitives.LayerMaskingType.REPLACE_BACKGROUND:
			result = mipl.LayerMaskType.REPLACE_BACKGROUND;
			break;
		case Common.ImageProcessing.Primitives.LayerMaskingType.RGB:
			result = mipl.LayerMaskType.RGB;
			break;
		case Common.ImageProcessing.Primitives.LayerMaskingType.REFINEMENT_BINARY:
			result = mipl.LayerMaskType.REFINEMENT_BINARY;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reads Height first but passes width before height to afhg, so the argument order is what
	/// matters.
	/// </summary>
	internal unsafe static mipl.MaskDimensions* WriteIntSize(mipl.MaskDimensions* dimensions, Common.ImageProcessing.Primitives.IntSize size)
	{
		int height = size.Height;
		int width = size.Width;
		afhg(dimensions, width, height);
		return dimensions;
	}

	/// <summary>
	/// Unboxes blendMode as CyraTo.MiplBlendMode. A null argument throws NullReferenceException,
	/// and an object of any other type throws InvalidCastException.
	/// </summary>
	internal static mipl.BlendModeType ToMiplBlendModeType(Common.ImageProcessing.Primitives.IMiplBlendMode blendMode)
	{
		return (mipl.BlendModeType)(CyraTo.MiplBlendMode)(object)blendMode;
	}

	internal unsafe static std.filesystem.PathPointer* IdentityFilesystemPath(std.filesystem.PathPointer* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.Iterator* IdentityVa(std.Iterator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Forwards to aero, which receives the uninitialized target and the source element.
	/// </summary>
	internal unsafe static void CopyConstructFromGgx(std.ggy* target, std.ElementPointer* _Val)
	{
		aero(target, _Val);
	}

	/// <summary>
	/// Forwards destruction to aetf.
	/// </summary>
	internal unsafe static void DestroyGgy(std.ggy* target)
	{
		aetf(target);
	}

	/// <summary>
	/// Forwards to aert to assign the path into target.
	/// </summary>
	internal unsafe static void AssignPath(std.ElementPointer* target, std.filesystem.PathPointer* _Val)
	{
		aert(target, _Val);
	}

	/// <summary>
	/// Forwards destruction to aeth.
	/// </summary>
	internal unsafe static void DestroyGgx(std.ElementPointer* target)
	{
		aeth(target);
	}

	/// <summary>
	/// Reads the allocator's first stored word as a char pointer.
	/// </summary>
	internal unsafe static std.CharPointer* GetUxPointer(std.CharAllocatorBase* allocator)
	{
		return (std.CharPointer*)(*(long*)allocator);
	}

	/// <summary>
	/// Forwards to aerz with the allocator and the new value.
	/// </summary>
	internal unsafe static void AssignUx(std.CharAllocatorBase* allocator, std.CharPointer* _Val)
	{
		aerz(allocator, _Val);
	}
}
