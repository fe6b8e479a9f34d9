/*
 * Helper methods for the counter screen's view model keep fifteen fixed UI rows, fifteen bay
 * buttons and the payment buttons in step with the shared UITransactionMaterials list.
 * GetMaterials fills that list from the database's active material types, assigns images and then
 * calls UpdateMaterialTypeEnabled for the selected bay. The total methods sum quantities and
 * refunds from the list, and UpdateTotal, ResetRowEnabled and SetRowColor push the results into
 * per-row and per-bay bound properties. The asset lookups decide which shipper unit asset ID a
 * material type uses in a bay, and fall back to ActiveShipperUnits when the stored asset is not
 * active. Most methods log errors through ServiceLocator.Logger and rethrow, while PrintPDF logs
 * and returns an empty string instead.
 */
using System.Globalization;
using BELVADOR.Enum;
using BELVADOR.Models;
using BELVADOR.Models.Sqlite;
using BELVADOR.Models.SQLite.StaticData;
using BELVADOR.Services;
using BELVADOR.Setting;
using BELVADOR.Views.Popups;
using Sqlite = BELVADOR.Models.Sqlite;

namespace BELVADOR.ViewModels;

public partial class CounterViewModel
{
    #region Private Methods

    /// <summary>
    /// Resolves the asset ID for a material type in the given bay and reports whether none could be
    /// found. A bay matches when selectedbay equals one whole token of its comma-separated
    /// BayDescription, so "1,12" matches "12" but not "2". Returns true only when the matching
    /// bay's stored asset is not active and no substitute is found, leaving SelectedAssetId
    /// unchanged. Returns false after setting SelectedAssetId, and also returns false when no bay
    /// of the type lists selectedbay.
    /// </summary>
    private bool CheckSelectedAssetId(UITransactionMaterial materialType, string selectedbay)
    {
        try
        {
            // Update selectedbay
            materialType.SelectedBay = selectedbay;

            // Find current material type in material type bays
            foreach (Sqlite.ShipperUnit bay in materialType.Bays)
            {
                // Update active bay
                if (bay.BayDescription.Split(',').Contains(selectedbay))
                {
                    // Only if the assestId is active but unused in scan mode.
                    var scan = App.App.Database.GetActiveShipperUnitByAssetId(bay.AssetId);
                    // A null result means the bay's stored asset is not an active shipper unit in
                    // the database, so a substitute is searched for among ActiveShipperUnits.
                    if (scan == null)
                    {
                        // Clearing first is what lets the empty check below detect that no
                        // substitute was found; UpdateSelectedAssetId skips this step and keeps
                        // the old ID.
                        bay.AssetId = string.Empty;

                        foreach (var item in ActiveShipperUnits)
                        {
                            // An active unit without a bay list rewrites this bay's description to
                            // "1", and that unit cannot match in the test that follows.
                            if (item.BayDescription == null)
                            {
                                bay.BayDescription = "1";
                            }

                            // Only active units of the same material type are candidates.
                            if (materialType.MaterialTypeDescription == item.MaterialTypeDescription && item.BayDescription != null)
                            {
                                var index = item.BayDescription.Split(',');
                                foreach (var bayno in index)
                                {
                                    // The comparison uses the _selectedBay field's string form,
                                    // and the loop does not stop on a match, so the last matching
                                    // unit wins. Example: units A (bays "2,3") and B (bay "3") of
                                    // the same type with _selectedBay 3 leave B's asset ID.
                                    if (bayno == _selectedBay.ToString())
                                    {
                                        bay.AssetId = item.AssetId;
                                    }
                                }
                            }
                        }
                    }

                    // Empty here signals that no usable asset was found for this bay, and
                    // SelectedAssetId is not touched in that case.
                    if (bay.AssetId == string.Empty)
                        return true;

                    materialType.SelectedAssetId = bay.AssetId;
                    // Only the first bay that lists the selected bay is used.
                    break;
                }
            }

            // Reached when no bay of this material type lists selectedbay.
            return false;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(UpdateSelectedAssetId));

            // Rethrown so the caller still sees the failure after it has been logged.
            throw;
        }
    }

    /// <summary>
    /// Runs the same lookup as CheckSelectedAssetId, but always writes SelectedAssetId for the
    /// first matching bay and returns no result. When the stored asset is inactive and no active
    /// unit of the same type lists _selectedBay, the bay's existing asset ID is kept and still
    /// assigned. Nothing beyond SelectedBay changes when no bay lists selectedbay.
    /// </summary>
    private void UpdateSelectedAssetId(UITransactionMaterial materialType, string selectedbay)
    {
        try
        {
            // Update selectedbay
            materialType.SelectedBay = selectedbay;

            // Find current material type in material type bays
            foreach (Sqlite.ShipperUnit bay in materialType.Bays)
            {
                // Update active bay
                if (bay.BayDescription.Split(',').Contains(selectedbay))
                {
                    // Only if the assestId is active but unused in scan mode.
                    var scan = App.App.Database.GetActiveShipperUnitByAssetId(bay.AssetId);
                    // Unlike the check variant, AssetId is not cleared here, so a failed search
                    // leaves the stored value in place.
                    if (scan == null)
                    {
                        foreach (var item in ActiveShipperUnits)
                        {
                            if (item.BayDescription == null)
                            {
                                bay.BayDescription = "1";
                            }

                            if (materialType.MaterialTypeDescription == item.MaterialTypeDescription && item.BayDescription != null)
                            {
                                var index = item.BayDescription.Split(',');
                                foreach (var bayno in index)
                                {
                                    // As in the check variant, a later matching active unit
                                    // overwrites an earlier match.
                                    if (bayno == _selectedBay.ToString())
                                    {
                                        bay.AssetId = item.AssetId;
                                    }
                                }
                            }
                        }
                    }

                    // This can assign the inactive stored asset ID when no substitute was found.
                    materialType.SelectedAssetId = bay.AssetId;
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(UpdateSelectedAssetId));

            throw;
        }
    }

    /// <summary>
    /// Empties the twelve numeric entry fields and the scheme entry. The log line records each
    /// call.
    /// </summary>
    private void ClearEntryCells()
    {
        try
        {
            ServiceLocator.Logger.Information("ClearEntryCells method called");
            Entry1txt = string.Empty;
            Entry2txt = string.Empty;
            Entry3txt = string.Empty;
            Entry4txt = string.Empty;
            Entry5txt = string.Empty;
            Entry6txt = string.Empty;
            Entry7txt = string.Empty;
            Entry8txt = string.Empty;
            Entry9txt = string.Empty;
            Entry10txt = string.Empty;
            Entry11txt = string.Empty;
            Entry12txt = string.Empty;
            SchemeEntrytxt = string.Empty;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(ClearEntryCells));

            throw;
        }
    }

    /// <summary>
    /// Recomputes the per-row state of the fifteen fixed rows from the first fifteen entries of
    /// UITransactionMaterials. Entries beyond fifteen have no row.
    /// </summary>
    private void ResetRowEnabled()
    {
        try
        {
            // Every row starts disabled, so rows past the end of the list stay disabled.
            Row1IsEnabled = false;
            Row2IsEnabled = false;
            Row3IsEnabled = false;
            Row4IsEnabled = false;
            Row5IsEnabled = false;
            Row6IsEnabled = false;
            Row7IsEnabled = false;
            Row8IsEnabled = false;
            Row9IsEnabled = false;
            Row10IsEnabled = false;
            Row11IsEnabled = false;
            Row12IsEnabled = false;
            Row13IsEnabled = false;
            Row14IsEnabled = false;
            Row15IsEnabled = false;

            // Row N takes the Enabled flag of material N-1 when the list is long enough. Example:
            // with 8 materials, rows 9 to 15 stay disabled.
            if (UITransactionMaterials.Count > 0) Row1IsEnabled = UITransactionMaterials[0].Enabled;
            if (UITransactionMaterials.Count > 1) Row2IsEnabled = UITransactionMaterials[1].Enabled;
            if (UITransactionMaterials.Count > 2) Row3IsEnabled = UITransactionMaterials[2].Enabled;
            if (UITransactionMaterials.Count > 3) Row4IsEnabled = UITransactionMaterials[3].Enabled;
            if (UITransactionMaterials.Count > 4) Row5IsEnabled = UITransactionMaterials[4].Enabled;
            if (UITransactionMaterials.Count > 5) Row6IsEnabled = UITransactionMaterials[5].Enabled;
            if (UITransactionMaterials.Count > 6) Row7IsEnabled = UITransactionMaterials[6].Enabled;
            if (UITransactionMaterials.Count > 7) Row8IsEnabled = UITransactionMaterials[7].Enabled;
            if (UITransactionMaterials.Count > 8) Row9IsEnabled = UITransactionMaterials[8].Enabled;
            if (UITransactionMaterials.Count > 9) Row10IsEnabled = UITransactionMaterials[9].Enabled;
            if (UITransactionMaterials.Count > 10) Row11IsEnabled = UITransactionMaterials[10].Enabled;
            if (UITransactionMaterials.Count > 11) Row12IsEnabled = UITransactionMaterials[11].Enabled;
            if (UITransactionMaterials.Count > 12) Row13IsEnabled = UITransactionMaterials[12].Enabled;
            if (UITransactionMaterials.Count > 13) Row14IsEnabled = UITransactionMaterials[13].Enabled;
            if (UITransactionMaterials.Count > 14) Row15IsEnabled = UITransactionMaterials[14].Enabled;

            // A row's button shows whenever the row is disabled. Rows 1 to 9 show it even when no
            // material exists for them, while rows 10 to 15 also need the list to reach that row.
            // Example: with 8 materials, button row 9 shows and button row 10 is hidden.
            ButtonRow1IsVisible = !Row1IsEnabled;
            ButtonRow2IsVisible = !Row2IsEnabled;
            ButtonRow3IsVisible = !Row3IsEnabled;
            ButtonRow4IsVisible = !Row4IsEnabled;
            ButtonRow5IsVisible = !Row5IsEnabled;
            ButtonRow6IsVisible = !Row6IsEnabled;
            ButtonRow7IsVisible = !Row7IsEnabled;
            ButtonRow8IsVisible = !Row8IsEnabled;
            ButtonRow9IsVisible = !Row9IsEnabled;
            ButtonRow10IsVisible = !Row10IsEnabled && !(UITransactionMaterials.Count < 10);
            ButtonRow11IsVisible = !Row11IsEnabled && !(UITransactionMaterials.Count < 11);
            ButtonRow12IsVisible = !Row12IsEnabled && !(UITransactionMaterials.Count < 12);
            ButtonRow13IsVisible = !Row13IsEnabled && !(UITransactionMaterials.Count < 13);
            ButtonRow14IsVisible = !Row14IsEnabled && !(UITransactionMaterials.Count < 14);
            ButtonRow15IsVisible = !Row15IsEnabled && !(UITransactionMaterials.Count < 15);

            // Because each button flag is the negation of the row's Enabled value, RowNIsVisible
            // ends up equal to the material's Enabled flag. Rows past the end of the list keep
            // their previous visibility.
            if (UITransactionMaterials.Count >= 1) Row1IsVisible = !ButtonRow1IsVisible && UITransactionMaterials[0].Enabled;
            if (UITransactionMaterials.Count >= 2) Row2IsVisible = !ButtonRow2IsVisible && UITransactionMaterials[1].Enabled;
            if (UITransactionMaterials.Count >= 3) Row3IsVisible = !ButtonRow3IsVisible && UITransactionMaterials[2].Enabled;
            if (UITransactionMaterials.Count >= 4) Row4IsVisible = !ButtonRow4IsVisible && UITransactionMaterials[3].Enabled;
            if (UITransactionMaterials.Count >= 5) Row5IsVisible = !ButtonRow5IsVisible && UITransactionMaterials[4].Enabled;
            if (UITransactionMaterials.Count >= 6) Row6IsVisible = !ButtonRow6IsVisible && UITransactionMaterials[5].Enabled;
            if (UITransactionMaterials.Count >= 7) Row7IsVisible = !ButtonRow7IsVisible && UITransactionMaterials[6].Enabled;
            if (UITransactionMaterials.Count >= 8) Row8IsVisible = !ButtonRow8IsVisible && UITransactionMaterials[7].Enabled;
            if (UITransactionMaterials.Count >= 9) Row9IsVisible = !ButtonRow9IsVisible && UITransactionMaterials[8].Enabled;
            if (UITransactionMaterials.Count >= 10) Row10IsVisible = !ButtonRow10IsVisible && UITransactionMaterials[9].Enabled;
            if (UITransactionMaterials.Count >= 11) Row11IsVisible = !ButtonRow11IsVisible && UITransactionMaterials[10].Enabled;
            if (UITransactionMaterials.Count >= 12) Row12IsVisible = !ButtonRow12IsVisible && UITransactionMaterials[11].Enabled;
            if (UITransactionMaterials.Count >= 13) Row13IsVisible = !ButtonRow13IsVisible && UITransactionMaterials[12].Enabled;
            if (UITransactionMaterials.Count >= 14) Row14IsVisible = !ButtonRow14IsVisible && UITransactionMaterials[13].Enabled;
            if (UITransactionMaterials.Count >= 15) Row15IsVisible = !ButtonRow15IsVisible && UITransactionMaterials[14].Enabled;

            // Rows past the end of the list keep whatever asset ID they showed before.
            if (UITransactionMaterials.Count >= 1) Row1AssetId = UITransactionMaterials[0].SelectedAssetId;
            if (UITransactionMaterials.Count >= 2) Row2AssetId = UITransactionMaterials[1].SelectedAssetId;
            if (UITransactionMaterials.Count >= 3) Row3AssetId = UITransactionMaterials[2].SelectedAssetId;
            if (UITransactionMaterials.Count >= 4) Row4AssetId = UITransactionMaterials[3].SelectedAssetId;
            if (UITransactionMaterials.Count >= 5) Row5AssetId = UITransactionMaterials[4].SelectedAssetId;
            if (UITransactionMaterials.Count >= 6) Row6AssetId = UITransactionMaterials[5].SelectedAssetId;
            if (UITransactionMaterials.Count >= 7) Row7AssetId = UITransactionMaterials[6].SelectedAssetId;
            if (UITransactionMaterials.Count >= 8) Row8AssetId = UITransactionMaterials[7].SelectedAssetId;
            if (UITransactionMaterials.Count >= 9) Row9AssetId = UITransactionMaterials[8].SelectedAssetId;
            if (UITransactionMaterials.Count >= 10) Row10AssetId = UITransactionMaterials[9].SelectedAssetId;
            if (UITransactionMaterials.Count >= 11) Row11AssetId = UITransactionMaterials[10].SelectedAssetId;
            if (UITransactionMaterials.Count >= 12) Row12AssetId = UITransactionMaterials[11].SelectedAssetId;
            if (UITransactionMaterials.Count >= 13) Row13AssetId = UITransactionMaterials[12].SelectedAssetId;
            if (UITransactionMaterials.Count >= 14) Row14AssetId = UITransactionMaterials[13].SelectedAssetId;
            if (UITransactionMaterials.Count >= 15) Row15AssetId = UITransactionMaterials[14].SelectedAssetId;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(ResetRowEnabled));

            throw;
        }
    }

    /// <summary>
    /// Locks every row and hides every row button without consulting the materials. Visibility and
    /// asset IDs are left as they are, so ResetRowEnabled is what restores row state from the list.
    /// </summary>
    private void SetRowEnabled()
    {
        try
        {
            Row1IsEnabled = false;
            Row2IsEnabled = false;
            Row3IsEnabled = false;
            Row4IsEnabled = false;
            Row5IsEnabled = false;
            Row6IsEnabled = false;
            Row7IsEnabled = false;
            Row8IsEnabled = false;
            Row9IsEnabled = false;
            Row10IsEnabled = false;
            Row11IsEnabled = false;
            Row12IsEnabled = false;
            Row13IsEnabled = false;
            Row14IsEnabled = false;
            Row15IsEnabled = false;

            ButtonRow1IsVisible = false;
            ButtonRow2IsVisible = false;
            ButtonRow3IsVisible = false;
            ButtonRow4IsVisible = false;
            ButtonRow5IsVisible = false;
            ButtonRow6IsVisible = false;
            ButtonRow7IsVisible = false;
            ButtonRow8IsVisible = false;
            ButtonRow9IsVisible = false;
            ButtonRow10IsVisible = false;
            ButtonRow11IsVisible = false;
            ButtonRow12IsVisible = false;
            ButtonRow13IsVisible = false;
            ButtonRow14IsVisible = false;
            ButtonRow15IsVisible = false;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(SetRowEnabled));

            throw;
        }
    }

    /// <summary>
    /// Highlights one row: the row whose number equals row gets the main colour with white text,
    /// and every other row gets the text colour with black text. Any value outside 1 to 15, such as
    /// 0, clears the highlight from all rows.
    /// </summary>
    public void SetRowColor(int row)
    {
        try
        {
            Row1BackgroundColor = row == 1 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row2BackgroundColor = row == 2 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row3BackgroundColor = row == 3 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row4BackgroundColor = row == 4 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row5BackgroundColor = row == 5 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row6BackgroundColor = row == 6 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row7BackgroundColor = row == 7 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row8BackgroundColor = row == 8 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row9BackgroundColor = row == 9 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row10BackgroundColor = row == 10 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row11BackgroundColor = row == 11 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row12BackgroundColor = row == 12 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row13BackgroundColor = row == 13 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row14BackgroundColor = row == 14 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;
            Row15BackgroundColor = row == 15 ? Settings.ApplicationMainColor : Settings.ApplicationTextColor;

            Row1TextColor = row == 1 ? "White" : "Black";
            Row2TextColor = row == 2 ? "White" : "Black";
            Row3TextColor = row == 3 ? "White" : "Black";
            Row4TextColor = row == 4 ? "White" : "Black";
            Row5TextColor = row == 5 ? "White" : "Black";
            Row6TextColor = row == 6 ? "White" : "Black";
            Row7TextColor = row == 7 ? "White" : "Black";
            Row8TextColor = row == 8 ? "White" : "Black";
            Row9TextColor = row == 9 ? "White" : "Black";
            Row10TextColor = row == 10 ? "White" : "Black";
            Row11TextColor = row == 11 ? "White" : "Black";
            Row12TextColor = row == 12 ? "White" : "Black";
            Row13TextColor = row == 13 ? "White" : "Black";
            Row14TextColor = row == 14 ? "White" : "Black";
            Row15TextColor = row == 15 ? "White" : "Black";
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(SetRowColor));

            throw;
        }
    }

    /// <summary>
    /// Paints each payment-option button from its selection flag. A selected button gets a
    /// main-colour background with white text, and an unselected one gets a text-colour background
    /// with main-colour text.
    /// </summary>
    private void SetButtonColor()
    {
        try
        {
            btnMemberTextColor = MemberSelected ? "White" : Settings.ApplicationMainColor;
            btnMemberBackgroundColor = MemberSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnNonMemberTextColor = NonMemberSelected ? "White" : Settings.ApplicationMainColor;
            btnNonMemberBackgroundColor = NonMemberSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnDonationPaymentTextColor = DonationRefundSelected ? "White" : Settings.ApplicationMainColor;
            btnDonationPaymentBackgroundColor = DonationRefundSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnCashRefundTextColor = CashRefundSelected ? "White" : Settings.ApplicationMainColor;
            btnCashRefundBackgroundColor = CashRefundSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnGroupRefundTextColor = GroupRefundSelected ? "White" : Settings.ApplicationMainColor;
            btnGroupRefundBackgroundColor = GroupRefundSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnEFTRefundTextColor = EFTRefundSelected ? "White" : Settings.ApplicationMainColor;
            btnEFTRefundBackgroundColor = EFTRefundSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnOtherPaymentTextColor = OtherPaymentSelected ? "White" : Settings.ApplicationMainColor;
            btnOtherPaymentBackgroundColor = OtherPaymentSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            // The scheme ID button differs from the others: when selected, its text uses the text
            // colour rather than white.
            btnSchemeIdTextColor = SchemeIdSelected ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            btnSchemeIdBackgroundColor = SchemeIdSelected == false ? Settings.ApplicationTextColor : Settings.ApplicationMainColor;
            // The printer indicator and the three group buttons are reset to their unselected look
            // on every call, regardless of any flag.
            PrinterStatus = "DarkGray";

            Group1TextColor = Settings.ApplicationMainColor;
            Group1BackgroundColor = Settings.ApplicationTextColor;

            Group2TextColor = Settings.ApplicationMainColor;
            Group2BackgroundColor = Settings.ApplicationTextColor;

            Group3TextColor = Settings.ApplicationMainColor;
            Group3BackgroundColor = Settings.ApplicationTextColor;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(SetButtonColor));

            throw;
        }
    }

    /// <summary>
    /// Builds UITransactionMaterials from the active material types and returns that same shared
    /// list rather than a new one.
    /// </summary>
    private List<UITransactionMaterial> GetMaterials(int pos)
    {
        try
        {
            // When the database returns null, the previously saved types are reused so the screen
            // keeps its materials. If both are null, nothing is added and only a log line is
            // written.
            List<Sqlite.MaterialType> types = App.App.Database.GetActiveMaterialType();
            if (types == null && savedmaterialTypes != null) types = savedmaterialTypes;
            // ensure the transaction has items
            if (types != null)
            {
                // Caching the result here supplies the fallback above on a later call, and the
                // type count is stored in Settings.
                savedmaterialTypes = types;
                // get the number of material types in setting
                Settings.TotalNumberOfMaterialTypes = types.Count;

                foreach (Sqlite.MaterialType materialType in types)
                {
                    // Every material starts disabled with a zero formatted refund. A type that is
                    // not refund-eligible gets a unit refund of 0, which makes GetQuantityTotal
                    // leave it out of the count.
                    UITransactionMaterial material = new()
                    {
                        MaterialTypeDescription = materialType.name,
                        MaterialTypeId = materialType.id,
                        Enabled = false,
                        UnitRefundAmount = materialType.refundEligible ? Settings.UnitRefundAmount : 0,
                        FormatedRefundAmount = "0",
                        BayDescription = string.Empty
                    };

                    // On repeated calls, Contains is relied on to avoid adding the same material
                    // twice. Whether a new instance counts as already present depends on
                    // UITransactionMaterial's equality.
                    if (!UITransactionMaterials.Contains(material))
                    {
                        UITransactionMaterials.Add(material);
                    }
                }

                // Images and enabled state are applied over the whole list, including entries
                // added by earlier calls, with "None" passed alongside the selected bay.
                UpdateMaterialTypeImage(UITransactionMaterials);
                UpdateMaterialTypeEnabled(_selectedBay, "None");
            }
            else
            {
                ServiceLocator.Logger.Information("*** No material types found ***");
            }

            return UITransactionMaterials;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(GetMaterials));

            throw;
        }
    }

    /// <summary>
    /// Counts containers only for refund-eligible materials (non-zero unit refund) that have a
    /// positive quantity. Example: 10 aluminium at a unit refund and 5 ineligible at 0 give 10.
    /// </summary>
    private int GetQuantityTotal()
    {
        try
        {
            var totalValue = 0;

            foreach (UITransactionMaterial materialtype in UITransactionMaterials)
            {
                if (materialtype.UnitRefundAmount != 0 && materialtype.Quantity > 0)
                {
                    totalValue += materialtype.Quantity;
                }
            }

            return totalValue;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(GetQuantityTotal));

            throw;
        }
    }

    /// <summary>
    /// Returns false as soon as any material's refund is negative, and true otherwise, including
    /// for an empty list.
    /// </summary>
    private bool CheckForNegs()
    {
        try
        {
            var neg = true;
            foreach (UITransactionMaterial material in UITransactionMaterials)
            {
                if (material.RefundAmount < 0) return false;
            }

            return neg;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(CheckForNegs));

            throw;
        }
    }

    /// <summary>
    /// Sums RefundAmount over every material, negative amounts included. An empty list gives 0.0.
    /// </summary>
    public double GetRefundTotal()
    {
        try
        {
            var totalValue = 0.0;

            foreach (UITransactionMaterial refundAmount in UITransactionMaterials)
            {
                totalValue += refundAmount.RefundAmount;
            }

            return totalValue;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(GetRefundTotal));

            throw;
        }
    }

    /// <summary>
    /// Sums quantities only for materials whose refund is positive, so zero or negative refund
    /// lines are not counted. Example: quantities 4 (refund 0.40) and 3 (refund 0) give 4.
    /// </summary>
    public int GetValidQuantityTotal()
    {
        try
        {
            var totalValue = 0;

            foreach (UITransactionMaterial refundAmount in UITransactionMaterials)
            {
                if (refundAmount.RefundAmount > 0)
                {
                    totalValue += refundAmount.Quantity;
                }
            }

            return totalValue;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(GetRefundTotal));

            throw;
        }
    }

    /// <summary>
    /// Reaching the maximum exactly counts: a total equal to Settings.MaximumValueTransaction
    /// returns true.
    /// </summary>
    public bool EqualOrGreaterThanMaximumValue()
    {
        return GetRefundTotal() >= Settings.MaximumValueTransaction;
    }

    /// <summary>
    /// The comparison is strict: a valid quantity equal to Settings.RejectQuantityTransaction
    /// returns false.
    /// </summary>
    public bool GreaterThanRejectQuantity()
    {
        return GetValidQuantityTotal() > Settings.RejectQuantityTransaction;
    }

    /// <summary>
    /// Refreshes the refund label and the bay and reset controls after materials change. Bays can
    /// be switched only while no material has a positive refund yet.
    /// </summary>
    private void UpdateTotal()
    {
        try
        {
            // Stays true until a material with a positive refund is seen; zero or negative refunds
            // do not end material entry.
            var enteringMaterial = true;

            foreach (UITransactionMaterial _material in UITransactionMaterials)
                if (_material.RefundAmount > 0)
                    enteringMaterial = false;

            // Formatted with a fixed en-US culture so the currency symbol and separators do not
            // follow the device locale. Example: a total of 12.5 shows as "Refund $12.50".
            TotalRefund = "Refund " + string.Format(new CultureInfo("en-US"), "{0:C}", GetRefundTotal());
            if (GetRefundTotal() > Settings.CustomerIdThreshold)
            {
                TotalRefund = TotalRefund;
            }

            // Printing is enabled on every update, whatever the total.
            PrintEnabled = true;
            BayButtonsEnabled = enteringMaterial;
            // Reset and the refundingNow flag follow a strictly positive total. Each
            // GetRefundTotal call re-sums the whole list.
            IsResetVisible = GetRefundTotal() > 0;
            refundingNow = GetRefundTotal() > 0;
            // The currently selected bay stays enabled, and every other bay is enabled only while
            // material entry has not started. Example: _selectedBay 3 with one refund of 0.10
            // leaves only Bay3Enabled true.
            Bay1Enabled = _selectedBay == 1 ? true : enteringMaterial;
            Bay2Enabled = _selectedBay == 2 ? true : enteringMaterial;
            Bay3Enabled = _selectedBay == 3 ? true : enteringMaterial;
            Bay4Enabled = _selectedBay == 4 ? true : enteringMaterial;
            Bay5Enabled = _selectedBay == 5 ? true : enteringMaterial;
            Bay6Enabled = _selectedBay == 6 ? true : enteringMaterial;
            Bay7Enabled = _selectedBay == 7 ? true : enteringMaterial;
            Bay8Enabled = _selectedBay == 8 ? true : enteringMaterial;
            Bay9Enabled = _selectedBay == 9 ? true : enteringMaterial;
            Bay10Enabled = _selectedBay == 10 ? true : enteringMaterial;
            Bay11Enabled = _selectedBay == 11 ? true : enteringMaterial;
            Bay12Enabled = _selectedBay == 12 ? true : enteringMaterial;
            Bay13Enabled = _selectedBay == 13 ? true : enteringMaterial;
            Bay14Enabled = _selectedBay == 14 ? true : enteringMaterial;
            Bay15Enabled = _selectedBay == 15 ? true : enteringMaterial;
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(UpdateTotal));

            throw;
        }
    }

    /// <summary>
    /// Reads container return points from the database. A failure is logged with a fixed message
    /// and rethrown.
    /// </summary>
    private List<ContainerReturnPoint62> GetContainerReturnPoints()
    {
        try
        {
            return App.App.Database.GetContainerReturnPoints();
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "GetContainerReturnPoints() method failed");

            throw;
        }
    }

    /// <summary>
    /// Splits the text at newline characters and passes the resulting lines to
    /// PDFDocumentPrintService.GetDocumentHTML, returning the HTML it produces.
    /// </summary>
    public static string PrintPDF(string document)
    {
        try
        {
            var receiptmessage1 = document.Split('\n');
            return PDFDocumentPrintService.GetDocumentHTML(receiptmessage1);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(PrintPDF));

            // Unlike the other helpers, a failure here is logged and an empty string is returned,
            // so callers must treat empty output as a failed render.
            return string.Empty;
        }
    }

    /// <summary>
    /// Maps each material's description to a PNG name built from imagePath and
    /// Settings.ImageSuffix. Colour variants of glass and PET share the base glass or pet image.
    /// Example: "PET - Clear" with suffix "_s" gives imagePath + "pet_s.png".
    /// </summary>
    private void UpdateMaterialTypeImage(List<UITransactionMaterial> List)
    {
        try
        {
            foreach (UITransactionMaterial item in List)
            {
                var selected = string.Empty;
                var imageitem = string.Empty;

                // Matching is exact and case-sensitive, so any unlisted description, including one
                // with different casing, falls back to the "other" image.
                switch (item.MaterialTypeDescription)
                {
                    case "Glass - Green":
                        imageitem = imagePath + "glass" + Settings.ImageSuffix + ".png";
                        break;

                    case "Glass - Brown":
                        imageitem = imagePath + "glass" + Settings.ImageSuffix + ".png";
                        break;

                    case "Glass - Clear":
                        imageitem = imagePath + "glass" + Settings.ImageSuffix + ".png";
                        break;

                    case "Glass":
                        imageitem = imagePath + "glass" + Settings.ImageSuffix + ".png";
                        break;

                    case "Glass - Mixed":
                        imageitem = imagePath + "glass" + Settings.ImageSuffix + ".png";
                        break;

                    case "Aluminium":
                        imageitem = imagePath + "aluminium" + Settings.ImageSuffix + ".png";
                        break;

                    case "PET":
                        imageitem = imagePath + "pet" + Settings.ImageSuffix + ".png";
                        break;

                    case "PET - Clear":
                        imageitem = imagePath + "pet" + Settings.ImageSuffix + ".png";
                        break;

                    case "PET - Colour":
                        imageitem = imagePath + "pet" + Settings.ImageSuffix + ".png";
                        break;

                    case "PET - White":
                        imageitem = imagePath + "pet" + Settings.ImageSuffix + ".png";
                        break;

                    case "HDPE":
                        imageitem = imagePath + "hdpe" + Settings.ImageSuffix + ".png";
                        break;

                    case "Liquid Paper Board":
                        imageitem = imagePath + "paperboard" + Settings.ImageSuffix + ".png";
                        break;

                    case "Steel":
                        imageitem = imagePath + "steel" + Settings.ImageSuffix + ".png";
                        break;

                    case "Other Materials":
                        imageitem = imagePath + "other" + Settings.ImageSuffix + ".png";
                        break;

                    case "Ineligible Containers":
                        imageitem = imagePath + "ineligible" + Settings.ImageSuffix + ".png";
                        break;

                    default:
                        imageitem = imagePath + "other" + Settings.ImageSuffix + ".png";
                        break;
                }

                item.MaterialTypeImage = imageitem;
                // selected is never assigned above, so the selected image always equals the normal
                // image.
                item.MaterialTypeImageSelected = selected == string.Empty ? imageitem : selected;
            }
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, nameof(UpdateMaterialTypeImage));

            throw;
        }
    }

    /// <summary>
    /// Raises change notification for the named property through OnPropertyChanged.
    /// </summary>
    private void PropertyChanged(string propertyName)
    {
        OnPropertyChanged(propertyName);
    }

    /// <summary>
    /// Opens a list popup of photo ID type names read from the database, clearing any error message
    /// before the popup is shown.
    /// </summary>
    private async Task IDTypeCommandPressedAsync()
    {
        try
        {
            List<string> types = [];
            List<PhotoIdType> db = App.App.Database.GetPhotoIdType();

            ErrorMessage = string.Empty;

            foreach (PhotoIdType item in db)
            {
                // Names keep the order returned by GetPhotoIdType, which becomes the popup order.
                types.Add(item.Name);
            }

            // The popup flag is set before the popup appears. The Disappearing handler is attached
            // before Display, so it runs when the popup closes.
            Settings.ShowingPopup = true;
            SmallListSelectionPopupView popup = new(types, "Select photo ID type");
            popup.Disappearing += PSelectionPopup_Disappearing;

            await ServiceLocator.PopupService.Display(popup);
        }
        catch (Exception ex)
        {
            ServiceLocator.Logger.Error(ex, "method failed");

            throw;
        }
    }

    #endregion Private Methods
}
