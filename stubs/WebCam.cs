// Stand-in for the webcam wrapper pcWebCam (360 bytes) and its camera: it films a picture file,
// the setting "CameraPicture" (default: whiteboard_scene.png beside the program); while that
// file is missing the camera is unplugged. While previewing it delivers YUY2 frames at the size
// asked for, 10 a second; its brightness and contrast (properties 0 and 1, 0..255) change them.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class Module1
{
    class WebCam : IDisposable
    {
        public string Path;
        public Bitmap Picture;
        public int[] Properties = { 128, 128, 128, 128, 128 };  // brightness, contrast, hue, saturation, sharpness
        public int[] Controls = new int[7];                     // pan, tilt, roll, zoom, exposure, iris, focus
        public bool Previewing, Stale = true;
        public long LastFrame;
        public uint Frame, Width, Height;

        public unsafe void Dispose()
        {
            Picture.Dispose();
            free((void*)Frame);
        }
    }

    unsafe static WebCam WebCamOf(pcWebCam* webCam) => GetHandle<WebCam>(*(uint*)webCam);

    // binds the pcWebCam to the camera; false while none is plugged in
    internal unsafe static bool OpenWebCam(pcWebCam* webCam)
    {
        string path = AppModel.get().GetSetting("CameraPicture", getAppPath() + "whiteboard_scene.png");
        if (!File.Exists(path))
        {
            return false;
        }
        try
        {
            using (Bitmap file = new Bitmap(path))
            {
                *(uint*)webCam = AddHandle(new WebCam { Path = path, Picture = new Bitmap(file) });
            }
            return true;
        }
        catch (ArgumentException)
        {
            // a picture still being written
            return false;
        }
    }

    // the next frame when one is due (frame null otherwise); false once the camera is unplugged
    internal unsafe static bool GrabWebCamFrame(pcWebCam* webCam, uint width, uint height, byte** frame, uint* frameSize)
    {
        WebCam camera = WebCamOf(webCam);
        *frame = null;
        if (!File.Exists(camera.Path))
        {
            return false;
        }
        long now = Stopwatch.GetTimestamp();
        if (!camera.Previewing || now - camera.LastFrame < Stopwatch.Frequency / 10)
        {
            return true;
        }
        camera.LastFrame = now;
        if (camera.Stale || camera.Width != width || camera.Height != height)
        {
            FilmPicture(camera, width, height);
        }
        *frame = (byte*)camera.Frame;
        *frameSize = width * height * 2u;
        return true;
    }

    unsafe static void FilmPicture(WebCam camera, uint width, uint height)
    {
        if (camera.Width != width || camera.Height != height)
        {
            free((void*)camera.Frame);
            camera.Frame = (uint)@new(width * height * 2u);
            camera.Width = width;
            camera.Height = height;
        }
        camera.Stale = false;
        int brightness = camera.Properties[0] - 128, contrast = camera.Properties[1];
        using (Bitmap picture = new Bitmap(camera.Picture, (int)width, (int)height))
        {
            BitmapData data = picture.LockBits(new Rectangle(0, 0, (int)width, (int)height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            byte* yuy2 = (byte*)camera.Frame;
            for (int y = 0; y < height; y++)
            {
                byte* bgr = (byte*)data.Scan0 + y * data.Stride;
                for (int x = 0; x < width; x += 2, bgr += 6, yuy2 += 4)
                {
                    int b = (bgr[0] + bgr[3]) / 2, g = (bgr[1] + bgr[4]) / 2, r = (bgr[2] + bgr[5]) / 2;
                    for (int i = 0; i < 2; i++)
                    {
                        int luma = ((66 * bgr[2 + 3 * i] + 129 * bgr[1 + 3 * i] + 25 * bgr[3 * i] + 128) >> 8) + 16;
                        yuy2[2 * i] = (byte)Math.Max(0, Math.Min(255, (luma - 128) * contrast / 128 + 128 + brightness));
                    }
                    yuy2[1] = (byte)(((-38 * r - 74 * g + 112 * b + 128) >> 8) + 128);
                    yuy2[3] = (byte)(((112 * r - 94 * g - 18 * b + 128) >> 8) + 128);
                }
            }
            picture.UnlockBits(data);
        }
    }

    // property get: current, min, max, default
    internal unsafe static bool WebCamGetProperty(pcWebCam* webCam, int propertyType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
    {
        *currentVal = WebCamOf(webCam).Properties[propertyType];
        *minVal = 0;
        *maxVal = 255;
        *defaultVal = 128;
        return true;
    }

    internal unsafe static void WebCamSetProperty(pcWebCam* webCam, int propertyType, int value)
    {
        WebCam camera = WebCamOf(webCam);
        camera.Properties[propertyType] = Math.Max(0, Math.Min(255, value));
        camera.Stale = true;
    }

    // auto property: the camera keeps its default while auto is on
    internal unsafe static void WebCamSetAutoProperty(pcWebCam* webCam, int propertyType, bool autoEnabled, int value)
    {
        WebCamSetProperty(webCam, propertyType, autoEnabled ? 128 : value);
    }

    // control get: current, min, max, default
    internal unsafe static bool WebCamGetControl(pcWebCam* webCam, int controlType, int* currentVal, int* minVal, int* maxVal, int* defaultVal)
    {
        *currentVal = WebCamOf(webCam).Controls[controlType];
        *minVal = -100;
        *maxVal = 100;
        *defaultVal = 0;
        return true;
    }

    internal unsafe static void WebCamSetControl(pcWebCam* webCam, int controlType, int value)
    {
        WebCamOf(webCam).Controls[controlType] = Math.Max(-100, Math.Min(100, value));
    }

    internal unsafe static bool WebCamGetPanTiltZoom(pcWebCam* webCam, int* pan, int* tilt, int* zoom)
    {
        int[] controls = WebCamOf(webCam).Controls;
        *pan = controls[0];
        *tilt = controls[1];
        *zoom = controls[3];
        return true;
    }

    internal unsafe static void WebCamSetPanTiltZoom(pcWebCam* webCam, int pan, int tilt, int zoom)
    {
        WebCamSetControl(webCam, 0, pan);
        WebCamSetControl(webCam, 1, tilt);
        WebCamSetControl(webCam, 3, zoom);
    }

    // shut down: the preview stops
    internal unsafe static void WebCamShutdown(pcWebCam* webCam)
    {
        WebCamOf(webCam).Previewing = false;
    }

    internal unsafe static void WebCamStartPreview(pcWebCam* webCam)
    {
        WebCamOf(webCam).Previewing = true;
    }

    internal unsafe static void DestroyWebCam(pcWebCam* webCam)
    {
        CloseHandle(*(uint*)webCam);
    }
}
