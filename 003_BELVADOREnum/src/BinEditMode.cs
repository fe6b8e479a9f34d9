/*
 * Names the edit operations on a bin, including two combined modes.
 */
using System;

namespace BELVADOR.Enum
{
    public enum BinEditMode
    {
        Create,
        Activate,
        Edit,
        Replace,
        Close,
        Delete,

        CreateAndActivate,

        FullEdit
    }
}
