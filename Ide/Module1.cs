/*
 * Low-level helpers that work on native objects in raw memory, using a 32-bit layout. They cover
 * comparing small-buffer strings and building string views, managing two-word shared-pointer
 * handles, unlinking and freeing list and tree nodes, initializing and comparing COM interface
 * pointer slots, and wrapping Win32 heap, critical-section and BSTR calls. Most methods take the
 * object's address as their first argument and read or write fields at fixed byte offsets, so
 * those offsets must match the native layouts exactly. Ownership of a shared handle moves by
 * copying both words and zeroing the source. Release runs only when the control-block word is
 * nonzero, so releasing a moved-from or freshly initialized handle does nothing. Failures come
 * back as integer status codes, with 0 meaning success.
 */
using System.Runtime.InteropServices;
using Peldevio.ApplicationFramework.Interop.OPCDriverManager;
using std;
using std.filesystem;

internal partial class Module1
{
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringEquals(narrow_string* h, sbyte* _Right)
	{
		// The terminator scan gives the length of _Right, which is compared with the stored size
		// before any byte is read, so strings of different lengths fail without a byte comparison.
		sbyte* ptr2 = _Right;
		while (*ptr2 != 0)
		{
			ptr2++;
		}
		uint num = (uint)(ptr2 - _Right);
		// The string keeps its size at offset 16 and its capacity at offset 20. When the capacity
		// exceeds 15, the first word points to heap storage. Otherwise the characters sit inline
		// starting at h itself.
		uint num2 = *(uint*)((nint)h + 16);
		byte* ptr3 = (byte*)h;
		if (*(uint*)((nint)h + 20) > 15u)
		{
			ptr3 = *(byte**)h;
		}
		if (num2 != num)
		{
			return false;
		}
		byte* ptr = (byte*)_Right;
		// Bytes are compared as unsigned values up to the stored size. For a stored "abc" (size 3)
		// and _Right "abc", the lengths match and all three bytes match, so the result is true.
		for (uint i = 0; i < num2; i++)
		{
			if (ptr3[i] != ptr[i])
			{
				return false;
			}
		}
		return true;
	}

	internal unsafe static facet_deleter* GetFacetDeleter(facet_unique_ptr* h)
	{
		// The deleter is read from the same address as the unique pointer, so the two share
		// storage.
		return (facet_deleter*)h;
	}

	internal unsafe static _Generic_error_category* AddressOf(_Generic_error_category* _Val)
	{
		return _Val;
	}

	internal unsafe static _System_error_category* AddressOf(_System_error_category* _Val)
	{
		return _Val;
	}

	internal unsafe static facet_guard* InitFacetGuard(facet_guard* h, _Facet_base* _Ptr)
	{
		*(_Facet_base**)h = _Ptr;
		return h;
	}

	internal unsafe static output_stream* Forward(output_stream* _Arg)
	{
		return _Arg;
	}

	internal unsafe static string_view* InitStringView(string_view* h, narrow_string* _Source)
	{
		// The same small-buffer rule as in StringEquals picks the data pointer, which is inline
		// when the capacity is 15 or less. The view then stores that pointer at offset 0 and the
		// size, as an int, at offset 4.
		sbyte* ptr = (sbyte*)_Source;
		uint num = *(uint*)((nint)_Source + 16);
		if (*(uint*)((nint)_Source + 20) > 15u)
		{
			ptr = *(sbyte**)_Source;
		}
		*(sbyte**)h = ptr;
		*(int*)((nint)h + 4) = (int)num;
		return h;
	}

	internal unsafe static _Ref_count_base** Forward(_Ref_count_base** _Arg)
	{
		return _Arg;
	}

	internal unsafe static _Dir_enum_impl** Forward(_Dir_enum_impl** _Arg)
	{
		return _Arg;
	}

	internal unsafe static _Facet_base* ExchangeFacet(_Facet_base** _Val, void** _New_val)
	{
		// The old pointer is read before the slot is overwritten, so the caller receives the
		// previous facet and takes charge of it.
		_Facet_base* result = *_Val;
		*_Val = (_Facet_base*)*_New_val;
		return result;
	}

	internal unsafe static int* IteratorAddress(trace_list_iterator* _Source)
	{
		return (int*)_Source;
	}

	internal unsafe static int* IteratorAddressUnchecked(trace_list_iterator* _Source)
	{
		return (int*)_Source;
	}

	internal unsafe static int ReadValue(uint* _Source)
	{
		// The same 32 bits are reinterpreted as signed, so 0xFFFFFFFF reads as -1.
		return *(int*)_Source;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CharsEqual(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
	{
		// Unequal sizes return false at once. Two zero sizes return true without touching either
		// buffer.
		if (_Left_size != _Right_size)
		{
			return false;
		}
		byte* ptr = (byte*)_Left;
		byte* ptr2 = (byte*)_Right;
		for (uint i = 0; i < _Left_size; i++)
		{
			if (ptr[i] != ptr2[i])
			{
				return false;
			}
		}
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool SentryOk(output_stream.sentry* h)
	{
		// The sentry's status byte sits at offset 4. Any nonzero value counts as ready.
		return *(byte*)((nint)h + 4) != 0;
	}

	internal unsafe static void DestroyDirEnum(dir_enum_holder* h)
	{
		// The enumerator object is stored at offset 16 inside the holder, and its address is what
		// gets passed to cyy.
		cyy((_Dir_enum_impl*)((nint)h + 16));
	}

	internal unsafe static facet_unique_ptr* InitFacetUniquePtr(facet_unique_ptr* h, _Zero_then_variadic_args_t A_1, _Facet_base** A_2)
	{
		*(_Facet_base**)h = *A_2;
		return h;
	}

	internal unsafe static _Dir_enum_impl._Creator* Forward(_Dir_enum_impl._Creator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static directory_options* Forward(directory_options* _Arg)
	{
		return _Arg;
	}

	internal unsafe static _Dir_enum_impl* AddressOf(_Dir_enum_impl* _Val)
	{
		return _Val;
	}

	internal unsafe static void SetDirEnumShared(dir_enum_shared_ptr* h, _Dir_enum_impl* _Px, _Ref_count_base* _Rx)
	{
		*(_Dir_enum_impl**)h = _Px;
		*(_Ref_count_base**)((nint)h + 4) = _Rx;
	}

	internal unsafe static string_view* InitStringView(string_view* h, narrow_char* _Source)
	{
		*(narrow_char**)h = _Source;
		sbyte* ptr = (sbyte*)_Source;
		if (*ptr != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		int num = (int)(ptr - (sbyte*)_Source);
		*(int*)((nint)h + 4) = num;
		return h;
	}

	internal unsafe static sbyte* ToSByte(narrow_char* _It)
	{
		return (sbyte*)_It;
	}

	internal unsafe static _Facet_base** Forward(_Facet_base** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructDirEnum(_Dir_enum_impl* _Obj, _Dir_enum_impl._Creator* _X, directory_options* _Orig_options)
	{
		// The options are passed by value, dereferenced here, together with the creator and the
		// target object.
		cqy(_Obj, _X, *_Orig_options);
	}

	internal unsafe static char* wmemset(char* _S, [MarshalAs(UnmanagedType.U2)] char _C, uint _N)
	{
		char* ptr = _S;
		// Writes _C into _N consecutive chars and returns the start. For example, _N = 3 fills
		// _S[0] through _S[2]. With _N = 0 nothing is written.
		if (_N > 0)
		{
			do
			{
				*ptr = _C;
				ptr++;
				_N--;
			}
			while (_N > 0);
		}
		return _S;
	}

	internal unsafe static void delete(void* A_0, void* A_1, CertificateUnit.__clr_placement_new_t A_2)
	{
	}

	internal unsafe static void* @new(uint __unnamed00, void* _Where, CertificateUnit.__clr_placement_new_t __unnamed02)
	{
		// Placement form: no memory is allocated, and the caller's address comes back unchanged
		// for construction in place.
		return _Where;
	}

	internal unsafe static int MatchesBytes(VerifyCertificate* h, byte* pbData, byte* listItem, int pbLength)
	{
		int num = 0;
		if (0 < pbLength)
		{
			byte* ptr = listItem;
			// Keeping the distance between the two buffers lets a single pointer walk both: ptr
			// indexes listItem, and ptr + num2 hits the same position in pbData.
			nint num2 = (nint)pbData - (nint)listItem;
			do
			{
				// The first differing byte returns 0. A pbLength of zero or less skips the loop
				// and returns 1.
				if (*(byte*)((nint)ptr + num2) != *ptr)
				{
					return 0;
				}
				num++;
				ptr++;
			}
			while (num < pbLength);
		}
		return 1;
	}

	internal unsafe static signer_info_shared_ptr* InitSignerInfoPtr(signer_info_shared_ptr* h)
	{
		*(int*)h = 0;
		*(int*)((nint)h + 4) = 0;
		return h;
	}

	internal unsafe static const_signer_info_shared_ptr* InitConstSignerInfoPtr(const_signer_info_shared_ptr* h)
	{
		*(int*)h = 0;
		*(int*)((nint)h + 4) = 0;
		return h;
	}

	internal unsafe static system_time_shared_ptr* InitSystemTimePtr(system_time_shared_ptr* h)
	{
		*(int*)h = 0;
		*(int*)((nint)h + 4) = 0;
		return h;
	}

	internal unsafe static const_system_time_shared_ptr* InitConstSystemTimePtr(const_system_time_shared_ptr* h)
	{
		*(int*)h = 0;
		*(int*)((nint)h + 4) = 0;
		return h;
	}

	internal unsafe static uint EncodeBase128(VerifyCertificate* h, uint value, byte* buf, uint buf_len)
	{
		// Writes value in 7-bit groups, most significant first, setting bit 7 on every byte except
		// the last. Scanning starts at bit 28 and steps down by 7. For value = 300 and buf_len =
		// 0: shifts 28, 21 and 14 are skipped, shift 7 writes 0x82 and leaves 44, then the final
		// byte 0x2C is written and 2 is returned.
		int num = 28;
		bool flag = false;
		do
		{
			// Once a group has been written, flag forces every lower group out too, zeros
			// included. Value 16384 therefore encodes as 0x81 0x80 0x00, not 0x81 0x00.
			if (flag || value >= (uint)(1 << num))
			{
				uint num2 = value >> num;
				buf[buf_len] = (byte)(num2 | 0x80);
				buf_len++;
				value -= num2 << num;
				flag = true;
			}
			num -= 7;
		}
		while (num > 0);
		buf[buf_len] = (byte)value;
		// The return value is the new fill length, one past the last byte written. The caller must
		// provide room for up to five bytes past the starting buf_len.
		return buf_len + 1;
	}

	internal unsafe static void ReleaseSignerInfoPtr(signer_info_shared_ptr* h)
	{
		_Ref_count_base* ptr = *(_Ref_count_base**)((nint)h + 4);
		// Only a nonzero control block is passed to cpi. Empty and moved-from handles are left
		// untouched.
		if (ptr != null)
		{
			cpi(ptr);
		}
	}

	internal unsafe static signer_info_shared_ptr* MoveSignerInfoPtr(signer_info_shared_ptr* h, signer_info_shared_ptr* _Right)
	{
		*(int*)h = *(int*)_Right;
		*(int*)((nint)h + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return h;
	}

	internal unsafe static void ReleaseSystemTimePtr(system_time_shared_ptr* h)
	{
		_Ref_count_base* ptr = *(_Ref_count_base**)((nint)h + 4);
		if (ptr != null)
		{
			cpi(ptr);
		}
	}

	internal unsafe static system_time_shared_ptr* InitSystemTimePtr(system_time_shared_ptr* h, void* A_0)
	{
		*(int*)h = 0;
		*(int*)((nint)h + 4) = 0;
		return h;
	}

	internal unsafe static _SYSTEMTIME* GetConstSystemTime(const_system_time_shared_ptr* h)
	{
		return *(_SYSTEMTIME**)h;
	}

	internal unsafe static void SwapSignerInfoPtr(signer_info_shared_ptr* h, signer_info_shared_ptr* _Other)
	{
		// The object pointers are swapped, then the control-block words, so each handle keeps a
		// matching pair. The three Swap*Ptr methods below follow the same steps.
		_CMSG_SIGNER_INFO* num = *(_CMSG_SIGNER_INFO**)h;
		*(_CMSG_SIGNER_INFO**)h = *(_CMSG_SIGNER_INFO**)_Other;
		*(_CMSG_SIGNER_INFO**)_Other = num;
		_Ref_count_base* intPtr = *(_Ref_count_base**)((nint)h + 4);
		*(_Ref_count_base**)((nint)h + 4) = *(_Ref_count_base**)((nint)_Other + 4);
		*(_Ref_count_base**)((nint)_Other + 4) = intPtr;
	}

	internal unsafe static void ReleaseConstSignerInfoPtr(const_signer_info_shared_ptr* h)
	{
		_Ref_count_base* ptr = *(_Ref_count_base**)((nint)h + 4);
		if (ptr != null)
		{
			cpi(ptr);
		}
	}

	internal unsafe static void SwapSystemTimePtr(system_time_shared_ptr* h, system_time_shared_ptr* _Other)
	{
		_SYSTEMTIME* num = *(_SYSTEMTIME**)h;
		*(_SYSTEMTIME**)h = *(_SYSTEMTIME**)_Other;
		*(_SYSTEMTIME**)_Other = num;
		_Ref_count_base* intPtr = *(_Ref_count_base**)((nint)h + 4);
		*(_Ref_count_base**)((nint)h + 4) = *(_Ref_count_base**)((nint)_Other + 4);
		*(_Ref_count_base**)((nint)_Other + 4) = intPtr;
	}

	internal unsafe static system_time_shared_ptr* MoveSystemTimePtr(system_time_shared_ptr* h, system_time_shared_ptr* _Right)
	{
		*(int*)h = *(int*)_Right;
		*(int*)((nint)h + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
		return h;
	}

	internal unsafe static void ReleaseConstSystemTimePtr(const_system_time_shared_ptr* h)
	{
		_Ref_count_base* ptr = *(_Ref_count_base**)((nint)h + 4);
		if (ptr != null)
		{
			cpi(ptr);
		}
	}

	internal unsafe static void SwapConstSignerInfoPtr(const_signer_info_shared_ptr* h, const_signer_info_shared_ptr* _Right)
	{
		_CMSG_SIGNER_INFO* num = *(_CMSG_SIGNER_INFO**)h;
		*(_CMSG_SIGNER_INFO**)h = *(_CMSG_SIGNER_INFO**)_Right;
		*(_CMSG_SIGNER_INFO**)_Right = num;
		_Ref_count_base* intPtr = *(_Ref_count_base**)((nint)h + 4);
		*(_Ref_count_base**)((nint)h + 4) = *(_Ref_count_base**)((nint)_Right + 4);
		*(_Ref_count_base**)((nint)_Right + 4) = intPtr;
	}

	internal unsafe static void SwapConstSystemTimePtr(const_system_time_shared_ptr* h, const_system_time_shared_ptr* _Right)
	{
		_SYSTEMTIME* num = *(_SYSTEMTIME**)h;
		*(_SYSTEMTIME**)h = *(_SYSTEMTIME**)_Right;
		*(_SYSTEMTIME**)_Right = num;
		_Ref_count_base* intPtr = *(_Ref_count_base**)((nint)h + 4);
		*(_Ref_count_base**)((nint)h + 4) = *(_Ref_count_base**)((nint)_Right + 4);
		*(_Ref_count_base**)((nint)_Right + 4) = intPtr;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsSystemTimePtrSet(system_time_shared_ptr* _Left, void* _Right)
	{
		// The result depends only on the stored object pointer: true when it is nonzero.
		return ((byte)((*(int*)_Left == 0) ? 1 : 0)) == 0;
	}

	internal unsafe static _CMSG_SIGNER_INFO* GetSignerInfo(signer_info_shared_ptr* h)
	{
		return *(_CMSG_SIGNER_INFO**)h;
	}

	internal unsafe static signer_info_shared_ptr* Forward(signer_info_shared_ptr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void TakeConstSignerInfoPtr(const_signer_info_shared_ptr* h, const_signer_info_shared_ptr* _Right)
	{
		*(int*)h = *(int*)_Right;
		*(int*)((nint)h + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal unsafe static system_time_shared_ptr* Forward(system_time_shared_ptr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void TakeConstSystemTimePtr(const_system_time_shared_ptr* h, const_system_time_shared_ptr* _Right)
	{
		*(int*)h = *(int*)_Right;
		*(int*)((nint)h + 4) = *(int*)((nint)_Right + 4);
		*(int*)_Right = 0;
		*(int*)((nint)_Right + 4) = 0;
	}

	internal unsafe static void SwapSignerInfo(_CMSG_SIGNER_INFO** _Left, _CMSG_SIGNER_INFO** _Right)
	{
		// Exchanges only the raw pointers. No control block is involved.
		_CMSG_SIGNER_INFO* intPtr = *_Left;
		*_Left = *_Right;
		*_Right = intPtr;
	}

	internal unsafe static void SwapSystemTime(_SYSTEMTIME** _Left, _SYSTEMTIME** _Right)
	{
		_SYSTEMTIME* ptr = *_Left;
		*_Left = *_Right;
		*_Right = ptr;
	}

	internal unsafe static void DestroySignerInfoDeleter(signer_info_deleter* h)
	{
	}

	internal unsafe static void DestroySignerInfoRefCount(signer_info_ref_count* h)
	{
		// The object address is read from offset 12 of the reference-count block and freed with
		// the size argument 68.
		delete(*(void**)((nint)h + 12), 68u);
	}

	internal unsafe static void DestroySignerInfoUniquePtr(signer_info_unique_ptr* h)
	{
		// The owned pointer at offset 0 is freed with the same size argument, 68, as
		// DestroySignerInfoRefCount.
		delete(*(void**)h, 68u);
	}

	internal unsafe static signer_info_unique_ptr* InitSignerInfoUniquePtr(signer_info_unique_ptr* h, _CMSG_SIGNER_INFO* _Ptr_)
	{
		*(_CMSG_SIGNER_INFO**)h = _Ptr_;
		return h;
	}

	internal unsafe static _CMSG_SIGNER_INFO* GetConstSignerInfo(const_signer_info_shared_ptr* h)
	{
		return *(_CMSG_SIGNER_INFO**)h;
	}

	internal unsafe static void DeleteSignerInfoRefCount(signer_info_ref_count* h)
	{
	}

	internal unsafe static void SetSignerInfoPtr(signer_info_shared_ptr* h, _CMSG_SIGNER_INFO* _Px, _Ref_count_base* _Rx)
	{
		*(_CMSG_SIGNER_INFO**)h = _Px;
		*(_Ref_count_base**)((nint)h + 4) = _Rx;
	}

	internal unsafe static _SYSTEMTIME* Forward(_SYSTEMTIME* _Arg)
	{
		return _Arg;
	}

	internal unsafe static _SYSTEMTIME* AddressOf(_SYSTEMTIME* _Val)
	{
		return _Val;
	}

	internal unsafe static void SetSystemTimePtr(system_time_shared_ptr* h, _SYSTEMTIME* _Px, _Ref_count_base* _Rx)
	{
		*(_SYSTEMTIME**)h = _Px;
		*(_Ref_count_base**)((nint)h + 4) = _Rx;
	}

	internal unsafe static _CMSG_SIGNER_INFO** Forward(_CMSG_SIGNER_INFO** _Arg)
	{
		return _Arg;
	}

	internal unsafe static _SYSTEMTIME** Forward(_SYSTEMTIME** _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroySystemTime(_SYSTEMTIME* _Obj)
	{
	}

	internal unsafe static long MakeTime(tm* _Tm)
	{
		// _mktime64 normalizes the fields of *_Tm in place and returns a 64-bit time value, or -1
		// if the time cannot be represented.
		return _mktime64(_Tm);
	}

	internal unsafe static void delete(void* A_0, void* A_1, TimeUnit.__clr_placement_new_t A_2)
	{
	}

	internal unsafe static void* @new(uint __unnamed00, void* _Where, TimeUnit.__clr_placement_new_t __unnamed02)
	{
		return _Where;
	}

	internal unsafe static tree_node_allocator* CopyTreeAllocator(tree_node_allocator* h, tree_node_allocator* _Al)
	{
		// Returns h unchanged. Nothing is copied from _Al.
		return h;
	}

	internal unsafe static list_storage* AddressOf(list_storage* _Val)
	{
		return _Val;
	}

	internal unsafe static void VerifyListAllocators(list_allocator* _Left, list_allocator* _Right)
	{
	}

	internal unsafe static void ConstructListRange(list_storage* h, string_iterator _First, string_iterator _Last)
	{
		// Builds the list from the iterator range by delegating to ded.
		ded(h, _First, _Last);
	}

	internal unsafe static string_iterator* Unwrap(string_iterator* _It)
	{
		return _It;
	}

	internal unsafe static void FreeBuffer(allocated_buffer* h)
	{
		// The count sits at offset 4 and the buffer word at offset 0. A zero count skips the call
		// to cet, so calling this after ClearBufferCount does nothing.
		uint num = (uint)(*(int*)((nint)h + 4));
		if (num != 0)
		{
			cet(num, *(int*)h);
		}
	}

	internal unsafe static void ClearBufferCount(allocated_buffer* h)
	{
		*(int*)((nint)h + 4) = 0;
	}

	internal unsafe static string_view* InitStringView(string_view* h, byte_char* _Source)
	{
		*(byte_char**)h = _Source;
		sbyte* ptr = (sbyte*)_Source;
		if (*ptr != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		int num = (int)(ptr - (sbyte*)_Source);
		*(int*)((nint)h + 4) = num;
		return h;
	}

	internal unsafe static sbyte* ToSByte(byte_char* _It)
	{
		return (sbyte*)_It;
	}

	internal unsafe static ATL.StringManagerPtr* Forward(ATL.StringManagerPtr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static string_manager_tuple* StoreStringManager(string_manager_tuple* h, ATL.StringManagerPtr* _This_arg)
	{
		*(ATL.StringManagerPtr**)h = _This_arg;
		return h;
	}

	internal unsafe static void VerifyStringIterators(string_iterator* _First, string_iterator* _Last)
	{
	}

	internal unsafe static list_node* EraseListRange(list_storage* h, list_node* _First, list_node* _Last)
	{
		// An empty range returns _Last without touching any link or the size.
		if (_First == _Last)
		{
			return _Last;
		}
		// A node keeps next at offset 0 and prev at offset 4. The range is first cut out by
		// joining the node before _First directly to _Last.
		list_node* prev = *(list_node**)((nint)_First + 4);
		*(list_node**)prev = _Last;
		*(list_node**)((nint)_Last + 4) = prev;
		uint num = 0;
		list_node* intPtr;
		do
		{
			// The next pointer is read before the node is freed with size 12, because it cannot be
			// read afterward. The counter records how many nodes went.
			intPtr = *(list_node**)_First;
			delete(_First, 12u);
			_First = intPtr;
			num++;
		}
		while (intPtr != _Last);
		*(int*)((nint)h + 4) = *(int*)((nint)h + 4) - (int)num;
		return _Last;
	}

	internal unsafe static string_manager_tuple* ConstructStringManagerTuple(string_manager_tuple* h, ATL.StringManagerPtr* _This_arg)
	{
		*(ATL.StringManagerPtr**)h = _This_arg;
		return h;
	}

	internal unsafe static string_manager_tuple* Forward(string_manager_tuple* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void SpliceListNodes(list_node_chain* h, list_value* _List_data)
	{
		// Splices the pending chain in front of the node stored in the list value's first word.
		SpliceListChain(h, _List_data, *(list_node**)_List_data);
	}

	internal unsafe static string_manager_tuple* ConstructStringManagerTuple(string_manager_tuple* h, _Exact_args_t A_1, ATL.StringManagerPtr* _This_arg)
	{
		*(ATL.StringManagerPtr**)h = _This_arg;
		return h;
	}

	internal unsafe static tree_node* BuyTreeNode(tree_storage* h, tree_node_value* A_1)
	{
		// The storage doubles as the allocator, and its first word goes to dez along with the
		// value to place in the new node.
		return dez((tree_node_allocator*)h, *(int*)h, A_1);
	}

	internal unsafe static void EraseTree(tree_value* h, tree_node_allocator* _Al, tree_node* _Rootnode)
	{
		// The byte at offset 13 marks a sentinel node, and a nonzero value stops the walk. The
		// child at offset 8 is erased recursively, while the child at offset 0 is followed in the
		// loop, so recursion only deepens along offset-8 links.
		if (*(sbyte*)((nint)_Rootnode + 13) == 0)
		{
			do
			{
				EraseTree(h, _Al, *(tree_node**)((nint)_Rootnode + 8));
				tree_node* intPtr = _Rootnode;
				// The next node is taken before the current one goes to cll, since its links are
				// gone once it has been freed.
				_Rootnode = *(tree_node**)_Rootnode;
				cll(_Al, intPtr);
			}
			while (*(sbyte*)((nint)_Rootnode + 13) == 0);
		}
	}

	internal unsafe static list_node* SpliceListChain(list_node_chain* h, list_value* _List_data, list_node* _Insert_before)
	{
		// A chain with count 0 changes nothing and returns the insert position.
		uint num = (uint)(*(int*)((nint)h + 4));
		if (num == 0)
		{
			return _Insert_before;
		}
		// The chain's first node is at offset 12 and its last node at offset 8. The first is
		// attached after the node before _Insert_before, and the last is attached before
		// _Insert_before.
		list_node* num2 = *(list_node**)((nint)h + 12);
		list_node* num3 = *(list_node**)((nint)h + 8);
		list_node* value = *(list_node**)((nint)_Insert_before + 4);
		*(list_node**)((nint)num2 + 4) = value;
		*(list_node**)value = num2;
		*(list_node**)num3 = _Insert_before;
		*(list_node**)((nint)_Insert_before + 4) = num3;
		*(int*)((nint)_List_data + 4) += (int)num;
		*(int*)((nint)h + 4) = 0;
		return num2;
	}

	internal unsafe static void DestroyTreeNode(tree_value* h, tree_node* _Ptr)
	{
	}

	internal unsafe static string_manager_pair* InitStringManagerPair(string_manager_pair* h, ATL.StringManagerPtr* _Arg)
	{
		*(ATL.StringManagerPtr**)h = _Arg;
		return h;
	}

	internal unsafe static ATL.StringManagerPtr* GetStringManager(string_manager_tuple* _Tuple)
	{
		return *(ATL.StringManagerPtr**)_Tuple;
	}

	internal unsafe static tree_node* CloneTreeNode(tree_storage* h, tree_node_value* A_1)
	{
		// Identical to BuyTreeNode: a fresh node holding A_1, obtained from dez.
		return dez((tree_node_allocator*)h, *(int*)h, A_1);
	}

	internal unsafe static string_manager_tuple* Move(string_manager_tuple* _Arg)
	{
		return _Arg;
	}

	internal unsafe static tree_node_value* Forward(tree_node_value* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void delete(void* A_0, void* A_1, StringUnit.__clr_placement_new_t A_2)
	{
	}

	internal unsafe static ATL.IAtlStringMgr* GetAfxStringManager()
	{
		// Returns whatever AfxGetStringManager supplies.
		return AfxGetStringManager();
	}

	internal unsafe static void* @new(uint __unnamed00, void* _Where, StringUnit.__clr_placement_new_t __unnamed02)
	{
		return _Where;
	}

	internal unsafe static uint CallbackAddRef(PropertySheetCallback* h)
	{
		// Returns the constant 0 and keeps no reference count. CallbackRelease does the same.
		return 0;
	}

	internal unsafe static uint CallbackRelease(PropertySheetCallback* h)
	{
		return 0;
	}

	internal unsafe static IOpenHelpCallback* GetOpenHelpCallback(IOpenHelpCallback* h)
	{
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrNotEquals(ATL.DriverPtr* h, IBEDriver* pT)
	{
		// The stored 32-bit slot is compared with pT's address. Each ComPtrNotEquals overload
		// negates this test, and each ComPtrEquals overload returns it directly.
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) == 0;
	}

	internal unsafe static ATL.DriverNoAddRefRelease* ComPtrArrow(ATL.DriverPtr* h)
	{
		// Returns the stored interface pointer retyped as the NoAddRefRelease view. The reference
		// count is not changed.
		return *(ATL.DriverNoAddRefRelease**)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrNotEquals(ATL.HelpToolSettingsPtr* h, IBEHelpToolSettings* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) == 0;
	}

	internal unsafe static ATL.HelpToolSettingsNoAddRefRelease* ComPtrArrow(ATL.HelpToolSettingsPtr* h)
	{
		return *(ATL.HelpToolSettingsNoAddRefRelease**)h;
	}

	internal unsafe static ATL.SheetPagePtr* InitComPtr(ATL.SheetPagePtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static IBEHelpTool** ComPtrAddress(ATL.HelpToolPtr* h)
	{
		// Returns the slot's own address, so a callee can write an interface pointer into it.
		return (IBEHelpTool**)h;
	}

	internal unsafe static IBEHelpTool* ComPtrValue(ATL.HelpToolPtr* h)
	{
		return *(IBEHelpTool**)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrNotEquals(ATL.PropertySheetCtl2Ptr* h, IBEPropertySheetCtl2* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) == 0;
	}

	internal unsafe static ATL.PropertySheetCtl2NoAddRefRelease* ComPtrArrow(ATL.PropertySheetCtl2Ptr* h)
	{
		return *(ATL.PropertySheetCtl2NoAddRefRelease**)h;
	}

	internal unsafe static ATL.SheetSitePtr* InitComPtr(ATL.SheetSitePtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.PropertySheetObjectsNoAddRefRelease* ComPtrArrow(ATL.PropertySheetObjectsPtr* h)
	{
		return *(ATL.PropertySheetObjectsNoAddRefRelease**)h;
	}

	internal unsafe static IBEPropertySheetObjects** ComPtrAddress(ATL.PropertySheetObjectsPtr* h)
	{
		return (IBEPropertySheetObjects**)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrNotEquals(ATL.DriverDynamicHelpPtr* h, IBEDriverDynamicHelp* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) == 0;
	}

	internal unsafe static ATL.DriverDynamicHelpNoAddRefRelease* ComPtrArrow(ATL.DriverDynamicHelpPtr* h)
	{
		return *(ATL.DriverDynamicHelpNoAddRefRelease**)h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrNotEquals(ATL.PropertySheetDynHelpPtr* h, IBEPropertySheetDynHelp* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) == 0;
	}

	internal unsafe static ATL.PropertySheetDynHelpNoAddRefRelease* ComPtrArrow(ATL.PropertySheetDynHelpPtr* h)
	{
		return *(ATL.PropertySheetDynHelpNoAddRefRelease**)h;
	}

	internal unsafe static ATL.HelpSitePtr* InitComPtr(ATL.HelpSitePtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.PropertySheetCtlNoAddRefRelease* ComPtrArrow(ATL.PropertySheetCtlPtr* h)
	{
		return *(ATL.PropertySheetCtlNoAddRefRelease**)h;
	}

	internal unsafe static IBEPropertySheetCtl** ComPtrAddress(ATL.PropertySheetCtlPtr* h)
	{
		return (IBEPropertySheetCtl**)h;
	}

	internal unsafe static IBEPropertySheetCtl* ComPtrValue(ATL.PropertySheetCtlPtr* h)
	{
		return *(IBEPropertySheetCtl**)h;
	}

	internal unsafe static ATL.DriverSitePtr* InitComPtr(ATL.DriverSitePtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrEquals(ATL.DriverPtr* h, IBEDriver* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) != 0;
	}

	internal unsafe static ATL.DriverChainPtr* InitComPtr(ATL.DriverChainPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrEquals(ATL.HelpToolSettingsPtr* h, IBEHelpToolSettings* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) != 0;
	}

	internal unsafe static ATL.SettingsChainPtr* InitComPtr(ATL.SettingsChainPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.HelpToolChainPtr* InitComPtr(ATL.HelpToolChainPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrEquals(ATL.PropertySheetCtl2Ptr* h, IBEPropertySheetCtl2* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) != 0;
	}

	internal unsafe static ATL.PropertySheetObjectsPtr* InitComPtr(ATL.PropertySheetObjectsPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.ObjectsChainPtr* InitComPtr(ATL.ObjectsChainPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrEquals(ATL.DriverDynamicHelpPtr* h, IBEDriverDynamicHelp* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) != 0;
	}

	internal unsafe static ATL.DynHelpChainPtr* InitComPtr(ATL.DynHelpChainPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ComPtrEquals(ATL.PropertySheetDynHelpPtr* h, IBEPropertySheetDynHelp* pT)
	{
		return ((byte)((*(int*)h == (nint)pT) ? 1 : 0)) != 0;
	}

	internal unsafe static ATL.PropertySheetCtlPtr* InitComPtr(ATL.PropertySheetCtlPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.SheetChainPtr* InitComPtr(ATL.SheetChainPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.HelpToolSettingsPtr* InitComPtr(ATL.HelpToolSettingsPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.HelpToolPtr* InitComPtr(ATL.HelpToolPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.PropertySheetCtl2Ptr* InitComPtr(ATL.PropertySheetCtl2Ptr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.DriverDynamicHelpPtr* InitComPtr(ATL.DriverDynamicHelpPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static ATL.PropertySheetDynHelpPtr* InitComPtr(ATL.PropertySheetDynHelpPtr* h)
	{
		*(int*)h = 0;
		return h;
	}

	internal unsafe static IUnknown* GetUnknown(IUnknown* h)
	{
		return h;
	}

	internal unsafe static void* @new(uint __unnamed00, void* _Where, ComUnit.__clr_placement_new_t __unnamed02)
	{
		return _Where;
	}

	internal unsafe static int AtlMultiply(uint* piResult, uint iLeft, uint iRight)
	{
		// The product is taken in 64 bits so it cannot wrap. For 65536 × 65536 = 4294967296, which
		// exceeds the 32-bit maximum, the failure code 0x80070216 is returned and *piResult is
		// left unchanged.
		ulong num = iLeft * (ulong)iRight;
		if (num > 4294967295uL)
		{
			return unchecked((int)0x80070216);
		}
		*piResult = (uint)num;
		return 0;
	}

	internal unsafe static int AtlMultiplyCount(uint* piResult, uint iLeft, uint iRight)
	{
		// Same check as AtlMultiply: *piResult is written only when the product fits in 32 bits,
		// and 0 is returned.
		ulong num = iLeft * (ulong)iRight;
		if (num > 4294967295uL)
		{
			return unchecked((int)0x80070216);
		}
		*piResult = (uint)num;
		return 0;
	}

	internal unsafe static void ConstructCriticalSection(ATL.CComCriticalSection* h)
	{
	}

	internal unsafe static int InitCriticalSection(ATL.CComCriticalSection* h)
	{
		int result = 0;
		// A zero return from dsv counts as failure, and the thread's last error is then turned
		// into the result.
		if (dsv((_RTL_CRITICAL_SECTION*)h, 0u, 0u) == 0)
		{
			uint lastError = GetLastError();
			uint num;
			// A value of zero or less is passed through as is. A positive Win32 error is mapped by
			// keeping its low 16 bits and OR-ing in 0x80070000, so error 5 becomes 0x80070005.
			if ((int)lastError <= 0)
			{
				num = lastError;
			}
			else
			{
				num = (lastError & 0xFFFFu) | 0x80070000u;
			}
			result = (int)num;
		}
		return result;
	}

	internal unsafe static int TermCriticalSection(ATL.CComCriticalSection* h)
	{
		// Always reports 0 after deleting the section, so callers cannot detect a failure here.
		DeleteCriticalSection((_RTL_CRITICAL_SECTION*)h);
		return 0;
	}

	internal unsafe static HINSTANCE__* GetModuleInstance(ATL.CAtlBaseModule* h)
	{
		// The module instance handle is read from offset 4.
		return *(HINSTANCE__**)((nint)h + 4);
	}

	internal unsafe static void* HeapAllocate(ATL.CWin32Heap* h, uint nBytes)
	{
		// The heap handle sits at offset 4 of the wrapper and is passed with flags 0.
		return HeapAlloc(*(void**)((nint)h + 4), 0u, nBytes);
	}

	internal unsafe static void HeapRelease(ATL.CWin32Heap* h, void* p)
	{
		// A null block is skipped, so releasing null does nothing.
		if (p != null)
		{
			HeapFree(*(void**)((nint)h + 4), 0u, p);
		}
	}

	internal unsafe static uint HeapBlockSize(ATL.CWin32Heap* h, void* p)
	{
		return HeapSize(*(void**)((nint)h + 4), 0u, p);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static ATL.CComBSTR* CopyBstr(ATL.CComBSTR* h, ATL.CComBSTR* src)
	{
		// The duplicate is stored in h before the check, so h already holds null if the copy
		// fails.
		char* ptr = CopyBstrValue(src);
		*(char**)h = ptr;
		// A failure is raised only when the source held a string but the copy came back null.
		// Copying a null source quietly yields null.
		if (*(int*)src != 0 && ptr == null)
		{
			cnl(-2147024882);
		}
		return h;
	}

	internal unsafe static char* CopyBstrValue(ATL.CComBSTR* h)
	{
		char* str = *(char**)h;
		if (str == null)
		{
			return null;
		}
		// Copying by byte length rather than by terminator keeps embedded zero characters and odd
		// byte counts.
		uint num = SysStringByteLen(str);
		return SysAllocStringByteLen((sbyte*)str, num);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBstrEmpty(ATL.CComBSTR* h)
	{
		// True only for a null pointer. A string that was allocated but has length zero counts as
		// non-empty.
		return *(int*)h == 0;
	}
}
