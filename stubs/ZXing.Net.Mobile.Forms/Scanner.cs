// Stands in for ZXing.Net.Mobile.Forms (ZXingScannerView, ZXingDefaultOverlay) and
// ZXing.Mobile (MobileBarcodeScanningOptions, CameraResolution). The console phone has no camera:
// the scanner view shows an Entry where the person types the code the camera would see and a
// "Scan" button; while scanning and analysing, the text is reported through OnScanResult as a
// ZXing.Result (from the served ZXing.Net) in the first of Options.PossibleFormats (else QR_CODE).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanningOptions
    {
        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();
        public bool UseFrontCameraIfAvailable { get; set; }
        public bool TryHarder { get; set; }
        public bool AutoRotate { get; set; }
        public bool TryInverted { get; set; }
        public bool UseNativeScanning { get; set; }
        public bool UseCode39ExtendedMode { get; set; }
        public int DelayBetweenContinuousScans { get; set; }
    }

    public class CameraResolution
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }
}

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : ContentView
    {
        readonly Entry code = new Entry { Placeholder = "type the code the camera sees" };
        bool scanning, torch;

        public ZXingScannerView()
        {
            var scan = new Button { Text = "Scan" };
            scan.Clicked += (s, e) => Scan(code.Text);
            Content = new StackLayout { Children = { code, scan } };
        }

        public event Action<Result> OnScanResult;

        public MobileBarcodeScanningOptions Options { get; set; } = new MobileBarcodeScanningOptions();
        public bool IsAnalyzing { get; set; } = true;
        public bool HasTorch => true;

        public bool IsScanning
        {
            get => scanning;
            set { if (scanning != value) Console.WriteLine("[phone] camera " + (value ? "on: point it at a code (type it and tap Scan)" : "off")); scanning = value; }
        }

        public bool IsTorchOn
        {
            get => torch;
            set { if (torch != value) Console.WriteLine("[phone] torch " + (value ? "on" : "off")); torch = value; }
        }

        public void AutoFocus() { }

        // What the camera sees: the person's typed text (the Scan button) or a test's call.
        public void Scan(string text)
        {
            if (!IsScanning || !IsAnalyzing || string.IsNullOrWhiteSpace(text)) return;
            var format = Options?.PossibleFormats?.Count > 0 ? Options.PossibleFormats.First() : BarcodeFormat.QR_CODE;
            OnScanResult?.Invoke(new Result(text, Encoding.UTF8.GetBytes(text), new ResultPoint[0], format));
        }
    }

    public class ZXingDefaultOverlay : Grid
    {
        readonly Button flash = new Button { Text = "Torch", IsVisible = false };

        public ZXingDefaultOverlay()
        {
            flash.Clicked += (s, e) => FlashButtonClicked?.Invoke(flash, e);
            Children.Add(flash);
        }

        public event EventHandler FlashButtonClicked;

        public bool ShowFlashButton { get => flash.IsVisible; set => flash.IsVisible = value; }
    }
}
