// Stand-in for the MSVC standard library calls of the native layer, in its x86 layout:
// std::string / std::wstring keep a 16-byte buffer at +0 (a pointer there once the capacity
// at +20 reaches 16 bytes), the size at +16; std::vector keeps first/last/end pointers.
using System;

internal partial class Module1
{
    unsafe static uint StringCapacity(void* str) => *(uint*)((byte*)str + 20);

    unsafe static byte* StringData(void* str, uint unit)
    {
        return StringCapacity(str) * unit >= 16u ? (byte*)(nint)(*(uint*)str) : (byte*)str;
    }

    unsafe static void ReserveString(void* str, uint count, uint unit)
    {
        uint capacity = StringCapacity(str);
        if (capacity < 16u / unit - 1u)
        {
            capacity = 16u / unit - 1u;
            *(uint*)((byte*)str + 20) = capacity;
        }
        if (count <= capacity)
        {
            return;
        }
        uint size = *(uint*)((byte*)str + 16);
        byte* old = StringData(str, unit);
        uint grown = Math.Max(count, capacity + capacity / 2u) | (16u / unit - 1u);
        byte* buffer = (byte*)Allocate(grown + 1u, unit, true);
        memmove(buffer, old, (size + 1u) * unit);
        if (old != (byte*)str)
        {
            Deallocate(old, capacity + 1u, unit);
        }
        *(uint*)str = (uint)(nint)buffer;
        *(uint*)((byte*)str + 20) = grown;
    }

    unsafe static void* AssignChars(void* str, void* chars, uint count, uint unit)
    {
        byte[] copy = new byte[count * unit];
        fixed (byte* source = copy)
        {
            memmove(source, chars, count * unit);
            ReserveString(str, count, unit);
            byte* data = StringData(str, unit);
            memmove(data, source, count * unit);
            libc_memset((IntPtr)(data + count * unit), 0, (UIntPtr)unit);
        }
        *(uint*)((byte*)str + 16) = count;
        return str;
    }

    // _Tidy
    internal unsafe static void StringTidy(std.@string* str, bool built, uint newSize)
    {
        uint capacity = StringCapacity(str);
        // Here the heap buffer is freed at once, and only the terminator at newSize is written
        // into the local buffer. MSVC's _Tidy first copies the first newSize characters from the
        // heap buffer back into the local 16-byte buffer; this stub skips that copy.
        if (built && capacity >= 16u)
        {
            Deallocate((void*)(nint)(*(uint*)str), capacity + 1u, 1u);
        }
        *(uint*)((byte*)str + 20) = 15u;
        *(uint*)((byte*)str + 16) = newSize;
        ((byte*)str)[newSize] = 0;
    }

    // assign(ptr, count)
    internal unsafe static std.@string* StringAssign(std.@string* str, sbyte* ptr, uint count) => (std.@string*)AssignChars(str, ptr, count, 1u);

    // assign(right, offset, count)
    internal unsafe static std.@string* StringAssign(std.@string* str, std.@string* right, uint offset, uint count)
    {
        uint size = *(uint*)((byte*)right + 16);
        if (offset > size)
        {
            // An offset past the size throws InvalidOperationException here, whereas
            // std::string::assign throws std::out_of_range in that case.
            ThrowLengthError();
        }
        return (std.@string*)AssignChars(str, StringData(right, 1u) + offset, Math.Min(count, size - offset), 1u);
    }

    internal unsafe static std.@string* StringConstructCopy(std.@string* str, std.@string* right) => StringAssign(str, right, 0u, uint.MaxValue);

    internal unsafe static std.wstring* WideStringAssign(std.wstring* str, char* ptr, uint count) => (std.wstring*)AssignChars(str, ptr, count, 2u);

    // find(ptr, offset, count)
    internal unsafe static uint StringFind(std.@string* str, sbyte* ptr, uint offset, uint count)
    {
        uint size = *(uint*)((byte*)str + 16);
        byte* data = StringData(str, 1u);
        for (uint at = offset; count <= size && at <= size - count; at++)
        {
            if (libc_memcmp((IntPtr)(data + at), (IntPtr)ptr, (UIntPtr)count) == 0)
            {
                return at;
            }
        }
        return uint.MaxValue;
    }

    // reserve
    internal unsafe static void StringReserve(std.@string* str, uint count) => ReserveString(str, count, 1u);

    // append a range of wide characters, narrowed
    internal unsafe static void StringAppendNarrowed(std.@string* str, char* first, char* last, std.input_iterator_tag tag)
    {
        uint size = *(uint*)((byte*)str + 16);
        uint count = (uint)(last - first);
        ReserveString(str, size + count, 1u);
        byte* data = StringData(str, 1u);
        for (uint i = 0; i < count; i++)
        {
            data[size + i] = (byte)first[i];
        }
        data[size + count] = 0;
        *(uint*)((byte*)str + 16) = size + count;
    }

    internal static void ThrowLengthError() => throw new InvalidOperationException("string too long");

    // std::vector<point>: constructor, clear, destructor
    internal unsafe static std.point_vector* ConstructPointVector(std.point_vector* vector)
    {
        ZeroVectorPointers((std.point_vector_val*)vector);
        return vector;
    }

    internal unsafe static void ClearPointVector(std.point_vector* vector) => *(uint*)((byte*)vector + 4) = *(uint*)vector;

    internal unsafe static void DestroyPointVector(std.point_vector* vector)
    {
        uint first = *(uint*)vector;
        if (first != 0u)
        {
            Deallocate((void*)(nint)first, (*(uint*)((byte*)vector + 8) - first) / 16u, 16u);
        }
        ZeroVectorPointers((std.point_vector_val*)vector);
    }

    internal unsafe static void ConstructPoint2fVector(std.point2f_vector_val* vector) => ZeroVectorPointers((std.point_vector_val*)vector);

    internal unsafe static void ZeroVectorPointers(std.point_vector_val* vector) => libc_memset((IntPtr)vector, 0, (UIntPtr)12u);

    internal unsafe static point* ZeroPoint(point* value)
    {
        libc_memset((IntPtr)value, 0, (UIntPtr)16u);
        return value;
    }

    // cv::Point2f copy
    internal unsafe static cv.Point2f* CopyPoint2f(cv.Point2f* value, cv.Point2f* source)
    {
        *(long*)value = *(long*)source;
        return value;
    }
}
