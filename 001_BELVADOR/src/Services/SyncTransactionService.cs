/*
 * Records refund transactions as upload tasks in the local database, posts them to the refund
 * server and re-posts the ones still pending. CreateUploadTask turns the UI's materials, loyalty
 * programs and customer details into a JSON array payload through one of two payload builders,
 * stores the task as Inprogress and hands it to PostTransaction. PostTransaction posts the task
 * when the device is online and marks it Complete or Failed. SyncTransactions later re-posts tasks
 * that are Inprogress, Incomplete or Failed, and each successful live post starts that sweep.
 * Every post first logs in through ProcessLoginAsync and then sends with Settings.Token, which a
 * 403 reply clears. PostAgreement and ActivateBin follow the same login-then-send pattern for
 * other endpoints.
 */
using AsyncAwaitBestPractices;
using BELVADOR.App;
using BELVADOR.App.UI.Services;
using BELVADOR.Database;
using BELVADOR.DTO;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.APIPayload;
using BELVADOR.Models.SQLite.Other;
using BELVADOR.Models.UIModels;
using BELVADOR.Model.Network.Util;
using BELVADOR.Setting;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Headers;
using System.Text;

namespace BELVADOR.Services
{
    public static class SyncTransactionService
    {
        /// <summary>
        /// Prefix written into the failure log lines of the HTTP methods, so those entries name
        /// this service.
        /// </summary>
        private static string Title = "SyncTransactionService";

        /// <summary>
        /// Removes the given tasks on a thread-pool thread and returns at once without waiting, so
        /// callers must not expect the rows to be gone when this returns.
        /// </summary>
        public static void DeleteUploadedData(List<POSUploadTask> tasks)
        {
            try
            {
                Task.Run(() =>
                {
                    App.App.Database.DeleteUploadedTasks(tasks);
                });
            }
            catch (Exception err)
            {
                ServiceLocator.Logger.Error(err, "DeleteUploadedData failed");
                throw;
            }
        }

        /// <summary>
        /// SyncTransactions contains no await, so each call runs to completion on the calling
        /// thread before the next starts. The statuses are therefore swept strictly in this order:
        /// Inprogress, then Incomplete, then Failed.
        /// </summary>
        public async static Task SyncAllPendingTransactions()
        {
            SyncTransactions("Inprogress");
            SyncTransactions("Incomplete");
            SyncTransactions("Failed");
        }

        /// <summary>
        /// Re-posts every stored task of type Transaction with the given status, one at a time. A
        /// task that succeeds, or that the server reports as already registered, becomes Complete.
        /// A task that fails keeps its status and gets the error text, so a later sweep picks it up
        /// again.
        /// </summary>
        public async static void SyncTransactions(string status)
        {
            List<POSUploadTask> uploadTasks = App.App.Database.GetUploadTaskByStatusType(status, "Transaction");

            if (uploadTasks != null)
            {
                foreach (POSUploadTask item in uploadTasks)
                {
                    // Skips tasks created in the last three seconds. A task that CreateUploadTask
                    // has just stored is still being posted by PostTransaction, and this keeps the
                    // sweep from sending it a second time. For example, a task created at
                    // 10:00:00.0 and seen at 10:00:02.5 is skipped, but one seen at 10:00:03.5 is
                    // sent.
                    if (DateTime.Now.AddSeconds(-3.0) < item.CreatedTime)
                    {
                        ServiceLocator.Logger.Information("SyncTransactions: ignored transaction for {itemReference} with {status}", item.Reference, status);
                        continue;
                    }

                    ServiceLocator.Logger.Information("SyncTransactions: will sync transaction {itemReference}", item.Reference);

                    // The server is posted a JSON array. The payload builders already produce one,
                    // but a stored payload that is a bare object is wrapped here before sending
                    // and before it is saved back with the task.
                    if (!item.RequestPayload.StartsWith("["))
                    {
                        item.RequestPayload = "[" + item.RequestPayload + "]";
                    }

                    string errorText = string.Empty;

                    // Blocks on the post, so the items go out in sequence and each database update
                    // happens before the next item starts. The errorText argument is only passed
                    // through.
                    RefundTransactionResult response = Task.Run(async () => await PostRefundTransactionRequest(item.RequestPayload, errorText)).Result;
                    if (response.Result == true)
                    {
                        item.Status = "Complete";
                        item.RunTime = DateTime.Now;
                        App.App.Database.UpdatePOSUploadTask(item);
                        continue;
                    }

                    // Posting the same transaction twice makes the server answer with this
                    // message. That means the first post was recorded, so the task is closed as
                    // Complete and not retried. The comparison ignores case. Failure results built
                    // without a server body carry an empty ResponsePayload, so they never match
                    // this text.
                    if (response.ResponsePayload!.ToLower().Contains("is already registered and can not be duplicated".ToLower()))
                    {
                        item.Status = "Complete";
                        item.RunTime = DateTime.Now;
                        App.App.Database.UpdatePOSUploadTask(item);
                        continue;
                    }

                    // Status is left unchanged here, which keeps the task in its current bucket
                    // for the next sweep. Only the error text and run time are recorded.
                    item.ResponsePayload = response.ErrorMessage;
                    item.RunTime = DateTime.Now;
                    App.App.Database.UpdatePOSUploadTask(item);
                    ServiceLocator.Logger.Information(response.ErrorMessage!);
                    ServiceLocator.Logger.Information(item.ResponsePayload.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the refund payload from the UI state, stores it as an Inprogress upload task and
        /// posts it at once. Any exception, including one from a payload builder, is logged and
        /// sets Settings.LastUploadedTransactionId to "Failed" instead of reaching the caller.
        /// </summary>
        public async static Task CreateUploadTask(
            string transactionType,
            List<UITransactionMaterial> uiTransactionMaterials,
            PayMethod payMethod,
            MemberOrNonMember memberNonMember,
            bool statDacCompleted,
            string transactionId,
            double totalQuantity,
            double totalMaterialTypes,
            List<RefundTransactionEntryLoyaltyProgram> uiLoyaltyPrograms,
            string verificationType,
            string verificationId,
            string verificationName,
            string consumerId,
            string bagIssueType,
            bool GSTApplicable,
            string refundCRP,
            string bagLabelId,
            string consumerPostcode,
            string consumerSchemeID,
            string recipientId,
            string Agreementid,
            string AgreementType,
            double AgreementFee,
            double AgreementOverride)
        {
            try
            {
                List<materialType> materialTypes = new List<materialType>();
                // Only enabled materials with a positive quantity are sent; the rest are dropped
                // from the payload.
                foreach (UITransactionMaterial uiTransactionMaterial in uiTransactionMaterials)
                {
                    if (uiTransactionMaterial.Enabled && uiTransactionMaterial.Quantity > 0)
                    {
                        double num = 0.0;
                        double num2 = uiTransactionMaterial.RefundAmount;
                        // With GST the gross refund is split into a taxable part and a GST part.
                        // The taxable part is gross / 1.1 and the GST part is the remainder, each
                        // rounded to 2 places. For example, a gross of 2.20 gives a taxable amount
                        // of 2.00 and a GST amount of 0.20. Without GST the whole gross is taxable
                        // and the GST is 0.
                        if (GSTApplicable)
                        {
                            num = Math.Round(uiTransactionMaterial.RefundAmount - uiTransactionMaterial.RefundAmount / 1.1, 2);
                            num2 = Math.Round(uiTransactionMaterial.RefundAmount / 1.1, 2);
                        }
                        else
                        {
                            num = 0.0;
                            num2 = uiTransactionMaterial.RefundAmount;
                        }

                        materialTypes.Add(new materialType
                        {
                            materialTypeId = uiTransactionMaterial.MaterialTypeId,
                            quantity = uiTransactionMaterial.Quantity,
                            refundAmountPerUnit = uiTransactionMaterial.UnitRefundAmount,
                            grossAmount = Math.Round(uiTransactionMaterial.RefundAmount, 2),
                            taxableAmount = num2,
                            gstAmount = num
                        });
                    }
                }

                List<loyaltyProgram> loyaltyPrograms = new List<loyaltyProgram>();

                foreach (var uiLoyaltyProgram in uiLoyaltyPrograms)
                {
                    ServiceLocator.Logger.Information("CreateUploadTask : loyalty program");
                    loyaltyPrograms.Add(new loyaltyProgram
                    {
                        name = uiLoyaltyProgram.Name,
                        number = uiLoyaltyProgram.Number
                    });
                }

                // Empty strings become null so the serialized payload carries null for these
                // fields rather than "".
                if (consumerPostcode == string.Empty)
                {
                    consumerPostcode = null;
                }

                if (consumerId == string.Empty)
                {
                    consumerId = null;
                }     

                if (bagIssueType == string.Empty)
                {
                    bagIssueType = null;
                }      

                // Without an ID number the photo ID type and name are dropped as well. The payload
                // builders then turn all three empty values into null, so a partial photo ID is
                // never sent.
                if (verificationId == string.Empty)
                {
                    verificationType = string.Empty;
                }

                if (verificationId == string.Empty)
                {
                    verificationName = string.Empty; ;
                }

                List<customerSurvey> customerSurveys = new List<customerSurvey>();

                // A postcode survey entry is added only when a postcode was given. Otherwise
                // customerSurvey is sent as an empty list.
                if (consumerPostcode != null)
                {
                    customerSurveys.Add(new customerSurvey
                    {
                        surveyType = "POSTCODE",
                        value = consumerPostcode
                    });
                }

                string paymentmethod = "CASH";
                string refundPaymentType = "SCHEME_PAID";
                var payload = new RefundTransactionPayLoad();
                // Maps the pay method to the server's payment method and who pays. CASH sends CASH
                // and CRP_PAID. VOUCHER sends the configured voucher text upper-cased, also with
                // CRP_PAID. Any other method sends SCHEME and SCHEME_PAID. Every branch overwrites
                // the defaults set just above.
                switch (payMethod)
                {
                    case PayMethod.CASH:
                        paymentmethod = "CASH";
                        refundPaymentType = "CRP_PAID";
                        break;

                    case PayMethod.VOUCHER:
                        paymentmethod = Settings.VoucherPaymentText.ToUpper();
                        refundPaymentType = "CRP_PAID";
                        break;

                    default:
                        paymentmethod = "SCHEME";
                        refundPaymentType = "SCHEME_PAID";
                        break;
                }

                // A scheme-paid refund to a non-member is sent as a member transaction. The
                // recipient becomes the member, the recipient field is cleared and the member
                // payload builder is used. So for this case recipientId must name a stored
                // customer.
                if (memberNonMember == MemberOrNonMember.No && refundPaymentType == "SCHEME_PAID")
                {
                    consumerId = recipientId;
                    recipientId = null;
                    memberNonMember = MemberOrNonMember.Yes;
                }

                string payloadlist = string.Empty;
                switch (memberNonMember)
                {
                    case MemberOrNonMember.Yes:
                        payloadlist = GetMemberPayloadList(transactionType, materialTypes, statDacCompleted, transactionId, totalQuantity, totalMaterialTypes, loyaltyPrograms, verificationType, verificationId, verificationName, consumerId, bagIssueType, GSTApplicable, refundCRP, bagLabelId, paymentmethod, customerSurveys, recipientId, refundPaymentType, Agreementid, AgreementType, AgreementFee, AgreementOverride);
                        break;
                    case MemberOrNonMember.No:
                        payloadlist = GetNonMemberPayload(transactionType, materialTypes, statDacCompleted, transactionId, totalQuantity, totalMaterialTypes, loyaltyPrograms, verificationType, verificationId, verificationName, consumerId, bagIssueType, refundCRP, bagLabelId, paymentmethod, customerSurveys, refundPaymentType);
                        break;
                }
                
                var tmpPayload = payloadlist;

                // The log copy has the photo ID number and name masked, while the stored and
                // posted payload keeps them. Empty values are skipped because string.Replace
                // throws when the value to find is empty.
                if (verificationId != "")
                {
                    tmpPayload = tmpPayload.Replace(verificationId, "**********");
                }

                if (verificationName != "")
                {
                    tmpPayload = tmpPayload.Replace(verificationName, "**********");
                }

                ServiceLocator.Logger.Information("Refund Payload : " + tmpPayload);

                // The task is saved before the post so that it survives a failed or interrupted
                // post. Type "Transaction" and the status are what SyncTransactions filters on,
                // and Reference holds the transaction ID for its log lines.
                POSUploadTask item = new POSUploadTask
                {
                    CreatedTime = DateTime.Now,
                    ReportDate = DateTime.Now.Date,
                    DueTime = DateTime.Now.AddMinutes(10.0),
                    Status = "Inprogress",
                    Type = "Transaction",
                    RunTime = DateTime.Now,
                    Reference = transactionId,
                    RequestPayload = payloadlist,
                    ResponsePayload = string.Empty
                };
                App.App.Database.AddUploadTask(item);
                await PostTransaction(item, transactionId, payloadlist).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception err)
            {
                ServiceLocator.Logger.Error(err, "Update step 6 Failed");
                Settings.LastUploadedTransactionId = "Failed";
            }
        }

        /// <summary>
        /// Sends one stored task and records the outcome on it and in
        /// Settings.LastUploadedTransactionId. A success stores the upper-cased transaction ID, and
        /// a failure stores "Failed". On success it also starts a background sweep of pending
        /// tasks.
        /// </summary>
        private async static Task PostTransaction(POSUploadTask uploadTask, string transactionId, string payLoad)
        {
            string text = string.Empty;
            // Rewrites the serialized service fee agreement before sending. Every "Override" key
            // becomes "override", and when the payload also contains TOTAL and rate, every "rate"
            // key becomes "total". Each Replace acts on the whole string, not just the agreement
            // object. The rewritten text is saved back on the task so that later retries send the
            // same form.
            if (payLoad.Contains("Override"))
            {
                payLoad = payLoad.Replace("Override", "override");
                if (payLoad.Contains("TOTAL") && payLoad.Contains("rate"))
                {
                    payLoad = payLoad.Replace("\"rate\"", "\"total\"");
                }
                uploadTask.RequestPayload = payLoad;
            }

            RefundTransactionResult response;

            // When there is no internet access, or offline mode is simulated, no request is made.
            // A failed result is used instead, so the task is stored as Failed and waits for a
            // later sweep.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && Settings.SimulateOffline == false)
            {
                ServiceLocator.Logger.Information("CreateUploadTask : PostRefundTransactionRequest");
                response = await PostRefundTransactionRequest(payLoad, text).ConfigureAwait(continueOnCapturedContext: false);
            }
            else
            {
                ServiceLocator.Logger.Information("[FTL] Refund Transaction step 6 Failed - NO INTERNET ACCESS");
                response = new RefundTransactionResult
                {
                    Result = false
                };
            }

            if (response.Result == true)
            {
                uploadTask.Status = "Complete";
                Settings.LastUploadedTransactionId = transactionId.ToUpper().ToString();

                uploadTask.ResponsePayload = text;
                App.App.Database.UpdatePOSUploadTask(uploadTask);
                ServiceLocator.Logger.Information("Update step 6 Successful");
                // Runs the sweep on a thread-pool thread and does not wait for it. Any exception
                // goes to SafeFireAndForget rather than to this method.
                Task.Run(() => SyncAllPendingTransactions()).SafeFireAndForget();
            }
            else
            {
                uploadTask.Status = "Failed";
                Settings.LastUploadedTransactionId = "Failed";
                uploadTask.ResponsePayload = text;                
                App.App.Database.UpdatePOSUploadTask(uploadTask);
                ServiceLocator.Logger.Information("Update step 6 Failed");
                ServiceLocator.Logger.Information(response.ResponsePayload);
            }

            ServiceLocator.Logger.Information("Update step 6 Result : " + (response.Result ? "Complete" : "Incomplete"));
        }

        /// <summary>
        /// Serializes a member transaction as a one-element JSON array. Servers at POS version
        /// 6.1.0 or later get the V6 payload, which adds the transaction type and a service fee
        /// agreement. Older ones get the plain payload. The customer record is read without a null
        /// check, so consumerId must match a stored customer. Otherwise the call throws, and the
        /// exception is logged and rethrown.
        /// </summary>
        private static string GetMemberPayloadList(
            string transactionType,
            List<materialType> materialTypes,
            bool statDacCompleted,
            string transactionId,
            double totalQuantity,
            double totalMaterialTypes,
            List<loyaltyProgram> loyaltyPrograms,
            string verificationType,
            string verificationId,
            string verificationName,
            string consumerId,
            string bagIssueType,
            bool GSTApplicable,
            string refundCRP,
            string bagLabelId,
            string paymentmethod,
            List<customerSurvey> customerSurvey,
            string recipientId,
            string refundPaymentType,
            string Agreementid,
            string AgreementType,
            double AgreementFee,
            double AgreementOverride)
        {
            try
            {
                var customer = App.App.Database.GetCustomer(consumerId);
                var Recipient = App.App.Database.GetCustomer(recipientId);
                string? recipientSiteId;
                // The recipient's site ID is sent only when the recipient is a stored customer;
                // otherwise it goes as null.
                if (Recipient != null)
                {
                    recipientSiteId = Recipient.memberSiteId.ToString();
                }
                else
                {
                    recipientSiteId = null;

                }
                // VersionValue("6.1.0") is 6100, so a POSVersion of "6.1.0" or "6.2.0" takes the
                // V6 branch. A version that does not parse, such as "6.1", gives 0 and falls
                // through to the plain payload.
                if (VersionValue(Settings.POSVersion) >= VersionValue("6.1.0"))
                {
                    // The agreement flag given to the V6 constructor is true only for
                    // CLICK_AND_COLLECT transactions that carry an agreement ID.
                    var serviceFeeAgreement = transactionType == "CLICK_AND_COLLECT" && Agreementid != string.Empty ? true : false;
                    var payload6 = new RefundTransactionPayLoadV6(serviceFeeAgreement)
                    {
                        transactionType = transactionType,
                        memberId = consumerId,
                        memberSiteId = customer.memberSiteId.ToString(),
                        memberAlias = null,
                        recipientId = (recipientId == string.Empty ? null : recipientId),
                        recipientSiteId = recipientSiteId,
                        recipientAlias = null,
                        customerDeclaration = statDacCompleted,
                        materialTypeCount = totalMaterialTypes,
                        customerSurvey = customerSurvey,
                        loyaltyPrograms = loyaltyPrograms,
                        materialTypes = materialTypes,
                        refundPaymentType = refundPaymentType,
                        paymentMethod = paymentmethod,
                        totalQuantity = totalQuantity,
                        transactedBy = Settings.CurrentEmployeeId,
                        transactedOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                        transactionId = transactionId.ToUpper().ToString(),
                        transactionCount = 1,
                        photoIdType = (verificationType == string.Empty ? null : verificationType),
                        photoIdNumber = (verificationId == string.Empty ? null : verificationId),
                        photoIdName = (verificationName == string.Empty ? null : verificationName),
                        bagLabelId = (bagLabelId != "" ? bagLabelId : null),
                        deviceId = Settings.POSID,
                        bagIssueType = bagIssueType,
                        refundCRP = refundCRP
                    };
                    // The agreement's ID, type, fee and override rate are filled in only when an
                    // agreement ID was given.
                    if (Agreementid != string.Empty)
                    {
                        payload6.serviceFeeAgreement.id = Agreementid;
                        payload6.serviceFeeAgreement.type = AgreementType;
                        payload6.serviceFeeAgreement.fee = AgreementFee;
                        payload6.serviceFeeAgreement.Override.rate = AgreementOverride;
                    }
                    // The result is wrapped in brackets because the refund endpoint takes an array
                    // of transactions, here always of one.
                    return "[" + JsonConvert.SerializeObject(payload6) + "]";
                }

                // Same fields as the V6 payload except transactionType and the service fee
                // agreement. transactedOn is UTC time formatted without a zone suffix.
                var payload = new RefundTransactionPayLoad()
                {
                    memberId = consumerId,
                    memberSiteId = customer.memberSiteId.ToString(),
                    memberAlias = null,
                    recipientId = (recipientId == string.Empty ? null : recipientId),
                    recipientSiteId = recipientSiteId,
                    recipientAlias = null,
                    customerDeclaration = statDacCompleted,
                    materialTypeCount = totalMaterialTypes,
                    customerSurvey = customerSurvey,
                    loyaltyPrograms = loyaltyPrograms,
                    materialTypes = materialTypes,
                    refundPaymentType = refundPaymentType,
                    paymentMethod = paymentmethod,
                    totalQuantity = totalQuantity,
                    transactedBy = Settings.CurrentEmployeeId,
                    transactedOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                    transactionId = transactionId.ToUpper().ToString(),
                    transactionCount = 1,
                    photoIdType = (verificationType == string.Empty ? null : verificationType),
                    photoIdNumber = (verificationId == string.Empty ? null : verificationId),
                    photoIdName = (verificationName == string.Empty ? null : verificationName),
                    bagLabelId = (bagLabelId != "" ? bagLabelId : null),
                    deviceId = Settings.POSID,
                    bagIssueType = bagIssueType,
                    refundCRP = refundCRP
                };

                return "[" + JsonConvert.SerializeObject(payload) + "]";
            }
            catch (Exception err)
            {
                ServiceLocator.Logger.Error(err, "");
                throw;
            }
        }

        /// <summary>
        /// Serializes a non-member transaction as a one-element JSON array. Member, recipient, bag
        /// label and bag issue fields are always sent as null, whatever values are passed in.
        /// </summary>
        private static string GetNonMemberPayload(string transactionType, List<materialType> materialTypes, bool statDacCompleted, string transactionId, double totalQuantity, double totalMaterialTypes, List<loyaltyProgram> loyaltyPrograms, string verificationType, string verificationId, string verificationName, string consumerId, string bagIssueType, string refundCRP, string bagLabelId, string paymentmethod, List<customerSurvey> customerSurvey, string refundPaymentType)
        {
            try
            {
                var payload = new RefundTransactionPayLoad()
                {
                    memberId = null,
                    memberSiteId = null,
                    memberAlias = null,
                    recipientId = null,
                    recipientSiteId = null,
                    recipientAlias = null,
                    customerDeclaration = statDacCompleted,
                    materialTypeCount = totalMaterialTypes,
                    customerSurvey = customerSurvey,
                    loyaltyPrograms = loyaltyPrograms,
                    materialTypes = materialTypes,
                    refundPaymentType = refundPaymentType,
                    paymentMethod = paymentmethod,
                    totalQuantity = totalQuantity,
                    transactedBy = Settings.CurrentEmployeeId,
                    transactedOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss"),
                    transactionId = transactionId.ToUpper().ToString(),
                    transactionCount = 1,
                    photoIdType = (verificationType == string.Empty ? null : verificationType),
                    photoIdNumber = (verificationId == string.Empty ? null : verificationId),
                    photoIdName = (verificationName == string.Empty ? null : verificationName),
                    bagLabelId = null,
                    deviceId = Settings.POSID,
                    bagIssueType = null,
                    refundCRP = refundCRP
                };

                return "[" + JsonConvert.SerializeObject(payload) + "]";
            }
            catch (Exception err)
            {
                ServiceLocator.Logger.Error(err, "");
                throw;
            }
        }

        /// <summary>
        /// Turns a three-part dotted version into one comparable number: major × 1000 + minor × 100
        /// + patch. For example, "6.1.0" gives 6000 + 100 + 0 = 6100. Any other number of parts
        /// gives 0, and a part that is not an integer is logged and also gives 0, so such versions
        /// sort below every real one.
        /// </summary>
        public static int VersionValue(string VersionString)
        {
            try
            {
                string[] parts = VersionString.Split('.');

                if (parts.Length == 3)
                {
                    return Int32.Parse(parts[0]) * 1000 + Int32.Parse(parts[1]) * 100 + Int32.Parse(parts[2]);
                }
                return 0;
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "VersionValue method failed");
                return 0;
            }
        }
        /// <summary>
        /// Logs in, then posts the JSON array to the refund-transactions endpoint. An HTTP 200
        /// whose body is exactly "[]" counts as success. Any other 200 body is read as a list of
        /// errors, and the first error's cause becomes the message. Failures come back as a result
        /// with Result false rather than as exceptions.
        /// </summary>
        public async static Task<RefundTransactionResult> PostRefundTransactionRequest(string jsonData, string errorText)
        {
            HttpClient client = HttpClientFactory.GetPinnedHttpClient();
            HttpResponseMessage serverRes = new HttpResponseMessage();
            try
            {
                ServiceLocator.Logger.Information("PostRefundTransactionRequest : attempting login");
                var loginStatus = await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(continueOnCapturedContext: false);
                // A login reply of "Invalid credentials", in any letter case, turns refunds off in
                // Settings and stops before sending. Any other login reply turns them back on.
                if (loginStatus.ToLower() == "Invalid credentials".ToLower())
                {
                    Settings.RefundsEnabled = false;
                    ServiceLocator.Logger.Information("Invalid credentials : refunds disabled");
                    return new RefundTransactionResult
                    {
                        Result = false,
                        ErrorMessage = "Invalid credentials",
                        RequestPayload = jsonData,
                        ResponsePayload = ""
                    };
                }

                ServiceLocator.Logger.Information("PostRefundTransactionRequest : login successful");
                Settings.RefundsEnabled = true;
                var BaseUrl = Settings.ServerIP + "refund-transactions/";
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, BaseUrl);

                // The token is set on the client's default headers, so it applies to every later
                // request sent through this client object.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);
                ServiceLocator.Logger.Information("PostRefundTransactionRequest : " + BaseUrl);

                StringContent content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                message.Content = content;

                ServiceLocator.Logger.Information("PostRefundTransactionRequest : sending request with payload");

                serverRes = await client.SendAsync(message).ConfigureAwait(continueOnCapturedContext: false);            
                ServiceLocator.Logger.Information("PostRefundTransactionRequest : request received");

                if (serverRes != null && serverRes.StatusCode == HttpStatusCode.OK)
                {
                    
                    string a = await serverRes.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    // The server answers a fully accepted batch with an empty array. Anything else
                    // lists the rejected entries, and only the first entry's cause is reported.
                    if (a != "[]")
                    {
                        List<RefundApiResponse> source = JsonConvert.DeserializeObject<List<RefundApiResponse>>(a);
                        errorText = source.First().cause;
                        ServiceLocator.Logger.Error(Title + "," + Settings.CurrentEmployeeName + ",Send Transaction failed");
                        serverRes.Dispose();
                        ServiceLocator.Logger.Information(a);

                        return new RefundTransactionResult
                        {
                            Result = false,
                            ErrorMessage = errorText,
                            RequestPayload = jsonData,
                            ResponsePayload = a
                        };
                    }
                    ServiceLocator.Logger.Information("PostRefundTransactionRequest successful");
                    return new RefundTransactionResult
                    {
                        Result = true,
                        ErrorMessage = "Success",
                        RequestPayload = jsonData,
                        ResponsePayload = a
                    };
                }

                // A 403 reply clears the stored token.
                if (serverRes.StatusCode == HttpStatusCode.Forbidden)
                {
                    Settings.Token = string.Empty;
                }

                errorText = "Fatal Error";
                ServiceLocator.Logger.Error(Title + "," + Settings.CurrentEmployeeName + ",Send Transaction failed");
                serverRes.Dispose();

                // For a non-200 reply the message is the response's ToString text, which includes
                // the status code. ResponsePayload is empty, so SyncTransactions never treats this
                // case as a duplicate.
                return new RefundTransactionResult
                {
                    Result = false,
                    ErrorMessage = serverRes!.ToString(),
                    RequestPayload = jsonData,
                    ResponsePayload = ""
                };
            }
            catch (Exception ex)
            {
                // A failure from login, the send, or reading or parsing the body is logged and
                // reported as "Invalid server result".
                errorText = "Invalid server result";
                ServiceLocator.Logger.Error(ex, "Fatal Login Error");
                return new RefundTransactionResult
                {
                    Result = false,
                    ErrorMessage = errorText,
                    RequestPayload = jsonData,
                    ResponsePayload = ""
                };
            }
        }

        /// <summary>
        /// Returns the login reply text from HttpClientUtil as it is. PostRefundTransactionRequest
        /// compares that text against "Invalid credentials".
        /// </summary>
        public static async Task<string> ProcessLoginAsync(string username, string password)
        {
            return await HttpClientUtil.ProcessLoginAsync(username, password, false).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts an agreement JSON body to the agreements endpoint, with Settings.MultiSchemeId put
        /// into the path. The login reply is not checked. It returns true only for an HTTP 200
        /// whose body is exactly "[]". Any other reply, or an exception, gives false, and the
        /// exception is logged.
        /// </summary>
        public async static Task<bool> PostAgreement(string jsonData)
        {
            HttpClient client = HttpClientFactory.GetPinnedHttpClient();
            HttpResponseMessage serverRes = new HttpResponseMessage();
            try
            {
                await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(continueOnCapturedContext: false);
                string requestUri = "https://api.refundscheme.example/posapi/agreements/{multiSchemeId}/agreement";
                requestUri = requestUri.Replace("{multiSchemeId}", Settings.MultiSchemeId);
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, requestUri);

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);

                StringContent content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                message.Content = content;

                serverRes = await client.SendAsync(message).ConfigureAwait(continueOnCapturedContext: false);
                if (serverRes != null && serverRes.StatusCode == HttpStatusCode.OK)
                {
                    var res = await serverRes.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (res != "[]")
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Fatal Login Error");
                return false;
            }
        }

        /// <summary>
        /// Sends a PATCH to activate a bin, with Settings.ContainerReturnPoint and binId put into
        /// the path. As with the other posts, only an HTTP 200 with body "[]" returns true. A
        /// non-empty body is logged and gives false. Exceptions give false without being logged.
        /// </summary>
        public async static Task<bool> ActivateBin(string crpId, string binId)
        {
            HttpClient client = HttpClientFactory.GetPinnedHttpClient();
            HttpResponseMessage serverRes = new HttpResponseMessage();
            try
            {
                await ProcessLoginAsync(Settings.POSID, Settings.Secret).ConfigureAwait(continueOnCapturedContext: false);
                string requestUri = Settings.ServerIP + "/pos/v2/{crpId}/bins/{binId}/activate";
                requestUri = requestUri.Replace("{crpId}", Settings.ContainerReturnPoint);
                requestUri = requestUri.Replace("{binId}", binId);
                HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Patch, requestUri);

                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Settings.Token);

                StringContent content = new StringContent("jsonData", Encoding.UTF8, "application/json");
                message.Content = content;
                serverRes = await client.SendAsync(message).ConfigureAwait(continueOnCapturedContext: false);
                if (serverRes != null && serverRes.StatusCode == HttpStatusCode.OK)
                {
                    string a = await serverRes.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                    if (a != "[]")
                    {
                        serverRes.Dispose();
                        ServiceLocator.Logger.Information(a);
                        return false;
                    }
                    return true;
                }
                else
                {
                    ServiceLocator.Logger.Error(Title + "," + Settings.CurrentEmployeeName + ",Send Transaction failed");
                    serverRes.Dispose();
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
