using System.Reflection;
using System.Windows.Input;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Services;
using BELVADOR.Setting;

namespace BELVADOR.ViewModels;

/// <summary>
/// Walks the setup wizard's steps (SetupWizardService.GetWizardItems), skipping those whose
/// dependent step holds another value, checks each step with its named SettingValidationService
/// check, and on the last step writes the values into Settings and saves them.
/// </summary>
public class SetupWizardViewModel : BaseViewModel
{
    private readonly List<WizardItem> _steps;
    private int _index;
    private string _errorMessage = string.Empty;

    public ICommand NextPressedCommand { get; }
    public ICommand BackPressedCommand { get; }
    public ICommand CancelPressedCommand { get; }

    public WizardItem Step => _steps[_index];
    public bool IsYesNo => Step.StepType == WizardTask.YesNo;
    public bool IsLabel => Step.StepType == WizardTask.Label;
    public bool IsEntry => !IsYesNo && !IsLabel;
    public string NextText => NextStep(_index) < 0 ? "Finish" : "Next";

    public string StepValue
    {
        get => Step.StepValue;
        set { Step.StepValue = value; OnPropertyChanged(); }
    }

    /// <summary>
    /// The hidden CheckBox writes back on every step shown, so only a Yes/No step takes its value.
    /// </summary>
    public bool StepChecked
    {
        get => bool.TryParse(Step.StepValue, out var b) && b;
        set { if (IsYesNo) Step.StepValue = value.ToString(); OnPropertyChanged(); }
    }

    public string ErrorMessage
    {
        get => _errorMessage;
        set { _errorMessage = value; OnPropertyChanged(); }
    }

    public SetupWizardViewModel()
    {
        Title = nameof(SetupWizardViewModel);
        _steps = SetupWizardService.GetWizardItems();
        NextPressedCommand = new Command(async () => await NextPressed());
        BackPressedCommand = new Command(BackPressed);
        CancelPressedCommand = new Command(async () => await ServiceLocator.PopupService.Close());
    }

    /// <summary>
    /// The step's check: empty when the value is accepted, otherwise its message. Steps whose
    /// check SettingValidationService does not hold are accepted.
    /// </summary>
    public string Validate(WizardItem step)
    {
        var check = string.IsNullOrEmpty(step.StepValidation) ? null : typeof(SettingValidationService).GetMethod(step.StepValidation, BindingFlags.Public | BindingFlags.Static);
        if (check == null)
            return string.Empty;
        var type = check.GetParameters()[0].ParameterType;
        if (type == typeof(int) && !int.TryParse(step.StepValue, out _))
            return step.StepPrompt + " must be a number";
        return (string)check.Invoke(null, [Convert.ChangeType(step.StepValue ?? string.Empty, type)]);
    }

    public async Task NextPressed()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        ErrorMessage = Validate(Step);
        if (ErrorMessage != string.Empty)
            return;
        var next = NextStep(_index);
        if (next >= 0)
        {
            Show(next);
            return;
        }
        Save();
        await ServiceLocator.PopupService.Close();
    }

    private void BackPressed()
    {
        Settings.LastActiveTime = DateTime.Now.ToUniversalTime();
        for (var i = _index - 1; i >= 0; i--)
        {
            if (Applies(_steps[i]))
            {
                ErrorMessage = string.Empty;
                Show(i);
                return;
            }
        }
    }

    /// <summary>
    /// Writes every step that applies into the Settings property it names, then saves them.
    /// </summary>
    public void Save()
    {
        foreach (var step in _steps.Where(Applies))
        {
            var property = typeof(Settings).GetProperty(step.StepSetting ?? string.Empty, BindingFlags.Public | BindingFlags.Static);
            if (step.StepType == WizardTask.Label || property == null || !property.CanWrite)
                continue;
            property.SetValue(null, Convert.ChangeType(step.StepValue ?? string.Empty, property.PropertyType));
        }
        SettingsService.SaveSettings();
        ServiceLocator.Logger.Information("Setup wizard settings saved");
    }

    private bool Applies(WizardItem step)
    {
        return DependencyHolds(step.DependentStepNumber, step.DependentStepValue) && DependencyHolds(step.DependentStepNumber2, step.DependentStepValue2);
    }

    private bool DependencyHolds(int stepNumber, string value)
    {
        var step = _steps.FirstOrDefault(s => s.StepNumber == stepNumber);
        return stepNumber == 0 || step == null || (Applies(step) && step.StepValue == value);
    }

    private int NextStep(int from)
    {
        for (var i = from + 1; i < _steps.Count; i++)
            if (Applies(_steps[i]))
                return i;
        return -1;
    }

    private void Show(int index)
    {
        _index = index;
        foreach (var name in new[] { nameof(Step), nameof(IsYesNo), nameof(IsLabel), nameof(IsEntry), nameof(NextText), nameof(StepValue), nameof(StepChecked) })
            OnPropertyChanged(name);
    }
}
