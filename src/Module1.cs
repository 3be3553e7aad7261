/*
 * Reads and writes fields of native structures at fixed byte offsets, storing pointers as 32-bit
 * values. It covers handing frames out of two video queues, releasing camera frame buffers, GDI+
 * calls that record a failing status in the wrapper object, registry access through a stored key
 * handle, reference-counted JSON release, and string and iterator helpers over a buffer that is
 * either inline or on the heap. USB camera methods forward property, control and pan-tilt-zoom
 * calls to the webcam pointer stored at offset 468 of the device, while the Base variants leave
 * the device untouched. Main builds ApplicationMain from the arguments and returns its Run result,
 * and the last methods test or reset module initialization state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Pops a frame from the queue at offset 96, then one from the queue at offset 140, into the
	/// two frame records of the slot chosen by the index at offset 8. It returns true only when
	/// both pops succeed; a failed second pop leaves the first frame's outputs written but still
	/// returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetVideoFrames(BaseVideoDevice* device, byte** yuy2Frame, uint* yuy2FrameSize, uint* yuy2FrameW, uint* yuy2FrameH, byte** scaledFrame, uint* scaledFrameSize, uint* scaledFrameW, uint* scaledFrameH)
	{
		bool result = false;
		// Each slot is 40 bytes wide, so index 2 selects the slot that begins at device + 80.
		int index = *(int*)((nint)device + 8);
		BaseVideoDevice* slot = (BaseVideoDevice*)((nint)device + index * 40);
		// The 100 and true arguments are passed on unchanged to PopFrame, which fills the slot's
		// first frame record at slot + 16.
		if (PopFrame((VideoQueue*)((nint)device + 96), (VideoFrame*)((nint)slot + 16), 100u, true))
		{
			*(int*)yuy2Frame = *(int*)((nint)slot + 16);
			*(int*)yuy2FrameW = *(int*)((nint)slot + 20);
			*(int*)yuy2FrameH = *(int*)((nint)slot + 24);
			*(int*)yuy2FrameSize = *(int*)((nint)slot + 40);
			// The second pop fills the slot's other frame record at slot + 56.
			if (PopFrame((VideoQueue*)((nint)device + 140), (VideoFrame*)((nint)slot + 56), 100u, true))
			{
				*(int*)scaledFrame = *(int*)((nint)slot + 56);
				*(int*)scaledFrameW = *(int*)((nint)slot + 60);
				*(int*)scaledFrameH = *(int*)((nint)slot + 64);
				*(int*)scaledFrameSize = *(int*)((index + 2) * 40 + (nint)device);
				// The index goes back to 0 only on full success, so the next call starts again
				// from slot 0.
				result = true;
				*(int*)((nint)device + 8) = 0;
			}
		}
		return result;
	}

	/// <summary>
	/// Fills x, y, width and height as four consecutive ints and returns the same pointer, so the
	/// call can be used inline as an argument.
	/// </summary>
	internal unsafe static Gdiplus.Rect* InitRect(Gdiplus.Rect* rect, int x, int y, int width, int height)
	{
		*(int*)rect = x;
		*(int*)((nint)rect + 4) = y;
		*(int*)((nint)rect + 8) = width;
		*(int*)((nint)rect + 12) = height;
		return rect;
	}

	/// <summary>
	/// Stores a failing status at offset 8 of the image so it can be read later; Ok leaves the
	/// stored status unchanged.
	/// </summary>
	internal unsafe static Gdiplus.Status SetImageStatus(Gdiplus.Image* image, Gdiplus.Status status)
	{
		if (status != Gdiplus.Status.Ok)
		{
			*(int*)((nint)image + 8) = (int)status;
			return status;
		}
		return Gdiplus.Status.Ok;
	}

	/// <summary>
	/// Takes the native image from offset 4 of the wrapper, or passes null when no wrapper is
	/// given, and draws it into the given rectangle.
	/// </summary>
	internal unsafe static Gdiplus.Status DrawImage(Gdiplus.Graphics* graphics, Gdiplus.Image* image, int x, int y, int width, int height)
	{
		Gdiplus.GpImage* nativeImage = (image != null) ? (Gdiplus.GpImage*)(*(int*)((nint)image + 4)) : null;
		Gdiplus.Status status = GdipDrawImageRectI((Gdiplus.GpGraphics*)(*(int*)graphics), nativeImage, x, y, width, height);
		// A failure is recorded at offset 4 of the graphics wrapper, next to the native graphics
		// handle at offset 0.
		if (status != Gdiplus.Status.Ok)
		{
			*(int*)((nint)graphics + 4) = (int)status;
			return status;
		}
		return Gdiplus.Status.Ok;
	}

	/// <summary>
	/// Stores the native image in the same field that DrawImage reads at offset 4.
	/// </summary>
	internal unsafe static void SetNativeImage(Gdiplus.Image* image, Gdiplus.GpImage* nativeImage)
	{
		*(int*)((nint)image + 4) = (int)nativeImage;
	}

	/// <summary>
	/// Locks the native bitmap held at offset 4; a failing status is stored at offset 8 as well as
	/// returned.
	/// </summary>
	internal unsafe static Gdiplus.Status LockBits(Gdiplus.Bitmap* bitmap, Gdiplus.Rect* rect, uint flags, int format, Gdiplus.BitmapData* lockedBitmapData)
	{
		Gdiplus.Status status = GdipBitmapLockBits((Gdiplus.GpBitmap*)(*(int*)((nint)bitmap + 4)), rect, flags, format, lockedBitmapData);
		if (status != Gdiplus.Status.Ok)
		{
			*(int*)((nint)bitmap + 8) = (int)status;
			return status;
		}
		return Gdiplus.Status.Ok;
	}

	/// <summary>
	/// Must get the same BitmapData that LockBits filled, so that the matching lock is released.
	/// </summary>
	internal unsafe static Gdiplus.Status UnlockBits(Gdiplus.Bitmap* bitmap, Gdiplus.BitmapData* lockedBitmapData)
	{
		Gdiplus.Status status = GdipBitmapUnlockBits((Gdiplus.GpBitmap*)(*(int*)((nint)bitmap + 4)), lockedBitmapData);
		if (status != Gdiplus.Status.Ok)
		{
			*(int*)((nint)bitmap + 8) = (int)status;
			return status;
		}
		return Gdiplus.Status.Ok;
	}

	/// <summary>
	/// Initializes the manager in place and returns the same pointer, so the call can be chained.
	/// </summary>
	internal unsafe static CameraStateManager* ConstructCameraStateManager(CameraStateManager* manager)
	{
		InitCameraStateManager(manager);
		return manager;
	}

	/// <summary>
	/// Destruction does no more than free the frame buffers; ReleaseCameraStateManager does the
	/// same.
	/// </summary>
	internal unsafe static void DestroyCameraStateManager(CameraStateManager* manager)
	{
		FreeFrameBuffers(manager);
	}

	internal unsafe static void ReleaseCameraStateManager(CameraStateManager* manager)
	{
		FreeFrameBuffers(manager);
	}

	/// <summary>
	/// Copies the current frame pointer and size from the manager; the byte count is width * height
	/// * 2, so a 640 x 480 frame gives 614400.
	/// </summary>
	internal unsafe static void GetCameraFrame(CameraStateManager* manager, int cameraState, byte** videoFrameYUV2, uint* yuvFrameSize, uint* frameWidth, uint* frameHeight)
	{
		// The unsigned cast makes negative states large, so only states 0 to 9 are copied; any
		// other state leaves every output unwritten.
		if ((uint)cameraState <= 9u)
		{
			*(int*)videoFrameYUV2 = *(int*)((nint)manager + 32);
			*(int*)frameWidth = *(int*)((nint)manager + 36);
			uint height = (uint)(*(int*)((nint)manager + 40));
			*(int*)frameHeight = (int)height;
			*(int*)yuvFrameSize = *(int*)frameWidth * (int)height * 2;
		}
	}

	/// <summary>
	/// Works like the four-output overload and also reports the scaled buffer at offset 24, whose
	/// size comes from the fixed preview dimensions.
	/// </summary>
	internal unsafe static void GetCameraFrame(CameraStateManager* manager, int cameraState, byte** videoFrameYUV2, uint* yuvFrameSize, uint* frameWidth, uint* frameHeight, byte** scaledFrame, uint* scaledFrameSize, uint* scaledFrameW, uint* scaledFrameH)
	{
		if ((uint)cameraState <= 9u)
		{
			*(int*)videoFrameYUV2 = *(int*)((nint)manager + 32);
			*(int*)frameWidth = *(int*)((nint)manager + 36);
			uint height = (uint)(*(int*)((nint)manager + 40));
			*(int*)frameHeight = (int)height;
			*(int*)yuvFrameSize = *(int*)frameWidth * (int)height * 2;
			*(int*)scaledFrame = *(int*)((nint)manager + 24);
			*(int*)scaledFrameW = PreviewWidth;
			*(int*)scaledFrameH = PreviewHeight;
			*(int*)scaledFrameSize = *(int*)scaledFrameW * PreviewHeight * 3;
		}
	}

	/// <summary>
	/// Frees two buffers in each of 11 entries of 24 bytes, then frees the buffer owned at offset
	/// 264, right after the last entry (11 * 24 = 264).
	/// </summary>
	internal unsafe static void FreeFrameBuffers(CameraStateManager* manager)
	{
		CameraStateManager* entry = manager;
		uint count = 11u;
		do
		{
			uint scaledBuffer = (uint)(*(int*)((nint)entry + 8));
			// Each pointer is cleared once freed, so a second call, as in
			// DestroyCameraStateManager followed by ReleaseCameraStateManager, skips it.
			if (scaledBuffer != 0u)
			{
				free((void*)scaledBuffer);
				*(int*)((nint)entry + 8) = 0;
			}
			uint buffer = (uint)(*(int*)entry);
			if (buffer != 0u)
			{
				free((void*)buffer);
				*(int*)entry = 0;
			}
			entry = (CameraStateManager*)((nint)entry + 24);
			count--;
		}
		while (count > 0u);
		uint owned = (uint)(*(int*)((nint)manager + 264));
		if (owned != 0u)
		{
			FreeOwnedFrameBuffer(owned);
			*(int*)((nint)manager + 264) = 0;
		}
	}

	/// <summary>
	/// Deletes the native graphics object, then releases the wrapper only when bit 1 of flags is
	/// set, choosing between two deallocators by bit 4; the pointer is returned in every case.
	/// </summary>
	internal unsafe static void* DeleteGraphics(Gdiplus.Graphics* graphics, uint flags)
	{
		GdipDeleteGraphics((Gdiplus.GpGraphics*)(*(int*)graphics));
		if ((flags & 1u) != 0u)
		{
			if ((flags & 4u) == 0u)
			{
				GdipFree((void*)graphics);
			}
			else
			{
				delete((void*)graphics, 8u);
			}
		}
		return (void*)graphics;
	}

	/// <summary>
	/// Reads the stored length at offset 16, which does not count the terminator.
	/// </summary>
	internal unsafe static uint GetStringLength(std.@string* str)
	{
		return (uint)(*(int*)((nint)str + 16));
	}

	/// <summary>
	/// Counts bytes up to the first NUL and assigns that many; "abc" gives length 3, and an empty
	/// string gives 0 without entering the loop.
	/// </summary>
	internal unsafe static std.@string* AssignString(std.@string* str, sbyte* _Ptr)
	{
		uint length;
		if (*_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			sbyte* end = _Ptr;
			do
			{
				end = end + 1;
			}
			while (*end != 0);
			length = (uint)(int)((nint)end - (nint)_Ptr);
		}
		return StringAssign(str, _Ptr, length);
	}

	/// <summary>
	/// A start of 0 and a count of uint.MaxValue take the whole of the source string.
	/// </summary>
	internal unsafe static std.@string* AssignString(std.@string* str, std.@string* _Right)
	{
		return StringAssign(str, _Right, 0u, uint.MaxValue);
	}

	internal unsafe static std.@string* SetString(std.@string* str, std.@string* _Right)
	{
		return StringAssign(str, _Right, 0u, uint.MaxValue);
	}

	/// <summary>
	/// Same scan as the C-string AssignString overload: the terminator is not counted.
	/// </summary>
	internal unsafe static std.@string* SetString(std.@string* str, sbyte* _Ptr)
	{
		uint length;
		if (*_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			sbyte* end = _Ptr;
			do
			{
				end = end + 1;
			}
			while (*end != 0);
			length = (uint)(int)((nint)end - (nint)_Ptr);
		}
		return StringAssign(str, _Ptr, length);
	}

	internal unsafe static std.@string* ForwardString(std.@string* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// The application runs on a single-threaded apartment thread, and the process exit code is
	/// Run's result.
	/// </summary>
	[STAThread]
	internal static int Main(string[] args)
	{
		ApplicationMain application = new ApplicationMain(args);
		return application.Run();
	}

	/// <summary>
	/// Counts 16-bit units up to the first zero; the byte difference is halved, so "ab" gives 2.
	/// </summary>
	internal unsafe static uint GetWideStringLength(char* _First)
	{
		uint result;
		if (*(ushort*)_First == 0)
		{
			result = 0u;
		}
		else
		{
			char* end = _First;
			do
			{
				end = end + 1;
			}
			while (*(short*)end != 0);
			result = (uint)(int)(((nint)end - (nint)_First) / 2);
		}
		return result;
	}

	internal unsafe static void SetDeviceEnabled(AppDeviceManager* manager, [MarshalAs(UnmanagedType.U1)] bool enabled)
	{
		*(bool*)((nint)manager + 26) = enabled;
	}

	/// <summary>
	/// Stores the current performance counter at offset 80 as the starting point for later timing.
	/// </summary>
	internal unsafe static void StartDeviceTimer(AppDeviceManager* manager)
	{
		QueryPerformanceCounter((_LARGE_INTEGER*)((nint)manager + 80));
	}

	/// <summary>
	/// Destroys the manager's contents, then frees its 120 bytes only when bit 1 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteAppDeviceManager(AppDeviceManager* manager, uint flags)
	{
		DestroyDeviceManager(manager);
		if ((flags & 1u) != 0u)
		{
			delete((void*)manager, 120u);
		}
		return (void*)manager;
	}

	/// <summary>
	/// When the capacity at offset 20 is 8 or more, the characters are on the heap at the pointer
	/// in offset 0; otherwise they sit inline in the string, so the end is data + size * 2 bytes.
	/// </summary>
	internal unsafe static std.wstring_iterator* GetWideStringEnd(std.wstring* str, std.wstring_iterator* iterator)
	{
		char* data = ((8u <= (uint)(*(int*)((nint)str + 20))) ? ((char*)(*(int*)str)) : ((char*)str));
		*(int*)iterator = (int)(*(int*)((nint)str + 16) * 2 + (nint)data);
		return iterator;
	}

	/// <summary>
	/// Uses the same inline-or-heap choice as GetWideStringEnd to find the first character.
	/// </summary>
	internal unsafe static std.wstring_iterator* GetWideStringBegin(std.wstring* str, std.wstring_iterator* iterator)
	{
		char* data = ((8u <= (uint)(*(int*)((nint)str + 20))) ? ((char*)(*(int*)str)) : ((char*)str));
		*(int*)iterator = (int)data;
		return iterator;
	}

	/// <summary>
	/// Assigning a string to itself is skipped, because tidying it first would release the data
	/// that is about to be copied.
	/// </summary>
	internal unsafe static std.@string* CopyAssignString(std.@string* str, std.@string* _Right)
	{
		if ((nint)str != (nint)_Right)
		{
			StringTidy(str, true, 0u);
			StringConstructCopy(str, _Right);
		}
		return str;
	}

	internal unsafe static std.wstring_iterator* InitWideIterator(std.wstring_iterator* iterator, char* _Parg, std._Container_base0* _Pstring)
	{
		*(int*)iterator = (int)_Parg;
		return iterator;
	}

	internal unsafe static char* GetIteratorValue(std.wchar_allocator* iterator, char* _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte* GetStringPointer(std.string_iterator* str)
	{
		return (sbyte*)(*(int*)str);
	}

	internal unsafe static void InitAllocator(std.string_pair* container, std.char_allocator* _Al)
	{
	}

	/// <summary>
	/// Counts 16-bit units up to the first zero, then assigns that many characters.
	/// </summary>
	internal unsafe static std.wstring* AssignWideString(std.wstring* str, char* _Ptr)
	{
		uint length;
		if (*(ushort*)_Ptr == 0)
		{
			length = 0u;
		}
		else
		{
			char* end = _Ptr;
			do
			{
				end = end + 1;
			}
			while (*(short*)end != 0);
			length = (uint)(int)(((nint)end - (nint)_Ptr) / 2);
		}
		return WideStringAssign(str, _Ptr, length);
	}

	internal unsafe static char* ToCharPointer(char* _Val)
	{
		return _Val;
	}

	internal unsafe static std.wstring_const_iterator* InitConstIterator(std.wstring_const_iterator* iterator, char* _Parg, std._Container_base0* _Pstring)
	{
		*(int*)iterator = (int)_Parg;
		return iterator;
	}

	internal unsafe static sbyte* GetIteratorPointer(std.string_const_iterator* iterator)
	{
		return (sbyte*)(*(int*)iterator);
	}

	/// <summary>
	/// True when the pointer lies in the half-open range from the first character to data + size,
	/// so a pointer to the terminator itself gives false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsInsideWideString(std.wstring* str, char* _Ptr)
	{
		if (_Ptr != null)
		{
			uint capacity = (uint)(*(int*)((nint)str + 20));
			char* begin = ((8u <= capacity) ? ((char*)(*(int*)str)) : ((char*)str));
			if ((nuint)(nint)_Ptr >= (nuint)(nint)begin)
			{
				char* data = ((8u <= capacity) ? ((char*)(*(int*)str)) : ((char*)str));
				if ((nuint)(*(int*)((nint)str + 16) * 2 + (nint)data) > (nuint)(nint)_Ptr)
				{
					return true;
				}
			}
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorsEqual(std.string_const_iterator* iterator, std.string_const_iterator* _Right)
	{
		return *(int*)iterator == *(int*)_Right;
	}

	internal unsafe static void CheckIteratorCompatibility(std.string_const_iterator* left, std.string_const_iterator* right)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CompareContainers(std.char_allocator* _Left, std.char_allocator* _Right)
	{
		return false;
	}

	internal unsafe static void SwapContainers(std.char_allocator* _Left, std.char_allocator* _Right)
	{
	}

	internal unsafe static char* UncheckedChars(char* _Val)
	{
		return _Val;
	}

	internal unsafe static std.wchar_allocator* PassIterator(std.wchar_allocator* iterator)
	{
		return iterator;
	}

	internal unsafe static std.wchar_wrap_alloc* PassIteratorBase(std.wchar_wrap_alloc* iterator)
	{
		return iterator;
	}

	/// <summary>
	/// Returns the raw address difference, which for one-byte characters equals the character
	/// count.
	/// </summary>
	internal unsafe static int IteratorDifference(std.string_const_iterator* iterator, std.string_const_iterator* _Right)
	{
		return *(int*)iterator - *(int*)_Right;
	}

	internal unsafe static int StringIteratorDifference(std.string_iterator* iterator, std.string_const_iterator* _Right)
	{
		return *(int*)iterator - *(int*)_Right;
	}

	/// <summary>
	/// Reserves one narrow character for each wide character in the range, then appends the
	/// narrowed characters; a range of 10 wide characters (20 bytes) reserves 10.
	/// </summary>
	internal unsafe static void ConstructFromRange(std.@string* str, char* _First, char* _Last, std.forward_iterator_tag tag)
	{
		StringReserve(str, (uint)(int)(((nint)_Last - (nint)_First) / 2));
		std.input_iterator_tag inputTag = default(std.input_iterator_tag);
		StringAppendNarrowed(str, _First, _Last, inputTag);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ContainersCompatible(std.char_allocator* _Left, std.char_allocator* _Right)
	{
		return true;
	}

	internal unsafe static void SwapContainers(std.char_allocator* _Left, std.char_allocator* _Right, std.bool_constant tag)
	{
	}

	internal unsafe static char* DereferenceWideIterator(std.wstring_iterator* iterator)
	{
		return (char*)(*(int*)iterator);
	}

	internal unsafe static char* RewrapChars(char* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static std.char_allocator* AssignContainer(std.char_allocator* container, std.char_allocator* _Right)
	{
		return container;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorBasesEqual(std.char_wrap_alloc* left, std.char_wrap_alloc* right)
	{
		return true;
	}

	internal unsafe static std.char_wrap_alloc* PassIteratorArgument(std.char_wrap_alloc* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Halves the byte difference to count 16-bit characters; a 12-byte gap gives 6.
	/// </summary>
	internal unsafe static int Distance(char* _First, char* _Last)
	{
		return (int)(((nint)_Last - (nint)_First) / 2);
	}

	internal unsafe static std.char_allocator* AdoptIterator(std.char_allocator* container, std.char_wrap_alloc* _Right)
	{
		return container;
	}

	internal unsafe static int Distance(char* _First, char* _Last, std.random_access_iterator_tag tag)
	{
		return (int)(((nint)_Last - (nint)_First) / 2);
	}

	/// <summary>
	/// Narrow strings keep their characters inline when the capacity at offset 20 is below 16,
	/// otherwise at the heap pointer in offset 0.
	/// </summary>
	internal unsafe static void SetRegistryValue(CRegistryKey* key, std.@string* keyName, std.@string* keyValue)
	{
		uint length = (uint)(*(int*)((nint)keyValue + 16));
		sbyte* value = ((16u <= (uint)(*(int*)((nint)keyValue + 20))) ? ((sbyte*)(*(int*)keyValue)) : ((sbyte*)keyValue));
		sbyte* name = ((16u <= (uint)(*(int*)((nint)keyName + 20))) ? ((sbyte*)(*(int*)keyName)) : ((sbyte*)keyName));
		// The byte count is the length plus 1, so the terminating NUL is written too; "abc" writes
		// 4 bytes.
		RegSetValueExA((HKEY__*)(*(int*)key), name, 0u, 1u, (byte*)value, length + 1u);
	}

	/// <summary>
	/// Writes the 8 bytes of the double unchanged, under a value type different from the one used
	/// for strings.
	/// </summary>
	internal unsafe static void SetRegistryValue(CRegistryKey* key, std.@string* keyName, double* keyValue)
	{
		sbyte* name = ((16u <= (uint)(*(int*)((nint)keyName + 20))) ? ((sbyte*)(*(int*)keyName)) : ((sbyte*)keyName));
		RegSetValueExA((HKEY__*)(*(int*)key), name, 0u, 3u, (byte*)keyValue, 8u);
	}

	/// <summary>
	/// Writes the value as 4 bytes; the int overload below uses the same type and size.
	/// </summary>
	internal unsafe static void SetRegistryValue(CRegistryKey* key, std.@string* keyName, uint* keyValue)
	{
		sbyte* name = ((16u <= (uint)(*(int*)((nint)keyName + 20))) ? ((sbyte*)(*(int*)keyName)) : ((sbyte*)keyName));
		RegSetValueExA((HKEY__*)(*(int*)key), name, 0u, 4u, (byte*)keyValue, 4u);
	}

	internal unsafe static void SetRegistryValue(CRegistryKey* key, std.@string* keyName, int* keyValue)
	{
		sbyte* name = ((16u <= (uint)(*(int*)((nint)keyName + 20))) ? ((sbyte*)(*(int*)keyName)) : ((sbyte*)keyName));
		RegSetValueExA((HKEY__*)(*(int*)key), name, 0u, 4u, (byte*)keyValue, 4u);
	}

	internal static int ConsoleGracefulClosingHandler(uint CEvent)
	{
		return 0;
	}

	/// <summary>
	/// The count at offset 4 is decremented and the value deleted when it reaches 0; a count of
	/// uint.MaxValue is never changed, so such values are never deleted here.
	/// </summary>
	internal unsafe static void ReleaseJson(json_t* json)
	{
		if (json != null)
		{
			uint refCount = (uint)(*(int*)((nint)json + 4));
			if (refCount != uint.MaxValue)
			{
				uint remaining = refCount - 1u;
				*(int*)((nint)json + 4) = (int)remaining;
				if (remaining == 0u)
				{
					json_delete(json);
				}
			}
		}
	}

	/// <summary>
	/// Destroys the request, then frees its 16 bytes only when bit 1 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteHttpClientRequest(HTTPClientRequest* request, uint flags)
	{
		DestroyHttpClientRequest(request);
		if ((flags & 1u) != 0u)
		{
			delete((void*)request, 16u);
		}
		return (void*)request;
	}

	/// <summary>
	/// Sets the flag at offset 796 before cancelling, so it is already set when the pending request
	/// at offset 792 is cancelled; with no pending request only the flag changes.
	/// </summary>
	internal unsafe static void StopCloudRequest(AppCloud* cloud)
	{
		*(sbyte*)((nint)cloud + 796) = 1;
		uint request = (uint)(*(int*)((nint)cloud + 792));
		if (request != 0u)
		{
			CancelRequest((HTTPClientRequest*)request);
		}
	}

	internal unsafe static uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, sbyte* lpBuffer, uint nSize, sbyte** Arguments)
	{
		return FormatMessageA(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
	}

	internal unsafe static int DeleteFile(sbyte* lpFileName)
	{
		return DeleteFileA(lpFileName);
	}

	/// <summary>
	/// Cancelling only sets the byte at offset 12; the request must check that flag itself.
	/// </summary>
	internal unsafe static void CancelRequest(HTTPClientRequest* request)
	{
		*(sbyte*)((nint)request + 12) = 1;
	}

	/// <summary>
	/// Copies the handle from the other key, so both keys now hold the same handle.
	/// </summary>
	[SpecialName]
	internal unsafe static CRegistryKey* InitRegistryKey(CRegistryKey* registryKey, CRegistryKey* key)
	{
		*(int*)registryKey = *(int*)key;
		return registryKey;
	}

	/// <summary>
	/// A new key starts with handle -1, which CloseRegistryKey treats as nothing to close.
	/// </summary>
	internal unsafe static CRegistryKey* InitRegistryKey(CRegistryKey* registryKey)
	{
		*(int*)registryKey = -1;
		return registryKey;
	}

	/// <summary>
	/// Handles 0 and 0xFFFFFFFF (-1) are skipped; any other handle is closed, but the field keeps
	/// its value.
	/// </summary>
	internal unsafe static void CloseRegistryKey(CRegistryKey* key)
	{
		uint handle = (uint)(*(int*)key);
		if (handle != 0u && handle != uint.MaxValue)
		{
			RegCloseKey((HKEY__*)handle);
		}
	}

	/// <summary>
	/// True only when RegOpenKeyExA returns 0, in which case the new handle has been written into
	/// subKey.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OpenSubKey(CRegistryKey* key, std.@string* subKeyName, CRegistryKey* subKey)
	{
		sbyte* name = ((16u <= (uint)(*(int*)((nint)subKeyName + 20))) ? ((sbyte*)(*(int*)subKeyName)) : ((sbyte*)subKeyName));
		return RegOpenKeyExA((HKEY__*)(*(int*)key), name, 0u, 983103u, (HKEY__**)subKey) == 0;
	}

	/// <summary>
	/// Deletes the named subkey together with everything beneath it; the result of the call is not
	/// checked.
	/// </summary>
	internal unsafe static void DeleteSubKeyTree(CRegistryKey* key, std.@string* subKeyName)
	{
		sbyte* name = ((16u <= (uint)(*(int*)((nint)subKeyName + 20))) ? ((sbyte*)(*(int*)subKeyName)) : ((sbyte*)subKeyName));
		RegDeleteTreeA((HKEY__*)(*(int*)key), name);
	}

	internal static void InitFloatField()
	{
		cov = (float)col;
	}

	/// <summary>
	/// Stores the current performance counter at the start of the timer.
	/// </summary>
	internal unsafe static CTimer* InitTimer(CTimer* timer)
	{
		QueryPerformanceCounter((_LARGE_INTEGER*)timer);
		return timer;
	}

	/// <summary>
	/// Returns true without writing either output.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseGetSupportedResolution(BaseVideoDevice* device, int* supportedWidth, int* supportedHeight, [MarshalAs(UnmanagedType.U1)] bool deepZoomEnabled, [MarshalAs(UnmanagedType.U1)] bool bReadUSB2State, [MarshalAs(UnmanagedType.U1)] bool bForce3840)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseInitialize(BaseVideoDevice* device)
	{
		return true;
	}

	internal unsafe static void BaseUninitialize(BaseVideoDevice* device)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseIsReady(BaseVideoDevice* device)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseIsStreaming(BaseVideoDevice* device)
	{
		return true;
	}

	internal unsafe static void BaseSetUsb2State(BaseVideoDevice* device, [MarshalAs(UnmanagedType.U1)] bool usb2State)
	{
	}

	internal unsafe static void BaseGetVideoFrame(BaseVideoDevice* device, byte** videoFrame, uint* frameSize, uint* frameWidth, uint* frameHeight, bool* bFrameReceivedFromDevice)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseScaleFrame(BaseVideoDevice* device, byte* inputFrame, uint inputFrameSize, uint inputFrameW, uint inputFrameHeight, byte** outputFrame, uint* outputFrameSize, uint* outputFrameWidth, uint* outputFrameHeight)
	{
		return true;
	}

	internal unsafe static void BaseProcessFrame(BaseVideoDevice* device, byte* frameData, uint frameSize, uint frameWidth, uint frameHeight)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseConnect(BaseVideoDevice* device, int numAttempts)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseOpenDevice(BaseVideoDevice* device, sbyte* deviceName)
	{
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseGetProperty(BaseVideoDevice* device, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
	{
		return true;
	}

	internal unsafe static void BaseSetProperty(BaseVideoDevice* device, int propertyType, int value)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseGetAutoProperty(BaseVideoDevice* device, int propertyType, int* autoEnabled, int* currentVal)
	{
		return true;
	}

	internal unsafe static void BaseSetAutoProperty(BaseVideoDevice* device, int propertyType, int enableAuto, int value)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseGetControl(BaseVideoDevice* device, int controlType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
	{
		return true;
	}

	internal unsafe static void BaseSetControl(BaseVideoDevice* device, int propertyType, int value)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool BaseGetPanTiltZoom(BaseVideoDevice* device, int* currentPanVal, int* currentTiltVal, int* currentZoomVal)
	{
		return true;
	}

	internal unsafe static void BaseSetPanTiltZoom(BaseVideoDevice* device, int currentPanVal, int currentTiltVal, int currentZoomVal)
	{
	}

	internal unsafe static void BaseSetStatus(BaseVideoDevice* device, [MarshalAs(UnmanagedType.U1)] bool status)
	{
	}

	/// <summary>
	/// The status flag is a single byte at offset 606.
	/// </summary>
	internal unsafe static void SetStatus(USBVideoDevice* device, [MarshalAs(UnmanagedType.U1)] bool status)
	{
		*(bool*)((nint)device + 606) = status;
	}

	/// <summary>
	/// The camera state is an int at offset 192; SetCameraState, ResetCameraState and OpenDevice
	/// use the same field.
	/// </summary>
	internal unsafe static CAMERA_STATE GetCameraState(USBVideoDevice* device)
	{
		return *(CAMERA_STATE*)((byte*)device + 192uL);
	}

	internal unsafe static void SetCameraState(USBVideoDevice* device, CAMERA_STATE state)
	{
		*(int*)((nint)device + 192) = (int)state;
	}

	internal unsafe static void SetUsb2State(USBVideoDevice* device, [MarshalAs(UnmanagedType.U1)] bool usb2State)
	{
		*(bool*)((nint)device + 473) = usb2State;
	}

	/// <summary>
	/// Destroys the webcam, then frees its 360 bytes only when bit 1 of flags is set.
	/// </summary>
	internal unsafe static void* DeleteWebCam(pcWebCam* webCam, uint flags)
	{
		DestroyWebCam(webCam);
		if ((flags & 1u) != 0u)
		{
			delete((void*)webCam, 360u);
		}
		return (void*)webCam;
	}

	internal unsafe static void ResetCameraState(USBVideoDevice* device)
	{
		*(int*)((nint)device + 192) = (int)CAMERA_STATE.NOT_CONNECTED;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool Connect(USBVideoDevice* device, int numAttempts)
	{
		return true;
	}

	internal unsafe static void ShutdownGraph(USBVideoDevice* device)
	{
		WebCamShutdown((pcWebCam*)(*(int*)((nint)device + 468)));
	}

	internal unsafe static void StartPreview(USBVideoDevice* device)
	{
		WebCamStartPreview((pcWebCam*)(*(int*)((nint)device + 468)));
	}

	/// <summary>
	/// Opens nothing: the result is true whenever the state is anything other than NOT_CONNECTED.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool OpenDevice(USBVideoDevice* device, sbyte* deviceName)
	{
		return *(int*)((nint)device + 192) != (int)CAMERA_STATE.NOT_CONNECTED;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetProperty(USBVideoDevice* device, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
	{
		return WebCamGetProperty((pcWebCam*)(*(int*)((nint)device + 468)), propertyType, currentVal, minVal, maxVal, defaultVal);
	}

	internal unsafe static void SetProperty(USBVideoDevice* device, int propertyType, int value)
	{
		WebCamSetProperty((pcWebCam*)(*(int*)((nint)device + 468)), propertyType, value);
	}

	/// <summary>
	/// Any positive enableAuto turns automatic mode on; zero or a negative value turns it off.
	/// </summary>
	internal unsafe static void SetAutoProperty(USBVideoDevice* device, int propertyType, int enableAuto, int value)
	{
		bool autoEnabled = enableAuto > 0;
		WebCamSetAutoProperty((pcWebCam*)(*(int*)((nint)device + 468)), propertyType, autoEnabled, value);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetControl(USBVideoDevice* device, int controlType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
	{
		return WebCamGetControl((pcWebCam*)(*(int*)((nint)device + 468)), controlType, currentVal, minVal, maxVal, defaultVal);
	}

	internal unsafe static void SetControl(USBVideoDevice* device, int propertyType, int value)
	{
		WebCamSetControl((pcWebCam*)(*(int*)((nint)device + 468)), propertyType, value);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetPanTiltZoom(USBVideoDevice* device, int* currentPanVal, int* currentTiltVal, int* currentZoomVal)
	{
		return WebCamGetPanTiltZoom((pcWebCam*)(*(int*)((nint)device + 468)), currentPanVal, currentTiltVal, currentZoomVal);
	}

	internal unsafe static void SetPanTiltZoom(USBVideoDevice* device, int currentPanVal, int currentTiltVal, int currentZoomVal)
	{
		WebCamSetPanTiltZoom((pcWebCam*)(*(int*)((nint)device + 468)), currentPanVal, currentTiltVal, currentZoomVal);
	}

	/// <summary>
	/// For property types 0 to 4, fills records of 16 bytes starting at device + 476: minimum,
	/// maximum, default, then current. For type 0 these are offsets 476, 480, 484 and 488.
	/// </summary>
	internal unsafe static void LoadDefaultProperties(USBVideoDevice* device)
	{
		USBVideoDevice* webCam = (USBVideoDevice*)((nint)device + 468);
		USBVideoDevice* entry = (USBVideoDevice*)((nint)device + 484);
		int propertyType = 0;
		do
		{
			USBVideoDevice* range = (USBVideoDevice*)((nint)entry - 8);
			USBVideoDevice* current = (USBVideoDevice*)((nint)entry + 4);
			WebCamGetProperty((pcWebCam*)(*(int*)webCam), propertyType, (int*)current, (int*)range, (int*)((nint)range + 4), (int*)entry);
			*(int*)current = *(int*)entry;
			++propertyType;
			entry = (USBVideoDevice*)((nint)entry + 16);
		}
		while (propertyType < 5);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsStringEmpty(std.@string* str)
	{
		return *(int*)((nint)str + 16) == 0;
	}

	/// <summary>
	/// Both counters are zeroed while the critical section at offset 12 is held, so no other thread
	/// holding that section sees only one of them reset.
	/// </summary>
	internal unsafe static void ClearQueue(VideoQueue* queue)
	{
		_RTL_CRITICAL_SECTION* section = (_RTL_CRITICAL_SECTION*)((nint)queue + 12);
		EnterCriticalSection(section);
		*(int*)((nint)queue + 4) = 0;
		*(int*)((nint)queue + 8) = 0;
		LeaveCriticalSection(section);
	}

	internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
	{
		throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	internal static void ThrowModuleLoadException(string errorMessage)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
	}

	internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
	{
		throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
	}

	internal static void RegisterModuleUninitializer(EventHandler handler)
	{
		CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	/// <summary>
	/// Builds the managed Guid field by field: a 4-byte value, two 2-byte values, then 8 single
	/// bytes.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static Guid FromGuid(_GUID* guid)
	{
		return new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4uL), *(ushort*)((byte*)guid + 6uL), *(byte*)((byte*)guid + 8uL), *(byte*)((byte*)guid + 9uL), *(byte*)((byte*)guid + 10uL), *(byte*)((byte*)guid + 11uL), *(byte*)((byte*)guid + 12uL), *(byte*)((byte*)guid + 13uL), *(byte*)((byte*)guid + 14uL), *(byte*)((byte*)guid + 15uL));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		// True only when the stored native reason is greater than 1.
		if (__scrt_native_dllmain_reason > 1u)
		{
			return true;
		}
		return false;
	}

	[SecuritySafeCritical]
	internal unsafe static int DefaultDomainCallback(void* cookie)
	{
		// Keeps nothing alive that matters and reports 0 to the caller.
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsInitializationNeeded()
	{
		// Initialization is needed when per-process initialization exists but has not run, or when
		// native initialization exists, has not run, and native startup is still uninitialized.
		if (HasPerProcessInitialization() && !InitializedPerProcess || HasNativeInitialization() && !InitializedNative && __scrt_current_native_startup_state == __scrt_native_startup_state.uninitialized)
		{
			return true;
		}
		return false;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool GetInitializedFlag()
	{
		return Initialized;
	}

	internal static void ResetInitCount()
	{
		InitCount = 0;
	}

	internal static void ResetUninitCount()
	{
		UninitCount = 0;
	}

	internal static void ClearInitFlag()
	{
		InitFlag = false;
	}

	/// <summary>
	/// Each Reset method returns one initialization counter, flag or progress marker to its
	/// starting value.
	/// </summary>
	internal static void ResetInitProgress()
	{
		InitProgress = CrtImplementationDetails.Progress.NotStarted;
	}

	internal static void ResetNativeProgress()
	{
		NativeProgress = CrtImplementationDetails.Progress.NotStarted;
	}

	internal static void ResetProcessProgress()
	{
		ProcessProgress = CrtImplementationDetails.Progress.NotStarted;
	}

	internal static void ResetDomainProgress()
	{
		DomainProgress = CrtImplementationDetails.Progress.NotStarted;
	}
}
