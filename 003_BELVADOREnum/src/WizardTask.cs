/*
 * Kinds of wizard steps, such as number, yes/no, picker or label.
 */
using System;

namespace BELVADOR.Enum;

public enum WizardTask
{
    Number,

    YesNo,

    Entry,

    RecreateBins,

    Printer,

    Display,

    TextEntry,
    Picker,
    NumberEntry,
    ListSelection,
    Label
}
