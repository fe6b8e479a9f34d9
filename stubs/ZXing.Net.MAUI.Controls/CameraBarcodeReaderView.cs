// Stands in for ZXing.Net.Maui.Controls (CameraBarcodeReaderView, UseBarcodeReader).
// There is no camera here: the view raises BarcodesDetected when the host tells it a code was
// scanned, through SimulateScan.
using ZXing.Net.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace ZXing.Net.Maui.Controls;

/// <summary>A camera view that reads barcodes and raises BarcodesDetected for each code read.</summary>
public class CameraBarcodeReaderView : View
{
    public BarcodeReaderOptions Options { get; set; } = new();

    public CameraLocation CameraLocation { get; set; }

    /// <summary>While false, scanned codes are ignored.</summary>
    public bool IsDetecting { get; set; } = true;

    public event EventHandler<BarcodeDetectionEventArgs> BarcodesDetected;

    /// <summary>The camera read <paramref name="code"/>: raises BarcodesDetected while detecting. Returns whether it was raised.</summary>
    public bool SimulateScan(string code)
    {
        if (!IsDetecting)
            return false;
        BarcodesDetected?.Invoke(this, new BarcodeDetectionEventArgs(new[] { new BarcodeResult(code) }));
        return true;
    }
}

/// <summary>Registers the barcode reader with the app.</summary>
public static class BarcodeReaderHostingExtensions
{
    /// <summary>Nothing to register: the stand-in view needs no platform handler.</summary>
    public static MauiAppBuilder UseBarcodeReader(this MauiAppBuilder builder) => builder;
}
