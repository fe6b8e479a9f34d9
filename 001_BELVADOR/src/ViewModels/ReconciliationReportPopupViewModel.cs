/*
 * Shows and prints the daily reconciliation report for one container return point. ViewReport
 * picks the report day, defaulting to today, and loads the return points into Participants. It
 * takes the point named in Settings.ContainerReturnPoint, or else the first in the list, and puts
 * the report HTML into HtmlWebViewSource for the bound web view. ViewReport also stores the day in
 * _recondate, which GetPrint reads for its print job, so ViewReport must run first or GetPrint
 * prints for default(DateTime).
 */
using System.Collections.Generic;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using QRCoder;

#nullable enable
#pragma warning disable CS0168
#pragma warning disable CS0219

namespace BELVADOR.ViewModels;

using App = BELVADOR.App.App;

public class ReconciliationReportPopupViewModel : BaseViewModel
{
    /// <summary>
    /// The report day that ViewReport records and GetPrint reuses.
    /// </summary>
    public DateTime _recondate;
    private HtmlWebViewSource _HtmlWebViewSource = new HtmlWebViewSource();

    public HtmlWebViewSource HtmlWebViewSource
    {
        get => _HtmlWebViewSource;
        set
        {
            if (Equals(_HtmlWebViewSource, value)) return;
            _HtmlWebViewSource = value;
            OnPropertyChanged(nameof(HtmlWebViewSource));
            PropertyChanged(nameof(HtmlWebViewSource));
        }
    }


    private ReconciliationReportJob _reconciliationReportJob;

    public ReconciliationReportJob reconciliationReportJob
    {
        get => _reconciliationReportJob;
        set
        {
            if (Equals(_reconciliationReportJob, value)) return;
            _reconciliationReportJob = value;
            OnPropertyChanged(nameof(reconciliationReportJob));
        }
    }

    private List<ContainerReturnPoint62> _participants;

    public List<ContainerReturnPoint62> Participants
    {
        get => _participants;
        private set
        {
            if (Equals(_participants, value)) return;
            _participants = value;
            OnPropertyChanged(nameof(Participants));
        }
    }

    public ReconciliationReportPopupViewModel()
    {
    }

    /// <summary>
    /// The method contains no await, so it runs to completion synchronously. Loading return points
    /// through Task.Run(...).Result blocks the calling thread until the query finishes.
    /// </summary>
    public async Task GetPrint()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Participants = Task.Run(() => App.Database.GetContainerReturnPoints()).Result;
        var defaultRecyclingCenterOutlet = App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
        // If the configured point isn't found and the list is empty, Participants[0] throws.
        if (defaultRecyclingCenterOutlet == null) defaultRecyclingCenterOutlet = Participants[0];

        var jobDetails = new ReconciliationReportJob
        {
            Day = _recondate,
            ContainerReturnPoint = defaultRecyclingCenterOutlet
        };

        ReconciliationReportService.PrintReconciliationReportAsync(jobDetails);
    }
    public void ViewReport(DateTime reportDate)
    {
        // Parsing "01/01/0001" gives the minimum DateTime, which is the value of an unset date, so
        // an unset date shows today's report.
        if (reportDate.Date == DateTime.Parse("01/01/0001").Date)
        {
            reportDate = DateTime.Now.Date;
        }
        Participants = Task.Run(() => App.Database.GetContainerReturnPoints()).Result;
        var defaultRecyclingCenterOutlet = App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
        if (defaultRecyclingCenterOutlet == null) defaultRecyclingCenterOutlet = Participants[0];
        _recondate = reportDate;
        var jobDetails = new ReconciliationReportJob
        {
            Day = reportDate,
            ContainerReturnPoint = defaultRecyclingCenterOutlet
        };
        WebView webView = new WebView();
        // A new source object is assigned before its Html is filled, so the reference-comparing
        // setter notifies even when the same day is reopened.
        HtmlWebViewSource = new HtmlWebViewSource();
        HtmlWebViewSource.Html = ReconciliationReportService.GetDailyReconciliationReportHTML(jobDetails);
        UrlWebViewSource dbNew = new UrlWebViewSource();
        var url = ReconciliationReportService.GetDailyReconciliationReportHTML(jobDetails);
        var uri = Path.Combine(url,"Manifest");
        dbNew.Url = uri;
        webView.Source = dbNew;
    }
    #region Methods

    void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }

    #endregion



}
