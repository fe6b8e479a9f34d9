using BELVADOR.Database;
using BELVADOR.Services;

namespace BELVADOR.Tests;

/// <summary>
/// Points the data folder (LocalApplicationData) at a fresh temporary folder and opens the
/// database there, as the app does at start-up.
/// </summary>
public static class TestData
{
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "belvador-tests-" + Guid.NewGuid().ToString("N"));
    private static POSDatabase _db;

    static TestData()
    {
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
        ServiceLocator.LogManager ??= new LoggingService();
        ServiceLocator.Logger ??= ServiceLocator.LogManager;
    }

    public static POSDatabase Db
    {
        get
        {
            if (_db == null)
            {
                _db = new POSDatabase(POSDatabase.GetLocalDb());
                _db.CheckData();
            }
            return _db;
        }
    }
}

[CollectionDefinition("app", DisableParallelization = true)]
public class AppCollection { }
