// Stands in for ZXing.Net.Maui (namespace ZXing.Net.Maui): the reader options, formats, camera
// location and detection event the app's ScannerPopupView uses.
namespace ZXing.Net.Maui;

/// <summary>Barcode formats the reader looks for; flags, so formats combine.</summary>
[Flags]
public enum BarcodeFormat
{
    QrCode = 1,
    Ean13 = 2,
}

/// <summary>Named sets of formats.</summary>
public static class BarcodeFormats
{
    public const BarcodeFormat All = BarcodeFormat.QrCode | BarcodeFormat.Ean13;
}

/// <summary>Which camera the reader uses.</summary>
public enum CameraLocation
{
    Rear,
    Front,
}

/// <summary>How the reader reads.</summary>
public class BarcodeReaderOptions
{
    public BarcodeFormat Formats { get; set; } = BarcodeFormats.All;
    public bool TryHarder { get; set; }
    public bool AutoRotate { get; set; }
    public bool Multiple { get; set; }
}

/// <summary>One code read.</summary>
public class BarcodeResult
{
    public BarcodeResult(string value) => Value = value;

    public string Value { get; }
}

/// <summary>The codes read in one detection.</summary>
public class BarcodeDetectionEventArgs : EventArgs
{
    public BarcodeDetectionEventArgs(BarcodeResult[] results) => Results = results;

    public BarcodeResult[] Results { get; }
}
