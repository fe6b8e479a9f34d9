using BELVADOR.Setting;

namespace BELVADOR.App;

/// <summary>
/// Base addresses of the enrolment calls: the scheme server's enrolment paths under Settings.ServerIP.
/// </summary>
public static class VisitorServiceRootUrl
{
    public static string EndpointBaseUrlEnv1 => Settings.ServerIP.TrimEnd('/') + "/enrolment";

    public static string EndpointBaseUrlMicrosoft => EndpointBaseUrlEnv1;

    public static string EndpointBaseUrlPrivate => EndpointBaseUrlEnv1;
}
