/*
 * Builds a printable HTML freight or transfer manifest for one manifest record and returns it as a
 * single string. GetManifestHTML looks up the carrier, processor and container return point, then
 * joins the section builders in a fixed order: styles, title with QR code, collect-from and
 * deliver-to blocks, a table of shipper units, totals, and a signature footer. Each builder leaves
 * tags open for a later one to close, so that order must be kept. Most builders append HTML
 * holding placeholder words and then swap them out with StringBuilder.Replace. The ManifestStyle
 * setting picks one of two table layouts, and the device idiom sets the final font sizes and the
 * number of copies.
 */
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.StaticData;
using Microsoft.Maui.Devices;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using BELVADOR.Database;
using BELVADOR.Enum;
using Newtonsoft.Json;

namespace BELVADOR.Services
{
    using App = BELVADOR.App.App;

    /// <summary>
    /// Static and stateless apart from the four public properties, which every call to
    /// GetManifestHTML overwrites, so they describe only the most recent manifest built.
    /// </summary>
    public static class ManifestPrintService
    {
        /// <summary>
        /// Set by MakeFooterSection to the local time the footer was built, in a 12-hour
        /// "dd/MM/yyyy hh:mm tt" form, and printed in the footer's left corner.
        /// </summary>
        public static string FooterTimestamp { get; private set; }
        /// <summary>
        /// Running total of rounded unit weights for the current manifest. GetManifestHTML resets
        /// it to zero before the unit loop.
        /// </summary>
        public static decimal GrossloadWeight { get; private set; }
        /// <summary>
        /// Holds the rounded weight of the unit being processed. After a call it keeps the value of
        /// the last unit that produced a row.
        /// </summary>
        public static decimal RoundedUnitWeight { get; private set; }
        /// <summary>
        /// Only assigned for non-transfer manifests, so after a transfer print it still holds the
        /// declaration from an earlier freight print, if there was one.
        /// </summary>
        public static String Declaration { get; private set; }

        /// <summary>
        /// Returns the full manifest HTML. isTransfer switches the title, hides the registration
        /// and logistics lines, and drops the driver declaration row. Any exception is logged and
        /// rethrown, so the caller gets no partial document.
        /// </summary>
        public static string GetManifestHTML(Manifest manifest, bool isTransfer)
        {
            try
            {
                ServiceLocator.Logger.Information("Printing Manifest:" + manifest.ManifestId);

                // Both lookups fall back to the first record in the table when the manifest's own
                // id finds nothing. If the table is empty or null the value stays null, and the
                // deliver-to section then prints blanks for those fields.
                Carrier? carrier = null;
                Processor? processor = null;
                carrier = App.Database.GetCarrier(manifest.CarrierId);
                if (carrier is null)
                {
                    ServiceLocator.Logger.Information("Manifest print : No Carrier found");
                    List<Carrier> carriers = App.Database.GetCarriers();
                    if (carriers is not null)
                    {
                        // With several carriers and no match, index 0 is used. Which record that
                        // is depends on the order the database call returns.
                        if (carriers.Count > 0) { carrier = carriers[0]; }
                    }
                    else
                    {
                        ServiceLocator.Logger.Information("Manifest print : No carriers at all");
                    }
                }

                processor = App.Database.GetProcessor(manifest.ProcessorId);
                if (processor is null)
                {
                    ServiceLocator.Logger.Information("Manifest print : No Processor found");
                    List<Processor> processors = App.Database.GetProcessors();
                    if (processors is not null)
                    {
                        if (processors.Count > 0) processor = processors[0];
                    }
                    else
                    {
                        ServiceLocator.Logger.Information("Manifest print : No Processors at all");
                    }

                }

                // Looked up from the device setting, not from the manifest, so every manifest
                // printed on a device shows the same collect-from point.
                ContainerReturnPoint62? crp = App.Database.GetContainerReturnPoint(BELVADOR.Setting.Settings.ContainerReturnPoint);

                // A missing point is only logged. MakeCollectFromSection accepts null and prints
                // empty fields.
                if (crp is null)
                {
                    ServiceLocator.Logger.Information("Manifest print : No CRP found");
                }

                // Sections are appended strictly in document order. MakeTopBodySection closes the
                // head opened by MakeHeaderSection, the detail header opens the table that the
                // body footer closes, and MakeFooterSection closes the grid container, body and
                // html.
                StringBuilder sb = new StringBuilder();

                //Main Header
                sb.Append(MakeHeaderSection());

                // Opens the body and the grid container div, and shows the manifest id both as
                // text and as a QR code.
                sb.Append(MakeTopBodySection(manifest.ManifestId, isTransfer ));

                //Add CRP details where to collect the from
                sb.Append(MakeCollectFromSection(crp, FormatDate(manifest.CreatedOn), BELVADOR.Setting.Settings.CurrentEmployeeName));

                //Add Processor details where to take the materials to
                sb.Append(MakeDeliverToSection(processor, carrier, manifest.LicensePlate, isTransfer));

                //Two styles are known to exist
                if (BELVADOR.Setting.Settings.ManifestStyle == "2")
                {
                    // Style "2" uses the eight-column layout without a QR column. Any other value,
                    // including an empty one, gets the _QLD layout. The row and footer builders
                    // below must use the same style as this header so the column counts match.
                    sb.Append(MakeDetailHeaderSection());         
                }
                else
                {
                    sb.Append(MakeDetailHeaderSection_QLD());
                }
                // Counts every unit in the list, including any in the database path for which no
                // shipper unit record is found and no row is printed.
                int shipperUnitCount = 0;

                // Reset is needed because GrossloadWeight is static. Without it, totals would add
                // up across successive prints.
                GrossloadWeight = 0M;

                string materialTypes = string.Empty;

				// When an extension record exists, its JSON snapshot of shipper units is the only
				// source and the database path below is skipped completely.
				var manifestExtension = App.Database.GetManifestExtensionByManifestId(manifest.ManifestId);
                if (manifestExtension != null)
                {
                    // A payload that deserializes to null makes the foreach throw. The outer catch
                    // logs that and rethrows.
                    var list = JsonConvert.DeserializeObject<List<ManifestExtensionShipperUnit>>(manifestExtension.ShipperUnitData);
                    foreach (ManifestExtensionShipperUnit manifestShipperUnit in list)
                    {
                        shipperUnitCount++;
                        // RoundedUnitWeight is static and ends up holding the last unit's rounded weight. The
                        // total below adds rounded values, so it matches the sum of the printed
                        // rows: 10.4 + 10.4 gives 10 + 10 = 20, not 21.
                        RoundedUnitWeight = Math.Round(manifestShipperUnit.GrossShipperUnitWeight, 0);

                        if (BELVADOR.Setting.Settings.ManifestStyle == "2")
                        {
                            // Math.Round on a decimal uses banker's rounding, so 10.5 prints as 10
                            // and 11.5 as 12. The same rounded value is added to the total, so a
                            // printed row and its share of the total always agree.
                            sb.Append(MakeDetailSection(
                                manifestShipperUnit.AssetId,
                                manifestShipperUnit.MaterialType,
                                Math.Round(manifestShipperUnit.GrossShipperUnitWeight, 0).ToString(),
                                manifestShipperUnit.ShipperUnitTypeDescription,
                                manifestShipperUnit.ShipperQuantity.ToString()));
                        }
                        else
                        {
                            sb.Append(MakeDetailSection_QLD(
                                manifestShipperUnit.AssetId,
                                manifestShipperUnit.MaterialType,
                                Math.Round(manifestShipperUnit.GrossShipperUnitWeight, 0).ToString(),
                                manifestShipperUnit.ShipperUnitTypeDescription,
                                manifestShipperUnit.ShipperQuantity.ToString()));
                        }

                        GrossloadWeight = GrossloadWeight + RoundedUnitWeight;
                    }


                }
                else
				{
					// The fallback is keyed by manifest.Id, while the extension lookup uses
					// manifest.ManifestId.
					List<ManifestShipperUnit> manifestShipperUnits = App.Database.GetManifestShipperUnitByManifestId(manifest.Id);
					if (manifestShipperUnits is not null)
					{
						foreach (ManifestShipperUnit manifestShipperUnit in manifestShipperUnits)
						{
							shipperUnitCount++;
							ShipperUnit? shipperUnit;

							// A live shipper unit is tried first. If it is gone, the archived
							// manifested copy is mapped into a new ShipperUnit with only the
							// fields the row needs. EmptyWeight is not copied from it.
							shipperUnit = App.Database.GetShipperUnitByShipperUnitId((int)manifestShipperUnit.ShipperUnitId);
							if (shipperUnit is null)
							{
								ManifestedShipperUnit? msu = App.Database.GetManifestedShipperUnitByShipperUnitId((int)manifestShipperUnit.ShipperUnitId);
								if (msu is not null)
								{
									shipperUnit = new()
									{
										Version = msu.Version,
										MaterialTypeDescription = msu.MaterialTypeDescription,
										Weight = msu.Weight,
										Quantity = msu.Quantity,
										MaterialTypeMaterialTypeId = msu.MaterialTypeMaterialTypeId,
										AssetId = msu.AssetId
									};
								}
							}

							// Bin types are reloaded for each unit. A blank entry is added when
							// there are none, so the list is never empty.
							List<BinType> binTypes = App.Database.GetBinTypes();
							if (binTypes.Count == 0)
							{
								binTypes.Add(new() { Name = "", Weight = 0 });
							}

							string binType = string.Empty;

							if (shipperUnit is not null)
							{
								// Version 0 means no bin type is looked up and the type column
								// stays blank. Otherwise the first bin type wins whose
								// shipperUnitTypeId text equals Version, or whose Id equals it.
								if (shipperUnit.Version != 0)
								{
									foreach (BinType type in binTypes)
									{
										if (shipperUnit.Version.ToString() == type.shipperUnitTypeId)
										{
											binType = type.Name;
											break;
										}
										else if (shipperUnit.Version == type.Id)
										{
											binType = type.Name;
											break;
										}
									}
								}

								// Keeps the first 17 characters, so "Large Wheelie Bin 240L"
								// prints as "Large Wheelie Bin".
								if (binType.Length > 17)
								{
									binType = binType.Substring(0, 17);
								}

								// The check is a substring test, so a description contained in one
								// already listed is not added again. Distinct descriptions
								// otherwise build up as "PET, Glass".
								if (!materialTypes.Contains(shipperUnit.MaterialTypeDescription))
								{
									materialTypes = shipperUnitCount > 1 ? materialTypes + ", " + shipperUnit.MaterialTypeDescription : shipperUnit.MaterialTypeDescription;
								}

								// A stored weight of 0 is replaced by the converted material
								// weight plus the container's empty weight. A conversion of 12 kg
								// plus EmptyWeight 3 gives 15. This writes to the ShipperUnit
								// object that was loaded, not to the database.
								if (shipperUnit.Weight == 0)
								{
									shipperUnit.Weight = (decimal)GetConvertedWeight(shipperUnit.MaterialTypeMaterialTypeId, shipperUnit.Quantity) + shipperUnit.EmptyWeight;
								}

								// Rounded the same way as the extension path, so the row and the
								// total use the same value.
								RoundedUnitWeight = Math.Round(shipperUnit.Weight, 0);

								if (BELVADOR.Setting.Settings.ManifestStyle == "2")
								{
									sb.Append(MakeDetailSection(
										shipperUnit.AssetId,
										shipperUnit.MaterialTypeDescription,
										Math.Round(shipperUnit.Weight, 0).ToString(),
										binType,
										shipperUnit.Quantity.ToString()));
								}
								else
								{
									sb.Append(MakeDetailSection_QLD(
										shipperUnit.AssetId,
										shipperUnit.MaterialTypeDescription,
										Math.Round(shipperUnit.Weight, 0).ToString(),
										binType,
										shipperUnit.Quantity.ToString()));
								}

								GrossloadWeight = GrossloadWeight + RoundedUnitWeight;
							}
						}
					}
				}


                // The footer must match the header style, since it closes the table the header
                // opened. The unit count and rounded total go into the totals cells.
                if (BELVADOR.Setting.Settings.ManifestStyle == "2")
                {
                    sb.Append(MakeBodyFooterSection(shipperUnitCount.ToString(), Math.Round(GrossloadWeight, 0).ToString()));
                }
                else
                {
                    sb.Append(MakeBodyFooterSection_QLD(shipperUnitCount.ToString(), Math.Round(GrossloadWeight, 0).ToString()));
                }

                // Completes the document. The signature rows and driver declaration depend on
                // isTransfer.
                sb.Append(MakeFooterSection(isTransfer));

                // The font adjustments are plain text replacements over the whole document, styles
                // included. Every matching substring changes, such as each "7px" becoming "9px" on
                // desktop.
                DeviceIdiom deviceType = DeviceInfo.Idiom;
                if (deviceType.ToString() == "Desktop")
                {
                    // Desktop returns a single copy with larger fonts. ManifestCopies only applies
                    // on other idioms.
                    return sb.ToString()
                    .Replace("7px", "9px")
                    .Replace("10px", "9px")
                    .Replace("font-size:8px;", "font-size:12px;")
                    .Replace("font-size:4.5px;", "font-size:9px;");
                }
                else
                {


                    // Other idioms shrink the legend and header fonts to 7px and narrow the page
                    // width rule for smaller output.
                    var re = sb.ToString()
                   .Replace("7px", "7px")
                   .Replace("height: auto;  width: 750px;", "height: auto;  width: 700px;")
                   // updating the font size in the Legenda area
                   .Replace(".table_legenda, td { font: normal 9px Arial,serif;}", ".table_legenda, td { font: normal 7px Arial,serif;}")
                   // changing the header size in the pdf list body
                   .Replace("font-size:8px;", "font-size:7px;");

					// Print the manifest multiple times based on settings
					string result = string.Empty;
					// Copies are joined with a page-break paragraph before every copy after the
					// first, so 3 copies give copy, break, copy, break, copy. A ManifestCopies of
					// 0 or less returns an empty string.
					for (int i = 1; i <= BELVADOR.Setting.Settings.ManifestCopies; i++)
					{
						if (i > 1)
						{
							result += @" <P style=""page-break-before: always"">";
						}
                        result += re;
					}
                    
                    return result;
				}
            }
            catch (Exception ex)
            {
                // Logged with its stack before it is rethrown unchanged to the caller.
                ServiceLocator.Logger.Error(ex, "GetManifestHTML failed");
                throw;
            }

        }

        private static void PrintDetails()
        {

        }
        /// <summary>
        /// Converts a quantity to kilograms with the first conversion whose id matches matType and
        /// whose units are kilogram and unit either way round. Returns 0 when nothing matches.
        /// </summary>
        private static double GetConvertedWeight(string matType, long quantity)
        {
            // The conversion table is read from the database on every call, which happens once per
            // zero-weight unit.
            List<MaterialTypeConversion> matypecon = App.Database.GetMaterialTypeConversion();
            foreach (MaterialTypeConversion conversion in matypecon)
            {
                if (conversion.id == matType)
                {
                    if (conversion.fromUnit == "KILOGRAM" && conversion.toUnit == "UNIT")
                    {
                        // A kilogram-to-unit entry is used in reverse, so kilograms =
                        // inverseConversionFactor × quantity. A factor of 0.05 and 200 units gives
                        // 10 kg.
                        return conversion.inverseConversionFactor * quantity;
                    }
                    else if (conversion.toUnit == "KILOGRAM" && conversion.fromUnit == "UNIT")
                    {
                        // A unit-to-kilogram entry is applied forwards. A factor of 0.4 and 25
                        // units gives 10 kg.
                        return conversion.conversionFactor * quantity;
                    }

                }
            }

            // A matching id with any other unit pair does not stop the scan; later entries are
            // still checked.
            return 0;
        }

        #region ManifestPrintSections

        /// <summary>
        /// Returns the doctype, the open html and head tags, and all shared CSS, and leaves head
        /// open for MakeTopBodySection. It is an interpolated verbatim string, so each literal
        /// brace in the CSS is written doubled.
        /// </summary>
        private static string MakeHeaderSection()
        {
            // The grid has six columns. Each itemN class fixes where a section sits, for example
            // item2 (columns 1–3) and item3 (columns 4–5) share row 2, and item5 spans the full
            // width for the detail table.
            return $@"
<!DOCTYPE html>
<html>
<head>
  <meta charset='utf-8'>
  <meta http-equiv=Content-Type content='text / html; charset = UTF - 8'>
  <style>
    html {{
      -webkit-font-smoothing: antialiased;
    }}

    @media print {{
    
      /* Allows printing of the background colours in the table */
      body {{
        -webkit-print-color-adjust: exact;
        print-color-adjust: exact;
      }}

      * {{
        overflow: visible !important;
      }}

      .page {{
        page-break-after: always;
      }}
    }}

    body {{
      height: auto;
      font: normal 9px Arial, serif;
      font-style: normal;
      text-decoration: none;
      margin-left: 10px;
      margin-right: 10px
    }}

    .table_123 td,
    th {{
      border: 0px;
    }}

    .table_123 {{
      border-width: 0px;
    }}

    hr {{
      border: 0.1px solid gray;
    }}

    .table_1212121,
    th:first-child {{
      border: none;
    }}

    .table_1212121,
    th,
    td {{
      border: 0px solid black;
      border-collapse: collapse;
    }}

    th,
    td {{
      padding: 5px;
      text-align: left;
    }}

    .container {{
      width: 100%;
      height: 100%;
      display: grid;
      grid-template-columns: repeat(6, 1fr);
      grid-auto-rows: minmax(auto, auto);
      grid-gap: 1em;
      overflow: auto;
    }}

    .item1 {{
      grid-column: 1/6;
      grid-row: 1/1;
      background-color: White;
      height: 55px;
      width: 623.5px;
    }}

    .item2 {{
      grid-column: 1/4;
      grid-row: 2/3;
      background-color: White
    }}

    .item3 {{
      grid-column: 4/6;
      grid-row: 2/3;
      background-color: White
    }}

    .item5 {{
      grid-column: 1/7;
      grid-row: 3/4;
      background-color: White
    }}

    .item6 {{
      grid-column: 1/4;
      grid-row: 4/4;
      background-color: white
    }}

    .item7 {{
      grid-column: 1/7;
      grid-row: 5/6;
      background-color: White
    }}

    .item10 {{
      grid-column: 1/7;
      grid-row: 7/7;
      background-color: White
    }}

    .item13 {{
      grid-column: 6/7;
      grid-row: 1/3;
      background-color: White
    }}

    .item15 {{
      grid-column: 4/7;
      grid-row: 4/4;
      background-color: white
    }}
  </style>
  ";

        }

        /// <summary>
        /// Builds the title block in item1 and the manifest QR code in item13. The id is
        /// upper-cased and stripped of hyphens first, so "ab-12" is shown and encoded as "AB12".
        /// </summary>
        private static string MakeTopBodySection(string ManifestID, bool isTransfer)
        {

            StringBuilder bc = new StringBuilder();

            ManifestID = ManifestID.ToUpper(CultureInfo.CurrentCulture).Replace("-", "");

            // Closes the head left open by MakeHeaderSection, then opens body and the grid
            // container that MakeFooterSection closes.
            bc.Append("</head>");
            bc.Append("<body>");
            bc.Append("<div class=\"container\">");
            bc.Append("<div class=\"item1\">");
            bc.Append("<h1>");
            if (isTransfer)
            {
                bc.Append("<center>TRANSFER MANIFEST</center>");
            }
            else
            {
                bc.Append("<center>FREIGHT MANIFEST / DELIVERY NOTE</center>");
            }

            bc.Append("</h1>");
            bc.Append("<center>");
            // The literal "ManifestID" here is a placeholder replaced near the end of this method.
            bc.Append("<p style=\"font-size:8px;\">");
            bc.Append("<strong>ManifestID</strong>");
            bc.Append("</center>");
            bc.Append("</p>");
            bc.Append("</div>");
            bc.Append("<div class=\"item13\">");
            bc.Append("<br>");
            bc.Append("<img style = 'display:block; width:70px;height:70px;' id='base64image' ");
            bc.Append(" src='data:image/jpeg;base64,");

            // This replace runs before the base64 QR data and the real id are added, so neither
            // can be changed by it.
            DeviceIdiom deviceType = DeviceInfo.Idiom;
            if (deviceType.ToString() == "Desktop")
            {
                bc.Replace("35", "33");
            }
            else
            {
                bc.Replace("35", "30");
            }

            bc.Append(GetQrImageAsBytes(ManifestID));
            bc.Append("'/>");
            bc.Append("</div>");

            // Every occurrence of "ManifestID" in the section is swapped for the normalised id.
            bc.Replace("ManifestID", ManifestID);

            return bc.ToString();
        }

        /// <summary>
        /// Returns base64 PNG data, not raw bytes, ready to put into a data URI. Error correction
        /// is level L, with 20 pixels per module and a quiet zone drawn around the code.
        /// </summary>
        private static string GetQrImageAsBytes(string text) 
        {
            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.L);

            PngByteQRCode qrCode = new(qrCodeData);
            return Convert.ToBase64String(qrCode.GetGraphic(20, true));
        }

        /// <summary>
        /// Fills the item2 block with the return point's id, name, address and phone, the manifest
        /// date and the employee name. A null crp turns every crp placeholder into an empty string,
        /// because StringBuilder.Replace treats a null new value as empty.
        /// </summary>
        private static string MakeCollectFromSection(ContainerReturnPoint62 crp, string ManifestDate, string UserId)
        {
            StringBuilder section = new StringBuilder();
            section.Append("<div class=\"item2\">");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">");
            section.Append("<strong>COLLECT FROM</strong>");
            section.Append("</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">crp.id   crp.name</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">" + "crp.addressLine1" + " " + "  " + "crp.suburb" + " " + "crp.stateName" + " " + "crp.postCode" + "</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">" + "crp.phoneNumber" + "</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\"><strong>DATE:   </strong>  ManifestDate1</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\"><strong>USER ID:  </strong>  UserId</p>");
            section.Append("</div>");

            // Replacements run in order over the whole section, so a value inserted early is
            // searched by the later patterns. A UserId containing "crp.name" would be replaced
            // again.
            section.Replace("UserId", UserId);
            section.Replace("ManifestDate1", ManifestDate);

            section.Replace("crp.id", crp?.id);
            section.Replace("crp.name", crp?.name);
            section.Replace("crp.phoneNumber", crp?.phoneNumber);
            section.Replace("crp.addressLine1", crp?.addressLine1);
            section.Replace("crp.postCode", crp?.postCode);
            section.Replace("crp.suburb", crp?.suburb);
            section.Replace("crp.stateName", crp?.stateName);
            section.Replace("crp.name", crp?.name);

            return section.ToString();
        }

        /// <summary>
        /// Fills the item3 block with processor details. Only freight manifests show the vehicle
        /// registration and carrier name; transfers get two empty paragraphs in their place so the
        /// block keeps its height.
        /// </summary>
        private static string MakeDeliverToSection(Processor processor, Carrier carrier, string RegNumber, bool isTransfer)
        {
            StringBuilder section = new StringBuilder();
            section.Append("<div class=\"item3\">");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">");
            section.Append("<strong>DELIVERY TO</strong>");
            section.Append("</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">processor.id" + "   " + "processor.name" + "</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">" + "processor.addressLine1" + " " + " " + "processor.suburb" + " " + "processor.stateName" + " " + "processor.postCode" + "</p>");
            section.Append("<p style=\"font-size:7px; line-height: 0.9;\">" + "processor.phoneNumber" + "</p>");

            if (!isTransfer)
            {
                section.Append("<p style=\"font-size:7px; line-height: 0.9;\"> <strong>REG NO:</strong>  RegNumber</ppp>");
                section.Append("<p style=\"font-size:7px; line-height: 0.9;\"><strong>  LOGISTIC PROVIDER: </strong>  carrier.name </p>");
            }
            else
            {
                section.Append("<p style=\"font-size:7px; line-height: 0.9;\"> </ppp>");
                section.Append("<p style=\"font-size:7px; line-height: 0.9;\"> </p>");
            }
            section.Append("</div>");

            // A null processor or carrier leaves those fields empty in the same way as in the
            // collect-from block.
            section.Replace("RegNumber", RegNumber);
            section.Replace("processor.id", processor?.id);
            section.Replace("processor.name", processor?.name);
            section.Replace("processor.phoneNumber", processor?.phoneNumber);
            section.Replace("processor.addressLine1", processor?.addressLine1);
            section.Replace("processor.postCode", processor?.postCode);
            section.Replace("processor.suburb", processor?.suburb);
            section.Replace("processor.stateName", processor?.stateName);
            section.Replace("carrier.name", carrier?.name);

            return section.ToString();
        }

        /// <summary>
        /// Opens the detail table for the QLD layout: a group row for CRP, Processor and Driver,
        /// then nine column headings. The first, borderless column holds the optional asset QR
        /// code.
        /// </summary>
        private static string MakeDetailHeaderSection_QLD()
        {
            StringBuilder bodySection = new StringBuilder();

            bodySection.Append("<div class=\"item5\">");
            bodySection.Append("<style>.table_legenda, th, td {border: 1px solid black;border-collapse: collapse;}th, td {padding: 5px;text-align: left;}</style>");
            bodySection.Append("<style>");
            bodySection.Append(" .table_legenda, td:first-child {border :none;}");
            bodySection.Append("</style>");
            bodySection.Append("<style>");
            bodySection.Append(".table_legenda { table-layout: fixed;}");
            bodySection.Append(".table_legenda td { overflow-wrap: break-word;}");
            bodySection.Append("</style>");
            bodySection.Append("<style>");
            bodySection.Append(".table_legenda, td { font: normal 9px Arial,serif;}");
            bodySection.Append("</style>");
            bodySection.Append("<table class =\"table_legenda\" width=\"100%\">");
            bodySection.Append("<tr>");
            bodySection.Append("<th style='border:none;' colspan=\"1\" width=\"15%\"></th>");
            bodySection.Append("<th colspan=\"5\" width=\"60%\"><center><strong>CRP<strong></center></th>");
            bodySection.Append("<th colspan=\"2\" bgcolor=\"lightgray\" width=\"20%\" ><center><strong>Processor<strong></center></th>");
            bodySection.Append("<th colspan=\"1\" bgcolor=\"#A9A9A9\" width=\"20%\"><center><strong>Driver<strong></center></th>");
            bodySection.Append("</tr>");
            bodySection.Append("<tr>");
            bodySection.Append("<th style='border:none;'></th>");
            bodySection.Append("<th><strong>Asset ID<strong></th>");
            bodySection.Append("<th><strong>Shipper Unit Type</strong></th>");
            bodySection.Append("<th><strong>Material Type<strong></th>");
            bodySection.Append("<th><strong>QTY<strong></th>");
            bodySection.Append("<th><strong>Gross <BinNameText><br> Weight (kg)</strong></th>");
            bodySection.Append("<th bgcolor=\"lightgray\"><strong>Gross <BinNameText><br> Weight (kg)<strong></th>");
            bodySection.Append("<th bgcolor=\"lightgray\"><strong>Net <BinNameText><br> Weight (kg)</strong></th>");
            // Runs before the Notes heading is appended, but that heading has no placeholder, so
            // all three weight headings get the configured bin name.
            bodySection.Replace("<BinNameText>", BELVADOR.Setting.Settings.BinNameText);
            bodySection.Append("<th bgcolor=\"#A9A9A9\"> <strong><center>Notes</center></strong></th>");
            bodySection.Append("</tr>");

            return bodySection.ToString();
        }

        /// <summary>
        /// Writes one nine-cell row for the QLD table. Only the first five data cells are filled;
        /// the shaded processor and driver cells are left blank for handwriting.
        /// </summary>
        private static string MakeDetailSection_QLD(string AssetId, string MaterialType, string GrossShipperUnitWeight, string ShipperUnitTypeDescription, string ShipperQuantity)
        {
            StringBuilder bodySection = new StringBuilder();

            bodySection.Append("<tr>");

            bodySection.Append("<td>");
            bodySection.Append("<div style='text-align: center;'>");

            // When the setting is on, the first cell holds a 35px QR code of the full asset id;
            // otherwise that cell stays empty.
            if (BELVADOR.Setting.Settings.PrintAssetIdQRCode)
            {
                bodySection.Append("<img style = 'display:block; width:35px;height:35px;' id='base64image' ");
                bodySection.Append(" src='data:image/jpeg;base64,");
                bodySection.Append(GetQrImageAsBytes(AssetId));
                bodySection.Append("' />");
            }

            bodySection.Append("</div>");
            bodySection.Append("</td>");
            bodySection.Append("<td width=\"15%\">AssetId</td> ");
            bodySection.Append("<td width=\"15%\">ShipperUnitTypeDescription</td>");
            bodySection.Append("<td width=\"15%\">MaterialType</td>");
            bodySection.Append("<td width=\"15%\">ShipperQuantity</td>");
            bodySection.Append("<td width=\"15%\">GrossShipperUnitWeight</td>");
            bodySection.Append("<td width=\"15%\" bgcolor=\"lightgray\"></td>");
            bodySection.Append("<td width=\"15%\" bgcolor=\"lightgray\"></td>");
            bodySection.Append("<td  width=\"100%\" bgcolor=\"#A9A9A9\"></td>");
            bodySection.Append("</tr>");



            // A quantity of "0" prints as a blank cell.
            ShipperQuantity = ShipperQuantity == "0" ? string.Empty : ShipperQuantity;

            // Unlike MakeDetailSection, the asset id is not shortened here.
            bodySection.Replace("AssetId", AssetId);
            bodySection.Replace("MaterialType", MaterialType);
            bodySection.Replace("GrossShipperUnitWeight", GrossShipperUnitWeight);
            bodySection.Replace("ShipperUnitTypeDescription", ShipperUnitTypeDescription);
            bodySection.Replace("ShipperQuantity", ShipperQuantity);

            return bodySection.ToString();
        }

        /// <summary>
        /// Opens the detail table for style "2": the same group headings without the QR column, and
        /// set column widths for asset, type, material and quantity.
        /// </summary>
        private static string MakeDetailHeaderSection()
        {
            StringBuilder Bodysection = new StringBuilder();

            Bodysection.Append("<div class=\"item5\">");
            Bodysection.Append("<style>.table_legenda, th, td {border: 1px solid black;border-collapse: collapse;}th, td {padding: 5px;text-align: left;}</style>");
            Bodysection.Append("<style>");
            Bodysection.Append(".table_legenda { table-layout: fixed;}");
            Bodysection.Append(".table_legenda td { overflow-wrap: break-word;}");
            Bodysection.Append("</style>");
            Bodysection.Append("<style>");
            Bodysection.Append(".table_legenda, td { font: normal 9px Arial,serif;}");
            Bodysection.Append("</style>");
            Bodysection.Append("<table class =\"table_legenda\" width=\"100%\">");
            Bodysection.Append("<tr>");
            Bodysection.Append("<th colspan=\"5\" width=\"65%\"><center><strong>CRP</strong></center></th>");
            Bodysection.Append("<th colspan=\"2\" bgcolor=\"lightgray\" width=\"18%\" ><center><strong>Processor</strong></center></th>");
            Bodysection.Append("<th colspan=\"1\" bgcolor=\"#A9A9A9\" width=\"17%\"><center><strong>Driver</strong></center></th>");
            Bodysection.Append("</tr>");
            Bodysection.Append("<tr>");
            Bodysection.Append("<table class =\"table_legenda\" width=\"100%\">");
            Bodysection.Append("<tr>");
            Bodysection.Append("<th width=\"20%\"><strong>Asset ID</strong> </th>");
            Bodysection.Append("<th width=\"16%\"><strong>Shipper Unit Type</strong></th>");
            Bodysection.Append("<th width=\"14%\"><strong>Material Type</strong></th>");
            Bodysection.Append("<th width=\"6%\"><strong>QTY</strong></th>");
            Bodysection.Append("<th><strong>Gross <BinNameText><br> Weight (kg)</strong></th>");
            Bodysection.Append("<th bgcolor=\"lightgray\"><strong>Gross <BinNameText><br> Weight (kg)<strong></th>");
            Bodysection.Append("<th bgcolor=\"lightgray\"><strong>Net <BinNameText><br> Weight (kg)</strong></th>");
            Bodysection.Replace("<BinNameText>", BELVADOR.Setting.Settings.BinNameText);
            Bodysection.Append("<th width=\"17%\" bgcolor=\"#A9A9A9\"> <strong><center>Notes</center></strong></th>");
            Bodysection.Append("</tr>");

            return Bodysection.ToString();
        }

        /// <summary>
        /// Writes one eight-cell row for the style "2" table, with the same blank processor and
        /// driver cells as the QLD row.
        /// </summary>
        private static string MakeDetailSection(string AssetId, string MaterialType, string GrossShipperUnitWeight, string ShipperUnitTypeDescription, string ShipperQuantity)
        {
            StringBuilder bodySection = new StringBuilder();

            bodySection.Append("<tr>");
            bodySection.Append("<td width=\"20%\">AssetId</td> ");
            bodySection.Append("<td width=\"20%\">ShipperUnitTypeDescription</td>");
            bodySection.Append("<td width=\"20%\">MaterialType</td>");
            bodySection.Append("<td width=\"10%\">ShipperQuantity</td>");
            bodySection.Append("<td width=\"15%\">GrossShipperUnitWeight</td>");
            bodySection.Append("<td width=\"15%\" bgcolor=\"lightgray\"></td>");
            bodySection.Append("<td width=\"15%\" bgcolor=\"lightgray\"></td>");
            bodySection.Append("<td  width=\"100%\" bgcolor=\"#A9A9A9\"></td>");
            bodySection.Append("</tr>");

            ShipperQuantity = ShipperQuantity == "0" ? string.Empty : ShipperQuantity;

            // Ids over 17 characters keep their last 17 after a "..." prefix, so a 20-character id
            // loses its first 3 characters.
            if (AssetId.Length > 17)
            {
                bodySection.Replace("AssetId", "..." + AssetId.Substring((AssetId.Length - 17), 17));
            }
            else
            {
                bodySection.Replace("AssetId", AssetId);
            }

            bodySection.Replace("MaterialType", MaterialType);
            bodySection.Replace("GrossShipperUnitWeight", GrossShipperUnitWeight);
            bodySection.Replace("ShipperUnitTypeDescription", ShipperUnitTypeDescription);
            bodySection.Replace("ShipperQuantity", ShipperQuantity);

            return bodySection.ToString();
        }

        /// <summary>
        /// Closes the detail table and its item5 div, then adds the unit count (item6) and gross
        /// load weight (item15) cells. The second argument is printed after "Gross load Weight:".
        /// </summary>
        private static string MakeBodyFooterSection_QLD(string ShipperUnits, string MaterialTypes)
        {
            StringBuilder BodyFooterSection = new StringBuilder();

            BodyFooterSection.Append("</table>");
            BodyFooterSection.Append("</div>");

            BodyFooterSection.Append("<div class=\"item6\">");
            BodyFooterSection.Append("<table  class=\"table_1212121\" width=\"100%\">");
            BodyFooterSection.Append("<tr>");
            BodyFooterSection.Append("<th width=\"14.50%\" bgcolor=\"White\" ></th>");
            BodyFooterSection.Append("<th width=\"40%\">Total Number of <Shipper Unit>s: <ShipperUnits></th>");
            BodyFooterSection.Append("</tr>");
            BodyFooterSection.Append("</table>");
            BodyFooterSection.Append("</div>");
            BodyFooterSection.Append("<div class=\"item15\">");
            BodyFooterSection.Append("<table  class=\"table_1212121\" width=\"100%\">");
            BodyFooterSection.Append("<tr>");
            BodyFooterSection.Append("<th width=\"14.50%\" bgcolor=\"White\" ></th>");
            BodyFooterSection.Append("<th width=\"40%\">Gross load Weight: MaterialTypes</th>");
            BodyFooterSection.Append("</tr>");
            BodyFooterSection.Append("</table>");
            BodyFooterSection.Append("</div>");

            BodyFooterSection.Replace("<ShipperUnits>", ShipperUnits);
            BodyFooterSection.Replace("MaterialTypes", MaterialTypes);
            // "<Shipper Unit>" is the placeholder for the configured bin name in this layout.
            BodyFooterSection.Replace("<Shipper Unit>", BELVADOR.Setting.Settings.BinNameText);

            return BodyFooterSection.ToString();
        }

        /// <summary>
        /// Same as the QLD footer, but it also sets a 9px font for the totals tables and uses
        /// "&lt;BinNameText&gt;" as the bin name placeholder.
        /// </summary>
        private static string MakeBodyFooterSection(string ShipperUnits, string MaterialTypes)
        {
            StringBuilder BodyFooterSection = new StringBuilder();

            BodyFooterSection.Append("</table>");
            BodyFooterSection.Append("</div>");

            BodyFooterSection.Append("<div class=\"item6\">");
            BodyFooterSection.Append("<table  class=\"table_1212121\" width=\"100%\">");
            BodyFooterSection.Append("<style>");
            BodyFooterSection.Append(".table_1212121, td { font: normal 9px Arial,serif;}");
            BodyFooterSection.Append("</style>");
            BodyFooterSection.Append("<tr>");
            BodyFooterSection.Append("<th width=\"14.50%\" bgcolor=\"White\" ></th>");
            BodyFooterSection.Append("<th width=\"40%\">Total Number of <BinNameText>s: <ShipperUnits></th>");
            BodyFooterSection.Append("</tr>");
            BodyFooterSection.Append("</table>");
            BodyFooterSection.Append("</div>");
            BodyFooterSection.Append("<div class=\"item15\">");
            BodyFooterSection.Append("<table  class=\"table_1212121\" width=\"100%\">");
            BodyFooterSection.Append("<tr>");
            BodyFooterSection.Append("<th width=\"14.50%\" bgcolor=\"White\" ></th>");
            BodyFooterSection.Append("<th width=\"40%\">Gross load Weight: MaterialTypes</th>");
            BodyFooterSection.Append("</tr>");
            BodyFooterSection.Append("</table>");
            BodyFooterSection.Append("</div>");

            BodyFooterSection.Replace("<ShipperUnits>", ShipperUnits);
            BodyFooterSection.Replace("MaterialTypes", MaterialTypes);
            BodyFooterSection.Replace("<BinNameText>", BELVADOR.Setting.Settings.BinNameText);

            return BodyFooterSection.ToString();
        }

        /// <summary>
        /// Builds the signature table and the contact line, then closes the grid container, body
        /// and html. Only freight manifests get the shaded driver row with the declaration text.
        /// </summary>
        private static string MakeFooterSection(bool isTransfer)
        {
            StringBuilder FooterSection = new StringBuilder();

            FooterSection.Append("<div class=\"item7\">");
            FooterSection.Append("<table class=\"table_123\" width=\"100%\">");
            FooterSection.Append("<tbody>");
            FooterSection.Append("<tr>");
            FooterSection.Append("<td width=\"50%\" ></td>");
            FooterSection.Append("<td><hr><p style=\"font-size:8px;\">(Consignor Signature - Operator)</p></td>");
            FooterSection.Append("<td><hr><p style=\"font-size:8px;\">(Date)</p></td>");
            FooterSection.Append("<td><hr><p style=\"font-size:8px;\">(Print Name)</p></td>");
            FooterSection.Append("</tr>");

            if (!isTransfer)
            {
                // Read from the static settings instance and kept in Declaration, then substituted
                // for the "ABCD" placeholder in the row built below.
                Declaration = BELVADOR.Model.Models.StaticSettingsFactory.GetInstance().Settings.ManifestDeclaration;
                FooterSection.Append("<tr>");
                FooterSection.Append("<td width=\"50%\" style=\"background-color:lightgray\"><p style=\"font-size:8px;\">ABCD</p></td>");
                FooterSection.Append("<td style=\"background-color:lightgray\"><br><hr><p style=\"font-size:8px;\">(Driver Signature)</p></td>");
                FooterSection.Append("<td style=\"background-color:lightgray\"><br><hr><p style=\"font-size:8px;\">(Date)</p></td>");
                FooterSection.Append("<td style=\"background-color:lightgray\"><br><hr><p style=\"font-size:8px;\">(Print Name)</p></td>");
                FooterSection.Append("</tr>");
                FooterSection.Replace("ABCD", Declaration);
            }

            FooterSection.Append("<tr>");
            FooterSection.Append("<td width=\"50%\"></td>");
            FooterSection.Append("<td><br><hr><p style=\"font-size:8px;\">(Consignee Signature - Processor)</p></td>");
            FooterSection.Append("<td><br><hr><p style=\"font-size:8px;\">(Date)</p></td>");
            FooterSection.Append("<td><br><hr><p style=\"font-size:8px;\">(Print Name)</p></td>");
            FooterSection.Append("</tr>");
            FooterSection.Append("</tbody>");
            FooterSection.Append("</table>");
            FooterSection.Append("</div>");

            // Set here at build time, so each copy of a multi-copy print shows the same time.
            FooterTimestamp = DateTime.Now.ToString("dd/MM/yyyy hh:mm tt");
            FooterSection.Append("<div class=\"item10\">");
            FooterSection.Append("<p style=\"text-align:center;font-size:5px; line-height: 0.6;\">");
            // The POSState setting picks the website and phone number printed in the footer; any
            // value other than "Victoria" gets the second pair.
            FooterSection.Append(BELVADOR.Setting.Settings.POSState == "Victoria" ? "www.bottle-refunds-one.example" : "www.bottle-refunds-two.example");
            FooterSection.Append("<span style=\"float:left;font-size:5px; line-height: 0.6;\">EDF</span><span style=\"float:right;font-size:5px; line-height: 0.6;\">");
            FooterSection.Append("PH: ");
            FooterSection.Append(BELVADOR.Setting.Settings.POSState == "Victoria" ? "1300 000 000" : "13 00 00");
            FooterSection.Append("</span></p>");
            FooterSection.Replace("EDF", FooterTimestamp);
            FooterSection.Append("</div>");

            // This closes the grid container div that MakeTopBodySection opened.
            FooterSection.Append("</div>");
            FooterSection.Append("</body>");
            FooterSection.Append("</head>");
            FooterSection.Append("</html>");

            return FooterSection.ToString();
        }
        #endregion


        /// <summary>
        /// Formats a date with Australian English names, "dd-MMM-yyyy" by default, which gives day,
        /// short month and four-digit year joined by hyphens.
        /// </summary>
        private static string FormatDate(DateTime inDate, string fmt = "dd-MMM-yyyy")
        {
            // The format info is cloned and only the copy's abbreviated month names are edited,
            // with trailing periods removed so month abbreviations print without a dot.
            var origCulture = new CultureInfo("en-AU").DateTimeFormat;
            DateTimeFormatInfo displayFormat = (DateTimeFormatInfo)origCulture.Clone();
            displayFormat.AbbreviatedMonthNames = origCulture.AbbreviatedMonthNames.Select(m => m.TrimEnd('.')).ToArray();
            return inDate.ToString(fmt, displayFormat);
        }
    }
}
