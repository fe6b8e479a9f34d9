/*
 * Why enrolment failed: the user quit, or the reference data sync failed.
 */
using System;

namespace BELVADOR.Enum
{
    public enum EnrolmentFailReason
    {
        UserQuit,

        ReferenceDataSync
    }
}
