/*
 * Builds and prints the refund receipt for the current counter transaction, and can print the last
 * one again. PrintReceipt finds the container return point whose name ends the selected label and
 * sorts the customer's GST status into one of four cases, which set the GST amount and the
 * document title. It then picks a payment type and fills a print job and its extension. Copies of
 * both are saved for Reprint, printing starts without being awaited, and then ProcessComplete is
 * awaited and Done is called. The printingNow flag is set while PrintReceipt runs and is cleared
 * on both success and failure.
 */
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using BELVADOR.Database;
using BELVADOR.Setting;
using BELVADOR.App.UI.Services;
using Microsoft.Maui.Platform;
using AsyncAwaitBestPractices;
namespace BELVADOR.ViewModels
{
    public partial class CounterViewModel : BaseViewModel
    {
        public delegate void RefreshRequestedEventHandler(object source, EventArgs args);

        private async Task PrintReceipt()
        {
            try
            {
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                Services.ServiceLocator.Logger.Information("************* Refund Start ****************************************");

                CalculatePOSServiceFee();

                // Set before any further work; it is cleared just before Done on success and again
                // in the catch block.
                printingNow = true;

                Disbalepaymentsbtn();

                Settings.DonePressRequired = true;
                Settings.DonePressChecked = false;

                // Counts the entries before the first one where the selected label ends with the
                // separator plus its name. For participants A, B and C and a label ending in
                // separator plus "B", pos is 1.
                int pos = 0;
                Participants = GetContainerReturnPoints();

                foreach (ContainerReturnPoint62 o in Participants)
                {
                    if (SelectedCRP.EndsWith(SelectedCrpSeperator + o.name))
                    {
                        break;
                    }
                    pos++;
                }

                // With no match pos equals the count, so the first return point is used instead.
                // An empty list makes the Participants[pos] lookup below throw, and the catch logs
                // and rethrows it.
                if (pos == Participants.Count)
                {
                    pos = 0;
                }




                Services.ServiceLocator.Logger.Information("SelectedCRP = {SelectedCRP}, pos = {pos}, name = {name}, id = {id}", SelectedCRP, pos, Participants[pos].name, Participants[pos].id);

                //Get The term. 
                string saveDocName = "TRANSACTION RECEIPT";
                // This default stays only when the customer is neither GST registered nor has a
                // concession.
                string toCheck = "NotGSTRegistered";

                if (this.gstRegistered && this.gstConcession)
                {
                    toCheck = "Charity";
                }

                if (this.gstRegistered && !this.gstConcession)
                {
                    toCheck = "GSTRegistered";
                }

                if (!this.gstRegistered &&  this.gstConcession)
                {
                    toCheck = "CharityNotGSTRegistered";
                }

                // The two GST cases use total minus total / 1.1, which is one eleventh of a
                // GST-inclusive total. For a 22.00 refund that is 22.00 - 20.00 = 2.00.
                // NotGSTRegistered and GSTRegistered compute the same values and differ only in
                // ShowName and ShowGST below.
                switch (toCheck)
                {


                    case "NotGSTRegistered":
                        GSTAmount = Math.Round(this.GetRefundTotal() - (this.GetRefundTotal() / 1.1), 2);
                        _GSTApplicable = true;
                        saveDocName = "TRANSACTION RECEIPT";
                        break;

                    case "Charity":
                        GSTAmount = 0;
                        _GSTApplicable = false;
                        saveDocName = "TAX INVOICE";
                        break;

                    case "CharityNotGSTRegistered":
                        GSTAmount = 0;
                        _GSTApplicable = false;
                        saveDocName = "INVOICE";
                        break;

                    case "GSTRegistered":
                        GSTAmount = Math.Round(this.GetRefundTotal() - (this.GetRefundTotal() / 1.1), 2);
                        _GSTApplicable = true;
                        saveDocName = "TRANSACTION RECEIPT";
                        break;
                }


                if (SchemeEntrytxt.StartsWith(BELVADOR.Setting.Settings.MemberStartingChar))
                {
                    SchemeEntrytxt = SchemeEntrytxt;
                }

                // Adds the member prefix to a scheme id typed without it, so "123" gets the
                // configured starting character in front. An empty entry is left empty.
                if (SchemeEntrytxt != string.Empty && !SchemeEntrytxt.StartsWith(BELVADOR.Setting.Settings.MemberStartingChar))
                {
                    SchemeEntrytxt = BELVADOR.Setting.Settings.MemberStartingChar+SchemeEntrytxt;
                }


                string paymentType = "Cash";

                // Later checks overwrite earlier ones, so if several options are selected the last
                // matching one wins. Without a scheme id, EFT and group selections leave the
                // default "Cash".
                if (SchemeEntrytxt == string.Empty)
                {
                    if (CashRefundSelected) { paymentType = "Cash"; }
                    if (OtherPaymentSelected) { paymentType = Settings.VoucherPaymentText; }
                    if (DonationRefundSelected) { paymentType = "Scheme"; }
                }
                else
                {
                    if (CashRefundSelected) { paymentType = "Cash"; }
                    if (OtherPaymentSelected) { paymentType = Settings.VoucherPaymentText; }
                    if (EFTRefundSelected) { paymentType = "Scheme"; }
                    if (GroupRefundSelected) { paymentType = "Scheme"; }
                    if (DonationRefundSelected) { paymentType = "Scheme"; }
                }



                // Only ReturnDropOffBag mode prints the configured number of receipts; other modes
                // print one. SchemeId falls back to SchemeEntrytxt2 when no scheme id was entered.
                // Name and GST are shown for every status except NotGSTRegistered.
                ReceiptPrintJob printerJob = new ReceiptPrintJob
                {
                    InvoiceId = InvoiceId,
                    InvoiceDate = FormatDate(DateTime.Now, "dd-MMM-yyyy"),
                    InvoiceTime = DateTime.Now.ToString("HH:mm:ss"),
                    PaymentType = paymentType,
                      Copies = CounterBagDropMode == CounterMode.ReturnDropOffBag ? Settings.NumberOfReceipts : 1,
                    ContainerReturnPoint = Participants[pos],
                    SchemeId = SchemeEntrytxt != string.Empty ? SchemeEntrytxt : SchemeEntrytxt2,
                    ReceiptMessage = Settings.ReceiptMessage,
                    UITransactionMaterials = UITransactionMaterials,
                    CutterOption = Settings.CutterOption,



                    CustomerType = CustomerType,

                    CustomerName = CustomerName,
                    CustomerABN = CustomerABN,

                    ShowName = toCheck == "GSTRegistered" || toCheck == "Charity" || toCheck == "CharityNotGSTRegistered",
                    ShowGST = toCheck == "GSTRegistered" || toCheck == "Charity" || toCheck == "CharityNotGSTRegistered",

                    GSTAmount = this.GSTAmount,




                    RecipientId = SchemeEntrytxt2,

                    RecipientName = CharityName,

                    DocumentName = saveDocName,
                };







                // Holds the agreement details printed with the receipt. The override rate and
                // override total are always zero here.
                ReceiptPrintJobExtension printerJobExtention = new ReceiptPrintJobExtension
                {
                    InvoiceId = InvoiceId,
                    AgreementId = AgreementIdSaved,
                    TransactionType = TransactionType,
                    AgreementType = AgreementType,
                    AgreementFee = AgreementFeeTotal,
                    OverrideRate = 0,
                    OverideTotal = 0,
                    AgreementInPlace = AgreementInPlace,
                    ThirdParty = ThirdParty,
                    DiscountApplied = DiscountApplied,
                    GSTConcession = GSTConcession
                };

                // Copies are stored before printing starts, so Reprint has the job even while the
                // first print is still running.
                LastPrinterJob = MakeReprintObject(printerJob);
                LastPrinterJobExtension = MakeReprintExtensionObject(printerJobExtention);

                var vocabService = await VocabularyServiceFactory.GetInstanceAsync().ConfigureAwait(false);

                // The print task is not awaited, so any exception it raises never reaches the
                // catch block below, and the transaction goes on without waiting for the printer.
                Task printReceiptTask = new ReceiptPrintService(vocabService.GetVocabularyForState(Settings.POSStateAbbrev)).PrintReceipt(printerJob, printerJobExtention);
                printReceiptTask.SafeFireAndForget();


                // Turns off printing and reset and turns on reprint, so the same transaction
                // cannot be printed as a new receipt twice.
                PrintEnabled = false;
                IsResetVisible = false;
                ReprintIsEnabled = true;
                IsDetailsVisible = true;

                ServiceLocator.Logger.Information("Receipt Updates started");

                // Completes the transaction against the chosen return point's id and is awaited
                // before Done runs.
                await ProcessComplete(Participants[pos].id).ConfigureAwait(false);

                ServiceLocator.Logger.Information("************* Refund End ****************************************");

              

                printingNow = false;
                Done();

                printerJob = null;
                printerJobExtention = null;

            }
            catch (Exception ex)
            {
                // Clears the flag so later prints are not blocked, then logs and rethrows the
                // exception to the caller.
                printingNow = false;
                Services.ServiceLocator.Logger.Error(ex, "PrintReceipt");
                throw;
            }
        }

        private async Task Reprint()
        {
            try
            {
                ScreenEnabled = false;
                Settings.LastActiveTime = DateTime.Now.ToUniversalTime();

                // A stored job without an invoice id is skipped silently.
                if (LastPrinterJob.InvoiceId != null)
                {
                    // Unlike the first print, this one is awaited, so printer failures are logged
                    // and rethrown here. The vocabulary service is fetched with the synchronous
                    // GetInstance.
                    await new ReceiptPrintService(VocabularyServiceFactory.GetInstance().GetVocabularyForState(Settings.POSStateAbbrev)).PrintReceipt(LastPrinterJob, LastPrinterJobExtension);
                }
            }
            catch (Exception ex)
            {
                BELVADOR.Services.ServiceLocator.Logger.Error(ex, "Reprint failed");
                throw;
            }
            finally
            {
                // Runs after success, a skipped print or an exception alike, so the screen is
                // never left disabled.
                ScreenEnabled = true;
            }


        }
    }        
}
