using BELVADOR.Enum;
using System;

namespace BELVADOR.Models
{
    /// <summary>
    /// Message to advise that the reference data has been updated
    /// </summary>
    public class ReferenceDataUpdated
    {
        /// <summary>
        /// Gets or sets the type of  reference data has been updated
        /// </summary>
        public BELVADOR.Enum.ReferenceDataType DataType { get; set; }

        public string TableName { get; set; }

        /// <summary>
        /// Gets or sets a display text for any error that occured during the update
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating reference data has been saved or not
        /// </summary>
        public bool Successful { get; set; }

        /// <summary>
        /// DataType, Successful and ErrorMessage are set here; TableName is not set and stays null
        /// unless assigned. ErrorMessage defaults to null when the update succeeds.
        /// </summary>
        public ReferenceDataUpdated(ReferenceDataType referenceDataType, bool success, string errorMessage = null)
        {
            DataType = referenceDataType;
            Successful = success;
            ErrorMessage = errorMessage;
        }
    }



}
