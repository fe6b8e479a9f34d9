/*
 * Records a bag drop label in the local database, prints it with a QR code and queues its upload
 * to the website. PrintBagDropLabel saves the label row first. It then builds the QR value from
 * Settings.ManifestStyle, sends a LabelPrintJob to LabelPrintService and starts the upload on a
 * background task without waiting for it. FormatDate supplies the printed date. Nothing here
 * catches exceptions, so a failure in the database or print call reaches the caller; otherwise the
 * method returns true.
 */
using BELVADOR.App;
using BELVADOR.Database;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Setting;
using System.Globalization;
using System.Linq;

namespace BELVADOR.Services
{
    public static class BagDropLabelService
    {
        public static bool PrintBagDropLabel(int NumberToPrint, string MemberId, string customerName, string toMemberId = "")
        {
            var DateTimeStarted = DateTime.Now;

            Guid BagDropLabelId = Guid.NewGuid();
            // Guid.ToString() gives the 36-character hyphenated form, and removing the hyphens
            // leaves the 32 hex digits that the log lines and the upload use.
            ServiceLocator.Logger.Information("Created Bag Drop label : " + BagDropLabelId.ToString().Replace("-", ""));

            // Trims spaces first and then surrounding double quotes, so ` "First Last" ` becomes
            // First Last. An individual consumer below is then cut to First.
            customerName = customerName.Trim().Trim('"');

            // for INDIVIDUAL Customer just printout their first name
            CustomerV513 customer = App.App.Database.GetCustomer(MemberId);
            if (customer != null && customer.groupType == "IND_CONSUMER")
            {
                string[] assemblyStrings = customerName.Split(' ');
                // Splitting an empty name yields one empty element, so index 0 is always present.
                customerName = assemblyStrings[0];
            }

            BagDropLabel label = new BagDropLabel()
            {
                BagDropLabelId = BagDropLabelId.ToString(),
                CreatedOn = DateTime.Now,
                NumberOfLabels = NumberToPrint,
                PayId = toMemberId,
                SchemeId = MemberId,
                State = BagDropLabelState.New
            };

            //first do db, then print.
            ServiceLocator.Logger.Information("Adding Bag Drop label to db " + BagDropLabelId.ToString().Replace("-", ""));
            // Saving before printing means the row exists even when PrintLabel throws.
            App.App.Database.AddBagDropLabel(label);

            string qrCodeValue = string.Empty;
            // Style 1 builds S, the eight-digit date, the 32-character dashless id, MemberId and
            // 01$. Style 2 builds S, the date, MemberId, ContainerReturnPoint and the 36-character
            // hyphenated id, then 01$. Any other style leaves qrCodeValue empty, and the label is
            // still printed with it.
            switch (Settings.ManifestStyle)
            {
                case "1":
                    qrCodeValue = "S" + DateTime.Now.ToString("yyyyMMdd") + BagDropLabelId.ToString().Replace("-", "") + MemberId + "01$";
                    break;
                case "2":
                    qrCodeValue = "S" + DateTime.Now.ToString("yyyyMMdd") + MemberId + Settings.ContainerReturnPoint + BagDropLabelId.ToString() + "01$";
                    break;
            }

            ServiceLocator.Logger.Information("Creating QRCODE " + qrCodeValue);
            LabelPrintJob job = new LabelPrintJob
            {
                Copies = NumberToPrint,
                MemberId = MemberId,
                Name = customerName,
                LocationId = Settings.ContainerReturnPoint,
                LabelDate = FormatDate(DateTime.Now, "dd-MMM-yyyy"),
                QRCodeValue = qrCodeValue,
                ToMemberId = toMemberId
            };

            ServiceLocator.Logger.Information("Printing QRCODE " + qrCodeValue);
            LabelPrintService.PrintLabel(job);

            ServiceLocator.Logger.Information("Uploading Bag Drop label : " + BagDropLabelId.ToString().Replace("-", ""));

            #region sync this with the website
            // Because this is not awaited, the method returns true before the upload finishes, and
            // the caller does not see a failure inside the task.
            Task.Run(async () =>
            {
                await SyncBagDropLabelService.CreateUploadTask(BagDropLabelId.ToString().Replace("-", ""),MemberId, NumberToPrint).ConfigureAwait(false);
            });
            #endregion

            // The elapsed time covers the database insert and the print call, not the background
            // upload.
            TimeSpan ts = (DateTime.Now - DateTimeStarted);
            ServiceLocator.Logger.Information("Bag drop update time in seconds : " + ts.TotalSeconds.ToString());
            return true;
        }

        private static string FormatDate(DateTime inDate, string fmt = "dd-MMM-yyyy")
        {
            // Uses en-AU month abbreviations with any trailing dot removed, set on a clone. The
            // printed date therefore does not depend on the device culture, and day 5 of September
            // prints as 05-Sep- followed by the year, with no dot.
            var en = new CultureInfo("en-AU").DateTimeFormat;

            var custom = (DateTimeFormatInfo)en.Clone();
            custom.AbbreviatedMonthNames = en.AbbreviatedMonthNames.Select(m => m.TrimEnd('.')).ToArray();
            return inDate.ToString(fmt, custom);
        }


    }
}
