/*
 * Names one cutter choice; two options are equal when their Name strings match exactly, and a null
 * argument compares as unequal.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class CutterOption : IEquatable<CutterOption>
    {
        public CutterOption()
        {
        }

        public string Name { get; set; }

        public bool Equals(CutterOption other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Name.Equals(other.Name);
        }

    }
}
