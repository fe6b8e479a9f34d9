/*
 * Shows a popup listing the service agreements in effect today and passes the user's choice to its
 * view model. The list constructor filters each agreement, formats it into a row and hands it to
 * PopulateListItem. Selection changes and taps both refresh the last-active time before calling
 * SelectItem.
 */
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.UIModels;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using System.Collections.Generic;
using System.Globalization;

namespace BELVADOR.Views.Popups;

public partial class AgreementSelectionPopupView
{
    public AgreementSelectionPopupView()
    {
        InitializeComponent();
        ServiceLocator.Logger.Information("*** Item selection constructor");
    }

    public AgreementSelectionPopupView(List<ServiceAgreement> items, string screenheading)
    {
        InitializeComponent();

        // The cast needs BindingContext to be set by the XAML already, so it must come after
        // InitializeComponent.
        var viewModel = (AgreementSelectionPopupViewModel)BindingContext;
        viewModel.ScreenHeading = screenheading;
       
		foreach (var item in items)
		{
			// Keeps only agreements whose start and end dates bracket today's date.
			if (item.effectiveDateEnd >= DateTime.Now.Date)
			{
				if (item.effectiveDateStart <= DateTime.Now.Date)
				{
					var agreementNumber = item.agreementNumber;
					// Only CRPO rows show a fee, e.g. rate 25 with fee type FLAT_RATE gives
					// "$25.00 (flat rate)".
					var serviceFee = item.participantType == "CRPO"
						? string.Format(new CultureInfo("en-US"), "{0:C}", item.feeRate) + " (" +
						  item.feeType.ToLower().Replace("_", " ") + ")"
						: "";
					var provider = item.participantName;
					// MaxValue marks an open-ended agreement, which is shown with a blank end
					// date.
					var endDate = item.effectiveDateEnd == DateTime.MaxValue
						? ""
						: item.effectiveDateEnd.ToString("dd-MMM-yyyy");
					viewModel.PopulateListItem(item.agreementId, agreementNumber, endDate, serviceFee, provider);
				}
			}
		}
	}

    private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            //update the time when application is active
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

            var item = (sender as CollectionView).SelectedItem;
            var viewModel = ((AgreementSelectionPopupViewModel)BindingContext);
            viewModel.SelectItem((AgreementSelectionListItem)item);
        }
        catch (Exception exception)
        {
            ServiceLocator.Logger.Error(exception, "listView_ItemTapped");
            // Rethrown after logging so the error is not swallowed.
            throw;
        }
    }

	void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
		//update the time when application is active
		Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

		// Taps on elements that are not bound to a list item are ignored.
		if (((VisualElement)sender).BindingContext is not AgreementSelectionListItem item)
			return;

		var viewModel = (AgreementSelectionPopupViewModel)BindingContext;
		viewModel.SelectItem(item);
	}
}
