using System.Collections.Generic;

namespace BELVADOR.Models.APIPayload
{
    /// <summary>
    /// One refund as posted (in an array) to "refund-transactions/"; property names are the JSON keys.
    /// </summary>
    public class RefundTransactionPayLoad
    {
        public string memberId { get; set; }
        public string memberSiteId { get; set; }
        public string memberAlias { get; set; }
        public string recipientId { get; set; }
        public string recipientSiteId { get; set; }
        public string recipientAlias { get; set; }
        public bool customerDeclaration { get; set; }
        public double materialTypeCount { get; set; }
        public List<customerSurvey> customerSurvey { get; set; }
        public List<loyaltyProgram> loyaltyPrograms { get; set; }
        public List<materialType> materialTypes { get; set; }
        public string refundPaymentType { get; set; }
        public string paymentMethod { get; set; }
        public double totalQuantity { get; set; }
        public string transactedBy { get; set; }
        public string transactedOn { get; set; }
        public string transactionId { get; set; }
        public int transactionCount { get; set; }
        public string photoIdType { get; set; }
        public string photoIdNumber { get; set; }
        public string photoIdName { get; set; }
        public string bagLabelId { get; set; }
        public string deviceId { get; set; }
        public string bagIssueType { get; set; }
        public string refundCRP { get; set; }
    }

    /// <summary>
    /// The payload from POS version 6.1.0 on: adds the transaction type and, when asked for, a service-fee agreement
    /// (left null otherwise).
    /// </summary>
    public class RefundTransactionPayLoadV6 : RefundTransactionPayLoad
    {
        public RefundTransactionPayLoadV6() { }

        public RefundTransactionPayLoadV6(bool withServiceFeeAgreement)
        {
            if (withServiceFeeAgreement)
                serviceFeeAgreement = new serviceFeeAgreement();
        }

        public string transactionType { get; set; }
        public serviceFeeAgreement serviceFeeAgreement { get; set; }
    }

    public class serviceFeeAgreement
    {
        public string id { get; set; }
        public string type { get; set; }
        public double fee { get; set; }
        /// <summary>Serialized as "Override"; the sender renames it to "override".</summary>
        public agreementOverride Override { get; set; } = new agreementOverride();
    }

    public class agreementOverride
    {
        public double rate { get; set; }
    }

    public class customerSurvey
    {
        public string surveyType { get; set; }
        public string value { get; set; }
    }

    public class loyaltyProgram
    {
        public string name { get; set; }
        public string number { get; set; }
    }

    public class materialType
    {
        public string materialTypeId { get; set; }
        public int quantity { get; set; }
        public double refundAmountPerUnit { get; set; }
        public double grossAmount { get; set; }
        public double taxableAmount { get; set; }
        public double gstAmount { get; set; }
    }

    /// <summary>
    /// Outcome of one refund post: the payload sent, the server's body and the error text when Result is false.
    /// </summary>
    public class RefundTransactionResult
    {
        public bool Result { get; set; }
        public string RequestPayload { get; set; }
        public string ResponsePayload { get; set; }
        public string ErrorMessage { get; set; }
    }
}
