/*
 * Describes one step of a setup wizard: its number, task type, texts, setting, validation and
 * current value, and up to two step numbers with values it depends on. HasChanged and OldValue
 * hold the state from before an edit, so the value can be compared or restored.
 */
using BELVADOR.Enum;

namespace BELVADOR.Models
{
    public class WizardItem
    {
        public WizardItem()
        {
        }

        public int StepNumber { get; set; }
        public WizardTask StepType { get; set; }
        public string StepTitle { get; set; }
        public string StepPrompt { get; set; }
        public string StepSetting { get; set; }
        public string StepBlurb { get; set; }
        public string StepValidation { get; set; }
        public string StepValue { get; set; }
        public bool CheckConnection { get; set; }
        public string DependentStepValue { get; set; }
        public int DependentStepNumber { get; set; }
        public string DependentStepValue2 { get; set; }
        public int DependentStepNumber2 { get; set; }
        public bool HasChanged { get; set; }
        public string OldValue { get; set; }
    }
}
