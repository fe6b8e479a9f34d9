/*
 * Defines CustomerV513 and NewCustomerV513, two SQLite row types with identical customer columns
 * and separate auto-incremented keys, plus a one-field class carrying a download path. Name,
 * mobile number and email address are held as hashed values, and the mobile number is also kept in
 * masked form.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{
    public class CustomerV513
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        /// <summary>
        /// A long, while memberId below is a string.
        /// </summary>
        public long memberSiteId { get; set; }
        public String memberId { get; set; }
        public String name { get; set; }
        public String hashedName { get; set; }
        public string legalName { get; set; }
        public string alternateName { get; set; }
        public string status { get; set; }
        public string hashedMobileNumber { get; set; }
        public string maskedMobileNumber { get; set; }
        public string hashedEmailAddress { get; set; }
        public string suburb { get; set; }
        public string abn { get; set; }
        public string groupType { get; set; }
        public string gstRegistered { get; set; }
        public string gstConcession { get; set; }
        public string paymentMethod { get; set; }
        /// <summary>
        /// Stored as text, so ordering or comparing rows by it compares strings, not dates.
        /// </summary>
        public string lastModifiedOrCreatedDate { get; set; }
        public string postcode { get; set; }
        public string friendlyName { get; set; }
    }


    /// <summary>
    /// Same columns as CustomerV513, but a separate class, so sqlite-net maps it to its own table.
    /// </summary>
    public class NewCustomerV513
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public long memberSiteId { get; set; }
        public String memberId { get; set; }
        public String name { get; set; }
        public String hashedName { get; set; }
        public string legalName { get; set; }
        public string alternateName { get; set; }
        public string status { get; set; }
        public string hashedMobileNumber { get; set; }
        public string maskedMobileNumber { get; set; }
        public string hashedEmailAddress { get; set; }
        public string suburb { get; set; }
        public string abn { get; set; }
        public string groupType { get; set; }
        public string gstRegistered { get; set; }
        public string gstConcession { get; set; }
        public string paymentMethod { get; set; }
        public string lastModifiedOrCreatedDate { get; set; }
        public string postcode { get; set; }
        public string friendlyName { get; set; }
    }

    /// <summary>
    /// Has no key attribute and carries only a path string.
    /// </summary>
    public class CustomerFileLocation
    {
        public string downloadPath { get; set; }
    }
}
