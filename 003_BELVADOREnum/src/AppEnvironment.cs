/*
 * Names the deployment environments; each Description attribute gives display text, such as "User
 * Acceptance Testing" for Uat.
 */
using System.ComponentModel;

namespace BELVADOR.Enum;

public enum AppEnvironment
{
    [Description("Development")]
    Development,

    [Description("Unit Test")]
    UnitTest,

    [Description("Testing")]
    Testing,

    [Description("User Acceptance Testing")]
    Uat,

    [Description("Production")]
    Production
}
