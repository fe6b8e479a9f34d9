/*
 * Code-behind for a popup that loads a named log through its view model and scrolls the log list
 * to the top or bottom whenever the view model requests it.
 */
using BELVADOR.ViewModels;
using MauiPopup.Views;

namespace BELVADOR.Views.Popups
{
  public partial class TextViewPopupView : BasePopupPage
  {
    public TextViewPopupView(string LogFileName)
    {
      InitializeComponent();

      TextViewPopupViewModel VM = (TextViewPopupViewModel)BindingContext;
      // Subscribed before LoadLog so a scroll request raised while loading still reaches the list.
      VM.ScrollToRequest += ScrollToTopRequest;
      VM.LoadLog(LogFileName, false);
    }

    public TextViewPopupViewModel ViewModel => (TextViewPopupViewModel)BindingContext;

    private void ScrollToTopRequest(object? sender, ScrollDirectionArgs e)
    {
      // List scrolling is a UI call, so it is queued on the main thread whatever thread raised the
      // event.
      MainThread.BeginInvokeOnMainThread(() =>
      {
        // Only '▼' scrolls to the last entry; any other direction returns to the first.
        if (e.Direction == '▼')
          logListview.ScrollTo(ViewModel.LogList.Count - 1, position: ScrollToPosition.End, animate: false);
        else
          logListview.ScrollTo(0, groupIndex: 0, position: ScrollToPosition.Start, animate: false);
      });
    }
  }
}
