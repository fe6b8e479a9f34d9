/*
 * Names one print orientation; two instances are equal when Name matches ordinally and
 * case-sensitively, and a null argument returns false.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class PrintOrientation : IEquatable<PrintOrientation>
    {
        public PrintOrientation()
        {
        }

        public string Name { get; set; }

        public bool Equals(PrintOrientation other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Name.Equals(other.Name);
        }

    }
}
