internal partial class Module1 {
    /// <summary>
    /// Initializes only the vector part of the pair through ConstructPoint2fVector and returns the
    /// same pair pointer so the call can be chained; the tag and allocator arguments are not read.
    /// </summary>
    internal static unsafe std.point2f_vector_pair* ConstructCompressedPair(std.point2f_vector_pair* pair, std._One_then_variadic_args_t tag, std.point2f_allocator* _Val1) {
        ConstructPoint2fVector((std.point2f_vector_val*)pair);
        return pair;
    }
    internal static unsafe std.point2f_wrap_alloc* ForwardAllocator(std.point2f_wrap_alloc* _Arg) {
        return _Arg;
    }
    internal static unsafe void SwapAllocators(std.point2f_allocator* _Left, std.point2f_allocator* _Right, std.bool_constant tag) {
    }
    internal static unsafe void DestroyElements(cv.Point2f* first, cv.Point2f* last, std.point2f_allocator* allocator, std.bool_constant tag) {
    }
    internal static unsafe std.point2f_allocator* CopyAllocator(std.point2f_allocator* allocator, std.point2f_allocator* _Right) {
        return allocator;
    }
    internal static unsafe std.point2f_allocator* AssignAllocator(std.point2f_allocator* allocator, std.point2f_allocator* _Right) {
        return allocator;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe std.rv* AssignElementAllocator(std.rv* allocator, std.rv* other) {
        return allocator;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AllocatorsEqual(std.point2f_wrap_alloc* left, std.point2f_wrap_alloc* right) {
        return true;
    }
    /// <summary>
    /// Copy-constructs a Point2f at _Ptr from source, skipping the copy when _Ptr is null. The
    /// constructed flag is set only after CopyPoint2f returns, so the cleanup in finally runs only
    /// if the copy throws.
    /// </summary>
    internal static unsafe void ConstructElement(std.point2f_wrap_alloc* allocator, cv.Point2f* _Ptr, cv.Point2f* source) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    /// <summary>
    /// Uses the same copy and cleanup steps as ConstructElement: the moved-from source is copied
    /// with CopyPoint2f, not changed, and the flag guards cleanup only when that copy throws.
    /// </summary>
    internal static unsafe void ConstructElementMoved(std.point2f_wrap_alloc* allocator, cv.Point2f* _Ptr, cv.Point2f* source) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    internal static unsafe cv.Point2f* UnfancyElement(cv.Point2f* _Src) {
        return _Src;
    }
    /// <summary>
    /// Writes _Src through _Dest and returns _Dest, so a caller can store a new element pointer and
    /// keep chaining on the slot.
    /// </summary>
    internal static unsafe cv.Point2f** StoreElementPointer(cv.Point2f** _Dest, cv.Point2f* _Src) {
        *_Dest = _Src;
        return _Dest;
    }
    internal static unsafe std._Any_tag* GetIteratorTag(std._Any_tag* tag, std.bool_constant* category) {
        return tag;
    }
    internal static unsafe cv.Point2f* ForwardElement(cv.Point2f* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Has the same null check and throw-only cleanup as ConstructElement, but takes the plain
    /// allocator rather than the wrapped one.
    /// </summary>
    internal static unsafe void ConstructElementWith(std.point2f_allocator* allocator, cv.Point2f* _Ptr, cv.Point2f* source) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    internal static unsafe cv.Point2f* MoveElement(cv.Point2f* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Follows the same pattern as ConstructElement: a null _Ptr skips the copy, and a throw from
    /// CopyPoint2f triggers the finally cleanup.
    /// </summary>
    internal static unsafe void ConstructElementViaTraits(std.point2f_wrap_alloc* _Al, cv.Point2f* _Ptr, cv.Point2f* source) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    internal static unsafe void ConstructElementMovedViaTraits(std.point2f_wrap_alloc* allocator, cv.Point2f* _Ptr, cv.Point2f* source) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                CopyPoint2f(_Ptr, source);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    /// <summary>
    /// Returns a thread record with every field at its reset value, as set by ResetThread.
    /// </summary>
    internal static unsafe AppThread* InitThread(AppThread* thread) {
        ResetThread(thread);
        return thread;
    }
    /// <summary>
    /// ResetThread has to run first, because it zeroes the byte at offset 12; only after that is
    /// autoDelete written there, so the caller's value survives.
    /// </summary>
    internal static unsafe AppThread* InitThread(AppThread* thread, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool autoDelete) {
        ResetThread(thread);
        *(bool*)((nint)thread + 12) = autoDelete;
        return thread;
    }
    /// <summary>
    /// StopThread runs here without checking the flag at offset 4, unlike StopThreadIfRunning.
    /// </summary>
    internal static unsafe void DestroyThread(AppThread* thread) {
        StopThread(thread);
    }
    /// <summary>
    /// Puts every field into its idle state. The handle at offset 0 and the fields at 28 and 32
    /// become -1, and the rest become 0. The priority methods treat a handle of -1 (all ones once
    /// cast to uint) as no thread, and StopThreadIfRunning reads the zeroed byte at offset 4.
    /// </summary>
    internal static unsafe void ResetThread(AppThread* thread) {
        *(int*)((nint)thread + 24) = 0;
        *(int*)thread = -1;
        *(int*)((nint)thread + 28) = -1;
        *(int*)((nint)thread + 8) = 0;
        *(sbyte*)((nint)thread + 12) = 0;
        *(sbyte*)((nint)thread + 4) = 0;
        *(int*)((nint)thread + 32) = -1;
        *(int*)((nint)thread + 16) = 0;
    }
    /// <summary>
    /// The priority is always stored at offset 8, even before a thread exists, so
    /// ApplyThreadPriority can apply it later. SetThreadPriority is called now only when the handle
    /// is neither 0 nor all ones.
    /// </summary>
    internal static unsafe void ChangeThreadPriority(AppThread* thread, int threadPriority) {
        *(int*)((nint)thread + 8) = threadPriority;
        uint handle = (uint)(*(int*)thread);
        if (handle != 0u && handle != uint.MaxValue) {
            SetThreadPriority(handle, threadPriority);
        }
    }
    /// <summary>
    /// Pushes the priority saved at offset 8 onto the live thread. It uses the same handle test as
    /// ChangeThreadPriority, so it does nothing on a reset record whose handle is -1.
    /// </summary>
    internal static unsafe void ApplyThreadPriority(AppThread* thread) {
        uint handle = (uint)(*(int*)thread);
        if (handle != 0u && handle != uint.MaxValue) {
            SetThreadPriority(handle, *(int*)((nint)thread + 8));
        }
    }
    /// <summary>
    /// Stops the thread only when the byte at offset 4 is nonzero. ResetThread clears that byte, so
    /// a freshly initialized record is never stopped here.
    /// </summary>
    internal static unsafe void StopThreadIfRunning(AppThread* thread) {
        if (*(byte*)((nint)thread + 4) != 0) {
            StopThread(thread);
        }
    }
    internal static unsafe void OnThreadStarted(AppThread* thread) {
    }
    internal static unsafe void OnThreadStopped(AppThread* thread) {
    }
    internal static unsafe int MessageBox(HWND__* hWnd, sbyte* lpText, sbyte* lpCaption, uint uType) {
        return MessageBoxA(hWnd, lpText, lpCaption, uType);
    }
    /// <summary>
    /// Compares _Count bytes as unsigned values and returns -1, 0 or 1 at the first difference. A
    /// count of 0 returns 0 before any byte is read. For example, with "ab" against "ac" and a
    /// count of 2, the first bytes match, then 'b' &lt; 'c' gives -1. Bytes at 0x80 and above sort
    /// after ASCII because they are read as byte, not sbyte.
    /// </summary>
    internal static unsafe int CompareChars(sbyte* _First1, sbyte* _First2, uint _Count) {
        if (_Count == 0u) {
            return 0;
        }
        byte* left = (byte*)_First1;
        byte* right = (byte*)_First2;
        // The loop has no exit test of its own. It ends only on a difference or when remaining
        // reaches 1 after the current pair matched, so exactly _Count pairs are examined.
        for (uint remaining = _Count; ; remaining--) {
            if (*left < *right) {
                return -1;
            }
            if (*left > *right) {
                return 1;
            }
            if (remaining == 1u) {
                return 0;
            }
            left++;
            right++;
        }
    }
    /// <summary>
    /// Compares two versions as four consecutive ints, most significant first, and stops at the
    /// first field that differs. For example, {1,2,0,0} against {1,3,0,0} has equal field 0, then 2
    /// &lt; 3, so the result is true. Equal versions fall through to false, which makes this a
    /// strict less-than.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VersionLessThan(AppVersion* version, AppVersion* other) {
        int* left = (int*)version;
        int* right = (int*)other;
        for (int i = 0; i < 4; i++) {
            if (left[i] < right[i]) {
                return true;
            }
            if (right[i] < left[i]) {
                return false;
            }
        }
        return false;
    }
    /// <summary>
    /// Is true only when all four ints match. It pairs with VersionLessThan, which reads the same
    /// four fields.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool VersionEquals(AppVersion* version, AppVersion* other) {
        int* left = (int*)version;
        int* right = (int*)other;
        for (int i = 0; i < 4; i++) {
            if (left[i] != right[i]) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// GetFileAttributesA returns uint.MaxValue (INVALID_FILE_ATTRIBUTES) for a missing or
    /// unreadable path, and that maps to 0. Otherwise the result keeps only bit 16,
    /// FILE_ATTRIBUTE_DIRECTORY. Callers therefore get 16, not 1, for a directory, and must test
    /// for nonzero.
    /// </summary>
    internal static unsafe int DirectoryExists(sbyte* dirName) {
        uint attributes = GetFileAttributesA(dirName);
        if (attributes == uint.MaxValue) {
            return 0;
        }
        return (int)attributes & 16;
    }
    internal static unsafe int ToLowerChar(lambdas.__l2.to_lower* lambda, byte c) {
        return tolower(c);
    }
    internal static unsafe int ToLowerChar(lambdas.__l10.to_lower* lambda, byte c) {
        return tolower(c);
    }
    /// <summary>
    /// Reads the length field at byte offset 16, so an empty string is one whose stored length is
    /// 0.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringEmpty(std.wstring* text) {
        return *(int*)((nint)text + 16) == 0;
    }
    internal static unsafe uint WideStringSize(std.wstring* text) {
        return (uint)(*(int*)((nint)text + 16));
    }
    /// <summary>
    /// Finds the character buffer first. When the capacity field at offset 20 is at least 8, the
    /// object's first field holds a pointer to heap data; otherwise the characters sit inline at
    /// the start of the object. The offset is scaled by 2 bytes per char, so _Off 3 lands 6 bytes
    /// past the data start. _Off is not checked against the length.
    /// </summary>
    internal static unsafe char* WideStringAt(std.wstring* text, uint _Off) {
        char* data;
        if (8u <= (uint)(*(int*)((nint)text + 20))) {
            data = *(char**)text;
        } else {
            data = (char*)text;
        }
        return (char*)((int)(_Off * 2u) + (nint)data);
    }
    /// <summary>
    /// Resolves _Right's character pointer with the narrow threshold of 16: a capacity of 16 or
    /// more means heap data, and a smaller one means inline data. StringFind then gets that
    /// pointer, the start offset and _Right's length from offset 16.
    /// </summary>
    internal static unsafe uint FindString(std.@string* text, std.@string* _Right, uint _Off) {
        sbyte* data;
        uint length = (uint)(*(int*)((nint)_Right + 16));
        if (16u <= (uint)(*(int*)((nint)_Right + 20))) {
            data = *(sbyte**)_Right;
        } else {
            data = (sbyte*)_Right;
        }
        return StringFind(text, data, _Off, length);
    }
    internal static unsafe uint StringSize(std.@string* text) {
        return (uint)(*(int*)((nint)text + 16));
    }
    /// <summary>
    /// End is the data pointer advanced by the length at offset 16. With an inline 5-char string,
    /// the result points 5 bytes past the object start, at the terminator.
    /// </summary>
    internal static unsafe std.string_iterator* StringEnd(std.@string* text, std.string_iterator* result) {
        sbyte* data;
        if (16u <= (uint)(*(int*)((nint)text + 20))) {
            data = *(sbyte**)text;
        } else {
            data = (sbyte*)text;
        }
        *(sbyte**)result = data + *(int*)((nint)text + 16);
        return result;
    }
    /// <summary>
    /// Uses the same inline-or-heap choice as StringEnd, so Begin and End always refer to the same
    /// buffer.
    /// </summary>
    internal static unsafe std.string_iterator* StringBegin(std.@string* text, std.string_iterator* result) {
        sbyte* data;
        if (16u <= (uint)(*(int*)((nint)text + 20))) {
            data = *(sbyte**)text;
        } else {
            data = (sbyte*)text;
        }
        *(sbyte**)result = data;
        return result;
    }
    internal static unsafe std.string_iterator* InitStringIterator(std.string_iterator* iterator, sbyte* _Parg, std._Container_base0* _Pstring) {
        *(sbyte**)iterator = _Parg;
        return iterator;
    }
    internal static unsafe sbyte* GetCharAddress(std.char_allocator* allocator, sbyte* _Val) {
        return _Val;
    }
    /// <summary>
    /// Moves _Right's contents into text. For an inline string (capacity below 16), length + 1
    /// bytes are copied so the terminator comes along, and a length of 3 copies 4 bytes. For a heap
    /// string, the pointer is moved instead and _Right's pointer field is zeroed, so the two
    /// objects never share the buffer.
    /// </summary>
    internal static unsafe void TakeString(std.@string* text, std.@string* _Right) {
        if ((uint)(*(int*)((nint)_Right + 20)) < 16u) {
            uint count = (uint)(*(int*)((nint)_Right + 16) + 1);
            if (count != 0u) {
                memmove((void*)text, (void*)_Right, count);
            }
        } else {
            if (text != null) {
                *(int*)text = *(int*)_Right;
            }
            *(int*)_Right = 0;
        }
        *(int*)((nint)text + 16) = *(int*)((nint)_Right + 16);
        *(int*)((nint)text + 20) = *(int*)((nint)_Right + 20);
        StringTidy(_Right, false, 0u);
    }
    internal static unsafe sbyte* ForwardChars(sbyte* _Val) {
        return _Val;
    }
    internal static unsafe std.string_const_iterator* InitConstStringIterator(std.string_const_iterator* iterator, sbyte* _Parg, std._Container_base0* _Pstring) {
        *(sbyte**)iterator = _Parg;
        return iterator;
    }
    internal static unsafe std.@string* MoveString(std.@string* _Arg) {
        return _Arg;
    }
    internal static unsafe sbyte* MoveChars(sbyte* _Val) {
        return _Val;
    }
    internal static unsafe sbyte* GetIteratorPointer(std.string_iterator* iterator) {
        return *(sbyte**)iterator;
    }
    internal static unsafe sbyte* UnfancyChars(sbyte* _Ptr) {
        return _Ptr;
    }
    internal static unsafe std.string_iterator* SetIteratorPointer(std.string_iterator* iterator, sbyte* _Right) {
        *(sbyte**)iterator = _Right;
        return iterator;
    }
    /// <summary>
    /// Releases memory obtained through GdiplusAlloc. The array form below calls the same GdipFree,
    /// so both forms pair with GdipAlloc.
    /// </summary>
    internal static unsafe void GdiplusFree(void* in_pVoid) {
        GdipFree(in_pVoid);
    }
    internal static unsafe void* GdiplusAlloc(uint in_size) {
        return GdipAlloc(in_size);
    }
    internal static unsafe void GdiplusFreeArray(void* in_pVoid) {
        GdipFree(in_pVoid);
    }
    /// <summary>
    /// Stores width at offset 0 and height at offset 4. InitRect reads them back in the same order.
    /// </summary>
    internal static unsafe Gdiplus.Size* InitSize(Gdiplus.Size* size, int width, int height) {
        *(int*)size = width;
        *(int*)((nint)size + 4) = height;
        return size;
    }
    internal static unsafe Gdiplus.Point* InitPoint(Gdiplus.Point* point) {
        *(int*)((nint)point + 4) = 0;
        *(int*)point = 0;
        return point;
    }
    internal static unsafe Gdiplus.Point* InitPoint(Gdiplus.Point* point, int x, int y) {
        *(int*)point = x;
        *(int*)((nint)point + 4) = y;
        return point;
    }
    /// <summary>
    /// Lays out a rect as four ints: X and Y from the location at offsets 0 and 4, then width and
    /// height from the size at offsets 8 and 12. FillEllipse reads the fields back in this order.
    /// </summary>
    internal static unsafe Gdiplus.Rect* InitRect(Gdiplus.Rect* rect, Gdiplus.Point* location, Gdiplus.Size* size) {
        *(int*)rect = *(int*)location;
        *(int*)((nint)rect + 4) = *(int*)((nint)location + 4);
        *(int*)((nint)rect + 8) = *(int*)size;
        *(int*)((nint)rect + 12) = *(int*)((nint)size + 4);
        return rect;
    }
    /// <summary>
    /// Packs the channels as 0xAARRGGBB by shifting each earlier channel up 8 bits. For example,
    /// a=255, r=1, g=2, b=3 gives 0xFF010203.
    /// </summary>
    internal static unsafe Gdiplus.Color* InitColor(Gdiplus.Color* color, byte a, byte r, byte g, byte b) {
        *(int*)color = ((a << 8 | r) << 8 | g) << 8 | b;
        return color;
    }
    internal static unsafe uint ColorValue(Gdiplus.Color* color) {
        return (uint)(*(int*)color);
    }
    /// <summary>
    /// Uses the same packing as InitColor but returns the value instead of storing it, so both
    /// produce identical ARGB words.
    /// </summary>
    internal static uint MakeArgb(byte a, byte r, byte g, byte b) {
        return (((uint)a << 8 | r) << 8 | g) << 8 | b;
    }
    /// <summary>
    /// The native brush pointer lives at offset 4. FillEllipse reads it back from there, and the
    /// brush's status slot is at offset 8.
    /// </summary>
    internal static unsafe void SetNativeBrush(Gdiplus.Brush* brush, Gdiplus.GpBrush* nativeBrush) {
        *(Gdiplus.GpBrush**)((nint)brush + 4) = nativeBrush;
    }
    /// <summary>
    /// Records only failures: an Ok status leaves any earlier error stored at offset 8 untouched.
    /// The pen and graphics variants below follow the same rule.
    /// </summary>
    internal static unsafe Gdiplus.Status SetBrushStatus(Gdiplus.Brush* brush, Gdiplus.Status status) {
        if (status != Gdiplus.Status.Ok) {
            *(Gdiplus.Status*)((nint)brush + 8) = status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    /// <summary>
    /// The native pen field is zeroed before GdipCreatePen1 runs, so it is null unless that call
    /// writes a pen into it. The creation status is stored at offset 4, and the width is given in
    /// world units.
    /// </summary>
    internal static unsafe Gdiplus.Pen* InitPen(Gdiplus.Pen* pen, Gdiplus.Color* color, float width) {
        *(int*)pen = 0;
        uint argb = (uint)(*(int*)color);
        *(Gdiplus.Status*)((nint)pen + 4) = GdipCreatePen1(argb, width, Gdiplus.Unit.UnitWorld, (Gdiplus.GpPen**)pen);
        return pen;
    }
    internal static unsafe void DestroyPen(Gdiplus.Pen* pen) {
        GdipDeletePen(*(Gdiplus.GpPen**)pen);
    }
    /// <summary>
    /// Routes the GDI+ result through SetPenStatus, so a failure is both recorded on the pen and
    /// returned.
    /// </summary>
    internal static unsafe Gdiplus.Status SetPenDashStyle(Gdiplus.Pen* pen, Gdiplus.DashStyle dashStyle) {
        return SetPenStatus(pen, GdipSetPenDashStyle(*(Gdiplus.GpPen**)pen, dashStyle));
    }
    internal static unsafe Gdiplus.Status SetPenStatus(Gdiplus.Pen* pen, Gdiplus.Status status) {
        if (status != Gdiplus.Status.Ok) {
            *(Gdiplus.Status*)((nint)pen + 4) = status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    internal static unsafe void DestroyGraphics(Gdiplus.Graphics* graphics) {
        GdipDeleteGraphics(*(Gdiplus.GpGraphics**)graphics);
    }
    /// <summary>
    /// Passes the native graphics and pen pointers to GdipDrawLineI. Any failure is kept at offset
    /// 4 of the graphics wrapper by SetGraphicsStatus.
    /// </summary>
    internal static unsafe Gdiplus.Status DrawLine(Gdiplus.Graphics* graphics, Gdiplus.Pen* pen, int x1, int y1, int x2, int y2) {
        return SetGraphicsStatus(graphics, GdipDrawLineI(*(Gdiplus.GpGraphics**)graphics, *(Gdiplus.GpPen**)pen, x1, y1, x2, y2));
    }
    /// <summary>
    /// Unpacks each point as X at offset 0 and Y at offset 4, then reuses the integer overload.
    /// </summary>
    internal static unsafe Gdiplus.Status DrawLine(Gdiplus.Graphics* graphics, Gdiplus.Pen* pen, Gdiplus.Point* pt1, Gdiplus.Point* pt2) {
        return DrawLine(graphics, pen, *(int*)pt1, *(int*)((nint)pt1 + 4), *(int*)pt2, *(int*)((nint)pt2 + 4));
    }
    /// <summary>
    /// The points array is passed straight to GDI+, so count must not exceed the number of points
    /// it holds.
    /// </summary>
    internal static unsafe Gdiplus.Status DrawPolygon(Gdiplus.Graphics* graphics, Gdiplus.Pen* pen, Gdiplus.Point* points, int count) {
        return SetGraphicsStatus(graphics, GdipDrawPolygonI(*(Gdiplus.GpGraphics**)graphics, *(Gdiplus.GpPen**)pen, points, count));
    }
    /// <summary>
    /// Converts the color to its packed ARGB word before clearing, because GdipGraphicsClear takes
    /// the raw value.
    /// </summary>
    internal static unsafe Gdiplus.Status ClearGraphics(Gdiplus.Graphics* graphics, Gdiplus.Color* color) {
        uint argb = (uint)(*(int*)color);
        return SetGraphicsStatus(graphics, GdipGraphicsClear(*(Gdiplus.GpGraphics**)graphics, argb));
    }
    /// <summary>
    /// Splits the rect into X, Y, width and height from offsets 0, 4, 8 and 12, matching the layout
    /// InitRect writes.
    /// </summary>
    internal static unsafe Gdiplus.Status FillEllipse(Gdiplus.Graphics* graphics, Gdiplus.Brush* brush, Gdiplus.Rect* rect) {
        return FillEllipse(graphics, brush, *(int*)rect, *(int*)((nint)rect + 4), *(int*)((nint)rect + 8), *(int*)((nint)rect + 12));
    }
    /// <summary>
    /// Takes the native brush from offset 4 of the wrapper, where SetNativeBrush stores it.
    /// </summary>
    internal static unsafe Gdiplus.Status FillEllipse(Gdiplus.Graphics* graphics, Gdiplus.Brush* brush, int x, int y, int width, int height) {
        return SetGraphicsStatus(graphics, GdipFillEllipseI(*(Gdiplus.GpGraphics**)graphics, *(Gdiplus.GpBrush**)((nint)brush + 4), x, y, width, height));
    }
    internal static unsafe void SetNativeGraphics(Gdiplus.Graphics* graphics, Gdiplus.GpGraphics* nativeGraphics) {
        *(Gdiplus.GpGraphics**)graphics = nativeGraphics;
    }
    internal static unsafe Gdiplus.Status SetGraphicsStatus(Gdiplus.Graphics* graphics, Gdiplus.Status status) {
        if (status != Gdiplus.Status.Ok) {
            *(Gdiplus.Status*)((nint)graphics + 4) = status;
            return status;
        }
        return Gdiplus.Status.Ok;
    }
    internal static double abs(double _Xx) {
        return System.Math.Abs(_Xx);
    }
    /// <summary>
    /// Returns the z component of (A − B) × (C − B). The result is zero when the three points are
    /// collinear, and its sign tells which side of line BA the point C lies on. For example,
    /// A=(1,0), B=(0,0), C=(0,1) gives 1·1 − 0·0 = 1.
    /// </summary>
    internal static double CrossProduct(double Ax, double Ay, double Bx, double By, double Cx, double Cy) {
        return (Ax - Bx) * (Cy - By) - (Ay - By) * (Cx - Bx);
    }
    internal static unsafe void OnPointMoved(WhiteboardContext* context, int x, int y) {
    }
    internal static unsafe void OnPointsCleared(WhiteboardContext* context) {
    }
    /// <summary>
    /// Compares squared distances, so no square root is needed, and a point exactly on the edge
    /// counts as inside. For example, a circle at (0,0) with rad 5 and the point (3,4) gives 9 + 16
    /// = 25 ≤ 25, which is true. Large coordinates can overflow int in the squares.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool isInside(int circle_x, int circle_y, int rad, int x, int y) {
        int dx = x - circle_x;
        return (y - circle_y) * (y - circle_y) + dx * dx <= rad * rad;
    }
    /// <summary>
    /// Always runs DestroyWhiteboardContext, but frees the 216-byte block only when bit 0 of flags
    /// is set. With flags 0 the object is torn down in place and its memory is left to the caller.
    /// The pointer is returned either way.
    /// </summary>
    internal static unsafe void* DeleteWhiteboardContext(WhiteboardContext* context, uint flags) {
        DestroyWhiteboardContext(context);
        if ((flags & 1u) != 0u) {
            delete((void*)context, 216u);
        }
        return (void*)context;
    }
    /// <summary>
    /// Maps OpenCV depth codes to bits per channel. Codes 0 and 1 (8-bit) give 8, codes 2 and 3
    /// give 16, codes 4 and 5 give 32, and code 6 gives 64. Any other value, including negatives,
    /// returns 0, so callers can tell an unknown depth from a valid one.
    /// </summary>
    internal static uint convertOpenCVBitDepthToBits_L(int value) {
        uint bits;
        switch (value) {
        case 0:
        case 1:
            bits = 8u;
            break;
        case 2:
        case 3:
            bits = 16u;
            break;
        case 4:
        case 5:
            bits = 32u;
            break;
        case 6:
            bits = 64u;
            break;
        default:
            bits = 0u;
            break;
        }
        return bits;
    }
    internal static unsafe std.point_allocator* SelectPointAllocator(std.point_allocator* allocator, std.point_allocator* source, std._Nil tag) {
        return source;
    }
    internal static unsafe std.point_allocator* GetPointAllocator(std.point_vector_pair* pair) {
        return (std.point_allocator*)pair;
    }
    internal static unsafe std.point_allocator* GetConstPointAllocator(std.point_vector_pair* pair) {
        return (std.point_allocator*)pair;
    }
    internal static unsafe std.point_wrap_alloc* CopyPointAllocator(std.point_wrap_alloc* allocator, std.point_wrap_alloc* _Al) {
        return allocator;
    }
    /// <summary>
    /// Frees _Count elements of 16 bytes each. The count and size must match the ones used in
    /// AllocatePoints.
    /// </summary>
    internal static unsafe void DeallocatePoints(std.point_allocator* allocator, point* _Ptr, uint _Count) {
        Deallocate((void*)_Ptr, _Count, 16u);
    }
    /// <summary>
    /// Allocates _Count points at 16 bytes each. The size passed here is what ties the allocation
    /// to DeallocatePoints.
    /// </summary>
    internal static unsafe point* AllocatePoints(std.point_allocator* allocator, uint _Count) {
        return (point*)Allocate(_Count, 16u, true);
    }
    internal static unsafe std.point_vector_val* GetPointVectorData(std.point_vector_pair* pair) {
        return (std.point_vector_val*)pair;
    }
    internal static unsafe std.point_vector_val* GetConstPointVectorData(std.point_vector_pair* pair) {
        return (std.point_vector_val*)pair;
    }
    /// <summary>
    /// The limit is fixed and does not depend on the allocator: 268435455 points of 16 bytes come
    /// to 4294967280 bytes, which still fits in a uint. The two other MaxPointCount forms return
    /// the same value.
    /// </summary>
    internal static unsafe uint MaxPointCount(std.point_allocator* allocator, std._Nil tag) {
        return 268435455u;
    }
    internal static unsafe point* AllocatePoints(std.point_wrap_alloc* allocator, uint _Count) {
        return (point*)Allocate(_Count, 16u, true);
    }
    internal static unsafe void DeallocatePoints(std.point_wrap_alloc* allocator, point* _Ptr, uint _Count) {
        Deallocate((void*)_Ptr, _Count, 16u);
    }
    internal static unsafe uint MaxPointCount(std.point_wrap_alloc* _Al) {
        return 268435455u;
    }
    internal static unsafe uint MaxPointCountOf(std.point_wrap_alloc* allocator) {
        return 268435455u;
    }
    internal static unsafe cv.Point2f* AddressOfElement(cv.Point2f* _Val) {
        return _Val;
    }
    internal static unsafe point* AddressOfPoint(point* _Val) {
        return _Val;
    }
    internal static unsafe point* UnfancyPoint(point* _Ptr) {
        return _Ptr;
    }
    internal static unsafe std.point_allocator* ForwardPointAllocator(std.point_allocator* _Arg) {
        return _Arg;
    }
    internal static unsafe std.point_allocator* InitPointAllocator(std.point_allocator* allocator, std.point_wrap_alloc* _Right) {
        return allocator;
    }
    /// <summary>
    /// Leaves the vector empty by zeroing its pointers through ZeroVectorPointers. The overload
    /// that takes an allocator does the same.
    /// </summary>
    internal static unsafe std.point_vector_pair* InitPointPair(std.point_vector_pair* pair, std._Zero_then_variadic_args_t tag) {
        ZeroVectorPointers((std.point_vector_val*)pair);
        return pair;
    }
    internal static unsafe void DestroyPoints(point* _First, point* _Last, std.point_allocator* _Al) {
    }
    internal static unsafe std.point_allocator* InitPointAllocator(std.point_allocator* allocator) {
        return allocator;
    }
    internal static unsafe std.point_wrap_alloc* InitPointAllocator(std.point_wrap_alloc* allocator) {
        return allocator;
    }
    internal static unsafe point* ForwardPoint(point* _Arg) {
        return _Arg;
    }
    internal static unsafe point* MovePoint(point* _Arg) {
        return _Arg;
    }
    internal static unsafe std.point_allocator* MovePointAllocator(std.point_allocator* _Arg) {
        return _Arg;
    }
    internal static unsafe std.point_vector_pair* InitPointPair(std.point_vector_pair* pair, std._One_then_variadic_args_t tag, std.point_allocator* _Val1) {
        ZeroVectorPointers((std.point_vector_val*)pair);
        return pair;
    }
    internal static unsafe std.point_wrap_alloc* ForwardPointAllocator(std.point_wrap_alloc* _Arg) {
        return _Arg;
    }
    internal static unsafe void DestroyPoints(point* first, point* last, std.point_allocator* allocator, std.bool_constant tag) {
    }
    internal static unsafe std.point_allocator* InitPointAllocator(std.point_allocator* allocator, std.point_allocator* _Right) {
        return allocator;
    }
    internal static unsafe point* PassPoint(point* _Src) {
        return _Src;
    }
    /// <summary>
    /// Writes _Src into the slot and returns the slot, like StorePointPointer's Point2f counterpart
    /// StoreElementPointer.
    /// </summary>
    internal static unsafe point** StorePointPointer(point** _Dest, point* _Src) {
        *_Dest = _Src;
        return _Dest;
    }
    /// <summary>
    /// Value-initializes a point with ZeroPoint when _Ptr is non-null. The finally cleanup runs
    /// only if ZeroPoint throws before the flag is set.
    /// </summary>
    internal static unsafe void ConstructPoint(std.point_allocator* allocator, point* _Ptr) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                ZeroPoint(_Ptr);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    internal static unsafe std._Trivially_copyable_ptr_iterator_tag* GetPointerTag(std._Trivially_copyable_ptr_iterator_tag* tag, point** first, point** last) {
        return tag;
    }
    /// <summary>
    /// Does the same as the other ConstructPoint, but takes the wrapped allocator.
    /// </summary>
    internal static unsafe void ConstructPoint(std.point_wrap_alloc* _Al, point* _Ptr) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                ZeroPoint(_Ptr);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    internal static unsafe std._Trivially_copyable_ptr_iterator_tag* GetPointerTagForMove(std._Trivially_copyable_ptr_iterator_tag* tag, point** first, point** last) {
        return tag;
    }
    internal static unsafe point* ForwardPointReference(point* _Arg) {
        return _Arg;
    }
    /// <summary>
    /// Follows the same zero-then-flag pattern as ConstructPoint, so a null _Ptr does nothing and a
    /// throw triggers cleanup.
    /// </summary>
    internal static unsafe void ConstructPointViaTraits(std.point_wrap_alloc* allocator, point* _Ptr) {
        bool constructed = false;
        try {
            if (_Ptr != null) {
                ZeroPoint(_Ptr);
            }
            constructed = true;
        } finally {
            if (!constructed) {
                delete((void*)_Ptr, (void*)_Ptr);
            }
        }
    }
    internal static unsafe point* MovePointReference(point* _Arg) {
        return _Arg;
    }
    internal static unsafe sbyte* strstr(sbyte* _String, sbyte* _SubString) {
        return libc_strstr(_String, _SubString);
    }
    internal static unsafe int CreateDirectory(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes) {
        return CreateDirectoryA(lpPathName, lpSecurityAttributes);
    }
    /// <summary>
    /// Reads the flag byte at offset 26 of the manager, where any nonzero value counts as active.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDeviceActive(AppDeviceManager* manager) {
        return *(byte*)((nint)manager + 26) != 0;
    }
    /// <summary>
    /// Uses the same depth-code table as convertOpenCVBitDepthToBits_L, with 0 for any code outside
    /// 0 to 6, so the two always agree.
    /// </summary>
    internal static uint convertOpenCVBitDepthToBits(int value) {
        uint bits;
        switch (value) {
        case 0:
        case 1:
            bits = 8u;
            break;
        case 2:
        case 3:
            bits = 16u;
            break;
        case 4:
        case 5:
            bits = 32u;
            break;
        case 6:
            bits = 64u;
            break;
        default:
            bits = 0u;
            break;
        }
        return bits;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IntsEqual(int* _Left, int* _Right) {
        return *_Left == *_Right;
    }
    /// <summary>
    /// Returns -1, the value used here to mean no index.
    /// </summary>
    internal static int NoIndex() {
        return -1;
    }
    /// <summary>
    /// Stores x at offset 0 and y at offset 8 as doubles, starting both at zero.
    /// </summary>
    internal static unsafe MapDZ.point* InitMapPoint(MapDZ.point* point) {
        *(double*)point = 0d;
        *(double*)((nint)point + 8) = 0d;
        return point;
    }
    internal static unsafe MapDZ.point* InitMapPoint(MapDZ.point* point, double _x, double _y) {
        *(double*)point = _x;
        *(double*)((nint)point + 8) = _y;
        return point;
    }
    /// <summary>
    /// Proceeds only when the value at offset 1360 is nonzero. CloseWhiteboardEngine runs first,
    /// then the same field is reread as an engine pointer, destroyed and its 352 bytes freed.
    /// </summary>
    internal static unsafe void DestroyEngine(AppWhiteboard* whiteboard) {
        CWDT* engine;
        uint handle = (uint)(*(int*)((nint)whiteboard + 1360));
        if (handle != 0u) {
            CloseWhiteboardEngine(handle);
            engine = *(CWDT**)((nint)whiteboard + 1360);
            if (engine != null) {
                DestroyWhiteboardEngine(engine);
                delete((void*)engine, 352u);
            }
        }
    }
    /// <summary>
    /// Mirrors DeleteWhiteboardContext: destruction always happens, and the 352-byte block is freed
    /// only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DeleteEngine(CWDT* engine, uint flags) {
        DestroyWhiteboardEngine(engine);
        if ((flags & 1u) != 0u) {
            delete((void*)engine, 352u);
        }
        return (void*)engine;
    }
    /// <summary>
    /// Treats the whiteboard's own address as the map object, so the map must start at offset 0 of
    /// the whiteboard.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsMapReady(AppWhiteboard* whiteboard) {
        return IsDeepZoomMapReady((MapDZ.mapDeepZoom*)whiteboard);
    }
    internal static unsafe void UpdateMap(AppWhiteboard* whiteboard) {
        UpdateDeepZoomMap((MapDZ.mapDeepZoom*)whiteboard);
    }
    /// <summary>
    /// Returns false, without side effects, when no engine is stored at offset 1360. Otherwise it
    /// marks the engine running and reports success.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StartEngine(AppWhiteboard* whiteboard) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine == 0u) {
            return false;
        }
        SetEngineRunning(engine, true);
        return true;
    }
    /// <summary>
    /// Uses the same engine check as StartEngine, so stopping a whiteboard with no engine is a
    /// harmless false.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StopEngine(AppWhiteboard* whiteboard) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine == 0u) {
            return false;
        }
        StopEngineRunning(engine);
        return true;
    }
    /// <summary>
    /// Frames are dropped silently when no engine is set. The data, size, dimensions and timestamp
    /// are passed through to the engine unchanged.
    /// </summary>
    internal static unsafe void ProcessFrame(AppWhiteboard* whiteboard, void* pFrameData, uint frameSize, int frameWidth, int frameHeight, long frameTimeStamp) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine != 0u) {
            ProcessEngineFrame(engine, pFrameData, frameSize, frameWidth, frameHeight, frameTimeStamp);
        }
    }
    /// <summary>
    /// Scans exactly four values, so pts must hold at least four. The strict &lt; keeps the first
    /// of equal minima; for example, {3,1,1,2} gives 1.
    /// </summary>
    internal static unsafe int IndexOfSmallest(AppWhiteboard* whiteboard, double* pts) {
        double smallest = pts[0];
        int index = 0;
        for (int i = 1; i < 4; i++) {
            if (pts[i] < smallest) {
                smallest = pts[i];
                index = i;
            }
        }
        return index;
    }
    /// <summary>
    /// Scans the same four values with a strict &gt;, so ties keep the earliest index; for example,
    /// {2,5,5,0} gives 1.
    /// </summary>
    internal static unsafe int IndexOfLargest(AppWhiteboard* whiteboard, double* pts) {
        double largest = pts[0];
        int index = 0;
        for (int i = 1; i < 4; i++) {
            if (pts[i] > largest) {
                largest = pts[i];
                index = i;
            }
        }
        return index;
    }
    /// <summary>
    /// Like the other engine setters below, this does nothing while offset 1360 holds zero, so
    /// calling it before an engine exists has no effect.
    /// </summary>
    internal static unsafe void EnableBrightnessEnhancement(AppWhiteboard* whiteboard, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enable) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine != 0u) {
            SetEngineBrightnessEnhancement(engine, enable);
        }
    }
    internal static unsafe void EnableContrastEnhancement(AppWhiteboard* whiteboard, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool enable) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine != 0u) {
            SetEngineContrastEnhancement(engine, enable);
        }
    }
    /// <summary>
    /// The location pointer is passed to the engine as is, so it must stay valid as long as the
    /// engine may use it.
    /// </summary>
    internal static unsafe void SetSnapshotLocation(AppWhiteboard* whiteboard, sbyte* snapShotLocation) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine != 0u) {
            SetEngineSnapshotLocation(engine, snapShotLocation);
        }
    }
    /// <summary>
    /// Saves a snapshot only when an engine is set; with none, the call is a no-op.
    /// </summary>
    internal static unsafe void TakeSnapshot(AppWhiteboard* whiteboard) {
        uint engine = (uint)(*(int*)((nint)whiteboard + 1360));
        if (engine != 0u) {
            SaveEngineSnapshot(engine);
        }
    }
    /// <summary>
    /// The sentry counts as ok when the byte at offset 4 is nonzero.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSentryOk(std.ec.sentry* sentry) {
        return *(byte*)((nint)sentry + 4) != 0;
    }
    /// <summary>
    /// Zeroes the buffer field at offset 0 and the field at offset 24. Because the buffer starts at
    /// zero, releasing a frame that was never filled calls nothing.
    /// </summary>
    internal static unsafe VideoFrame* InitVideoFrame(VideoFrame* frame) {
        *(int*)frame = 0;
        *(int*)((nint)frame + 24) = 0;
        return frame;
    }
    /// <summary>
    /// Frees the buffer only when the field at offset 0 is nonzero.
    /// </summary>
    internal static unsafe void ReleaseVideoFrame(VideoFrame* frame) {
        uint buffer = (uint)(*(int*)frame);
        if (buffer != 0u) {
            FreeFrameBuffer(buffer);
        }
    }
    /// <summary>
    /// Zeroes the field at offset 8 and empties both queues, at offsets 96 and 140, so neither
    /// queue keeps frames from before the reset.
    /// </summary>
    internal static unsafe void ResetVideoDevice(BaseVideoDevice* device) {
        *(int*)((nint)device + 8) = 0;
        ClearQueue((VideoQueue*)((nint)device + 96));
        ClearQueue((VideoQueue*)((nint)device + 140));
    }
}
