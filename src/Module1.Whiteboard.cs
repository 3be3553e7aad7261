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

    internal static unsafe Gdiplus.StringFormat* CopyStringFormat(Gdiplus.StringFormat* self, Gdiplus.StringFormat* source)
    {
        *(int*)self = 0;
        *(int*)((IntPtr)self + 4) = (int)GdipCloneStringFormat((Gdiplus.GpStringFormat*)*(int*)source, (Gdiplus.GpStringFormat**)self);
        return self;
    }

    internal static unsafe void SetNativePath(Gdiplus.GraphicsPath* self, Gdiplus.GpPath* nativePath) => *(int*)self = (int)nativePath;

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

    internal static unsafe char* wmemmove(char* _S1, char* _S2, uint _N) => (char*)memmove((void*)_S1, (void*)_S2, _N << 1);

    internal static unsafe void* @new(uint _Size, void* _Where) => _Where;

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

    internal static unsafe std._Container_base12* InitContainerBase(std._Container_base12* self, std._Container_base12* other)
    {
        *(int*)self = 0;
        return self;
    }

    internal static unsafe void AdoptParent(std._Iterator_base12* self, std._Container_base12* _Parent)
    {
        if (_Parent != null)
        {
            *(int*)self = *(int*)_Parent;
        }
    }

    internal static unsafe void* Allocate(uint _Count, uint _Sz, [MarshalAs(UnmanagedType.U1)] bool _Try_aligned_allocation)
    {
        void* result;
        if (_Count == 0u)
        {
            return null;
        }
        if (uint.MaxValue / _Sz < _Count)
        {
            ThrowLengthError();
        }
        uint size = _Count * _Sz;
        if (_Try_aligned_allocation && 4096u <= size)
        {
            uint raw;
            uint padded = size + 35u;
            if (padded <= size)
            {
                ThrowLengthError();
            }
            raw = (uint)@new(padded);
            if (raw == 0u)
            {
                _invalid_parameter_noinfo_noreturn();
            }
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

    internal static unsafe void Deallocate(void* _Ptr, uint _Count, uint _Sz)
    {
        if (_Count > uint.MaxValue / _Sz)
        {
            _invalid_parameter_noinfo_noreturn();
        }
        if (4096u <= _Count * _Sz)
        {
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

    internal static unsafe std.dg* CopyDg(std.dg* self, std.dg* other) => self;

    internal static unsafe AppAutoUpdate* ConstructAutoUpdate(AppAutoUpdate* self)
    {
        ConstructAutoUpdateState(self);
        return self;
    }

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

    internal static unsafe void* DeleteAppCloud(AppCloud* self, uint flags)
    {
        DestroyAppCloud(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 800u);
        }
        return (void*)self;
    }

    internal static unsafe void InitializeAutoUpdate(AppAutoUpdate* self, sbyte* updateServer, sbyte* emailAddress, sbyte* updateURL, int updateFrequencyInSecs)
    {
        lstrcpyA((sbyte*)((IntPtr)self + 520), updateURL);
        lstrcpyA((sbyte*)self, emailAddress);
        lstrcpyA((sbyte*)((IntPtr)self + 260), updateServer);
        *(int*)((IntPtr)self + 1560) = updateFrequencyInSecs;
        AppCloud* memory = (AppCloud*)@new(800u);
        bool constructed = false;
        AppCloud* cloud;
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

    internal static unsafe void SetUpdateServer(AppAutoUpdate* self, sbyte* updateServer)
    {
        AppAutoUpdate* server = (AppAutoUpdate*)((IntPtr)self + 260);
        lstrcpyA((sbyte*)server, updateServer);
        SetCloudServer(*(int*)((IntPtr)self + 1588), (sbyte*)server);
    }

    internal static unsafe void StopAutoUpdate(AppAutoUpdate* self)
    {
        if (*(byte*)((IntPtr)self + 1576) != 0)
        {
            *(sbyte*)((IntPtr)self + 1576) = 0;
            uint stopEvent = (uint)*(int*)((IntPtr)self + 1564);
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
        CancelUpdateCheck(self);
        ReleaseCheckThread(self);
        *(sbyte*)((IntPtr)self + 1592) = 0;
    }

    internal static unsafe uint FindCString(std.bk* self, sbyte* _Ptr, uint _Off)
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

    internal static unsafe void DestroyGj(std.gj* self) {}

    internal static unsafe void DestroyGk(std.gk* self) {}

    internal static unsafe void DestroyGn(std.gn* self) {}

    internal static unsafe void DestroyGo(std.go* self) {}

    internal static unsafe void DestroyGr(std.gr* self) {}

    internal static unsafe void DestroyGs(std.gs* self) { }

    internal static unsafe void DestroyGrBuffer(std.gr._Bxty* self) { }

    internal static unsafe void DestroyGsBuffer(std.gs._Bxty* self) { }

    internal static unsafe std.hf* SelectHfAllocator(std.hf* self, std.hf* other, std._Nil unused) => other;

    internal static unsafe uint* GkSize(std.gk* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe uint* GkSizeConst(std.gk* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe std.hf* GkAllocator(std.gk* self) => (std.hf*)self;

    internal static unsafe std.hf* GkAllocatorConst(std.gk* self) => (std.hf*)self;

    internal static unsafe std.bk* AssignCString(std.bk* self, sbyte* _Ptr)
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

    internal static unsafe void DeallocateWide(std.ia* self, char* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 2u);

    internal static unsafe std.ia* SelectIaAllocator(std.ia* self, std.ia* other, std._Nil unused) => other;

    internal static unsafe uint* GjCapacity(std.gj* self) => (uint*)((IntPtr)self + 20);

    internal static unsafe uint* GjSize(std.gj* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe uint* GjSizeConst(std.gj* self) => (uint*)((IntPtr)self + 16);

    internal static unsafe std.gr._Bxty* GjBuffer(std.gj* self) => (std.gr._Bxty*)self;

    internal static unsafe std.gr* GjValue(std.gj* self) => (std.gr*)self;

    internal static unsafe std.gr* GjValueConst(std.gj* self) => (std.gr*)self;

    internal static unsafe std.ia* GjAllocator(std.gj* self) => (std.ia*)self;

    internal static unsafe std.ia* GjAllocatorConst(std.gj* self) => (std.ia*)self;

    internal static unsafe std.hf* GoAllocator(std.go* self) => (std.hf*)self;

    internal static unsafe std.hf* GoAllocatorConst(std.go* self) => (std.hf*)self;

    internal static unsafe std.ie* CopyIeAllocator(std.ie* self, std.ie* _Al) => self;

    internal static unsafe void DeallocateNarrow(std.hf* self, sbyte* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 1u);

    internal static unsafe uint* GkCapacity(std.gk* self) => (uint*)((IntPtr)self + 20);

    internal static unsafe std.gs._Bxty* GkBuffer(std.gk* self) => (std.gs._Bxty*)self;

    internal static unsafe std.gs* GkValue(std.gk* self) => (std.gs*)self;

    internal static unsafe std.gs* GkValueConst(std.gk* self) => (std.gs*)self;

    internal static unsafe void SetWideSize(std.ez* self, uint _Newsize)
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

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsInsideNarrow(std.bk* self, sbyte* _Ptr)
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

    internal static unsafe uint ClampNarrowCount(std.bk* self, uint _Off, uint _Size)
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

    internal static unsafe std.gr* GnValue(std.gn* self) => (std.gr*)self;

    internal static unsafe std.gr* GnValueConst(std.gn* self) => (std.gr*)self;

    internal static unsafe std.ia* GnAllocator(std.gn* self) => (std.ia*)self;

    internal static unsafe std.ia* GnAllocatorConst(std.gn* self) => (std.ia*)self;

    internal static unsafe std.ig* CopyIgAllocator(std.ig* self, std.ig* _Al) => self;

    internal static unsafe std.gs* GoValue(std.go* self) => (std.gs*)self;

    internal static unsafe std.gs* GoValueConst(std.go* self) => (std.gs*)self;

    internal static unsafe uint ClampWideCount(std.ez* self, uint _Off, uint _Size)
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

    internal static unsafe uint WideMaxSize(std.ez* self) => 2147483646u;

    internal static unsafe uint NarrowMaxSize(std.bk* self) => 4294967294u;

    internal static unsafe void DeallocateWideIg(std.ig* self, char* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 2u);

    internal static unsafe std.ig* AssignIgAllocator(std.ig* self, std.ig* other) => self;

    internal static unsafe void DeallocateNarrowIe(std.ie* self, sbyte* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 1u);

    internal static unsafe std.ie* AssignIeAllocator(std.ie* self, std.ie* other) => self;

    internal static unsafe uint IaMaxSize(std.ia* self, std._Nil unused) => 2147483647u;

    internal static unsafe char* AllocateWideIa(std.ia* self, uint _Count) => (char*)Allocate(_Count, 2u, true);

    internal static unsafe uint HfMaxSize(std.hf* self, std._Nil unused) => uint.MaxValue;

    internal static unsafe sbyte* AllocateNarrowHf(std.hf* self, uint _Count) => (sbyte*)Allocate(_Count, 1u, true);

    internal static unsafe uint IgMaxSizeOf(std.ig* _Al) => 2147483647u;

    internal static unsafe uint IeMaxSizeOf(std.ie* _Al) => uint.MaxValue;

    internal static unsafe char* AllocateWideIg(std.ig* self, uint _Count) => (char*)Allocate(_Count, 2u, true);

    internal static unsafe sbyte* AllocateNarrowIe(std.ie* self, uint _Count) => (sbyte*)Allocate(_Count, 1u, true);

    internal static unsafe uint IgMaxSize(std.ig* self) => 2147483647u;

    internal static unsafe uint IeMaxSize(std.ie* self) => uint.MaxValue;

    internal static void NoOp() {}

    internal static unsafe std.hf* ForwardHf(std.hf* _Arg) => _Arg;

    internal static unsafe std.hf* ConstructHfFromIe(std.hf* self, std.ie* _Right) => self;

    internal static unsafe char** AddressOfWidePtr(char** _Val) => _Val;

    internal static unsafe void DestroyWidePtrIa(std.ia* self, char** _Ptr) { }

    internal static unsafe char* UnfancyWide(char* _Ptr) => _Ptr;

    internal static unsafe sbyte** AddressOfNarrowPtr(sbyte** _Val) => _Val;

    internal static unsafe void DestroyNarrowPtrHf(std.hf* self, sbyte** _Ptr) { }

    internal static unsafe sbyte* UnfancyNarrow(sbyte* _Ptr) => _Ptr;

    internal static unsafe void ConstructNarrowPtrHf(std.hf* self, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.ia* ConstructIaFromIg(std.ia* self, std.ig* _Right) => self;

    internal static unsafe void ConstructWidePtrIa(std.ia* self, char** _Ptr, char** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.ia* MoveIa(std.ia* _Arg) => _Arg;

    internal static unsafe std.hf* AddressOfHf(std.hf* self) => self;

    internal static unsafe std.ie* AddressOfIe(std.ie* self) => self;

    internal static unsafe std.gr._Bxty* AddressOfGrBuffer(std.gr._Bxty* self) => self;

    internal static unsafe std.gs._Bxty* AddressOfGsBuffer(std.gs._Bxty* self) => self;

    internal static unsafe std.hf* MoveHf(std.hf* _Arg) => _Arg;

    internal static unsafe std.ie* MoveIe(std.ie* _Arg) => _Arg;

    internal static unsafe void DestroyWidePtrWith(std.ig* _Al, char** _Ptr) { }

    internal static unsafe std.ia* ForwardIa(std.ia* _Arg) => _Arg;

    internal static unsafe void DestroyNarrowPtrWith(std.ie* _Al, sbyte** _Ptr) { }

    internal static unsafe sbyte** ForwardNarrowPtr(sbyte** _Arg) => _Arg;

    internal static unsafe void ConstructNarrowPtrWith(std.ie* _Al, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.ig* ForwardIg(std.ig* _Arg) => _Arg;

    internal static unsafe char** ForwardWidePtr(char** _Arg) => _Arg;

    internal static unsafe void ConstructWidePtrWith(std.ig* _Al, char** _Ptr, char** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe std.ia* CopyIa(std.ia* self, std.ia* _Right) => self;

    internal static unsafe std.hf* CopyHf(std.hf* self, std.hf* _Right) => self;

    internal static unsafe std.iq* AssignIq(std.iq* self, std.iq* other) => self;

    internal static unsafe void DestroyWidePtrIg(std.ig* self, char** _Ptr) { }

    internal static unsafe void DestroyNarrowPtrIe(std.ie* self, sbyte** _Ptr) { }

    internal static unsafe void ConstructNarrowPtrIe(std.ie* self, sbyte** _Ptr, sbyte** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe void ConstructWidePtrIg(std.ig* self, char** _Ptr, char** source)
    {
        if (_Ptr != null)
        {
            *(int*)_Ptr = *(int*)source;
        }
    }

    internal static unsafe cv.KeyPoint* CopyKeyPoint(cv.KeyPoint* self, cv.KeyPoint* source)
    {
        CopyPoint2f((cv.dq*)self, (cv.dq*)source);
        *(float*)((IntPtr)self + 8) = *(float*)((IntPtr)source + 8);
        *(float*)((IntPtr)self + 12) = *(float*)((IntPtr)source + 12);
        *(float*)((IntPtr)self + 16) = *(float*)((IntPtr)source + 16);
        *(int*)((IntPtr)self + 20) = *(int*)((IntPtr)source + 20);
        *(int*)((IntPtr)self + 24) = *(int*)((IntPtr)source + 24);
        return self;
    }

    internal static unsafe CAMERA_STATE GetCameraState(BaseVideoDevice* self) => *(CAMERA_STATE*)((IntPtr)self + 192);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStreamStopped(BaseVideoDevice* self) => *(byte*)((IntPtr)self + 201) != 0;

    internal static unsafe void SetStreamStopState(BaseVideoDevice* self, [MarshalAs(UnmanagedType.U1)] bool streamStopState) => *(bool*)((IntPtr)self + 201) = streamStopState;

    internal static unsafe int GetDeviceId(BaseVideoDevice* self) => *(int*)((IntPtr)self + 188);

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
                uint elapsed = GetTickCount() - lastTick;
                remaining = elapsed < remaining ? remaining - elapsed : 0u;
                lastTick += elapsed;
            } while (remaining != 0u && WaitForSingleObject(*(int*)((IntPtr)self + 112), remaining) == 0u);
        }
        return false;
    }

    internal static unsafe void UnlockDeviceManager(AppDeviceManager* self) => LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((IntPtr)self + 96));

    internal static unsafe void SetCaptureResolution(AppDeviceManager* self)
    {
        uint device = (uint)(*(int*)((IntPtr)self + 88));
        if (device != 0u)
        {
            SetCaptureSize(device, 3840u, 1080u);
        }
    }

    internal static unsafe void GetPropertyRange(AppDeviceManager* self, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
    {
        *minVal = 0;
        *maxVal = 255;
        *currentVal = 128;
        *defaultVal = 128;
    }

    internal static unsafe std.bk* AssignFromCString(std.bk* self, sbyte* _Ptr)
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

    internal static unsafe void delete(void* memory, void* place) { }

    internal static unsafe void OrphanAll(std._Container_base0* self) { }

    internal static unsafe void SwapAll(std._Container_base0* self, std._Container_base0* other) { }

    internal static unsafe void AdoptIterator(std._Iterator_base0* self, void* parent) { }

    internal static unsafe int GetWhiteboardStatus(AppWhiteboard* self) => *(int*)((IntPtr)self + 1232);

    internal static unsafe void* DeleteBl(std.bl* self, uint flags)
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

    internal static unsafe std.ri* SelectRiAllocator(std.ri* self, std.ri* other, std._Nil unused) => other;

    internal static unsafe std.ri* RpAllocator(std.rp* self) => (std.ri*)self;

    internal static unsafe std.ri* RpAllocatorConst(std.rp* self) => (std.ri*)self;

    internal static unsafe std.rr* CopyRrAllocator(std.rr* self, std.rr* _Al) => self;

    internal static unsafe void DeallocateDqRi(std.ri* self, cv.dq* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 8u);

    internal static unsafe cv.dq* AllocateDqRi(std.ri* self, uint _Count) => (cv.dq*)Allocate(_Count, 8u, true);

    internal static unsafe std.rs* RpValue(std.rp* self) => (std.rs*)self;

    internal static unsafe std.rs* RpValueConst(std.rp* self) => (std.rs*)self;

    internal static unsafe uint RiMaxSize(std.ri* self, std._Nil unused) => 536870911u;

    internal static unsafe cv.dq* AllocateDqRr(std.rr* self, uint _Count) => (cv.dq*)Allocate(_Count, 8u, true);

    internal static unsafe void DeallocateDqRr(std.rr* self, cv.dq* _Ptr, uint _Count) => Deallocate((void*)_Ptr, _Count, 8u);

    internal static unsafe std.rr* AssignRrAllocator(std.rr* self, std.rr* other) => self;

    internal static unsafe uint RrMaxSizeOf(std.rr* _Al) => 536870911u;

    internal static unsafe uint RrMaxSize(std.rr* self) => 536870911u;

    internal static unsafe cv.dq* AddressOfDq(cv.dq* _Val) => _Val;

    internal static unsafe cv.dq* UnfancyDq(cv.dq* _Ptr) => _Ptr;

    internal static unsafe void ConstructDqRi(std.ri* self, cv.dq* _Ptr, cv.dq* source)
    {
        cv.dq* place = _Ptr;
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

    internal static unsafe void ConstructDqRiFrom(std.ri* self, cv.dq* _Ptr, cv.dq* source)
    {
        cv.dq* place = _Ptr;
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
    internal static unsafe bool RiAllocatorsDiffer(std.ri* _Left, std.ri* _Right) => false;

    internal static unsafe std.bl* AddressOfBl(std.bl* _Arg) => _Arg;

    internal static unsafe std.ri* MoveRi(std.ri* _Arg) => _Arg;

    internal static unsafe std.ri* ConstructRiFromRr(std.ri* self, std.rr* _Right) => self;

    internal static unsafe void SwapRiAllocators(std.ri* _Left, std.ri* _Right) { }

    internal static unsafe std.rp* ConstructRp(std.rp* self, std._Zero_then_variadic_args_t tag)
    {
        ConstructPoint2fVector((std.rs*)self);
        return self;
    }

    internal static unsafe void DestroyDqRange(cv.dq* _First, cv.dq* _Last, std.ri* _Al) { }

    internal static unsafe std.ri* AddressOfRi(std.ri* self) => self;

    internal static unsafe std.rr* AddressOfRr(std.rr* self) => self;

    internal static unsafe cv.dq* ForwardDq(cv.dq* _Arg) => _Arg;

    internal static unsafe void ConstructDqWith(std.rr* _Al, cv.dq* _Ptr, cv.dq* source)
    {
        cv.dq* place = _Ptr;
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

    internal static unsafe cv.dq* MoveDq(cv.dq* _Arg) => _Arg;

    internal static unsafe void ConstructDqFromWith(std.rr* _Al, cv.dq* _Ptr, cv.dq* source)
    {
        cv.dq* place = _Ptr;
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
    internal static unsafe bool RiAllocatorsEqual(std.ri* _Left, std.ri* _Right) => true;

    internal static unsafe std.ri* ForwardRi(std.ri* _Arg) => _Arg;
}
