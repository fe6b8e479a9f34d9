/*
 * Refreshes locally held reference data from a remote service, either for one named table or, when
 * given "All", for every table in a fixed order. The constructor normalises the table name, checks
 * connectivity and starts the work without awaiting it. SyncAll calls GetReferenceDataAsync once
 * per table with isAll set, and each call drives the progress bar, calls one
 * SyncReferenceDataService fetch and writes a result line to lblProgressMessage2. The close button
 * starts disabled and grey. It is re-enabled with the main app colour when a single-table sync
 * ends, when a full sync ends, on an error or when there is no connection.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MauiPopup.Views;
using BELVADOR.Services;
using Microsoft.Maui.Controls.Shapes;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using BELVADOR.Setting;

namespace BELVADOR.Views.Popups;

public partial class SyncPopupView : BasePopupPage
{
    public SyncPopupView(string table)
	{
		InitializeComponent();

        // LastActiveTime is stored in UTC and is stamped again at the start of each table, after
        // each result and on close, so the value keeps moving forward while a long sync runs.
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        // The button stays disabled until a sync path finishes, and each of those paths restores
        // it with Settings.ApplicationMainColor and white text.
        btnClose.IsEnabled = false;
        btnClose.BackgroundColor = Color.FromArgb("#C8C8C8");
        btnClose.TextColor = Colors.Black;

        // Only two caller names are translated, and they are matched case-insensitively, so
        // "Customer" becomes "customerv513". Any other name, including "All", passes through with
        // its original casing, and GetReferenceDataAsync lowercases it itself.
        switch (table.ToLower())
        {
            case "customer":
                {
                    table = "customerv513";
                    break;
                }
            case "customerdelta":
                {
                    table = "membersdelta";
                    break;
                }
            default:
                break;
        }

        // SimulateOffline forces this branch even with a live connection. Returning here leaves
        // the bar untouched and starts no sync.
        if (Settings.SimulateOffline || Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            lblProgressMessage2.Text = "No internet access";
            btnClose.IsEnabled = true;
            btnClose.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
            btnClose.TextColor = Colors.White;
            return;
        }

        // This comparison is exact and case-sensitive, unlike the switch above. The task from
        // GetReferenceDataAsync is discarded because a constructor cannot await, and on this path
        // the method handles its own exceptions.
        if (table != "All")
            _ = GetReferenceDataAsync(table);
        else
            SyncAll();
    }

    /// <summary>
    /// Runs the tables one after another, awaiting each before the next starts, so only one fetch
    /// and one bar animation are active at a time. Because isAll is true, no single call enables
    /// the close button while online, and the finally block does it once. Each full table runs
    /// before its delta counterpart, for example relationships before relationshipsdelta and
    /// customerv513 before membersdelta. An exception rethrown by any call stops the rest of the
    /// list.
    /// </summary>
    private async void SyncAll()
    {
        try
        {
            await GetReferenceDataAsync("bagdropissue", true);
            await GetReferenceDataAsync("carrier", true);
            await GetReferenceDataAsync("processor", true);
            await GetReferenceDataAsync("metadata", true);
            await GetReferenceDataAsync("employee", true);
            await GetReferenceDataAsync("materialtype", true);
            await GetReferenceDataAsync("photoidtype", true);
            await GetReferenceDataAsync("relationships", true);
            await GetReferenceDataAsync("relationshipsdelta", true);
            await GetReferenceDataAsync("product", true);
            await GetReferenceDataAsync("customerv513", true);
            await GetReferenceDataAsync("referencedata", true);
            await GetReferenceDataAsync("productdelta", true);
            await GetReferenceDataAsync("membersdelta", true);
            await GetReferenceDataAsync("containerreturnpoint", true);
            await GetReferenceDataAsync("shipperunittype", true);
            // serviceagreement joins the list only when transaction types are collected.
            if (Settings.CollectTransactionType)
                await GetReferenceDataAsync("serviceagreement", true);
            // This line is reached even when individual tables reported failure or no internet
            // access, because those outcomes do not throw. It replaces whatever message the last
            // table left.
            lblProgressMessage2.Text = "Sync all completed ";
        }
        catch (Exception ex)
        {
            // Shows the exception from whichever table threw, and the tables after it are not
            // attempted.
            lblProgressMessage2.Text = ex.Message;
            ServiceLocator.Logger.Error(ex, "Something went wrong: " + ex.Message);
        }
        finally
        {
            btnClose.IsEnabled = true;
            btnClose.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
            btnClose.TextColor = Colors.White;
        }

    }
    /// <summary>
    /// Packs a three-part version string into one integer as major*1000 + minor*100 + patch, so
    /// "2.3.15" gives 2000 + 300 + 15 = 2315. A string without exactly three dot-separated parts
    /// gives 0. A non-numeric part makes int.Parse throw, which is logged and also gives 0, and a
    /// null string throws on Split and takes the same path.
    /// </summary>
    private int VersionValue(string VersionString)
    {
        try
        {
            var Values = VersionString.Split('.');
            if (Values.Length == 3)
            {
                return (int.Parse(Values[0]) * 1000) + (int.Parse(Values[1]) * 100) + int.Parse(Values[2]);
            }
            return 0;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "VersionValue method failed");
        }
        return 0;
    }
    private void btnClose_Clicked(object sender, EventArgs e)
    {
        // The activity stamp is refreshed before the popup service closes the popup.
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ServiceLocator.PopupService.Close();
    }
    /// <summary>
    /// Sets the progress label through MainThread.InvokeOnMainThreadAsync so the write happens on
    /// the UI thread, and the lambda returns the text it assigned.
    /// </summary>
    private async void UpdateUI()
    {
        var MessageResponse = await MainThread.InvokeOnMainThreadAsync(async () =>
        {
            return lblProgressMessage2.Text = "Sync in progress";

        });
    }
    /// <summary>
    /// Multiplies max by 1000 to get the ProgressTo length in milliseconds, so max 5 gives 5000 ms
    /// and max 30 gives 30000 ms. A max of 0 falls back to a 200 ms animation.
    /// </summary>
    private static uint ProgressDuration(int max)
    {
        if(max != 0)
            return (uint)(max * 1000);
        return 200;
    }
    private async Task GetReferenceDataAsync( string table, bool isAll = false)
    {
        // Exceptions are logged. During a full sync they are rethrown and SyncAll catches them. On
        // the single-table path the message is shown and the close button is enabled.
        try
        {
            // max holds the GetSyncMax result and sets how long the bar animation runs. success
            // stays false unless a case sets it, so an unknown table ends as failed.
            var max = 0;
            var success = false;

            // The label is cleared first so the result text built below comes only from this
            // table's message.
            lblProgressMessage2.Text = string.Empty;
            Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
            // Connectivity is checked again on every call because a full sync makes many calls and
            // the network state can change between them.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Settings.SimulateOffline)
            {
                switch (table.ToLower())
                {
                    // Every case follows one pattern: set the "Updating ..." label, read max from
                    // GetSyncMax with a table key and a number, reset the bar, start ProgressTo
                    // without awaiting it, await the fetch and then call UpdateProgress with the
                    // key. The animation runs alongside the fetch and is timed only by max, so the
                    // bar can reach its end point before or after the fetch returns.
                    case "bagdropissue":
                        {
                            lblProgressMessage2.Text = "Updating Bag issue types";
                            max = SyncReferenceDataService.GetSyncMax("BagDropIssue", 5);
                            progressBar.Progress = 0;
                            // The target is 0.99 rather than 1, and nothing after the fetch moves
                            // the bar further.
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetBagIssuesAsync();

                            SyncReferenceDataService.UpdateProgress("BagDropIssue");

                            break;
                        }
                    case "carrier":
                        {
                            lblProgressMessage2.Text = "Updating Carriers";
                            max = SyncReferenceDataService.GetSyncMax("Carrier", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetCarriersAsync();

                            SyncReferenceDataService.UpdateProgress("Carrier");
                            break;
                        }
                    case "processor":
                        {
                            lblProgressMessage2.Text = "Updating Processors";
                            max = SyncReferenceDataService.GetSyncMax("Processor", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetProcessorsAsync();

                            SyncReferenceDataService.UpdateProgress("Processor");
                            break;
                        }
                    case "metadata":
                        {
                            lblProgressMessage2.Text = "Updating Software version information";
                            max = SyncReferenceDataService.GetSyncMax("MetaData", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetMetaDataAsync(true);

                            SyncReferenceDataService.UpdateProgress("MetaData");
                            break;
                        }
                    case "employee":
                        {
                            lblProgressMessage2.Text = "Updating Employees";
                            max = SyncReferenceDataService.GetSyncMax("Employee", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetEmployeesAsync();

                            SyncReferenceDataService.UpdateProgress("Employee");
                            break;
                        }
                    case "materialtype":
                        {
                            lblProgressMessage2.Text = "Updating Material types";
                            max = SyncReferenceDataService.GetSyncMax("MaterialType", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetMaterialTypesAsync();

                            SyncReferenceDataService.UpdateProgress("MaterialType");
                            break;
                        }
                    case "photoidtype":
                        {
                            lblProgressMessage2.Text = "Updating Photo ID types";
                            max = SyncReferenceDataService.GetSyncMax("PhotoIdType", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetPhotoIdTypesAsync();

                            SyncReferenceDataService.UpdateProgress("PhotoIdType");
                            break;
                        }
                    case "relationships":
                        {
                            lblProgressMessage2.Text = "Updating Member relationships";
                            max = SyncReferenceDataService.GetSyncMax("Relationships", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetRelationshipsAsync();

                            SyncReferenceDataService.UpdateProgress("Relationships");
                            break;
                        }
                    case "relationshipsdelta":
                        {
                            lblProgressMessage2.Text = "Updating Member relationships (delta)";
                            max = SyncReferenceDataService.GetSyncMax("RelationshipsDelta", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetNewRelationshipsAsync();

                            SyncReferenceDataService.UpdateProgress("RelationshipsDelta");
                            break;
                        }
                    case "product":
                        {
                            lblProgressMessage2.Text = "Updating eligible products (All)";
                            // Products pass 30 to GetSyncMax instead of 5 and animate only to 0.1
                            // instead of 0.99.
                            max = SyncReferenceDataService.GetSyncMax("Product", 30);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.1, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetProductsAsync();

                            SyncReferenceDataService.UpdateProgress("Product");
                            break;
                        }
                    case "customerv513":
                        {
                            lblProgressMessage2.Text = "Updating Members (All)";
                            // All members pass 300, the largest number given to GetSyncMax in any
                            // case.
                            max = SyncReferenceDataService.GetSyncMax("CustomerV513", 300);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetAllCustomersAsync();

                            SyncReferenceDataService.UpdateProgress("CustomerV513");

                            break;
                        }
                    case "referencedata":
                        {
                            lblProgressMessage2.Text = "Updating Material type conversion factors";
                            max = SyncReferenceDataService.GetSyncMax("ReferenceData", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetReferenceDataAsync();

                            SyncReferenceDataService.UpdateProgress("ReferenceData");
                            break;
                        }
                    case "productdelta":
                        {
                            lblProgressMessage2.Text = "Updating eligible products (delta)";
                            max = SyncReferenceDataService.GetSyncMax("ProductDelta", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetNewProductsAsync();

                            SyncReferenceDataService.UpdateProgress("ProductDelta");
                            break;
                        }
                    case "membersdelta":
                        {
                            lblProgressMessage2.Text = "Updating Members (delta)";
                            max = SyncReferenceDataService.GetSyncMax("MembersDelta", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetNewCustomersAsync();

                            SyncReferenceDataService.UpdateProgress("MembersDelta");

                            break;
                        }
                    case "containerreturnpoint":
                        {
                            lblProgressMessage2.Text = "Updating Container refund points";
                            max = SyncReferenceDataService.GetSyncMax("Refund point", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            // The fetch result is not used. success becomes true once the await
                            // completes, so this table can only fail through an exception.
                            await SyncReferenceDataService.GetSchemeParticipantsAsync();
                            success = true;

                            SyncReferenceDataService.UpdateProgress("ContainerReturnPoint");
                            break;
                        }
                    case "shipperunittype":
                        {
                            lblProgressMessage2.Text = "Updating Shipper unit types";
                            max = SyncReferenceDataService.GetSyncMax("ShipperUnitType", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetBinTypesAsync();

                            SyncReferenceDataService.UpdateProgress("ShipperUnitType");
                            break;
                        }
                    case "serviceagreement":
                        {
                            lblProgressMessage2.Text = "Updating Service agreements";
                            max = SyncReferenceDataService.GetSyncMax("serviceagreement", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetServiceAgreementsAsync();

                            SyncReferenceDataService.UpdateProgress("serviceagreement");
                            break;
                        }
                    // This name is reachable only through a single-table call, since SyncAll does
                    // not list it.
                    case "serviceagreementdelta":
                        {
                            lblProgressMessage2.Text = "Updating Service agreements";
                            max = SyncReferenceDataService.GetSyncMax("serviceagreementdelta", 5);
                            progressBar.Progress = 0;
                            progressBar.ProgressTo(0.99, ProgressDuration(max), Easing.Linear);

                            success = await SyncReferenceDataService.GetServiceAgreementsDeltaAsync();

                            SyncReferenceDataService.UpdateProgress("serviceagreementdelta");
                            break;
                        }
                    default:
                        // The unknown name is shown and success stays false, so the final text
                        // reads, for example, "xyz NOT DONE failed".
                        lblProgressMessage2.Text = $"{table} NOT DONE";
                        break;
                }
                if (success)
                {
                    // Replace removes every occurrence of the word and keeps the space after it,
                    // so "Updating Carriers" becomes " Carriers completed successfully", with a
                    // leading space.
                    lblProgressMessage2.Text = lblProgressMessage2.Text.Replace("Updating", "") + " completed successfully";
                    Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                }
                else
                {
                    lblProgressMessage2.Text = lblProgressMessage2.Text.Replace("Updating", "") + " failed";
                    Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
                }
                // During a full sync the button is left disabled here so that SyncAll's finally
                // block enables it once at the end.
                if (!isAll)
                {
                    btnClose.IsEnabled = true;
                    btnClose.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
                    btnClose.TextColor = Colors.White;
                }
            }
            else
            {
                // This branch does not check isAll, so during a full sync it enables the close
                // button while SyncAll goes on to the next table.
                lblProgressMessage2.Text = "No internet access";
                btnClose.IsEnabled = true;
                btnClose.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
                btnClose.TextColor = Colors.White;
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "Something went wrong: " + ex.Message);
            if (isAll)
                throw;
            lblProgressMessage2.Text = ex.Message;
            btnClose.IsEnabled = true;
            btnClose.BackgroundColor = Color.FromArgb(Settings.ApplicationMainColor);
            btnClose.TextColor = Colors.White;
        }
    }
}
