/*
 * Shows a progress popup and records the current UTC time in Settings.LastActiveTime when
 * constructed.
 */
using BELVADOR.Setting;
using MauiPopup.Views;
using System;

namespace BELVADOR.Views.Popups;
public partial class ProgressPopupView: BasePopupPage
{
	public ProgressPopupView()
	{
		InitializeComponent();
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
    }

    
}
