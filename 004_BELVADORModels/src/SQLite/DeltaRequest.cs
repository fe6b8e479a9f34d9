/*
 * Carries a delta time as a string; no SQLite attributes are applied.
 */
using System;

namespace BELVADOR.Models.Sqlite
{
    public class DeltaRequest
    {
        public String deltaTime { get; set; }
    }
}
