using System;
using System.Threading;

// AppDeviceManager (120): device thread +0, stream thread +4, CameraStateManager +8, controller
// handle +12, enabled +26, timer +80, USBVideoDevice +88, lock +96.
// USBVideoDevice (608): frame slot index +8, full frame +16, scaled frame +56, their queues +96
// and +140, camera state +192, stream stopped +201, capture size +204/+208, pcWebCam +468,
// property table +476. VideoQueue (44): ring of VideoFrames +0, head +4, count +8, lock +12,
// frame event +36, capacity +40. VideoFrame (40): buffer +0, width +4, height +8, size +24.
internal partial class Module1
{
    /// <summary>
    /// The manager is zeroed first, so the enabled flag and the timer at +80 start at zero. A zero
    /// timer makes the stream thread's first state frame go out at once.
    /// </summary>
    internal unsafe static AppDeviceManager* ConstructDeviceManager(AppDeviceManager* manager, uint controller)
    {
        nint self = (nint)manager;
        libc_memset((IntPtr)manager, 0, (UIntPtr)120u);
        *(int*)manager = (int)InitThread((AppThread*)@new(36u));
        *(int*)(self + 4) = (int)InitThread((AppThread*)@new(36u));
        *(int*)(self + 8) = (int)ConstructCameraStateManager((CameraStateManager*)@new(268u));
        *(int*)(self + 12) = (int)controller;
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)(self + 96));
        USBVideoDevice* device = (USBVideoDevice*)@new(608u);
        // The device is zeroed before InitQueue, because InitQueue sets neither head nor count.
        // The zeroing also leaves pcWebCam null, so the device thread's first pass opens the
        // camera.
        libc_memset((IntPtr)device, 0, (UIntPtr)608u);
        // Each queue has two slots, and a push onto a full queue drops the oldest frame, so at
        // most two frames wait.
        InitQueue((VideoQueue*)((nint)device + 96), 2u);
        InitQueue((VideoQueue*)((nint)device + 140), 2u);
        ResetCameraState(device);
        *(int*)(self + 88) = (int)device;
        return manager;
    }

    internal unsafe static void StartDeviceManager(AppDeviceManager* manager)
    {
        // The manager is enabled before the threads start, since both loops test IsDeviceActive
        // before their first pass.
        SetDeviceEnabled(manager, true);
        StartThread((AppThread*)(*(int*)manager), DeviceThreadProc, manager);
        StartThread((AppThread*)(*(int*)((nint)manager + 4)), StreamThreadProc, manager);
    }

    internal unsafe static void StopDeviceManager(AppDeviceManager* manager)
    {
        // It is disabled first so that both loops end at their next test.
        SetDeviceEnabled(manager, false);
        StopThread((AppThread*)(*(int*)manager));
        StopThread((AppThread*)(*(int*)((nint)manager + 4)));
    }

    internal unsafe static void DestroyDeviceManager(AppDeviceManager* manager)
    {
        nint self = (nint)manager;
        // The threads stop before the camera, the queues and the device go, since both threads
        // read the device.
        StopDeviceManager(manager);
        USBVideoDevice* device = (USBVideoDevice*)(*(int*)(self + 88));
        // CloseCamera also copes with a device whose camera never opened, where pcWebCam is null.
        CloseCamera(device);
        DestroyQueue((VideoQueue*)((nint)device + 96));
        DestroyQueue((VideoQueue*)((nint)device + 140));
        delete(device, 608u);
        DeleteCameraStateManager((CameraStateManager*)(*(int*)(self + 8)), 1u);
        DeleteAppThread((AppThread*)(*(int*)manager), 1u);
        DeleteAppThread((AppThread*)(*(int*)(self + 4)), 1u);
        // The lock is deleted only after StopDeviceManager, since both threads take it.
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)(self + 96));
        CloseHandle((uint)(*(int*)(self + 12)));
    }

    // device thread: opens the camera while it is plugged in, moves its frames into the
    // device's queues and reports each change of connection
    internal unsafe static int RunDeviceThread(AppDeviceManager* manager)
    {
        USBVideoDevice* device = (USBVideoDevice*)(*(int*)((nint)manager + 88));
        AppController controller = DeviceController(manager);
        // -1 matches neither 0 nor 1, so the first pass always reports the connection.
        int reported = -1;
        while (IsDeviceActive(manager))
        {
            // The 100 ms timeout keeps the loop testing IsDeviceActive and reporting while a
            // property call holds the lock.
            if (TryLockDeviceManager(manager, 100u))
            {
                pcWebCam* webCam = (pcWebCam*)(*(int*)((nint)device + 468));
                uint width = *(uint*)((nint)device + 204), height = *(uint*)((nint)device + 208), size = 0u;
                byte* frame = null;
                if (webCam == null)
                {
                    // A failed open leaves pcWebCam null, so the next pass tries again.
                    OpenCamera(manager, device);
                }
                else if (!GrabWebCamFrame(webCam, width, height, &frame, &size))
                {
                    // A failed grab closes the camera and the next pass reopens it. A grab that
                    // succeeds but yields no frame is skipped.
                    CloseCamera(device);
                }
                else if (frame != null)
                {
                    ProcessFrame(device, frame, size, width, height);
                }
                UnlockDeviceManager(manager);
            }
            // The state is read outside the lock, so a change is reported even when the lock could
            // not be taken.
            int connected = GetCameraState(device) != CAMERA_STATE.NOT_CONNECTED ? 1 : 0;
            if (connected != reported)
            {
                reported = connected;
                controller.OnConnectionChanged(connected != 0);
            }
            // The thread waits 20 ms between grabs while connected and 250 ms between tries to
            // open otherwise.
            Thread.Sleep(connected != 0 ? 20 : 250);
        }
        return 0;
    }

    // stream thread: hands the camera's frames, or the frame of the camera's state once a
    // second, to the controller; nothing while the stream is stopped
    internal unsafe static int RunStreamThread(AppDeviceManager* manager)
    {
        nint device = *(int*)((nint)manager + 88);
        AppController controller = DeviceController(manager);
        while (IsDeviceActive(manager))
        {
            byte* frame = null, scaledFrame = null;
            uint frameSize, frameWidth, frameHeight, scaledSize, scaledWidth, scaledHeight;
            CAMERA_STATE state = GetCameraState((USBVideoDevice*)device);
            if (IsStreamStopped((BaseVideoDevice*)device))
            {
                Thread.Sleep(100);
            }
            else if (state == CAMERA_STATE.STREAMING)
            {
                if (GetVideoFrames((BaseVideoDevice*)device, &frame, &frameSize, &frameWidth, &frameHeight, &scaledFrame, &scaledSize, &scaledWidth, &scaledHeight))
                {
                    controller.OnVideoFrame(frame, frameSize, frameWidth, frameHeight, scaledFrame, scaledSize, scaledWidth, scaledHeight);
                }
                // Both frame slots are released after every pass, also when GetVideoFrames fails,
                // so OnVideoFrame must copy whatever it keeps before it returns.
                ReleaseVideoFrame((VideoFrame*)(device + 16));
                InitVideoFrame((VideoFrame*)(device + 16));
                ReleaseVideoFrame((VideoFrame*)(device + 56));
                InitVideoFrame((VideoFrame*)(device + 56));
            }
            else if (DeviceTimerElapsed(manager) >= 1000L)
            {
                StartDeviceTimer(manager);
                GetCameraFrame((CameraStateManager*)(*(int*)((nint)manager + 8)), (int)state, &frame, &frameSize, &frameWidth, &frameHeight, &scaledFrame, &scaledSize, &scaledWidth, &scaledHeight);
                controller.OnVideoFrame(frame, frameSize, frameWidth, frameHeight, scaledFrame, scaledSize, scaledWidth, scaledHeight);
            }
            else
            {
                Thread.Sleep(100);
            }
        }
        return 0;
    }

    // the controller's handle holds a weak reference: closing it must not dispose the controller
    unsafe static AppController DeviceController(AppDeviceManager* manager) => GetHandle<System.WeakReference>((uint)(*(int*)((nint)manager + 12))).Target as AppController;

    // milliseconds since StartDeviceTimer
    unsafe static long DeviceTimerElapsed(AppDeviceManager* manager)
    {
        long now, frequency;
        QueryPerformanceCounter((_LARGE_INTEGER*)&now);
        QueryPerformanceFrequency((_LARGE_INTEGER*)&frequency);
        // The count is multiplied before dividing to keep millisecond resolution: 25,000,000 ticks
        // at 10,000,000 per second give 2500 ms.
        return (now - *(long*)((nint)manager + 80)) * 1000L / frequency;
    }

    unsafe static void OpenCamera(AppDeviceManager* manager, USBVideoDevice* device)
    {
        // On failure the webcam is deleted and pcWebCam stays null, so nothing half-opened is
        // kept.
        pcWebCam* webCam = (pcWebCam*)@new(360u);
        if (!OpenWebCam(webCam))
        {
            DeleteWebCam(webCam, 1u);
            return;
        }
        *(int*)((nint)device + 468) = (int)webCam;
        // CONNECTED is set before OpenDevice, so a camera that opens but fails OpenDevice still
        // counts as connected, without a preview.
        SetCameraState(device, CAMERA_STATE.CONNECTED);
        if (OpenDevice(device, null))
        {
            LoadDefaultProperties(device);
            // The resolution is set before ApplyStreamState starts the preview.
            SetCaptureResolution(manager);
            ApplyStreamState(device);
        }
    }

    unsafe static void CloseCamera(USBVideoDevice* device)
    {
        pcWebCam* webCam = (pcWebCam*)(*(int*)((nint)device + 468));
        if (webCam != null)
        {
            // The graph is shut down before the webcam is deleted. The zeroed pointer then makes
            // the device thread reopen the camera.
            ShutdownGraph(device);
            DeleteWebCam(webCam, 1u);
            *(int*)((nint)device + 468) = 0;
        }
        ResetVideoDevice((BaseVideoDevice*)device);
        ResetCameraState(device);
    }

    // the preview runs unless the stream is stopped
    unsafe static void ApplyStreamState(USBVideoDevice* device)
    {
        if (IsStreamStopped((BaseVideoDevice*)device))
        {
            ShutdownGraph(device);
            ResetVideoDevice((BaseVideoDevice*)device);
            SetCameraState(device, CAMERA_STATE.SUSPENDED);
        }
        else
        {
            StartPreview(device);
            SetCameraState(device, CAMERA_STATE.STREAMING);
        }
    }

    // power: stops the camera's stream or starts it again
    internal unsafe static void SetDeviceStreamStopped(AppDeviceManager* manager, bool stop)
    {
        // If the lock is not taken within a second, the request has no effect.
        if (TryLockDeviceManager(manager, 1000u))
        {
            USBVideoDevice* device = (USBVideoDevice*)(*(int*)((nint)manager + 88));
            // The stop state is kept even with no camera open, so OpenCamera applies it once the
            // camera is there.
            SetStreamStopState((BaseVideoDevice*)device, stop);
            if (*(int*)((nint)device + 468) != 0)
            {
                ApplyStreamState(device);
            }
            UnlockDeviceManager(manager);
        }
    }

    internal unsafe static bool GetDeviceProperty(AppDeviceManager* manager, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
    {
        bool result = false;
        // GetPropertyRange fills the outputs first, so they hold values even when the result is
        // false because there is no camera or the lock was not taken within a second.
        GetPropertyRange(manager, propertyType, currentVal, minVal, maxVal, defaultVal);
        if (TryLockDeviceManager(manager, 1000u))
        {
            USBVideoDevice* device = (USBVideoDevice*)(*(int*)((nint)manager + 88));
            if (*(int*)((nint)device + 468) != 0)
            {
                result = GetProperty(device, propertyType, currentVal, minVal, maxVal, defaultVal);
            }
            UnlockDeviceManager(manager);
        }
        return result;
    }

    internal unsafe static void SetDeviceProperty(AppDeviceManager* manager, int propertyType, int value)
    {
        if (TryLockDeviceManager(manager, 1000u))
        {
            USBVideoDevice* device = (USBVideoDevice*)(*(int*)((nint)manager + 88));
            if (*(int*)((nint)device + 468) != 0)
            {
                SetProperty(device, propertyType, value);
            }
            UnlockDeviceManager(manager);
        }
    }

    internal unsafe static void SetCaptureSize(uint device, uint width, uint height)
    {
        *(uint*)(device + 204u) = width;
        *(uint*)(device + 208u) = height;
    }

    // a frame from the camera: the full frame and its scaled preview go into the two queues
    internal unsafe static void ProcessFrame(USBVideoDevice* device, byte* frameData, uint frameSize, uint frameWidth, uint frameHeight)
    {
        // One stack frame serves both pushes, since PushFrame copies its 40 bytes into the queue.
        byte* frame = stackalloc byte[40];
        // The full frame is copied because frameData belongs to the webcam; from here the queue
        // owns the copy.
        byte* buffer = (byte*)@new(frameSize);
        memmove(buffer, frameData, frameSize);
        SetVideoFrame((VideoFrame*)frame, buffer, frameSize, frameWidth, frameHeight);
        PushFrame((VideoQueue*)((nint)device + 96), (VideoFrame*)frame);
        // The preview is scaled from the camera's data, not the copy, and frameSize, frameWidth
        // and frameHeight now take the preview's values.
        ScaleFrame(device, frameData, frameSize, frameWidth, frameHeight, &buffer, &frameSize, &frameWidth, &frameHeight);
        SetVideoFrame((VideoFrame*)frame, buffer, frameSize, frameWidth, frameHeight);
        PushFrame((VideoQueue*)((nint)device + 140), (VideoFrame*)frame);
    }

    unsafe static void SetVideoFrame(VideoFrame* frame, byte* buffer, uint size, uint width, uint height)
    {
        *(int*)frame = (int)buffer;
        *(uint*)((nint)frame + 4) = width;
        *(uint*)((nint)frame + 8) = height;
        *(uint*)((nint)frame + 24) = size;
    }

    // YUY2 to the RGB24 preview (B, G, R), 1024x288
    internal unsafe static bool ScaleFrame(USBVideoDevice* device, byte* inputFrame, uint inputFrameSize, uint inputFrameW, uint inputFrameHeight, byte** outputFrame, uint* outputFrameSize, uint* outputFrameWidth, uint* outputFrameHeight)
    {
        byte* output = (byte*)@new(PreviewWidth * PreviewHeight * 3u);
        byte* pixel = output;
        for (uint y = 0u; y < PreviewHeight; y++)
        {
            // Scaling is nearest-neighbour: preview row y takes source row y * inputFrameHeight /
            // PreviewHeight, at 2 bytes per pixel.
            byte* row = inputFrame + y * inputFrameHeight / PreviewHeight * inputFrameW * 2u;
            for (uint x = 0u; x < PreviewWidth; x++, pixel += 3)
            {
                uint sx = x * inputFrameW / PreviewWidth;
                // YUY2 stores a pixel pair as Y0 U Y1 V, so sx & ~1 finds the pair and (sx & 1) *
                // 2 its Y. For an input 1920 wide, x = 513 of 1024 gives sx = 961, pair 960 and Y
                // at byte 2.
                byte* pair = row + (sx & ~1u) * 2u;
                // This is BT.601 in 8-bit fixed point, with 298/256 ≈ 1.164 and +128 rounding. Y
                // 235 with U = V = 128 gives 255, and Y 16 gives 0.
                int c = 298 * (pair[(sx & 1u) * 2u] - 16) + 128, d = pair[1] - 128, e = pair[3] - 128;
                pixel[0] = ClampByte((c + 516 * d) >> 8);
                pixel[1] = ClampByte((c - 100 * d - 208 * e) >> 8);
                pixel[2] = ClampByte((c + 409 * e) >> 8);
            }
        }
        *outputFrame = output;
        *outputFrameSize = PreviewWidth * PreviewHeight * 3u;
        *outputFrameWidth = PreviewWidth;
        *outputFrameHeight = PreviewHeight;
        return true;
    }

    static byte ClampByte(int value) => (byte)(value < 0 ? 0 : value > 255 ? 255 : value);

    /// <summary>
    /// Head and count come from the caller's zeroed memory. The event is auto-reset and starts
    /// unsignalled, so each SetEvent wakes one waiting PopFrame.
    /// </summary>
    unsafe static void InitQueue(VideoQueue* queue, uint capacity)
    {
        *(int*)queue = (int)@new(capacity * 40u);
        // Slots start zeroed, holding no buffer.
        libc_memset((IntPtr)(*(int*)queue), 0, (UIntPtr)(capacity * 40u));
        *(uint*)((nint)queue + 40) = capacity;
        InitializeCriticalSection((_RTL_CRITICAL_SECTION*)((nint)queue + 12));
        *(uint*)((nint)queue + 36) = CreateEventA(null, 0, 0, null);
    }

    unsafe static void DestroyQueue(VideoQueue* queue)
    {
        // Every slot is released, empty ones too. PopFrame resets each slot it takes from, so a
        // popped buffer is not released here.
        for (uint i = 0u; i < *(uint*)((nint)queue + 40); i++)
        {
            ReleaseVideoFrame(QueueEntry(queue, i));
        }
        delete((void*)(*(int*)queue));
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)((nint)queue + 12));
        CloseHandle(*(uint*)((nint)queue + 36));
    }

    /// <summary>
    /// The index wraps, so head + count may pass the capacity: capacity 2, head 1 and count 1 give
    /// slot 0.
    /// </summary>
    unsafe static VideoFrame* QueueEntry(VideoQueue* queue, uint index) => (VideoFrame*)(*(int*)queue + index % *(uint*)((nint)queue + 40) * 40u);

    // a full queue drops its oldest frame; a frame that ClearQueue left in the slot is released
    unsafe static void PushFrame(VideoQueue* queue, VideoFrame* frame)
    {
        uint* head = (uint*)((nint)queue + 4), count = (uint*)((nint)queue + 8);
        uint capacity = *(uint*)((nint)queue + 40);
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)queue + 12));
        // When the queue is full, head moves on and the oldest slot becomes the target, which is
        // released below before it is overwritten. With capacity 2, head 0 and count 2, this gives
        // head 1, count 1 and slot 0.
        if (*count == capacity)
        {
            *head = (*head + 1u) % capacity;
            --*count;
        }
        VideoFrame* entry = QueueEntry(queue, *head + *count);
        ReleaseVideoFrame(entry);
        memmove(entry, frame, 40u);
        ++*count;
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)queue + 12));
        SetEvent(*(uint*)((nint)queue + 36));
    }

    // pops the oldest frame, waiting up to timeout ms for one
    internal unsafe static bool PopFrame(VideoQueue* queue, VideoFrame* frame, uint timeout, bool wait)
    {
        uint* head = (uint*)((nint)queue + 4), count = (uint*)((nint)queue + 8);
        uint start = GetTickCount();
        while (true)
        {
            EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)queue + 12));
            bool popped = *count != 0u;
            if (popped)
            {
                VideoFrame* entry = QueueEntry(queue, *head);
                memmove(frame, entry, 40u);
                // The buffer now belongs to the caller, and resetting the slot keeps PushFrame and
                // DestroyQueue from releasing it.
                InitVideoFrame(entry);
                *head = (*head + 1u) % *(uint*)((nint)queue + 40);
                --*count;
            }
            LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)queue + 12));
            // The unsigned subtraction stays right when GetTickCount wraps.
            uint waited = GetTickCount() - start;
            // A wake with nothing queued, from an earlier signal, loops to look again for the time
            // left, and a timeout ends with false. With wait false or a timeout of 0, only one
            // look is made.
            if (popped || !wait || waited >= timeout || WaitForSingleObject(*(int*)((nint)queue + 36), timeout - waited) != 0u)
            {
                return popped;
            }
        }
    }

    internal unsafe static void FreeFrameBuffer(uint buffer)
    {
        free((void*)buffer);
    }

    // the frame for the camera's states: black, at the capture resolution, with its preview
    internal unsafe static void InitCameraStateManager(CameraStateManager* manager)
    {
        uint* frame = (uint*)@new(FullFrameWidth * FullFrameHeight * 2u);
        // Each uint is one YUY2 pair, so there are half as many writes as pixels. The bytes 10 80
        // 10 80 give Y 16 and U, V 128 for both pixels.
        for (uint i = 0u; i < FullFrameWidth * FullFrameHeight / 2u; i++)
        {
            frame[i] = 0x80108010u;
        }
        *(int*)((nint)manager + 24) = (int)@new(PreviewWidth * PreviewHeight * 3u);
        // The preview is RGB, where zero is black.
        libc_memset((IntPtr)(*(int*)((nint)manager + 24)), 0, (UIntPtr)(PreviewWidth * PreviewHeight * 3u));
        *(int*)((nint)manager + 32) = (int)frame;
        *(int*)((nint)manager + 36) = FullFrameWidth;
        *(int*)((nint)manager + 40) = FullFrameHeight;
    }

    internal unsafe static void FreeOwnedFrameBuffer(uint owned)
    {
        free((void*)owned);
    }
}
