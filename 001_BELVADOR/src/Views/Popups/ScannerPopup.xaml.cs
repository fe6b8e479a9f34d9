/*
 * Shows a camera barcode scanner in a popup and stores the first code it reads. The constructor
 * picks which barcode formats the reader accepts from an optional format string. When a code is
 * read, the detection handler stores it in the settings, logs it and closes the popup. The close
 * button closes it without storing anything. The constructor and the camera-switch button both
 * record the current UTC time as the last activity.
 */
using BELVADOR.Services;

namespace BELVADOR.Views.Popups;

public partial class ScannerPopupView
{
    public ScannerPopupView(string barcodeFormat = "")
	{
		BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
		Title = "ScannerPopupView";
		InitializeComponent();

		// ToLower makes the match case-insensitive, so "QRCode" selects QR. An empty or unknown
		// string falls to the default, which accepts every format.
		switch (barcodeFormat.ToLower())
		{
			case "qrcode":
				cameraBarcodeReaderView.Options = new ZXing.Net.Maui.BarcodeReaderOptions
				{
					Formats = ZXing.Net.Maui.BarcodeFormat.QrCode,
					TryHarder = true,
					AutoRotate = true,
					Multiple = false
				};
				break;
			case "ean13":
				cameraBarcodeReaderView.Options = new ZXing.Net.Maui.BarcodeReaderOptions
				{
					Formats = ZXing.Net.Maui.BarcodeFormat.Ean13,
					TryHarder = true,
					AutoRotate = true,
					Multiple = false
				};
				break;
			default:
				cameraBarcodeReaderView.Options = new ZXing.Net.Maui.BarcodeReaderOptions
				{
					Formats = ZXing.Net.Maui.BarcodeFormats.All,
					TryHarder = true,
					AutoRotate = true,
					Multiple = false
				};
				break;
		}
	}

	async void btnSwitch_Clicked(System.Object sender, System.EventArgs e)
	{
		BELVADOR.Setting.Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
		// Any location other than Rear becomes Rear.
		cameraBarcodeReaderView.CameraLocation = cameraBarcodeReaderView.CameraLocation == ZXing.Net.Maui.CameraLocation.Rear ? ZXing.Net.Maui.CameraLocation.Front : ZXing.Net.Maui.CameraLocation.Rear;
    }

	async void btnClose_Clicked(System.Object sender, System.EventArgs e)
	{
		await ServiceLocator.PopupService.Close(null);
	}

    private void cameraBarcodeReaderView_BarcodesDetected(object? sender, ZXing.Net.Maui.BarcodeDetectionEventArgs e)
    {
        try
        {
			// The work is queued on the view's dispatcher.
			Dispatcher.Dispatch(() =>
			{
				try
				{
					// Detection stops first, so later frames cannot replace the stored value or
					// close the popup again.
					cameraBarcodeReaderView.IsDetecting = false;
					// Only the first result is used. An empty Results list throws here, and the
					// catch below logs it.
					BELVADOR.Setting.Settings.CustomerSchemeId = e.Results[0].Value;
					ServiceLocator.Logger.Information("ScannerPopupView - " + e.Results[0].Value);
					ServiceLocator.PopupService.Close(null);
				}
				catch (Exception ex)
				{
					ServiceLocator.Logger.Error(ex, "cameraBarcodeReaderView_BarcodesDetected");
				}
			});
        }
        catch (Exception ex)
        {
			ServiceLocator.Logger.Error(ex, "cameraBarcodeReaderView_BarcodesDetected");
		}
    }
}
