namespace BELVADOR.App.Enrolment;

/// <summary>
/// The enrolment base addresses as DeviceRegistration61 names them (Constants.Constants.*, through its alias);
/// they are the ones of VisitorServiceRootUrl.
/// </summary>
public static class Constants
{
    public static string EndpointBaseUrlEnv1 => VisitorServiceRootUrl.EndpointBaseUrlEnv1;

    public static string EndpointBaseUrlMicrosoft => VisitorServiceRootUrl.EndpointBaseUrlMicrosoft;
}
