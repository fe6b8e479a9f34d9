/*
 * Names one payment method; EqualityComparer uses this Equals, so list searches match on an exact,
 * case-sensitive Name, and null never matches.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class PaymentMethod : IEquatable<PaymentMethod>
    {
        public PaymentMethod()
        {
        }

        public string Name { get; set; }

        public bool Equals(PaymentMethod other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Name.Equals(other.Name);
        }

    }

}
