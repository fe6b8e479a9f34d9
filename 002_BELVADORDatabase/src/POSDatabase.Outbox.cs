using Serilog;

namespace BELVADOR.Database;

public partial class POSDatabase
{
    /// <summary>
    /// The outbox: upload tasks not yet accepted by the server, of any type and any open status
    /// ("Inprogress", "Incomplete", "Failed", "Error"); "Complete" (and the older "Completed")
    /// tasks are done.
    /// </summary>
    public int GetOutboxCount()
    {
        try
        {
            return Task.Run(() => Database.ExecuteScalar<int>(
                "SELECT COUNT(*) FROM POSUploadTask WHERE Status IS NULL OR Status NOT IN (?, ?)", "Complete", "Completed")).Result;
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, nameof(GetOutboxCount));
            throw;
        }
    }
}
