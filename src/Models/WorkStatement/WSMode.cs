/*
 * Work statement modes; members take values zero to three in declared order.
 */
namespace JalviLor.Models.WorkStatement
{
    public enum WSMode
    {
        TimeStopped,
        TimeRunning,
        TimeManualInit,
        TimeManual
    }
}
