namespace BELVADOR.Dtos.RequestDtos { }
namespace BELVADOR.Dtos.ResponseDtos { }
namespace BELVADOR.App { public class JsServices { } }
