/*
 * Wraps the SQLite connection held in Database with table-specific reads, writes and deletes for
 * carriers, container return points, customers and their relationships, employees, POS log files
 * and manifests. Most calls run the query inside Task.Run and block on .Result, so every method is
 * synchronous for its caller, and a failure inside the task arrives wrapped in an
 * AggregateException. Nearly every catch block logs the exception as fatal and rethrows it. The
 * exceptions are FindCustomers and FindCharities, which return an empty list, and DeleteCustomers,
 * which logs and returns. Several SaveList overloads replace a table wholesale, while container
 * return points are merged by id. Bulk customer loading works on SQL fragments built by callers,
 * which AddCustomers, AddNewCustomers and DeleteCustomers splice into statements and run through
 * AddBulkCustomers.
 */
using BELVADOR.Models.Sqlite;
using BELVADOR.Services;
using SQLite;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace BELVADOR.Database
{
    public partial class POSDatabase
    {
        /// <summary>
        /// Used to Save a list of CarrierMaterialType items to the database
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool SaveList(List<CarrierMaterialType> list)
        {
            try
            {
                // The table is cleared before the null check, so a null list leaves
                // CarrierMaterialType empty rather than unchanged. The inserts below run directly
                // on the calling thread, one statement each. If one insert throws, the rows
                // inserted before it stay, and the old rows are already gone. The method returns
                // true or throws.
                int records = Task.Run(() => Database.Execute("DELETE FROM CarrierMaterialType")).Result;
                if (list != null)
                    foreach (var p in list)
                    {
                        Database.Insert(p);
                    }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Used to delete off all Carriers in the database
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllCarriers()
        {
            try
            {
                // Removes every Carrier row. The affected-row count is discarded, so the method
                // returns true even when the table was already empty.
                int records = Task.Run(() => Database.Execute("DELETE FROM Carrier")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        public ContainerReturnPoint62 GetContainerReturnPoint(string id)
        {
            try
            {
                // Returns the first ContainerReturnPoint62 whose id equals the argument, or null
                // when no row matches. It is the same query as GetContainerReturnPointById.
                return Task.Run(() => Database.Table<ContainerReturnPoint62>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetContainerReturnPoint");
                throw;
            }
        }

        public List<ContainerReturnPoint62> GetContainerReturnPoints()
        {
            try
            {
                // Loads every return point sorted by name. SaveList uses this list as its snapshot
                // of the rows that existed before a sync.
                return Task.Run(() => Database.Table<ContainerReturnPoint62>().OrderBy(o => o.name).ToList()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetContainerReturnPoints");
                throw;
            }
        }

        public bool DeleteAllContainerReturnPoints()
        {
            try
            {
                // Clears the whole return-point table and returns true or throws.
                int records = Task.Run(() => Database.Execute("DELETE FROM ContainerReturnPoint62")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteAllContainerReturnPoints");
                throw;
            }
        }

        public bool DeleteContainerReturnPoint(string ID)
        {
            try
            {
                // A null ID is bound as an empty string. When no row has that id the statement
                // affects nothing, and the method still returns true.
                int records = Task.Run(() => Database.Execute("DELETE FROM ContainerReturnPoint62 where id = ?", ID ?? "")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteAllContainerReturnPoints");
                throw;
            }
        }

        public bool SaveList(List<ContainerReturnPoint62> ContainerReturnPoints)
        {
            try
            {
                // Makes sure the table exists before GetContainerReturnPoints reads it, so the
                // first sync on a fresh database does not fail on the query.
                Task.Run(() => Database.CreateTable<ContainerReturnPoint62>(SQLite.CreateFlags.None)).Wait();

                // A null list changes nothing beyond the table creation. An empty list leaves
                // every snapshot row marked NotReconciled, so all existing rows are deleted below.
                if (ContainerReturnPoints != null)
                {
                    // The snapshot is taken once, before any inserts. Rows inserted in this call
                    // are not in it and so can never be removed by the deletion pass below.
                    var crps = GetContainerReturnPoints();
                    foreach (var crp in crps)
                    {
                        // These status changes are made only in memory and are never saved. They
                        // only mark which snapshot rows the final loop deletes.
                        crp.status = "NotReconciled";
                    }

                    foreach (var p in ContainerReturnPoints)
                    {
                        //Checks to see if the return point exists in our database based on id.
                        var item = GetContainerReturnPointById(p.id);
                        // If the incoming list holds the same id twice, the second entry finds the
                        // row written for the first and updates it, so the last entry wins.
                        if (item == null)
                        {
                            Database.Insert(p);
                        }
                        else
                        {
                            // Only these eight fields are copied onto the stored row. Its id and
                            // any other column keep their stored values.
                            item.abn = p.abn;
                            item.addressLine1 = p.addressLine1;
                            item.name = p.name;
                            item.phoneNumber = p.phoneNumber;
                            item.postCode = p.postCode;
                            item.stateName = p.stateName;
                            item.status = p.status;
                            item.suburb = p.suburb;

                            // Update writes the modified row back, matching it by its primary key.
                            Database.Update(item);

                            foreach (var crp in crps)
                            {
                                // A snapshot row is kept only when the incoming status is exactly
                                // "Active", compared with case sensitivity. An existing row sent
                                // with any other status is updated first and then deleted.
                                if (crp.id == item.id && p.status == "Active")
                                {
                                    crp.status = "Reconciled";
                                }
                            }
                        }
                    }

                    // Worked example: the table holds A and B, and the incoming list holds A
                    // (Active), B (Inactive) and C (Inactive). A is updated and kept. B is updated
                    // and then deleted. C is inserted and kept, because it was never in the
                    // snapshot.
                    foreach (var crp in crps)
                    {
                        if (crp.status == "NotReconciled")
                        {
                            // Each deletion is a separate statement. If one throws, the rows
                            // already deleted stay deleted, and the exception propagates out of
                            // SaveList.
                            DeleteContainerReturnPoint(crp.id);
                        }
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "SaveList(List<ContainerReturnPoint> ContainerReturnPoints)");
                throw;
            }
        }

        /// <summary>
        /// Used to get a ContainerReturnPoint by its id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ContainerReturnPoint62 GetContainerReturnPointById(string id)
        {
            try
            {
                // Looks up a single return point by id with FirstOrDefault, returning null when
                // none matches. SaveList relies on that null to choose between insert and update.
                return Task.Run(() => Database.Table<ContainerReturnPoint62>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetContainerReturnPointById");
                throw;
            }
        }

        /// <summary>
        /// Check the database to see if the customer friendly name index exists. This has to be recreated for all new imports.
        /// </summary>
        /// <returns></returns>
        public bool DoesCustomerIndexExist()
        {
            try
            {
                // Counts the schema entries of type index with the fixed name. Exactly one such
                // entry yields true; zero yields false.
                return Task.Run(() => Database.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type='index' and name='pk_CustomerV513_friendlyName'")).Result == 1;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DoesCustomerIndexExist()");
                throw;
            }
        }

        /// <summary>
        /// Used to delete off all Customer lookups from the Database
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllCustomerLookups()
        {
            try
            {
                // Clears CustomerLookup and returns true or throws.
                int records = Task.Run(() => Database.Execute("DELETE FROM CustomerLookup")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteAllCustomerLookups");
                throw;
            }
        }

        /// <summary>
        /// Used to delete off all Customers from the Database
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllCustomers()
        {
            try
            {
                // This clears NewCustomerV513, the table AddNewCustomers fills. Rows in
                // CustomerV513 are not touched by this method.
                int records = Task.Run(() => Database.Execute("DELETE FROM NewCustomerV513")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteAllCustomers");
                throw;
            }
        }

        /// <summary>
        /// Used to delete all member relationships from database
        /// </summary>
        /// <returns></returns>
        public bool DeleteAllRelationships()
        {
            try
            {
                // Clears every row of Relationships and returns true or throws.
                int records = Task.Run(() => Database.Execute("DELETE FROM Relationships")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteAlRelationships");
                throw;
            }
        }


        public int DeleteSingleCustomer(string p)
        {
            try
            {
                // Runs the caller's complete SQL text as given, with no bound parameters. It
                // returns the affected-row count from Execute.
                return Task.Run(() => Database.Execute(p)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteSingleCustomer");
                throw;
            }
        }

        public int AddSingleCustomer(string p)
        {
            try
            {
                // Same pass-through as DeleteSingleCustomer: the whole statement comes from the
                // caller, and the affected-row count is returned.
                return Task.Run(() => Database.Execute(p)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "AddSingleCustomer");
                throw;
            }
        }
        public int AddBulkCustomers(string p)
        {
            try
            {
                // Used by DeleteCustomers, AddCustomers and AddNewCustomers to run their assembled
                // statements, and returns the affected-row count.
                return Task.Run(() => Database.Execute(p)).Result;
            }
            catch (System.Exception ex)
            {
                // The full statement text is written at information level before the fatal entry,
                // so the exact SQL that failed appears in the log. For bulk inserts this entry can
                // be very large.
                Log.Information(p);
                Log.Fatal(ex, "AddBulkCustomer");
                throw;
            }
        }

        public int AddBulkRelationships(string p)
        {
            try
            {
                // Runs caller-built SQL for relationships, with the same contract as
                // AddBulkCustomers but without logging the statement on failure.
                return Task.Run(() => Database.Execute(p)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, " AddBulkRelationships");
                throw;
            }
        }
        /// <summary>
        /// This will add a customer
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public int AddCustomer(CustomerV513 p)
        {
            try
            {
                // Insert returns the number of rows added, which is 1 on success. A constraint
                // violation throws and is logged and rethrown.
                return Task.Run(() => Database.Insert(p)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "AddCustomer");
                throw;
            }
        }

        public int AddRelationship(Relationships p)
        {
            try
            {
                // Inserts one Relationships row and returns the inserted-row count.
                return Task.Run(() => Database.Insert(p)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, " AddRelationship");
                throw;
            }
        }

        /// <summary>
        /// Used to get the number of customers in the database
        /// </summary>
        /// <returns></returns>
        public int GetCustomerCount()
        {
            try
            {
                // Counts rows in the CustomerV513 table with a single COUNT query.
                return Task.Run(() => Database.Table<CustomerV513>().Count()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetCustomerCount");
                throw;
            }
        }

        /// <summary>
        /// Get a Customer by their Unique ID
        /// </summary>
        /// <param name="SchemeId"></param>
        /// <returns></returns>
        public CustomerV513 GetCustomer(string SchemeId)
        {
            try
            {
                // Matches on memberId exactly and returns the first hit, or null when none exists.
                return Task.Run(() => Database.Table<CustomerV513>().Where(i => i.memberId == SchemeId).FirstOrDefault()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetCustomer");
                throw;
            }
        }

        /// <summary>
        /// Get the Relationships of an individual by their member site id
        /// </summary>
        /// <param name="MemberSiteId"></param>
        /// <returns></returns>
        public List<Relationships> GetRelationships(long MemberSiteId)
        {
            try
            {
                // The id is appended as text. Since it is a long, the appended part is only digits
                // with an optional minus sign.
                return Task.Run(() => Database.Query<Relationships>("SELECT * FROM Relationships WHERE individualId = " + MemberSiteId.ToString())).Result;

            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetRelationships(long MemberSiteId)");
                throw;
            }
        }

        /// <summary>
        /// Get a Customer by their Unique SiteId
        /// </summary>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public CustomerV513 GetCustomerBySiteId(long SiteId)
        {
            try
            {
                // Matches on the numeric memberSiteId and returns null when no customer has it.
                return Task.Run(() => Database.Table<CustomerV513>().Where(i => i.memberSiteId == SiteId).FirstOrDefault()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetCustomer");
                throw;
            }
        }

        /// <summary>
        /// Get a Customer by their Member ID
        /// </summary>
        /// <param name="SearchValue"></param>
        /// <returns></returns>
        public List<CustomerV513> GetCustomersByMmeberId(string SearchValue)
        {
            try
            {
                // Returns every customer with exactly this memberId, sorted by name. The result is
                // an empty list when none matches.
                return Task.Run(() => Database.Table<CustomerV513>().Where(i => i.memberId == SearchValue).OrderBy(o => o.name).ToList()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetCustomersByMobile");
                throw;
            }
        }

        public List<CustomerV513> FindCustomers(string searchText, string pct, bool isCharity, int memberNumberLength, int memberNumberSuffixLength)
        {
            // Declared outside the try so the query text can be assigned in either branch below.
            string searchString;
            try
            {
                // A null searchText throws on the first Replace. The catch below turns that into
                // an empty result.
                var searchTextBuilder = new StringBuilder();
                // Runs a single pass, so "a   b" with three spaces still keeps two. Splitting then
                // yields an empty token, which becomes a name pattern made only of wildcards.
                searchText = searchText.Replace("  ", " ");
                searchText = searchText.Replace("'", "");
                searchText = searchText.Replace("’", "");
                // Apostrophes are removed from the prefix too. A null pct stays null, and string
                // concatenation later treats it as empty.
                pct = pct?.Replace("'", "");

                string[] values = searchText.Split(' ');

                // This is the query used when the cleaned text is empty: an exact friendlyname
                // match against the empty string, which is bound from queryArgs.
                searchString = "SELECT * FROM CustomerV513 where friendlyname = ?"; //Find exact name match first
                object[] queryArgs = { searchText.ToLower() };
                if (searchText != string.Empty)
                {
                    var args = new List<object>();
                    if (isCharity)
                    {
                        // For charities, only this exact friendly-name clause carries the
                        // groupType filter. The member-id and name clauses appended after it do
                        // not.
                        searchTextBuilder.Append("SELECT * FROM CustomerV513 where (groupType <> 'IND_CONSUMER' and friendlyname = ?) or ");
                    }
                    else
                    {
                        searchTextBuilder.Append("SELECT * FROM CustomerV513 where (friendlyname = ?) or "); //Find exact name match first
                    }
                    // The text is lowercased before binding, so this clause matches only where the
                    // stored friendlyname is held in lower case.
                    args.Add(searchText.ToLower());

                    //Check if memberNumber
                    if (searchText.StartsWith("C") && searchText.Length == memberNumberLength)
                    {
                        // StartsWith is case-sensitive, so a lower-case "c" prefix does not take
                        // this branch, even though the value bound is upper-cased.
                        searchTextBuilder.Append(" (memberId = ?) OR ");
                        args.Add(searchText.ToUpper());
                    }

                    //Check if memberNumber without C
                    var MemberNumber = 0L;
                    // Example: with a suffix length of 8, "12345678" adds the memberId check for
                    // "C12345678". Being numeric and longer than three characters, it also becomes
                    // a name like clause below.
                    if (searchText.Length == memberNumberSuffixLength && long.TryParse(searchText, out MemberNumber))
                    {
                        searchTextBuilder.Append(" (memberId = ?) OR ");
                        args.Add("C" + searchText.ToUpper());
                    }

                    //Search for all names or last 3 of phone number
                    int count = 0;
                    // Every token adds a clause joined by " and ". Because AND binds tighter than
                    // OR in SQL, the result reads: exact name OR member id OR (token1 AND token2
                    // ...).
                    foreach (var value in values)
                    {
                        if (count > 0)
                            searchTextBuilder.Append(" and ");

                        var n = 0;
                        if (int.TryParse(value, out n))
                        {
                            // A token that parses as an int and has at most three characters is
                            // matched exactly against maskedMobileNumber. For example, "smith 123"
                            // needs a name starting with "smith" and a masked mobile of "123".
                            if (value.Length <= 3)
                            {
                                searchTextBuilder.Append(" (maskedMobileNumber = ?) ");
                                args.Add(value.Trim());
                            }
                            else
                            {
                                // Longer digit strings are treated as name text. A value too large
                                // for int fails TryParse and reaches the same name clause through
                                // the else branch.
                                searchTextBuilder.Append("(name like ?)");
                                args.Add(pct + value.Trim() + "%");
                            }
                        }
                        else
                        {
                            searchTextBuilder.Append("(name like ?)");
                            args.Add(pct + value.Trim() + "%");
                        }

                        // Only the first token uses the caller's prefix. Every later token gets
                        // "%", so "jo sm" with an empty prefix binds "jo%" and then "%sm%".
                        pct = "%";
                        count++;
                    }

                    // Sorts case-insensitively by name, then by groupType descending and memberId,
                    // and caps the result at 100 rows.
                    searchTextBuilder.Append(" order by name COLLATE NOCASE ASC, groupType DESC, memberId  limit 100");
                    searchString = searchTextBuilder.ToString();
                    queryArgs = args.ToArray();
                    // Only the SQL text with its placeholders is logged; the bound search values
                    // are not written.
                    Log.Information(searchString);
                }
                // Runs either the default exact-match query or the built one, with the matching
                // argument array.
                return Task.Run(() => Database.Query<CustomerV513>(searchString, queryArgs)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "FindCustomers");
                // Search failures are logged and give an empty list instead of an exception, so
                // callers cannot tell "no match" from "query failed".
                return new List<CustomerV513>();
            }
        }

        public List<CustomerV513> FindCharities(string searchText, int memberNumberLength, int memberNumberSuffixLength)
        {
            string searchString;
            try
            {
                // The prefix starts as "%", so unlike FindCustomers even the first token can match
                // anywhere in the name.
                string pct = "%";

                var searchTextBuilder = new StringBuilder();
                searchText = searchText.Replace("  ", " ");
                searchText = searchText.Replace("'", "");
                searchText = searchText.Replace("’", "");
                string[] values = searchText.Split(' ');
                // When the cleaned text is empty, this fixed literal query is run with no
                // parameters.
                searchString = "SELECT * FROM CustomerV513 where memberid = 'C00000000'";
                object[] queryArgs = new object[0];
                if (searchText != string.Empty)
                {
                    var args = new List<object>();
                    //Check if memberNumber
                    searchTextBuilder.Append("SELECT * FROM CustomerV513 where ");

                    if (searchText.StartsWith("C") && searchText.Length == memberNumberLength)
                    {
                        // Every clause in this method repeats the groupType filter, so rows of
                        // type IND_CONSUMER never match whichever branch is taken.
                        searchTextBuilder.Append(" (groupType <> 'IND_CONSUMER' and memberId = ?) OR ");
                        args.Add(searchText.ToUpper());
                    }

                    //Check if memberNumber without C
                    var MemberNumber = 0L;
                    // Same suffix rule as FindCustomers: a digit string of the suffix length is
                    // prefixed with "C" and compared with memberId.
                    if (searchText.Length == memberNumberSuffixLength && long.TryParse(searchText, out MemberNumber))
                    {
                        searchTextBuilder.Append(" (groupType <> 'IND_CONSUMER' and memberId = ?) OR ");
                        args.Add("C" + searchText.ToUpper());
                    }
                    int count = 0;
                    // The tokens are joined by " and " as in FindCustomers, so they form one AND
                    // group that is ORed with any member-id clauses before it.
                    foreach (var value in values)
                    {
                        if (count > 0)
                            searchTextBuilder.Append(" and ");

                        int n = 0;
                        if (int.TryParse(value, out n))
                        {
                            if (value.Length <= 3)
                            {
                                searchTextBuilder.Append(" (groupType <> 'IND_CONSUMER' AND maskedMobileNumber = ?) ");
                                args.Add(value.Trim());
                            }
                            else
                            {
                                searchTextBuilder.Append("(groupType <> 'IND_CONSUMER' AND name like ?)");
                                args.Add(pct + value.Trim() + "%");
                            }
                        }
                        else
                        {
                            searchTextBuilder.Append("(groupType <> 'IND_CONSUMER' AND name like ?)");
                            args.Add(pct + value.Trim() + "%");
                        }
                        pct = "%";
                        count++;
                    }
                    searchTextBuilder.Append(" order by name COLLATE NOCASE ASC, groupType DESC, memberId  limit 100");
                    searchString = searchTextBuilder.ToString();
                    queryArgs = args.ToArray();
                    Log.Information(searchString);
                }
                // Results share FindCustomers' ordering and the limit of 100 rows.
                return Task.Run(() => Database.Query<CustomerV513>(searchString, queryArgs)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "FindCustomers");
                // Errors yield an empty list rather than an exception.
                return new List<CustomerV513>();
            }
        }

        public List<CustomerV513> FindEmails(string searchText, bool ignoreIndividuals = false, bool findTop2 = false)
        {
            string searchString;
            try
            {
                var searchTextBuilder = new StringBuilder();
                // The argument is compared for equality with hashedEmailAddress, so the caller
                // must pass the value in the same stored form.
                searchTextBuilder.Append("SELECT * FROM CustomerV513 where hashedEmailAddress = ?");
                if (ignoreIndividuals)
                {
                    // Excludes rows of type IND_CONSUMER when ignoreIndividuals is set.
                    searchTextBuilder.Append(" and groupType <> 'IND_CONSUMER' ");
                }
                // Within equal names, groupType sorts descending here, while FindMobiles sorts it
                // ascending.
                searchTextBuilder.Append(" order by name COLLATE NOCASE ASC, groupType DESC, memberId ");
                if (findTop2)
                {
                    // With findTop2 at most two rows come back, which is enough to tell a single
                    // match from several.
                    searchTextBuilder.Append(" limit 2");
                }
                searchString = searchTextBuilder.ToString();
                // A null search value is bound as an empty string.
                return Task.Run(() => Database.Query<CustomerV513>(searchString, searchText ?? "")).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "FindMobiles");
                throw;
            }
        }
        public List<CustomerV513> FindMobiles(string searchText, bool ignoreIndividuals = false, bool findTop2 = false)
        {
            string searchString;
            try
            {
                var searchTextBuilder = new StringBuilder();
                // Equality against hashedMobileNumber, so the caller supplies the value in the
                // stored form.
                searchTextBuilder.Append("SELECT * FROM CustomerV513 where hashedMobileNumber = ?");
                if (ignoreIndividuals)
                {
                    searchTextBuilder.Append(" and groupType <> 'IND_CONSUMER' ");
                }
                // The ordering is by name, then groupType ascending, then memberId.
                searchTextBuilder.Append(" order by name COLLATE NOCASE ASC, groupType, memberId  ");
                if (findTop2)
                {
                    searchTextBuilder.Append(" limit 2");
                }
                    searchString = searchTextBuilder.ToString();
                // A null search value is bound as an empty string; any failure is logged and
                // rethrown.
                return Task.Run(() => Database.Query<CustomerV513>(searchString, searchText ?? "")).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "FindMobiles");
                throw;
            }
        }

        public List<CustomerV513> FindFriendlyNames(string searchText, bool searchNames = true)
        {
            string searchString;
            try
            {
                var searchTextBuilder = new StringBuilder();
                // A null searchText throws here, before any query runs. It is logged and rethrown
                // by the catch below.
                var args = new List<object> { searchText.ToLower() };
                searchTextBuilder.Append("SELECT * FROM CustomerV513 where friendlyName = ?");
                if (searchNames)
                {
                    // SQLite's LIKE ignores ASCII case by default, so the lowercased prefix also
                    // matches capitalised names.
                    searchTextBuilder.Append(" or Name like ?");
                    args.Add(searchText.ToLower() + "%");
                }
                // Unlike the other name searches, this query has no row limit.
                searchTextBuilder.Append(" order by name COLLATE NOCASE ASC, groupType, memberId ");
                searchString = searchTextBuilder.ToString();
                return Task.Run(() => Database.Query<CustomerV513>(searchString, args.ToArray())).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "FindFriendlyNames");
                throw;
            }
        }

        /// <summary>
        /// Used to find customer relationships from a siteID
        /// </summary>
        /// <param name="SiteId"></param>
        /// <returns></returns>
        public List<Relationships> GetCustomerRelationsips(int SiteId)
        {
            String searchString;
            try
            {
                var searchTextBuilder = new StringBuilder();
                searchTextBuilder.Append("SELECT * FROM Relationships where individualId = ");
                // The int is appended as text, giving the same query as GetRelationships(long).
                searchTextBuilder.Append(SiteId.ToString());
                searchString = searchTextBuilder.ToString();
                return Task.Run(() => Database.Query<Relationships>(searchString)).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetCustomerRelationsips");
                throw;
            }
        }

        public void DeleteCustomers(string cdata)
        {
            try
            {
                // Logs the full statement before running it. cdata is spliced into the IN list as
                // given, so it must already hold comma-separated SQL literals.
                ServiceLocator.Logger.Information("delete from CustomerV513 where memberID in (" + cdata.ToString() + ");");
                AddBulkCustomers("delete from CustomerV513 where memberID in (" + cdata.ToString() + ");");
            }
            catch (System.Exception ex)
            {
                // Failures are logged as errors and swallowed, so a caller gets no signal that the
                // deletion did not happen.
                ServiceLocator.Logger.Error(ex, "Customer delete failed");
            }
        }

        public void AddCustomers(string cdata)
        {
            try
            {
                // cdata must hold one or more parenthesised value tuples, each with 19 values in
                // exactly the column order listed, separated by commas.
                AddBulkCustomers("INSERT INTO CustomerV513 (memberSiteId,memberId,name,hashedName,legalName,alternateName,status,hashedMobileNumber,maskedMobileNumber,hashedEmailAddress,suburb,abn,groupType,gstRegistered,gstConcession,paymentMethod,lastModifiedOrCreatedDate,postCode,friendlyName) VALUES" + cdata.ToString() + ";");
            }
            catch (System.Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Customer add failed");
                throw;
            }
        }

        public void AddNewCustomers(string cdata)
        {
            try
            {
                // Same statement and format as AddCustomers, but it targets NewCustomerV513, the
                // table DeleteAllCustomers clears.
                AddBulkCustomers("INSERT INTO NewCustomerV513 (memberSiteId,memberId,name,hashedName,legalName,alternateName,status,hashedMobileNumber,maskedMobileNumber,hashedEmailAddress,suburb,abn,groupType,gstRegistered,gstConcession,paymentMethod,lastModifiedOrCreatedDate,postCode,friendlyName) VALUES" + cdata.ToString() + ";");
            }
            catch (System.Exception ex)
            {
                ServiceLocator.Logger.Error(ex, "Customer add failed");
                throw;
            }
        }

        public List<Employee> GetEmployees()
        {
            try
            {
                // Returns every employee sorted by userName.
                return Task.Run(() => Database.Table<Employee>().OrderBy(o => o.userName).ToList()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetEmployees");
                throw;
            }
        }

        public bool AddEmployee(Employee emp)
        {
            try
            {
                // A null employee is skipped and still reports true. The insert runs directly, not
                // through Task.Run.
                if (emp != null)
                {
                    Database.Insert(emp);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }

        }
        public List<Employee> GetEmployeesByPIN(long PIN)
        {
            try
            {
                // The PIN is appended as text. A list is returned because nothing here stops
                // several employees from sharing a posPin.
                return Task.Run(() => Database.Query<Employee>("SELECT * FROM Employee WHERE posPin = " + PIN.ToString())).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }
        public Employee GetEmployee(string id)
        {
            try
            {
                // Returns the employee whose id matches, or null.
                return Task.Run(() => Database.Table<Employee>().Where(i => i.id == id).FirstOrDefault()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }
        /// <summary>
        /// Used to Save a list of Employees to the database, replacing the existing ones
        /// </summary>
        /// <param name="Employees"></param>
        /// <returns></returns>
        public bool SaveList(List<Employee> Employees)
        {
            try
            {
                // Unlike the CarrierMaterialType overload, a null list leaves the table unchanged.
                // An empty list clears it.
                if (Employees != null)
                {
                    // The clear and the inserts are separate statements. If an insert throws, the
                    // table keeps only the rows inserted before it.
                    int records = Task.Run(() => Database.Execute("DELETE FROM Employee")).Result;
                    foreach (var p in Employees)
                    {
                        Database.Insert(p);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Used to delete the Employee table
        /// </summary>
        public bool DeleteAllEmployees()
        {
            try
            {
                // Clears the Employee table and returns true or throws.
                int records = Task.Run(() => Database.Execute("DELETE FROM Employee")).Result;
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Used to get a POSLogFile by its file name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public POSLogFile GetPOSLogFile(string name)
        {
            try
            {
                // FileName is the lookup key, and the first matching row or null is returned.
                return Task.Run(() => Database.Table<POSLogFile>().Where(i => i.FileName == name).FirstOrDefault()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "GetPOSLogFile(string name)");
                throw;
            }
        }

        /// <summary>
        /// Used to save a list of POSLogFiles to the database
        /// </summary>
        /// <param name="logFiles"></param>
        /// <returns></returns>
        public bool SaveList(List<POSLogFile> logFiles)
        {
            try
            {
                if (logFiles != null)
                {
                    // Replaces the whole table, and only when a list is given. A partial failure
                    // leaves the rows inserted so far.
                    int records = Task.Run(() => Database.Execute("DELETE FROM POSLogFile")).Result;
                    foreach (var p in logFiles)
                    {
                        Database.Insert(p);
                    }
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Get the list of saved POSLofFiles
        /// </summary>
        /// <returns></returns>
        public List<POSLogFile> GetLogFiles()
        {
            try
            {
                // Returns every stored log-file row in no specified order.
                return Task.Run(() => Database.Table<POSLogFile>().ToList()).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Used to add a POSLogFile log into the database for the 1st time
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool AddLogFile(POSLogFile item)
        {
            try
            {
                // A null item is ignored and still reports true.
                if (item != null)
                {
                    Database.Insert(item);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "Database");
                throw;
            }
        }

        /// <summary>
        /// Used to update a POSLogFile in the database
        /// </summary>
        /// <param name="logFile"></param>
        /// <returns></returns>
        public bool UpdateLogFile(POSLogFile logFile)
        {
            try
            {
                if (logFile != null)
                {
                    // Update matches the row by its primary key. If no stored row matches, nothing
                    // is written and the method still returns true.
                    Database.Update(logFile);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "UpdateLogFile");
                throw;
            }
        }

        /// <summary>
        /// Used to delete off the Manifests records in the database created before the date provided
        /// </summary>
        /// <param name="purgedate"></param>
        /// <returns></returns>
        public int PurgeManifests(DateTime purgedate)
        {
            try
            {
                // Loads every manifest with CreatedOn strictly before purgedate, so one created
                // exactly at purgedate is kept. The query runs on the calling thread.
                var manifests = Database.Table<Manifest>().Where(o => o.CreatedOn < purgedate).ToList();
                if (manifests != null && manifests.Count > 0)
                {
                    foreach (var manifest in manifests)
                    {
                        // Rows are deleted one statement at a time. If a delete throws, the
                        // earlier deletions stand.
                        Database.Delete(manifest);
                    }
                    // Returns how many manifests were loaded for purging, which equals the number
                    // deleted when no delete failed.
                    return manifests.Count;
                }
                else
                    return 0;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "PurgeManifests");
                throw;
            }
        }

        /// <summary>
        /// Used to delete off all Manifests in the Manifest table
        /// </summary>
        public void DeleteAllManifests()
        {
            try
            {
                // Clears the Manifest table. The affected-row count is discarded, so nothing
                // reports how many were removed.
                int records = Task.Run(() => Database.Execute("DELETE FROM Manifest")).Result;
            }
            catch (System.Exception ex)
            {
                Log.Fatal(ex, "DeleteAllManifests");
                throw;
            }
        }
    }
}
