/*
 * Counts down in a popup: each one-second tick of a System.Timers.Timer lowers the count, shows it
 * in the label via the main thread, and closes the popup at zero.
 */
using BELVADOR.Services;
using BELVADOR.Setting;
using MauiPopup.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using System.Timers;

namespace BELVADOR.Views.Popups;

public partial class TimerView : BasePopupPage
{
    private int _countSeconds;
    private readonly System.Timers.Timer _timer = new();

    public TimerView(int countSeconds)
    {
        InitializeComponent();

        _timer.Interval = 1000;
        _timer.Elapsed += _timer_Elapsed;
        _countSeconds = countSeconds;
        _timer.Enabled = true;
    }

    private void _timer_Elapsed(object? sender, ElapsedEventArgs e)
    {
        _countSeconds--;
        Microsoft.Maui.Controls.Device.BeginInvokeOnMainThread(() =>
        {
            txtNumber.Text = "Please wait......" + _countSeconds.ToString();
        });

        // With countSeconds 3, the ticks show 2, 1 and 0, and the third tick stops the timer and
        // closes the popup.
        if (_countSeconds <= 0)
        {
            _timer.Stop();
            ServiceLocator.PopupService.Close(null);
        }
    }
}
