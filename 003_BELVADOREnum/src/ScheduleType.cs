/*
 * How a job is scheduled: none, daily or regularly; None is 0.
 */
namespace BELVADOR.Enum;

public enum ScheduleType
{
    None,
    Daily,
    Regularly
}
