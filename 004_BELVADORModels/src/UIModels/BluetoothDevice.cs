/*
 * Identifies a Bluetooth device by name; equality is an ordinal, case-sensitive match on Name, and
 * a null argument gives false.
 */
using System;

namespace BELVADOR.Models.UIModels
{
    public class BluetoothDevice : IEquatable<BluetoothDevice>
    {
        public BluetoothDevice()
        {
        }

        public string Name { get; set; }

        public bool Equals(BluetoothDevice other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Name.Equals(other.Name);
        }

    }
}
