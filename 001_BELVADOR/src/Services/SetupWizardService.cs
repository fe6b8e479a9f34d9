/*
 * Builds the ordered list of setup wizard steps, one WizardItem per setting, each seeded with the
 * setting's current value as text. Steps can be hidden behind earlier answers through
 * DependentStepNumber/DependentStepValue pairs. Entry steps name a validator (CheckIPAddress,
 * CheckCSCode, CheckNumberOfBays) matching the methods of SettingValidationService. The host's
 * address label is filled by GetNetworkInfo, which combines a DNS lookup of the host name with the
 * adapter list from GetIPAddresses. Building the list also writes one setting: an empty host IP
 * address becomes "localhost" on the host PC.
 */
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Setting;
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Text;
using BELVADOR.App.UI;
using static BELVADOR.App.UI.POSConstants;
using Microsoft.Maui.Networking;
using BELVADOR.App.UI.Services;

namespace BELVADOR.Services
{
    public static class SetupWizardService
    {
        /// <summary>
        /// Step numbers come from the running counter i, so they are 1 to 13 in list order. The
        /// dependencies below refer to steps 1 and 2 by literal number, so inserting a step ahead
        /// of them shifts the numbers away from those links. Bool settings become "True"/"False"
        /// through ToString, the same form as the true.ToString() and false.ToString() used in the
        /// dependency values.
        /// </summary>
        public static List<WizardItem> GetWizardItems()
        {
            try
            {

                List<WizardItem> steps = new List<WizardItem>();
                int i = 1;
                #region coordinationservices

                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.YesNo,
                    StepTitle = "Coordination Services",
                    StepPrompt = "Use Coordination Services?",
                    StepSetting = "CoordinationServicesEnabled",
                    StepBlurb = "Do you want to enable coordination services?  This is only required for multi-bay CRPs that have multiple PCs and iPads.",
                    StepValue = Settings.CoordinationServicesEnabled.ToString(),
                });
                i++;
                // Step 2 is shown only when step 1, enabling coordination services, was answered
                // True.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.YesNo,
                    StepTitle = "Coordination Services",
                    StepPrompt = "Is this the Coordination Services Host PC ?",
                    DependentStepNumber = 1,
                    DependentStepValue = true.ToString(),
                    StepSetting = "IsHostPC",
                    StepBlurb = "The Coordination services host must be a Windows PC and installed with the windows version of POS.",
                    StepValue = Settings.IsHostPC.ToString(),
                });
                i++;
                // Step 3 is a read-only label shown only when steps 1 and 2 are both True, that
                // is, on the coordination host, so its addresses can be read off for the iPads.
                // Its text is computed now, while the list is built, and is empty when offline or
                // on error.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.Label,
                    StepTitle = "Coordination Services",
                    StepPrompt = "This PCs IP address is :",
                    DependentStepNumber = 1,
                    DependentStepValue = true.ToString(),
                    DependentStepNumber2 = 2,
                    DependentStepValue2 = true.ToString(),
                    StepSetting = "CoordinationServicesIPAddress1",
                    StepBlurb = "When setting up iPads please use this IP address when setting up coordination services.",
                    StepValue = GetNetworkInfo(),
                });
                i++;

                // readonly properties are not available in wizards. 
                // the below line setting IP address to localhost has been added because by default it is empty becuase the setting value is readonly. to work around this im padding in localhost here

                if (Settings.CoordinationServicesIPAddress == string.Empty)
                {
                    // On a non-host PC the empty value is written back unchanged, so only the host
                    // gets a default. This must run before step 4 below copies the setting into
                    // StepValue.
                    Settings.CoordinationServicesIPAddress = Settings.IsHostPC == true ? "localhost" : string.Empty;
                }

                // Step 4 appears only for a coordination client (step 1 True, step 2 False), since
                // the host uses localhost. Its entry is checked by CheckIPAddress.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.TextEntry,
                    StepTitle = "Coordination Services",
                    StepPrompt = "Host IP address",
                    StepSetting = "CoordinationServicesIPAddress",
                    StepBlurb = "Enter the IP address of the PC which has coordination services installed. For the PC which hosts coordination services this will always be \"localhost\"",
                    DependentStepNumber = 1,
                    DependentStepValue = true.ToString(),
                    DependentStepNumber2 = 2,
                    DependentStepValue2 = false.ToString(),
                    StepValidation = "CheckIPAddress",
                    StepValue = Settings.CoordinationServicesIPAddress.ToString(),
                });
                i++;
                // Step 5 depends only on step 1, so the code is asked for on host and client alike
                // and checked by CheckCSCode.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.TextEntry,
                    StepTitle = "Coordination Services",
                    StepPrompt = "Coordination services code",
                    StepSetting = "CoordinationServicesCode",
                    StepBlurb = "Enter an 8 digit secret code that allows communication between this device and coordination services.",
                    DependentStepNumber = 1,
                    DependentStepValue = true.ToString(),
                    StepValidation = "CheckCSCode",
                    StepValue = Settings.CoordinationServicesCode.ToString(),
                });
                i++;

                #endregion

                #region bins

                // This step is independent of coordination services. CheckNumberOfBays also
                // rejects a smaller count while active bins still use higher bays.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.NumberEntry,
                    StepTitle = "Bin Management",
                    StepPrompt = "Number of bays",
                    StepValidation = "CheckNumberOfBays",
                    StepSetting = "TotalNumberOfBays",
                    StepBlurb = "Select the number of bays used in your location.",
                    StepValue = Settings.TotalNumberOfBays.ToString(),
                });
                i++;
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.YesNo,
                    StepTitle = "Bin Management",
                    StepPrompt = "Allow RVM bin processing?",
                    StepSetting = "RMVBinsEnabled",
                    StepBlurb = "Sites running RVMs can enable this setting to support adding bins straight to a FULL state.",
                    StepValue = Settings.RMVBinsEnabled.ToString(),
                });
                i++;
                // A ListSelection step with an empty prompt, so the blurb is its only descriptive
                // text.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.ListSelection,
                    StepTitle = "Bin Management",
                    StepPrompt = "",
                    StepSetting = "RecreateBinsMode",
                    StepBlurb = "This settings is used to allow bins to be automatically recreated after they have been manifested. ",
                    StepValue = Settings.RecreateBinsMode.ToString(),
                });
                i++;

                #endregion

                #region usersecurity
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.YesNo,
                    StepTitle = "User Security",
                    StepPrompt = "T-Control?",
                    StepSetting = "TControl",
                    StepBlurb = "Ticking this forces an operator to enter their PIN before each refund." ,
                    StepValue = Settings.TControl.ToString(),
                });

                i++;
                #endregion

                #region printing

                // Each Picker step carries only the currently selected printer as its value. The
                // choices themselves are not part of the WizardItem built here.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.Picker,
                    StepTitle = "Printing",
                    StepPrompt = "Receipt printer",
                    StepSetting = "SelectedReceiptPrinter",
                    StepBlurb = "Select your receipt printer",
                    StepValue = Settings.SelectedReceiptPrinter.ToString(),
                });
                i++;

                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.Picker,
                    StepTitle = "Printing",
                    StepPrompt = "Label printer",
                    StepSetting = "SelectedLabelPrinter",
                    StepBlurb = "Select your label printer",
                    StepValue = Settings.SelectedLabelPrinter.ToString(),
                });
                i++;

                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.TextEntry,
                    StepTitle = "Printing",
                    StepPrompt = "Receipt message",
                    StepSetting = "ReceiptMessage",
                    StepBlurb = "Enter an optional message that will appear on transaction receipts",
                    StepValue = Settings.ReceiptMessage.ToString(),
                });
                i++;

                // The last step leaves i unincremented since nothing follows it. A step appended
                // after it needs an i++ first, or it would share number 13.
                steps.Add(new WizardItem()
                {
                    StepNumber = i,
                    StepType = WizardTask.YesNo,
                    StepTitle = "Printing",
                    StepPrompt = "QR code required?",
                    StepSetting = "PrintReceiptQRCode",
                    StepBlurb = "Include the QR code on your receipt if you have a cash machine on site that can read a POS receipt",
                    StepValue = Settings.PrintReceiptQRCode.ToString(),
                });
                #endregion


                return steps;
            }
            catch (Exception ex)
            {
                // Any failure, including a settings read, is logged and rethrown, so the caller
                // never receives a partial list.
                ServiceLocator.Logger.Error(ex, "GetWizardItems() method failed");
                throw;
            }

        }


        public static List<string> GetIPAddresses()
        {
            List<string> ipaddresses = new List<string>();
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {

                foreach (UnicastIPAddressInformation ip in adapter.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(ip.Address))
                    {
                        ipaddresses.Add(ip.Address.ToString() + " (" + adapter.Name.Trim() + ")");
                    }
                }
            }
            return ipaddresses;
        }

        /// <summary>
        /// Returns the addresses to show on the host's label step, joined by " or ". Returns an
        /// empty string when there is no internet access, when offline simulation is on, or when
        /// any lookup throws.
        /// </summary>
        static string GetNetworkInfo()
        {
            try
            {

                List<string> availableIPs = GetIPAddresses();

                if (Connectivity.Current.NetworkAccess == NetworkAccess.Internet && Settings.SimulateOffline == false)
                {


                    // DNS gives the addresses bound to this host name. Each is kept only if an
                    // adapter entry contains it, which pairs the address with its adapter name.
                    IPAddress[] LocalIPs = Dns.GetHostAddresses(Dns.GetHostName());

                    var returnString = new StringBuilder();

                    bool AddAnd = false;
                    foreach (var ip in LocalIPs)
                    {

                        // IPv4 text contains dots while IPv6 text uses colons, so more than one
                        // dot-separated part selects IPv4.
                        if (ip.ToString().Split('.').Length > 1) // ipv4
                        {
                            foreach (var aip in availableIPs)
                            {
                                if (aip.Contains(ip.ToString()))
                                {

                                    if (AddAnd)
                                        returnString.Append(" or ");
                                    returnString.Append(aip.ToString());
                                    AddAnd = true;
                                }
                            }
                        }
                    }

                    returnString.Replace("vEthernet", "Ethernet");
                    returnString.Replace("(Default Switch)", "");

                    return returnString.ToString();

                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                // Errors are logged at information level and turned into an empty label, so
                // building the wizard list carries on.
                ServiceLocator.Logger.Information("Error swallowed in GetNetworkInfo :" + e.Message);
                return "";

            }
        }

    }
}
