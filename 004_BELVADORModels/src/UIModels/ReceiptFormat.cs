/*
 * Names one receipt format; equality compares Name exactly, so "A4" and "a4" differ, and a null
 * argument gives false.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class ReceiptFormat : IEquatable<ReceiptFormat>
    {
        public ReceiptFormat()
        {
        }

        public string Name { get; set; }

        public bool Equals(ReceiptFormat other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Name.Equals(other.Name);
        }

    }

}
