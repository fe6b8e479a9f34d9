/*
 * Shows a daily reconciliation report for a container return point in a web view and lets the user
 * print it. The date-taking constructor calls ViewReport, which loads all return points into
 * Participants and picks the point configured in Settings.ContainerReturnPoint, or the first
 * loaded point if that lookup returns null. ViewReport then renders the report HTML into webView
 * and remembers the date in _recondate. The print button repeats the same point lookup and sends a
 * print job for that remembered date. Both the close and print buttons refresh
 * Settings.LastActiveTime.
 */
using BELVADOR.App;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.ViewModels;
using MauiPopup.Views;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BELVADOR.Views.Popups;
public partial class ReconciliationReportPopupView : BasePopupPage
{
    public DateTime _recondate;
    private ReconciliationReportJob _reconciliationReportJob;
    /// <summary>
    /// Raises a change notification only when the assigned job differs from the current one by
    /// object.Equals.
    /// </summary>
    public ReconciliationReportJob reconciliationReportJob
    {
        get { 
            return _reconciliationReportJob; 
        }
        set
        {
            if (object.Equals(this._reconciliationReportJob, value))
                return;

            this._reconciliationReportJob = value;
            this.OnPropertyChanged(nameof(reconciliationReportJob));
        }
    }
    private List<ContainerReturnPoint62> _participants;
    public List<ContainerReturnPoint62> Participants
    {
        get
        {
            return _participants;
        }
        private set
        {
            // Avoid property change notifications when nothing changed.
            if (object.Equals(this._participants, value))
                return;

            this._participants = value;
            this.OnPropertyChanged(nameof(Participants));
        }
    }
    public ReconciliationReportPopupView()
	{
		InitializeComponent();
	}
    public ReconciliationReportPopupView(DateTime reportDate)
    {
        InitializeComponent();
        this.ViewReport(reportDate);
    }

    private void btnClose_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ServiceLocator.PopupService.Close();
    }

    private void btnPrint_Clicked(object sender, EventArgs e)
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        Participants = Task.Run(() => App.App.Database.GetContainerReturnPoints()).Result;
        ContainerReturnPoint62 targetPoint = App.App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
        if (targetPoint == null)
        {
            targetPoint = Participants[0];
        }
        ReconciliationReportService.PrintReconciliationReportAsync(new ReconciliationReportJob() { Day = _recondate, ContainerReturnPoint = targetPoint });
    }
    public void ViewReport(DateTime reportDate)
    {
        // A default(DateTime) value has the date 0001-01-01 and is replaced by today's date, while
        // any other date is kept as it is.
        if (reportDate.Date == DateTime.Parse("01/01/0001").Date)
        {
            reportDate = DateTime.Now.Date;
        }

        Participants = Task.Run(() => App.App.Database.GetContainerReturnPoints()).Result;
        ContainerReturnPoint62 targetPoint = App.App.Database.GetContainerReturnPoint(Settings.ContainerReturnPoint);
        if (targetPoint == null)
        {
            targetPoint = Participants[0];
        }
        // Kept so that btnPrint_Clicked prints the same day that is being shown.
        _recondate = reportDate;
        // This local job is used only to build the HTML, and the reconciliationReportJob property
        // is left unchanged.
        ReconciliationReportJob reconciliationReportJob = new ReconciliationReportJob() { Day = reportDate, ContainerReturnPoint = targetPoint };
        webView.Source = new HtmlWebViewSource { Html = ReconciliationReportService.GetDailyReconciliationReportHTML(reconciliationReportJob) };
    }
    
}
