// Stand-in for the C runtime of the native layer: the heap (`@new`, `delete`, `free`,
// `GdipAlloc` share it), memory and string calls. The native code keeps pointers in 32-bit
// ints, so the heap hands out memory below 2 GiB: one region reserved with mmap at a low
// address, cut into power-of-two blocks that freed blocks are reused from.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    [DllImport("libc", EntryPoint = "mmap")]
    static extern IntPtr libc_mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    [DllImport("libc", EntryPoint = "memset")]
    internal static extern IntPtr libc_memset(IntPtr dest, int value, UIntPtr count);

    [DllImport("libc", EntryPoint = "memcmp")]
    internal static extern int libc_memcmp(IntPtr left, IntPtr right, UIntPtr count);

    [DllImport("libc", EntryPoint = "memmove")]
    static extern IntPtr libc_memmove(IntPtr dest, IntPtr src, UIntPtr count);

    const uint HeapSize = 0x40000000u;
    const int HeapHeader = 16;
    static readonly object s_heapLock = new object();
    static readonly Stack<uint>[] s_freeBlocks = new Stack<uint>[32];
    static uint s_heapBase, s_heapTop;

    static uint ReserveLowHeap()
    {
        // PROT_READ|PROT_WRITE, MAP_PRIVATE|MAP_ANONYMOUS|MAP_NORESERVE|MAP_FIXED_NOREPLACE
        for (uint hint = 0x10000000u; hint < 0x40000000u; hint += 0x08000000u)
        {
            IntPtr block = libc_mmap((IntPtr)hint, (UIntPtr)HeapSize, 3, 0x22 | 0x4000 | 0x100000, -1, IntPtr.Zero);
            if ((long)block == hint)
            {
                return hint;
            }
        }
        throw new OutOfMemoryException("no room for the native heap below 2 GiB");
    }

    /// <summary>
    /// Unlike C++ operator new, which leaves memory uninitialised and throws std::bad_alloc when it
    /// fails, this stub zero-fills every block and throws OutOfMemoryException.
    /// </summary>
    internal unsafe static void* @new(uint size)
    {
        int sizeClass = 4;
        while ((1u << sizeClass) < size + HeapHeader)
        {
            sizeClass++;
        }
        uint block;
        lock (s_heapLock)
        {
            if (s_heapBase == 0u)
            {
                s_heapBase = s_heapTop = ReserveLowHeap();
            }
            Stack<uint> free = s_freeBlocks[sizeClass];
            if (free != null && free.Count > 0)
            {
                block = free.Pop();
            }
            else
            {
                if (s_heapTop - s_heapBase + (1u << sizeClass) > HeapSize)
                {
                    throw new OutOfMemoryException("native heap exhausted");
                }
                block = s_heapTop;
                s_heapTop += 1u << sizeClass;
            }
        }
        *(int*)(nint)block = sizeClass;
        libc_memset((IntPtr)(block + HeapHeader), 0, (UIntPtr)size);
        return (void*)(nint)(block + HeapHeader);
    }

    internal unsafe static void delete(void* memory)
    {
        if (memory == null)
        {
            return;
        }
        uint block = (uint)(nint)memory - HeapHeader;
        int sizeClass = *(int*)(nint)block;
        lock (s_heapLock)
        {
            (s_freeBlocks[sizeClass] ??= new Stack<uint>()).Push(block);
        }
    }

    internal unsafe static void delete(void* memory, uint size) => delete(memory);

    internal unsafe static void free(void* memory) => delete(memory);

    internal unsafe static void* GdipAlloc(uint size) => @new(size);

    internal unsafe static void GdipFree(void* memory) => delete(memory);

    /// <summary>
    /// The MSVC runtime ends the process here; this stub throws InvalidOperationException instead,
    /// which a caller can catch.
    /// </summary>
    internal static void _invalid_parameter_noinfo_noreturn() => throw new InvalidOperationException("invalid parameter");

    internal unsafe static void* memmove(void* dest, void* src, uint count)
    {
        libc_memmove((IntPtr)dest, (IntPtr)src, (UIntPtr)count);
        return dest;
    }

    internal static int tolower(int c) => c >= 'A' && c <= 'Z' ? c + 32 : c;

    internal unsafe static sbyte* lstrcpyA(sbyte* dest, sbyte* src)
    {
        sbyte* to = dest;
        while ((*to++ = *src++) != 0)
        {
        }
        return dest;
    }

    [DllImport("libc", EntryPoint = "strstr")]
    internal unsafe static extern sbyte* libc_strstr(sbyte* text, sbyte* pattern);

    /// <summary>
    /// The MSVC runtime counts references to the shared exception object; this stub copies the 8
    /// bytes without counting, and the destroy below only zeroes them.
    /// </summary>
    internal unsafe static void __ExceptionPtrCopy(void* dest, void* src) => *(long*)dest = *(long*)src;

    internal unsafe static void __ExceptionPtrDestroy(void* ptr) => *(long*)ptr = 0;

    // C++/CLI start-up state: this process is a plain managed start, so no native start-up runs.
    internal static bool InitializedPerProcess, InitializedNative, Initialized, InitFlag;
    internal static int InitCount, UninitCount;
    internal static CrtImplementationDetails.Progress InitProgress, NativeProgress, ProcessProgress, DomainProgress;
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state = __scrt_native_startup_state.initialized;
    internal static float cov;
    internal static double col;

    internal static bool HasPerProcessInitialization() => false;

    internal static bool HasNativeInitialization() => false;
}
