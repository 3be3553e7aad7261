using System;

// Camera job (issue 4): not written yet.
internal partial class Module1
{
    internal unsafe static bool ezf(pcWebCam* webCam, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal) => throw new NotImplementedException("camera");
    internal unsafe static void ezg(pcWebCam* webCam, int propertyType, int value) => throw new NotImplementedException("camera");
    internal unsafe static void ezi(pcWebCam* webCam, int propertyType, bool autoEnabled, int value) => throw new NotImplementedException("camera");
    internal unsafe static bool ezj(pcWebCam* webCam, int controlType, int* currentVal, int* minVal, int* maxVal, int* defaultVal) => throw new NotImplementedException("camera");
    internal unsafe static void ezk(pcWebCam* webCam, int controlType, int value) => throw new NotImplementedException("camera");
    internal unsafe static bool ezl(pcWebCam* webCam, int* pan, int* tilt, int* zoom) => throw new NotImplementedException("camera");
    internal unsafe static void ezm(pcWebCam* webCam, int pan, int tilt, int zoom) => throw new NotImplementedException("camera");
    internal unsafe static void ezn(pcWebCam* webCam) => throw new NotImplementedException("camera");
    internal unsafe static void ezo(pcWebCam* webCam) => throw new NotImplementedException("camera");
    internal unsafe static void eyz(pcWebCam* webCam) => throw new NotImplementedException("camera");
    internal unsafe static bool ese(VideoQueue* queue, VideoFrame* frame, uint timeout, bool wait) => throw new NotImplementedException("camera");
    internal unsafe static void eva(uint buffer) => throw new NotImplementedException("camera");
    internal unsafe static void ext(uint owned) => throw new NotImplementedException("camera");
    internal unsafe static void elj(CameraStateManager* manager) => throw new NotImplementedException("camera");
    internal unsafe static void elm(uint device, uint width, uint height) => throw new NotImplementedException("camera");
    internal unsafe static void daa(AppDeviceManager* manager) => throw new NotImplementedException("camera");
    internal unsafe static int dan(AppDeviceManager* manager) => throw new NotImplementedException("camera");
    internal unsafe static int das(AppDeviceManager* manager) => throw new NotImplementedException("camera");
    internal unsafe static bool GetDeviceProperty(AppDeviceManager* manager, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal) => throw new NotImplementedException("camera");
    internal unsafe static void SetDeviceProperty(AppDeviceManager* manager, int propertyType, int value) => throw new NotImplementedException("camera");
}

public unsafe partial class AppController
{
    // until the camera job: no device manager, so no frames
    AppDeviceManager* CreateDeviceManager() => null;
    void StartDeviceManager() { }
    void StopDeviceManager() { }
    public void HandlePowerStateChange(uint powerEvent, int data) => throw new NotImplementedException("camera: AppController.HandlePowerStateChange");
}
