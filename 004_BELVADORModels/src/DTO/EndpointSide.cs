using System.Collections.Generic;

namespace BELVADOR.Dtos.ResponseDtos
{
    /// <summary>
    /// Answer to GetAllSystemParams: ErrMsg 1 when the device is known (the lists then replace the local tables of
    /// the same names), -1 when it is not.
    /// </summary>
    public class EndpointSide
    {
        public int? ErrMsg { get; set; }
        public List<Languages> Languages { get; set; } = new List<Languages>();
        public List<ImageProperties> ImageProperties { get; set; } = new List<ImageProperties>();
        public List<Banners> Banners { get; set; } = new List<Banners>();
        public List<Countries> Countries { get; set; } = new List<Countries>();
        public List<HtmlPages> HtmlPages { get; set; } = new List<HtmlPages>();
        public List<SurveyAnswers> SurveyAnswers { get; set; } = new List<SurveyAnswers>();
        public List<ScreenSurveyCriteria> ScreenSurveyCriteria { get; set; } = new List<ScreenSurveyCriteria>();
        public List<StandardTranslations> StandardTranslations { get; set; } = new List<StandardTranslations>();
        public List<SystemParams> SystemParams { get; set; } = new List<SystemParams>();
        public List<SurveyTranslations> SurveyTranslations { get; set; } = new List<SurveyTranslations>();
        public List<SurveyQuestions> SurveyQuestions { get; set; } = new List<SurveyQuestions>();
        public List<ThemeColors> ThemeColors { get; set; } = new List<ThemeColors>();
        public List<ThemeFiles> ThemeFiles { get; set; } = new List<ThemeFiles>();
    }

    /// <summary>
    /// A row of one of the endpoint-side tables: a named value (the tables are stored as they come).
    /// </summary>
    public class EndpointRow
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Languages : EndpointRow { }
    public class ImageProperties : EndpointRow { }
    public class Banners : EndpointRow { }
    public class Countries : EndpointRow { }
    public class HtmlPages : EndpointRow { }
    public class SurveyAnswers : EndpointRow { }
    public class ScreenSurveyCriteria : EndpointRow { }
    public class StandardTranslations : EndpointRow { }
    public class SystemParams : EndpointRow { }
    public class SurveyTranslations : EndpointRow { }
    public class SurveyQuestions : EndpointRow { }
    public class ThemeColors : EndpointRow { }
    public class ThemeFiles : EndpointRow { }

    /// <summary>
    /// The device as registered: the one row of the SystemSettings table, written at the end of the enrolment.
    /// </summary>
    public class SystemSettings
    {
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceType { get; set; }
        public string ContainerReturnPoint { get; set; }
        public string CollectionId { get; set; }
        public string DisplayName { get; set; }
        public string ServerUrl { get; set; }
        public string StandardCarouselDuration { get; set; }
        public System.DateTime RegisteredOn { get; set; }
    }
}
