using BELVADOR.Dtos.ResponseDtos;
using BELVADOR.Services;
using BELVADOR.Views.Popups;

namespace BELVADOR.ViewModels;

/// <summary>
/// State of the enrolment page: the step shown (DisplayCounter: 1 licence, 2 sign-on, 3 return point), the
/// credentials entered, the access token the sign-on gave, and the return points the user may enrol the device for.
/// </summary>
public class DeviceRegistration61ViewModel : BaseViewModel
{
    private int _DisplayCounter;
    public int DisplayCounter
    {
        get => _DisplayCounter;
        set
        {
            if (_DisplayCounter == value)
                return;
            _DisplayCounter = value;
            OnPropertyChanged();
        }
    }

    private int _IncrementDisplayCount;
    /// <summary>
    /// Moves DisplayCounter on by the value set (back when negative).
    /// </summary>
    public int IncrementDisplayCount
    {
        get => _IncrementDisplayCount;
        set
        {
            _IncrementDisplayCount = value;
            DisplayCounter += value;
        }
    }

    /// <summary>
    /// Whether Continue moves to the next step.
    /// </summary>
    public bool IncrementDisplayCounter { get; set; } = true;

    public bool JsAccessTokenExists { get; set; }

    private string _LeftButtonText = "Quit";
    public string LeftButtonText
    {
        get => _LeftButtonText;
        set
        {
            if (_LeftButtonText == value)
                return;
            _LeftButtonText = value;
            OnPropertyChanged();
        }
    }

    private string _RightButtonText = "Continue";
    public string RightButtonText
    {
        get => _RightButtonText;
        set
        {
            if (_RightButtonText == value)
                return;
            _RightButtonText = value;
            OnPropertyChanged();
        }
    }

    public string AccessToken { get; set; }

    public string EmailAddress { get; set; }

    public string Password { get; set; }

    private List<Participant> _Participants = new List<Participant>();
    public List<Participant> Participants
    {
        get => _Participants;
        set
        {
            _Participants = value;
            OnPropertyChanged();
        }
    }

    private Participant _SelectedParticipant;
    public Participant SelectedParticipant
    {
        get => _SelectedParticipant;
        set
        {
            if (_SelectedParticipant == value)
                return;
            _SelectedParticipant = value;
            OnPropertyChanged();
        }
    }

    private string _SubHeading1;
    public string SubHeading1
    {
        get => _SubHeading1;
        set
        {
            _SubHeading1 = value;
            OnPropertyChanged();
        }
    }

    private string _SubHeading2;
    public string SubHeading2
    {
        get => _SubHeading2;
        set
        {
            _SubHeading2 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Sets the heading and the two lines under it for the step now shown.
    /// </summary>
    public void NextStep(string heading, string subHeading1, string subHeading2)
    {
        Title = heading;
        OnPropertyChanged(nameof(Title));
        SubHeading1 = subHeading1;
        SubHeading2 = subHeading2;
    }

    /// <summary>
    /// The user has no return point to enrol the device for: the list is emptied and the message shown.
    /// </summary>
    public Task NoCRPForEnrolmentFileSelected(string betaMessage)
    {
        ServiceLocator.Logger.Warning("Enrolment: no return points for {EmailAddress}", EmailAddress);
        Participants = new List<Participant>();
        SelectedParticipant = null;
        return ServiceLocator.PopupService.Display(new ConfirmationPopupView("", "POS ENROLMENT", betaMessage, "OK"));
    }
}
