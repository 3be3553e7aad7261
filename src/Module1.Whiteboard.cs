using System;
using System.Runtime.InteropServices;
using System.Drawing;

internal partial class Module1
{
    internal static unsafe Gdiplus.SizeF* CopySizeF(Gdiplus.SizeF* self, Gdiplus.SizeF* size)
    {
        *(float*)self = *(float*)size;
        *(float*)((IntPtr)self + 4) = *(float*)((IntPtr)size + 4);
        return self;
    }

    internal static unsafe Gdiplus.Size* CopySize(Gdiplus.Size* self, Gdiplus.Size* size)
    {
        *(int*)self = *(int*)size;
        *(int*)((IntPtr)self + 4) = *(int*)((IntPtr)size + 4);
        return self;
    }

    internal static unsafe Gdiplus.PointF* CopyPointF(Gdiplus.PointF* self, Gdiplus.PointF* point)
    {
        *(float*)self = *(float*)point;
        *(float*)((IntPtr)self + 4) = *(float*)((IntPtr)point + 4);
        return self;
    }

    internal static unsafe Gdiplus.Point* CopyPoint(Gdiplus.Point* self, Gdiplus.Point* point)
    {
        *(int*)self = *(int*)point;
        *(int*)((IntPtr)self + 4) = *(int*)((IntPtr)point + 4);
        return self;
    }

    /// <summary>
    /// The native handle is zeroed before cloning so a failed clone leaves 0. The clone's status is
    /// kept at +4.
    /// </summary>
    internal static unsafe Gdiplus.StringFormat* CopyStringFormat(Gdiplus.StringFormat* self, Gdiplus.StringFormat* source)
    {
        *(int*)self = 0;
        *(int*)((IntPtr)self + 4) = (int)GdipCloneStringFormat((Gdiplus.GpStringFormat*)*(int*)source, (Gdiplus.GpStringFormat**)self);
        return self;
    }

    internal static unsafe void SetNativePath(Gdiplus.GraphicsPath* self, Gdiplus.GpPath* nativePath) => *(int*)self = (int)nativePath;

    /// <summary>
    /// Only a failure is recorded at +4. An Ok status returns Ok and leaves an earlier error in
    /// place.
    /// </summary>
    internal static unsafe Gdiplus.Status SetStatus(Gdiplus.GraphicsPath* self, Gdiplus.Status status)
    {
        if ((int)status != 0)
        {
            *(int*)((IntPtr)self + 4) = (int)status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }

    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* self)
    {
        __ExceptionPtrDestroy((void*)self);
    }

    internal static unsafe std.exception_ptr* CopyExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy((void*)self, (void*)_Rhs);
        return self;
    }

    /// <summary>
    /// The count is in chars, and shifting by one gives bytes at two per char. memmove allows the
    /// ranges to overlap.
    /// </summary>
    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N) => (char*)memmove((void*)_S1, (void*)_S2, _N << 1);

    /// <summary>
    /// Placement form: no memory is taken and the given address is returned.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where) => _Where;

    /// <summary>
    /// A zero count returns the destination without calling memmove.
    /// </summary>
    internal static unsafe char* CopyWideChars(char* _First1, char* _First2, uint _Count)
    {
        char* result;
        if (_Count == 0u)
        {
            result = _First1;
        }
        else
        {
            result = (char*)memmove((void*)_First1, (void*)_First2, _Count << 1);
        }
        return result;
    }

    internal static unsafe void AssignWideChar(char* _Left, char* _Right) => *_Left = *_Right;

    /// <summary>
    /// Length of a zero-terminated byte string, terminator not counted, so an empty string gives 0.
    /// The pointer must not be null.
    /// </summary>
    internal static unsafe uint NarrowLength(sbyte* _First)
    {
        sbyte* end;
        uint length;
        if (*_First == 0)
        {
            length = 0u;
        }
        else
        {
            end = _First;
            do
            {
                end++;
            } while (*end != (sbyte)(0));
            length = (uint)(end - _First);
        }
        return length;
    }

    internal static unsafe sbyte* CopyNarrowChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        sbyte* result;
        if (_Count == 0u)
        {
            result = _First1;
        }
        else
        {
            result = (sbyte*)memmove((void*)_First1, (void*)_First2, _Count);
        }
        return result;
    }

    internal static unsafe void AssignNarrowChar(sbyte* _Left, sbyte* _Right) => *_Left = *_Right;

    /// <summary>
    /// other is never read, and the new base always starts with 0 at +0.
    /// </summary>
    internal static unsafe std._Container_base12* InitContainerBase(std._Container_base12* self, std._Container_base12* other)
    {
        *(int*)self = 0;
        return self;
    }

    /// <summary>
    /// A null parent leaves the iterator as it was.
    /// </summary>
    internal static unsafe void AdoptParent(std._Iterator_base12* self, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(int*)self = *(int*)_Parent;
        }
    }

    /// <summary>
    /// A zero count gives null. On the aligned path, blocks of 4096 bytes or more get 35 extra
    /// bytes and start on a 32-byte boundary. The raw pointer is kept in the 4 bytes just before
    /// the result, and Deallocate relies on this.
    /// </summary>
    internal static unsafe void* Allocate(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
    {
        void* result;
        if (_Count == 0u)
        {
            return null;
        }
        // Rejects any count * size that would not fit in 32 bits. With size 8, any count above
        // 536870911 throws.
        if (uint.MaxValue / _Sz < _Count)
        {
            ThrowLengthError();
        }
        uint size = _Count * _Sz;
        if (_Try_aligned_allocation && 4096u <= size)
        {
            uint raw;
            uint padded = size + 35u;
            // The 35-byte padding itself wraps for sizes within 35 of uint.MaxValue.
            if (padded <= size)
            {
                ThrowLengthError();
            }
            raw = (uint)@new(padded);
            if (raw == 0u)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            // Rounds up to a multiple of 32, so the result lies 4 to 35 bytes past raw and the
            // stored pointer never overlaps the block. For example, raw 0x1004 gives 0x1020,
            // offset 28.
            result = (void*)((raw + 35u) & 4294967264u);
            *(int*)((IntPtr)result - 4) = (int)raw;
        }
        else
        {
            result = @new(size);
            if (result == null)
            {
                _invalid_parameter_noinfo_noreturn();
            }
        }
        return result;
    }

    /// <summary>
    /// Count and size must match the allocation so the 4096 threshold picks the same branch as
    /// Allocate. Large blocks are freed from the raw pointer stored below them.
    /// </summary>
    internal static unsafe void Deallocate(void* _Ptr, uint _Count, uint _Sz)
    {
        if (_Count > uint.MaxValue / _Sz)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        if (4096u <= _Count * _Sz)
        {
            // The block must be 32-byte aligned, with the stored raw pointer below it and 4 to 35
            // bytes away, which is the range Allocate produces. Anything else goes to the
            // invalid-parameter handler.
            if (((int)_Ptr & 31) != 0)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            uint raw = (uint)(*(int*)((IntPtr)_Ptr - 4));
            if (!(raw < (uint)_Ptr))
            {
                _invalid_parameter_noinfo_noreturn();
            }
            uint offset = (uint)((int)_Ptr - (int)raw);
            if (4u > offset)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            if (offset > 35u)
            {
                _invalid_parameter_noinfo_noreturn();
            }
            _Ptr = (void*)raw;
        }
        delete(_Ptr);
    }

    /// <summary>
    /// Nothing is copied; the target is returned as is.
    /// </summary>
    internal static unsafe std.dg* CopyDg(std.dg* self, std.dg* other) => self;

    internal static unsafe AppAutoUpdate* ConstructAutoUpdate(AppAutoUpdate* self)
    {
        ConstructAutoUpdateState(self);
        return self;
    }

    /// <summary>
    /// Stops the worker first so nothing uses the cloud object while it is freed. Zeroing +1588
    /// makes a second call skip the delete.
    /// </summary>
    internal static unsafe void DestroyAutoUpdate(AppAutoUpdate* self)
    {
        StopAutoUpdate(self);
        int cloud = *(int*)((IntPtr)self + 1588);
        if (cloud != 0)
        {
            DestroyAppCloud((AppCloud*)cloud);
            delete((void*)cloud, 800u);
            *(int*)((IntPtr)self + 1588) = 0;
        }
    }

    /// <summary>
    /// Bit 0 of flags also frees the 800-byte block; without it only the destructor runs. The other
    /// Delete methods follow the same rule with their own sizes.
    /// </summary>
    internal static unsafe void* DeleteAppCloud(AppCloud* self, uint flags)
    {
        DestroyAppCloud(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 800u);
        }
        return (void*)self;
    }

    /// <summary>
    /// Fields are email +0, server +260, URL +520, frequency in seconds +1560 and cloud object
    /// +1588. The cloud object is built in a fresh 800-byte block.
    /// </summary>
    internal static unsafe void InitializeAutoUpdate(AppAutoUpdate* self, sbyte* updateServer, sbyte* emailAddress, sbyte* updateURL, int updateFrequencyInSecs)
    {
        lstrcpyA((sbyte*)((IntPtr)self + 520), updateURL);
        lstrcpyA((sbyte*)self, emailAddress);
        lstrcpyA((sbyte*)((IntPtr)self + 260), updateServer);
        *(int*)((IntPtr)self + 1560) = updateFrequencyInSecs;
        AppCloud* memory = (AppCloud*)@new(800u);
        bool constructed = false;
        AppCloud* cloud;
        // If ConstructAppCloud throws, the finally frees the raw block; on success the object
        // stored at +1588 owns it. A failed allocation leaves +1588 null.
        try
        {
            if (memory != null)
            {
                cloud = ConstructAppCloud(memory, updateServer);
            }
            else
            {
                cloud = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)memory, 800u);
            }
        }
        *(int*)((IntPtr)self + 1588) = (int)cloud;
    }

    /// <summary>
    /// The cloud is handed the copy held at +260, not the caller's buffer.
    /// </summary>
    internal static unsafe void SetUpdateServer(AppAutoUpdate* self, sbyte* updateServer)
    {
        AppAutoUpdate* server = (AppAutoUpdate*)((IntPtr)self + 260);
        lstrcpyA((sbyte*)server, updateServer);
        SetCloudServer(*(int*)((IntPtr)self + 1588), (sbyte*)server);
    }

    /// <summary>
    /// Clearing the running flag at +1576 first makes repeated calls return at once. The order is:
    /// signal the stop event, wait for the worker at +1580, cancel any check, and only then free
    /// the 36-byte thread object and close the event.
    /// </summary>
    internal static unsafe void StopAutoUpdate(AppAutoUpdate* self)
    {
        if (*(byte*)((IntPtr)self + 1576) != 0)
        {
            *(sbyte*)((IntPtr)self + 1576) = 0;
            uint stopEvent = (uint)*(int*)((IntPtr)self + 1564);
            // 0 and -1 (INVALID_HANDLE_VALUE) are not valid handles, so neither is signalled.
            if (stopEvent != 0u && stopEvent != uint.MaxValue)
            {
                SetEvent(stopEvent);
            }
            uint eventHandle;
            AppThread* thread;
            uint threadAddress;
            uint worker = (uint)*(int*)((IntPtr)self + 1580);
            if (worker != 0u)
            {
                WaitForThread(worker);
            }
            CancelUpdateCheck(self);
            threadAddress = (uint)(*(int*)((IntPtr)self + 1580));
            if (threadAddress != 0u)
            {
                thread = (AppThread*)threadAddress;
                DestroyThread(thread);
                delete((void*)thread, 36u);
                *(int*)((IntPtr)self + 1580) = 0;
            }
            eventHandle = (uint)(*(int*)((IntPtr)self + 1564));
            if (eventHandle != 0u)
            {
                CloseHandle(eventHandle);
                *(int*)((IntPtr)self + 1564) = 0;
            }
        }
    }

    internal static unsafe void* DeleteAppThread(AppThread* self, uint flags)
    {
        DestroyThread(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 36u);
        }
        return (void*)self;
    }

    /// <summary>
    /// The cloud request is stopped before waiting so the check thread at +1584 can finish. The
    /// check flag at +1592 is cleared, and the result is always true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CancelUpdateCheck(AppAutoUpdate* self)
    {
        uint checkThread;
        uint cloud = (uint)(*(int*)((IntPtr)self + 1588));
        if (cloud != 0u)
        {
            StopCloudRequest((AppCloud*)cloud);
        }
        checkThread = (uint)(*(int*)((IntPtr)self + 1584));
        if (checkThread != 0u)
        {
            WaitForThread(checkThread);
        }
        *(sbyte*)((IntPtr)self + 1592) = 0;
        return true;
    }

    /// <summary>
    /// Frees the check thread object and zeroes +1584, so the thread must already have finished.
    /// </summary>
    internal static unsafe void ReleaseCheckThread(AppAutoUpdate* self)
    {
        AppThread* thread;
        uint threadAddress = (uint)(*(int*)((IntPtr)self + 1584));
        if (threadAddress != 0u)
        {
            thread = (AppThread*)threadAddress;
            DestroyThread(thread);
            delete((void*)thread, 36u);
            *(int*)((IntPtr)self + 1584) = 0;
        }
    }

    internal static unsafe void ResetUpdateCheck(AppAutoUpdate* self)
    {
        // Cancel waits for the check thread, so it has ended before ReleaseCheckThread frees its
        // object.
        CancelUpdateCheck(self);
        ReleaseCheckThread(self);
        *(sbyte*)((IntPtr)self + 1592) = 0;
    }

    /// <summary>
    /// The C string is measured here, so an empty string searches with length 0.
    /// </summary>
    internal static unsafe uint FindCString(std.@string* self, sbyte* _Ptr, uint _Off)
    {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
        {
            length = 0u;
        }
        else
        {
            end = _Ptr;
            do
            {
                end++;
            } while (*end != (sbyte)(0));
            length = (uint)(end - _Ptr);
        }
        return StringFind(self, _Ptr, _Off, length);
    }

    internal static unsafe void DestroyWstringPair(std.wstring_pair* self) {}

    internal static unsafe void DestroyStringPair(std.string_pair* self) {}

    internal static unsafe void DestroyWstringAlloc(std.wstring_alloc* self) {}

    internal static unsafe void DestroyStringAlloc(std.string_alloc* self) {}

    internal static unsafe void DestroyWstringVal(std.wstring_val* self) {}

    internal static unsafe void DestroyStringVal(std.string_val* self) { }

    internal static unsafe void DestroyWstringValBuffer(std.wstring_val._Bxty* self) { }

    internal static unsafe void DestroyStringValBuffer(std.string_val._Bxty* self) { }

    internal static unsafe std.char_allocator* SelectCharAllocator(std.char_allocator* self, std.char_allocator* other, std._Nil unused) => other;

    /// <summary>
    /// String pair layout: buffer or heap pointer at +0, size at +16, capacity at +20.
    /// </summary>
    internal static unsafe uint* StringPairSize(std.string_pair* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe uint* StringPairSizeConst(std.string_pair* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe std.char_allocator* StringPairAllocator(std.string_pair* self) => (std.char_allocator*)self;

    internal static unsafe std.char_allocator* StringPairAllocatorConst(std.string_pair* self) => (std.char_allocator*)self;

    internal static unsafe std.@string* AssignCString(std.@string* self, sbyte* _Ptr)
    {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
        {
            length = 0u;
        }
        else
        {
            end = _Ptr;
            do
            {
                end++;
            } while (*end != (sbyte)(0));
            length = (uint)(end - _Ptr);
        }
        return StringAssign(self, _Ptr, length);
    }

    /// <summary>
    /// _Count is in chars; size 2 makes the byte count twice it.
    /// </summary>
    internal static unsafe void DeallocateWide(std.wchar_allocator* self, char* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 2u);

    internal static unsafe std.wchar_allocator* SelectWcharAllocator(std.wchar_allocator* self, std.wchar_allocator* other, std._Nil unused) => other;

    internal static unsafe uint* WstringPairCapacity(std.wstring_pair* self) => (uint*)((IntPtr)self + 20);

    internal static unsafe uint* WstringPairSize(std.wstring_pair* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe uint* WstringPairSizeConst(std.wstring_pair* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe std.wstring_val._Bxty* WstringPairBuffer(std.wstring_pair* self) => (std.wstring_val._Bxty*)self;

    internal static unsafe std.wstring_val* WstringPairValue(std.wstring_pair* self) => (std.wstring_val*)self;

    internal static unsafe std.wstring_val* WstringPairValueConst(std.wstring_pair* self) => (std.wstring_val*)self;

    internal static unsafe std.wchar_allocator* WstringPairAllocator(std.wstring_pair* self) => (std.wchar_allocator*)self;

    internal static unsafe std.wchar_allocator* WstringPairAllocatorConst(std.wstring_pair* self) => (std.wchar_allocator*)self;

    internal static unsafe std.char_allocator* StringAllocAllocator(std.string_alloc* self) => (std.char_allocator*)self;

    internal static unsafe std.char_allocator* StringAllocAllocatorConst(std.string_alloc* self) => (std.char_allocator*)self;

    internal static unsafe std.char_wrap_alloc* CopyCharWrapAlloc(std.char_wrap_alloc* self, std.char_wrap_alloc* _Al) => self;

    internal static unsafe void DeallocateNarrow(std.char_allocator* self, sbyte* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 1u);

    internal static unsafe uint* StringPairCapacity(std.string_pair* self) => (uint*)((IntPtr)self + 20);

    internal static unsafe std.string_val._Bxty* StringPairBuffer(std.string_pair* self) => (std.string_val._Bxty*)self;

    internal static unsafe std.string_val* StringPairValue(std.string_pair* self) => (std.string_val*)self;

    internal static unsafe std.string_val* StringPairValueConst(std.string_pair* self) => (std.string_val*)self;

    /// <summary>
    /// At capacity 8 or more the chars live on the heap with the pointer at +0; below that they sit
    /// inline in the 16-byte buffer. The terminator goes at the new size, so size 3 zeroes bytes
    /// 6-7. The new size must not exceed the capacity.
    /// </summary>
    internal static unsafe void SetWideSize(std.wstring* self, uint _Newsize)
    {
        *(int*)((IntPtr)self + 16) = (int)_Newsize;
        char* buffer;
        if (8u <= (uint)(*(int*)((IntPtr)self + 20)))
        {
            buffer = (char*)*(int*)self;
        }
        else
        {
            buffer = (char*)self;
        }
        *(short*)((IntPtr)buffer + (int)(_Newsize * 2u)) = 0;
    }

    /// <summary>
    /// Narrow strings switch to the heap at capacity 16. The result is true only for a pointer in
    /// [start, start + size), so the terminator's position and null give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsInsideNarrow(std.@string* self, sbyte* _Ptr)
    {
        if (_Ptr != null)
        {
            sbyte* buffer, start;
            uint capacity = (uint)(*(int*)((IntPtr)self + 20));
            if (16u <= capacity)
            {
                start = (sbyte*)*(int*)self;
            }
            else
            {
                start = (sbyte*)self;
            }
            if ((uint)_Ptr >= (uint)start)
            {
                if (16u <= capacity)
                {
                    buffer = (sbyte*)*(int*)self;
                }
                else
                {
                    buffer = (sbyte*)self;
                }
                if ((uint)(*(int*)((IntPtr)self + 16) + (int)buffer) > (uint)_Ptr)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Clips a count to what lies after the offset: size 10, offset 4 and request 20 give 6. The
    /// offset must not exceed the size, or the subtraction wraps.
    /// </summary>
    internal static unsafe uint ClampNarrowCount(std.@string* self, uint _Off, uint _Size)
    {
        uint remaining = (uint)(*(int*)((IntPtr)self + 16)) - _Off;
        uint count;
        if (_Size > remaining)
        {
            count = remaining;
        }
        else
        {
            count = _Size;
        }
        return count;
    }

    internal static unsafe std.wstring_val* WstringAllocValue(std.wstring_alloc* self) => (std.wstring_val*)self;

    internal static unsafe std.wstring_val* WstringAllocValueConst(std.wstring_alloc* self) => (std.wstring_val*)self;

    internal static unsafe std.wchar_allocator* WstringAllocAllocator(std.wstring_alloc* self) => (std.wchar_allocator*)self;

    internal static unsafe std.wchar_allocator* WstringAllocAllocatorConst(std.wstring_alloc* self) => (std.wchar_allocator*)self;

    internal static unsafe std.wchar_wrap_alloc* CopyWcharWrapAlloc(std.wchar_wrap_alloc* self, std.wchar_wrap_alloc* _Al) => self;

    internal static unsafe std.string_val* StringAllocValue(std.string_alloc* self) => (std.string_val*)self;

    internal static unsafe std.string_val* StringAllocValueConst(std.string_alloc* self) => (std.string_val*)self;

    /// <summary>
    /// Same clipping for wide strings, counted in chars.
    /// </summary>
    internal static unsafe uint ClampWideCount(std.wstring* self, uint _Off, uint _Size)
    {
        uint remaining = (uint)(*(int*)((IntPtr)self + 16)) - _Off;
        uint count;
        if (_Size > remaining)
        {
            count = remaining;
        }
        else
        {
            count = _Size;
        }
        return count;
    }

    /// <summary>
    /// Each string maximum is one below its allocator's limit (2147483647 and uint.MaxValue).
    /// </summary>
    internal static unsafe uint WideMaxSize(std.wstring* self) => 2147483646u;

    internal static unsafe uint NarrowMaxSize(std.@string* self) => 4294967294u;

    internal static unsafe void DeallocateWideWcharWrapAlloc(std.wchar_wrap_alloc* self, char* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 2u);

    internal static unsafe std.wchar_wrap_alloc* AssignWcharWrapAlloc(std.wchar_wrap_alloc* self, std.wchar_wrap_alloc* other) => self;

    internal static unsafe void DeallocateNarrowCharWrapAlloc(std.char_wrap_alloc* self, sbyte* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 1u);

    internal static unsafe std.char_wrap_alloc* AssignCharWrapAlloc(std.char_wrap_alloc* self, std.char_wrap_alloc* other) => self;

    /// <summary>
    /// This is uint.MaxValue / 2, the most 2-byte chars whose byte count fits in 32 bits.
    /// </summary>
    internal static unsafe uint WcharAllocatorMaxSize(std.wchar_allocator* self, std._Nil unused) => 2147483647u;

    internal static unsafe char* AllocateWideWcharAllocator(std.wchar_allocator* self, uint _Count) => (char*)Allocate(_Count, 2u, true);

    internal static unsafe uint CharAllocatorMaxSize(std.char_allocator* self, std._Nil unused) => uint.MaxValue;

    internal static unsafe sbyte* AllocateNarrowCharAllocator(std.char_allocator* self, uint _Count) => (sbyte*)Allocate(_Count, 1u, true);

    internal static unsafe uint WcharWrapAllocMaxSizeOf(std.wchar_wrap_alloc* _Al) => 2147483647u;

    internal static unsafe uint CharWrapAllocMaxSizeOf(std.char_wrap_alloc* _Al) => uint.MaxValue;

    internal static unsafe char* AllocateWideWcharWrapAlloc(std.wchar_wrap_alloc* self, uint _Count) => (char*)Allocate(_Count, 2u, true);

    internal static unsafe sbyte* AllocateNarrowCharWrapAlloc(std.char_wrap_alloc* self, uint _Count) => (sbyte*)Allocate(_Count, 1u, true);

    internal static unsafe uint WcharWrapAllocMaxSize(std.wchar_wrap_alloc* self) => 2147483647u;

    internal static unsafe uint CharWrapAllocMaxSize(std.char_wrap_alloc* self) => uint.MaxValue;

    internal static void NoOp() {}

    internal static unsafe std.char_allocator* ForwardCharAllocator(std.char_allocator* _Arg) => _Arg;

    internal static unsafe std.char_allocator* ConstructCharAllocatorFromCharWrapAlloc(std.char_allocator* self, std.char_wrap_alloc* _Right) => self;

    internal static unsafe char** AddressOfWidePtr(char** _Val) => _Val;

    internal static unsafe void DestroyWidePtrWcharAllocator(std.wchar_allocator* self, char** _Ptr) { }

    internal static unsafe char* UnfancyWide(char* _Ptr) => _Ptr;

    internal static unsafe sbyte** AddressOfNarrowPtr(sbyte** _Val) => _Val;

    internal static unsafe void DestroyNarrowPtrCharAllocator(std.char_allocator* self, sbyte** _Ptr) { }

    internal static unsafe sbyte* UnfancyNarrow(sbyte* _Ptr) => _Ptr;

    /// <summary>
    /// A null target is skipped; otherwise the 4-byte pointer is copied.
    /// </summary>
    internal static unsafe void ConstructNarrowPtrCharAllocator(std.char_allocator* self, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.wchar_allocator* ConstructWcharAllocatorFromWcharWrapAlloc(std.wchar_allocator* self, std.wchar_wrap_alloc* _Right) => self;

    internal static unsafe void ConstructWidePtrWcharAllocator(std.wchar_allocator* self, char** _Ptr, char** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.wchar_allocator* MoveWcharAllocator(std.wchar_allocator* _Arg) => _Arg;

    internal static unsafe std.char_allocator* AddressOfCharAllocator(std.char_allocator* self) => self;

    internal static unsafe std.char_wrap_alloc* AddressOfCharWrapAlloc(std.char_wrap_alloc* self) => self;

    internal static unsafe std.wstring_val._Bxty* AddressOfWstringValBuffer(std.wstring_val._Bxty* self) => self;

    internal static unsafe std.string_val._Bxty* AddressOfStringValBuffer(std.string_val._Bxty* self) => self;

    internal static unsafe std.char_allocator* MoveCharAllocator(std.char_allocator* _Arg) => _Arg;

    internal static unsafe std.char_wrap_alloc* MoveCharWrapAlloc(std.char_wrap_alloc* _Arg) => _Arg;

    internal static unsafe void DestroyWidePtrWith(std.wchar_wrap_alloc* _Al, char** _Ptr) { }

    internal static unsafe std.wchar_allocator* ForwardWcharAllocator(std.wchar_allocator* _Arg) => _Arg;

    internal static unsafe void DestroyNarrowPtrWith(std.char_wrap_alloc* _Al, sbyte** _Ptr) { }

    internal static unsafe sbyte** ForwardNarrowPtr(sbyte** _Arg) => _Arg;

    internal static unsafe void ConstructNarrowPtrWith(std.char_wrap_alloc* _Al, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.wchar_wrap_alloc* ForwardWcharWrapAlloc(std.wchar_wrap_alloc* _Arg) => _Arg;

    internal static unsafe char** ForwardWidePtr(char** _Arg) => _Arg;

    internal static unsafe void ConstructWidePtrWith(std.wchar_wrap_alloc* _Al, char** _Ptr, char** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.wchar_allocator* CopyWcharAllocator(std.wchar_allocator* self, std.wchar_allocator* _Right) => self;

    internal static unsafe std.char_allocator* CopyCharAllocator(std.char_allocator* self, std.char_allocator* _Right) => self;

    internal static unsafe std.point_wrap_alloc* AssignPointWrapAlloc(std.point_wrap_alloc* self, std.point_wrap_alloc* other) => self;

    internal static unsafe void DestroyWidePtrWcharWrapAlloc(std.wchar_wrap_alloc* self, char** _Ptr) { }

    internal static unsafe void DestroyNarrowPtrCharWrapAlloc(std.char_wrap_alloc* self, sbyte** _Ptr) { }

    internal static unsafe void ConstructNarrowPtrCharWrapAlloc(std.char_wrap_alloc* self, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe void ConstructWidePtrWcharWrapAlloc(std.wchar_wrap_alloc* self, char** _Ptr, char** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    /// <summary>
    /// Copies the point, three floats at +8..+16 and two ints at +20 and +24, 28 bytes in all.
    /// </summary>
    internal static unsafe cv.KeyPoint* CopyKeyPoint(cv.KeyPoint* self, cv.KeyPoint* source)
    {
        CopyPoint2f((cv.Point2f*)self, (cv.Point2f*)source);
        *(float*)((IntPtr)self + 8) = *(float*)((IntPtr)source + 8);
        *(float*)((IntPtr)self + 12) = *(float*)((IntPtr)source + 12);
        *(float*)((IntPtr)self + 16) = *(float*)((IntPtr)source + 16);
        *(int*)((IntPtr)self + 20) = *(int*)((IntPtr)source + 20);
        *(int*)((IntPtr)self + 24) = *(int*)((IntPtr)source + 24);
        return self;
    }

    /// <summary>
    /// Device fields are id +188, camera state +192 and the stream-stopped byte +201.
    /// </summary>
    internal static unsafe CAMERA_STATE GetCameraState(BaseVideoDevice* self) => *(CAMERA_STATE*)((IntPtr)self + 192);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStreamStopped(BaseVideoDevice* self) => *(byte*)((IntPtr)self + 201) != 0;

    internal static unsafe void SetStreamStopState(BaseVideoDevice* self, [MarshalAs(UnmanagedType.U1)] bool streamStopState) => *(bool*)((IntPtr)self + 201) = streamStopState;

    internal static unsafe int GetDeviceId(BaseVideoDevice* self) => *(int*)((IntPtr)self + 188);

    /// <summary>
    /// Stores the current performance-counter value at +0 of the timer.
    /// </summary>
    internal static unsafe void StartTimer(CTimer* self) => QueryPerformanceCounter((_LARGE_INTEGER*)self);

    internal static unsafe uint DeviceThreadProc(void* param) => (uint)RunDeviceThread((AppDeviceManager*)param);

    internal static unsafe uint StreamThreadProc(void* param) => (uint)RunStreamThread((AppDeviceManager*)param);

    internal static unsafe void* DeleteCameraStateManager(CameraStateManager* self, uint flags)
    {
        DestroyCameraStateManager(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 268u);
        }
        return (void*)self;
    }

    /// <summary>
    /// Tries the critical section at +96 at once. If it is busy, waits on the event at +112 and
    /// retries each time it is signalled until the time is spent. For example, a 100 ms limit, a
    /// wake after 30 ms and a failed retry leave 70 ms for the next wait.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TryLockDeviceManager(AppDeviceManager* self, uint dwMilliSecond)
    {
        if (TryEnterCriticalSection((_RTL_CRITICAL_SECTION*)((IntPtr)self + 96)) != 0)
        {
            return true;
        }
        uint remaining = dwMilliSecond;
        uint lastTick = GetTickCount();
        if (WaitForSingleObject(*(int*)((IntPtr)self + 112), dwMilliSecond) == 0u)
        {
            do
            {
                if (TryEnterCriticalSection((_RTL_CRITICAL_SECTION*)((IntPtr)self + 96)) != 0)
                {
                    return true;
                }
                // Unsigned subtraction stays right when GetTickCount wraps. An elapsed time at or
                // above what remains ends the loop.
                uint elapsed = GetTickCount() - lastTick;
                remaining = elapsed < remaining ? remaining - elapsed : 0u;
                lastTick += elapsed;
            } while (remaining != 0u && WaitForSingleObject(*(int*)((IntPtr)self + 112), remaining) == 0u);
        }
        return false;
    }

    internal static unsafe void UnlockDeviceManager(AppDeviceManager* self) => LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((IntPtr)self + 96));

    /// <summary>
    /// +88 holds the capture device; 0 means none, and nothing is set.
    /// </summary>
    internal static unsafe void SetCaptureResolution(AppDeviceManager* self)
    {
        uint device = (uint)(*(int*)((IntPtr)self + 88));
        if (device != 0u)
        {
            SetCaptureSize(device, FullFrameWidth, FullFrameHeight);
        }
    }

    /// <summary>
    /// Every property type gets the same fixed range: 0-255, with current and default 128.
    /// </summary>
    internal static unsafe void GetPropertyRange(AppDeviceManager* self, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
    {
        *minVal = 0;
        *maxVal = 255;
        *currentVal = 128;
        *defaultVal = 128;
    }

    internal static unsafe std.@string* AssignFromCString(std.@string* self, sbyte* _Ptr)
    {
        sbyte* end;
        uint length;
        if (*_Ptr == 0)
        {
            length = 0u;
        }
        else
        {
            end = _Ptr;
            do
            {
                end++;
            } while (*end != (sbyte)(0));
            length = (uint)(end - _Ptr);
        }
        return StringAssign(self, _Ptr, length);
    }

    /// <summary>
    /// Placement delete: there is nothing to free.
    /// </summary>
    internal static unsafe void delete(void* memory, void* place) { }

    internal static unsafe void OrphanAll(std._Container_base0* self) { }

    internal static unsafe void SwapAll(std._Container_base0* self, std._Container_base0* other) { }

    internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* parent) { }

    /// <summary>
    /// Reads the int at +1232 that UpdateDeepZoomMap sets to the preview region of the whiteboard's
    /// center.
    /// </summary>
    internal static unsafe int GetWhiteboardStatus(AppWhiteboard* self) => *(int*)((IntPtr)self + 1232);

    internal static unsafe void* DeletePointVector(std.point_vector* self, uint flags)
    {
        DestroyPointVector(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 12u);
        }
        return (void*)self;
    }

    internal static unsafe void* DeleteWhiteboard(AppWhiteboard* self, uint flags)
    {
        DestroyEngine(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 1368u);
        }
        return (void*)self;
    }

    internal static unsafe void* DeleteAutoUpdate(AppAutoUpdate* self, uint flags)
    {
        DestroyAutoUpdate(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 1604u);
        }
        return (void*)self;
    }

    internal static unsafe std.point2f_allocator* SelectPoint2fAllocator(std.point2f_allocator* self, std.point2f_allocator* other, std._Nil unused) => other;

    internal static unsafe std.point2f_allocator* Point2fVectorPairAllocator(std.point2f_vector_pair* self) => (std.point2f_allocator*)self;

    internal static unsafe std.point2f_allocator* Point2fVectorPairAllocatorConst(std.point2f_vector_pair* self) => (std.point2f_allocator*)self;

    internal static unsafe std.point2f_wrap_alloc* CopyPoint2fWrapAlloc(std.point2f_wrap_alloc* self, std.point2f_wrap_alloc* _Al) => self;

    internal static unsafe void DeallocatePoint2f(std.point2f_allocator* self, cv.Point2f* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 8u);

    internal static unsafe cv.Point2f* AllocatePoint2f(std.point2f_allocator* self, uint _Count) => (cv.Point2f*)Allocate(_Count, 8u, true);

    internal static unsafe std.point2f_vector_val* Point2fVectorPairValue(std.point2f_vector_pair* self) => (std.point2f_vector_val*)self;

    internal static unsafe std.point2f_vector_val* Point2fVectorPairValueConst(std.point2f_vector_pair* self) => (std.point2f_vector_val*)self;

    /// <summary>
    /// This is uint.MaxValue / 8 rounded down, the most 8-byte points whose byte count fits in 32
    /// bits.
    /// </summary>
    internal static unsafe uint Point2fAllocatorMaxSize(std.point2f_allocator* self, std._Nil unused) => 536870911u;

    internal static unsafe cv.Point2f* AllocatePoint2f(std.point2f_wrap_alloc* self, uint _Count) => (cv.Point2f*)Allocate(_Count, 8u, true);

    internal static unsafe void DeallocatePoint2f(std.point2f_wrap_alloc* self, cv.Point2f* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 8u);

    internal static unsafe std.point2f_wrap_alloc* AssignPoint2fWrapAlloc(std.point2f_wrap_alloc* self, std.point2f_wrap_alloc* other) => self;

    internal static unsafe uint Point2fWrapAllocMaxSizeOf(std.point2f_wrap_alloc* _Al) => 536870911u;

    internal static unsafe uint Point2fWrapAllocMaxSize(std.point2f_wrap_alloc* self) => 536870911u;

    internal static unsafe cv.Point2f* AddressOfPoint2f(cv.Point2f* _Val) => _Val;

    internal static unsafe cv.Point2f* UnfancyPoint2f(cv.Point2f* _Ptr) => _Ptr;

    /// <summary>
    /// A null target skips the copy. If the copy throws, the finally calls the placement delete,
    /// which does nothing.
    /// </summary>
    internal static unsafe void ConstructPoint2f(std.point2f_allocator* self, cv.Point2f* _Ptr, cv.Point2f* source)
    {
        cv.Point2f* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }

    internal static unsafe void ConstructPoint2fFrom(std.point2f_allocator* self, cv.Point2f* _Ptr, cv.Point2f* source)
    {
        cv.Point2f* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }

    /// <summary>
    /// Always false, matching Point2fAllocatorsEqual, which is always true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Point2fAllocatorsDiffer(std.point2f_allocator* _Left, std.point2f_allocator* _Right) => false;

    internal static unsafe std.point_vector* AddressOfPointVector(std.point_vector* _Arg) => _Arg;

    internal static unsafe std.point2f_allocator* MovePoint2fAllocator(std.point2f_allocator* _Arg) => _Arg;

    internal static unsafe std.point2f_allocator* ConstructPoint2fAllocatorFromPoint2fWrapAlloc(std.point2f_allocator* self, std.point2f_wrap_alloc* _Right) => self;

    internal static unsafe void SwapPoint2fAllocators(std.point2f_allocator* _Left, std.point2f_allocator* _Right) { }

    internal static unsafe std.point2f_vector_pair* ConstructPoint2fVectorPair(std.point2f_vector_pair* self, std._Zero_then_variadic_args_t tag)
    {
        ConstructPoint2fVector((std.point2f_vector_val*)self);
        return self;
    }

    internal static unsafe void DestroyPoint2fRange(cv.Point2f* _First, cv.Point2f* _Last, std.point2f_allocator* _Al) { }

    internal static unsafe std.point2f_allocator* AddressOfPoint2fAllocator(std.point2f_allocator* self) => self;

    internal static unsafe std.point2f_wrap_alloc* AddressOfPoint2fWrapAlloc(std.point2f_wrap_alloc* self) => self;

    internal static unsafe cv.Point2f* ForwardPoint2f(cv.Point2f* _Arg) => _Arg;

    internal static unsafe void ConstructPoint2fWith(std.point2f_wrap_alloc* _Al, cv.Point2f* _Ptr, cv.Point2f* source)
    {
        cv.Point2f* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }

    internal static unsafe cv.Point2f* MovePoint2f(cv.Point2f* _Arg) => _Arg;

    internal static unsafe void ConstructPoint2fFromWith(std.point2f_wrap_alloc* _Al, cv.Point2f* _Ptr, cv.Point2f* source)
    {
        cv.Point2f* place = _Ptr;
        bool constructed = false;
        try
        {
            if (_Ptr != null)
            {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)place, (void*)_Ptr);
            }
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Point2fAllocatorsEqual(std.point2f_allocator* _Left, std.point2f_allocator* _Right) => true;

    internal static unsafe std.point2f_allocator* ForwardPoint2fAllocator(std.point2f_allocator* _Arg) => _Arg;
}
