/*
 * Holds a service agreement in two shapes: ServiceAgreement is a flat SQLite row, and Agreement
 * nests customer, participant, fee and effective date objects. The row's memberId and memberNumber
 * sit where the nested customer has id and number. The nested dates are strings, while the row
 * uses DateTime plus a separate timezone column. No conversion between the two shapes is defined
 * here.
 */
using SQLite;
using System;

namespace BELVADOR.Models.Sqlite
{

    public class ServiceAgreement
    {
        [PrimaryKey, AutoIncrement]
        public long Id { get; set; }
        public string agreementId { get; set; }
        public string agreementNumber { get; set; }
        public string memberId { get; set; }
        public string memberNumber { get; set; }
        public string participantId { get; set; }
        public string participantNumber { get; set; }
        public string participantType { get; set; }
        public string participantName { get; set; }
        public double feeRate { get; set; }
        public string feeType { get; set; }
        /// <summary>
        /// DateTime carries no offset here, so the zone lives only in effectiveTimezone.
        /// </summary>
        public DateTime effectiveDateStart { get; set; }
        public DateTime effectiveDateEnd { get; set; }
        public string effectiveTimezone { get; set; }
        public string status { get; set; }
        public string description { get; set; }
    }

    public class Agreement
    {
        public String id { get; set; }
        public String agreementNumber { get; set; }
        public customer customer { get; set; }
        public participant participant { get; set; }
        public fee fee { get; set; }
        public effectiveDate effectiveDate { get; set; }
        public String status { get; set; }
        public String description { get; set; }
    }

    #region ServiceAgreement Sub Classes
    /// <summary>
    /// Has a siteNumber, which the flat row has no column for.
    /// </summary>
    public class customer
    {
        public string id { get; set; }
        public string number { get; set; }
        public string siteNumber { get; set; }
    }

    /// <summary>
    /// Has no id member, while ServiceAgreement has both participantId and participantNumber.
    /// </summary>
    public class participant
    {
        public string number { get; set; }
        public string siteNumber { get; set; }
        public string type { get; set; }
        public string name { get; set; }
    }

    public class fee
    {
        public double rate { get; set; }
        public string type { get; set; }
    }

    public class effectiveDate
    {
        /// <summary>
        /// Strings rather than DateTime, so any parsing and use of timezone is left to the code
        /// that reads them.
        /// </summary>
        public string start { get; set; }
        public string end { get; set; }
        public string timezone { get; set; }
    }
    #endregion
}
