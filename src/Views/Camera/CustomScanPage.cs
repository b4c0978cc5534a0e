/*
 * A full-screen camera page that reads a QR or Code 39 barcode, writes the decoded text into a
 * property of the view model given to its constructor, and then pops itself off the navigation
 * stack. Each of the three constructors builds the same layout: a ZXingScannerView with a default
 * overlay stacked over it in one Grid cell, where the overlay's flash button toggles the scanner's
 * torch. Scanning starts when the page appears and stops when it disappears. The result handler
 * calls Navigation.PopAsync, so the page is expected to be pushed onto a navigation stack.
 */
using System.Collections.Generic;
using AlleLin.ViewModels.Forms;
using AlleLin.ViewModels.Prenotazione;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace AlleLin.Views.Camera
{
    public class CustomScanPage : ContentPage
    {
        /// <summary>
        /// Every constructor assigns this field, and the result handler and the appearing and
        /// disappearing overrides share it, so the lifecycle overrides use it without a null check.
        /// </summary>
        private ZXingScannerView zxing;
        private ZXingDefaultOverlay overlay;

        public CustomScanPage(AggiungiContattoViewModel viewModel)
        {
            this.BackgroundColor = Color.Black;
            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 10,
                AutomationId = "Scanner"
            };
            // TryHarder and TryInverted let the decoder work on harder images and light-on-dark
            // codes; the 2000 ms delay spaces out repeated results while continuous scanning is
            // still running.
            zxing.Options = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                UseFrontCameraIfAvailable = false,
                TryHarder = true,
                AutoRotate = false,
                TryInverted = true,
                UseNativeScanning = true,
                DelayBetweenContinuousScans = 2000,
            };
            // Only these two formats are added to PossibleFormats, which limits what the decoder
            // reports.
            zxing.Options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
            zxing.Options.PossibleFormats.Add(ZXing.BarcodeFormat.CODE_39);
            // The scan result event may arrive off the UI thread, so the work is moved to the main
            // thread before it touches bound properties and navigation.
            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Analysis is turned off first so that later frames raise no more results
                    // while the page is closing.
                    zxing.IsAnalyzing = false;
                    zxing.AutoFocus();
                    // The decoded text is stored in CodiceFiscale unchanged; a Code 39 read yields
                    // exactly the characters the barcode encodes.
                    viewModel.CodiceFiscale = result.Text;
                    await Navigation.PopAsync().ConfigureAwait(true);
                });
            // ShowFlashButton follows HasTorch, so a device without a torch gets no flash button.
            overlay = new ZXingDefaultOverlay
            {
                AutomationId = "zxingDefaultOverlay",
                ShowFlashButton = zxing.HasTorch,
            };
            overlay.FlashButtonClicked += (sender, e) =>
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };


            // Children added to a Grid without a row or column share the same cell, so the
            // overlay, added second, is drawn above the camera view.
            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grid.Children.Add(zxing);
            grid.Children.Add(overlay);

            Content = grid;
        }

        /// <summary>
        /// This constructor matches the previous one except for the view model type; both write the
        /// scan into CodiceFiscale.
        /// </summary>
        public CustomScanPage(RegistrazioneViewModel viewModel)
        {
            this.BackgroundColor = Color.Black;
            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 10,
                AutomationId = "Scanner",

            };
            zxing.Options = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                UseFrontCameraIfAvailable = false,
                TryHarder = true,
                AutoRotate = false,
                TryInverted = true,
                UseNativeScanning = true,
                DelayBetweenContinuousScans = 2000
            };
            zxing.Options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
            zxing.Options.PossibleFormats.Add(ZXing.BarcodeFormat.CODE_39);
            zxing.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    zxing.IsAnalyzing = false;
                    zxing.AutoFocus();
                    viewModel.CodiceFiscale = result.Text;
                    await Navigation.PopAsync().ConfigureAwait(true);
                });
            overlay = new ZXingDefaultOverlay
            {
                AutomationId = "zxingDefaultOverlay",
                ShowFlashButton = zxing.HasTorch,
            };
            overlay.FlashButtonClicked += (sender, e) =>
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };

            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grid.Children.Add(zxing);
            grid.Children.Add(overlay);

            Content = grid;
        }

        /// <summary>
        /// primo selects the slot that receives the scan: true writes PrimoCodiceImpegnativa and
        /// false writes SecondoCodiceImpegnativa. Unlike the other constructors, this one starts
        /// with the torch on, enables Code 39 extended mode and always shows the flash button.
        /// </summary>
        public CustomScanPage(PrenotazioneViewModel viewModelPrenotazione, bool primo)
        {
            this.BackgroundColor = Color.Black;
            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = 10,
                AutomationId = "Scanner",
                IsTorchOn = true
            };
            zxing.Options = new ZXing.Mobile.MobileBarcodeScanningOptions
            {
                UseFrontCameraIfAvailable = false,
                TryHarder = true,
                AutoRotate = false,
                UseCode39ExtendedMode = true,
                UseNativeScanning = true,
                TryInverted = true,
                DelayBetweenContinuousScans = 2000,

            };
            zxing.Options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
            zxing.Options.PossibleFormats.Add(ZXing.BarcodeFormat.CODE_39);
            zxing.IsTorchOn = true;
            zxing.OnScanResult += (result) =>
             {
                 Device.BeginInvokeOnMainThread(async () =>
                 {
                     zxing.IsAnalyzing = false;
                     zxing.AutoFocus();
                     if (primo)
                     {
                         viewModelPrenotazione.PrimoCodiceImpegnativa = result.Text;
                     }
                     else
                     {
                         viewModelPrenotazione.SecondoCodiceImpegnativa = result.Text;
                     }
                     // The detected format is only written to the console; the view model receives
                     // just the text.
                     System.Console.WriteLine(result.BarcodeFormat);
                     await Navigation.PopAsync().ConfigureAwait(true);
                 });
             };
            overlay = new ZXingDefaultOverlay
            {
                AutomationId = "zxingDefaultOverlay",
                ShowFlashButton = true,
            };
            overlay.FlashButtonClicked += (sender, e) =>
            {
                zxing.IsTorchOn = !zxing.IsTorchOn;
            };

            Grid grid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            grid.Children.Add(zxing);
            grid.Children.Add(overlay);

            Content = grid;
        }



        /// <summary>
        /// Setting IsScanning after base.OnAppearing starts scanning each time the page becomes
        /// visible.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            zxing.IsScanning = true;

        }

        /// <summary>
        /// Scanning is stopped before the base call, so no frames are analysed once the page is
        /// leaving.
        /// </summary>
        protected async override void OnDisappearing()
        {
            zxing.IsScanning = false;

            base.OnDisappearing();
        }

        /// <summary>
        /// Select the last possible (often the largest) resolution in the list.
        /// </summary>
        internal static ZXing.Mobile.CameraResolution ahm(List<ZXing.Mobile.CameraResolution> availableResolutions)
        {
            // A null or empty list gives a new 800 by 600 resolution; otherwise the element at
            // Count - 1 is returned, so a list of three entries yields the third.
            if (availableResolutions == null || availableResolutions.Count < 1)
                return new ZXing.Mobile.CameraResolution() { Width = 800, Height = 600 };

            return availableResolutions[availableResolutions.Count - 1];
        }
    }
}
