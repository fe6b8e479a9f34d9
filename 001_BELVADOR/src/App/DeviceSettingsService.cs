using BELVADOR.Database;
using BELVADOR.Dtos.ResponseDtos;
using BELVADOR.Setting;
using SQLite;

namespace BELVADOR.App;

/// <summary>
/// The enrolment's own tables (the endpoint-side lists and the device's SystemSettings row), kept in the POS
/// database through a connection of their own.
/// </summary>
public static class EnrolmentStore
{
    private static readonly Lazy<SQLiteConnection> connection = new(() =>
    {
        var db = POSDatabase.GetLocalDb();
        db.CreateTable<Languages>();
        db.CreateTable<ImageProperties>();
        db.CreateTable<Banners>();
        db.CreateTable<Countries>();
        db.CreateTable<HtmlPages>();
        db.CreateTable<SurveyAnswers>();
        db.CreateTable<ScreenSurveyCriteria>();
        db.CreateTable<StandardTranslations>();
        db.CreateTable<SystemParams>();
        db.CreateTable<SurveyTranslations>();
        db.CreateTable<SurveyQuestions>();
        db.CreateTable<ThemeColors>();
        db.CreateTable<ThemeFiles>();
        db.CreateTable<SystemSettings>();
        return db;
    });

    public static SQLiteConnection Connection => connection.Value;
}

/// <summary>
/// Takes the device the server registered into the app's settings.
/// </summary>
public class DeviceSettingsService
{
    /// <summary>
    /// Sets the device's id, name, secret, type, return point and server address from the registration answer,
    /// and returns the SystemSettings row that records them.
    /// </summary>
    public SystemSettings UpdateSystemSettings(RegisterDeviceResponse response, Participant participant)
    {
        Settings.POSID = string.IsNullOrEmpty(response.DeviceId) ? response.Id : response.DeviceId;
        Settings.POSName = response.Name;
        Settings.Secret = response.Secret;
        Settings.DeviceType = response.Type;
        Settings.ContainerReturnPoint = response.ContainerReturnPoint;
        Settings.RefundContainerReturnPoint = response.ContainerReturnPoint;
        Settings.ContainerReturnPointName = participant?.DisplayName ?? response.ContainerReturnPoint;
        if (!string.IsNullOrEmpty(response.ServerUrl))
            Settings.ServerIP = response.ServerUrl;

        var carousel = EnrolmentStore.Connection.Table<SystemParams>().FirstOrDefault(p => p.Name == "CarouselSeconds");
        return new SystemSettings
        {
            DeviceId = Settings.POSID,
            DeviceName = Settings.POSName,
            DeviceType = Settings.DeviceType,
            ContainerReturnPoint = Settings.ContainerReturnPoint,
            CollectionId = participant?.CollectionId,
            DisplayName = participant?.DisplayName,
            ServerUrl = Settings.ServerIP,
            StandardCarouselDuration = carousel?.Value,
            RegisteredOn = DateTime.Now
        };
    }
}
