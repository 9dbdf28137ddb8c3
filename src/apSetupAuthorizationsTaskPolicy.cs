/*
 * Decides a yes/no policy by reading five boolean authorization columns from the first row of the
 * AP controls table and checking whether any of them differs from the configured hide value.
 * PolicyValue opens a connection with the data folder and credentials from the base policy,
 * computes the result, caches it in lastPolicyVal and clears HeaderChanged. On any failure it logs
 * through LogProblems and returns the previously cached value.
 */
namespace Sage.CRE.Business.AP.Desktop
{
    using System;
    using System.Data;

    using Sage.ApplicationServices.UI.Desktop;
    using Sage.Data.CRE;
    using Sage.Diagnostics;

    using tsContainerComponent = Sage.Common.Syscon.DesktopTaskPolicies.tsContainerComponent;

    /// <summary>
    /// This UTILITY is used to decide if the Setup > Authorizations line should be included when
    /// listing Setup options to users on their toolbar.
    /// </summary>
    public class apSetupAuthorizationsTaskPolicy : HeaderSettingPolicy
    {
        /// <summary>
        /// Value of last evaluation of policy
        /// </summary>
        private bool lastPolicyVal;

        // Accounts Payable Authorizations
        private static readonly string AUTH_FIELD1 = "DCAUTH1";
        private static readonly string AUTH_FIELD2 = "DCAUTH2";
        private static readonly string AUTH_FIELD3 = "DCAUTH3";
        private static readonly string AUTH_FIELD4 = "DCAUTH4";
        private static readonly string AUTH_FIELD5 = "DCAUTH5";

        /// <summary>
        /// Evaluates the policy value based on the AP authorization settings.
        /// </summary>
        /// <returns>True if any authorization setting differs from the hide value, false otherwise.</returns>
        protected override bool PolicyValue()
        {
            // Locking on the type serializes evaluation across all instances, not just this one.
            lock (typeof(apSetupAuthorizationsTaskPolicy))
            {
                // Seeded with the cached result so a failed read below returns the last good
                // answer (false before any success).
                bool policyVal = lastPolicyVal;

                // Runs before the try, so anything it raises is not handled by the catch below.
                ArgumentValidator.ValidateNonNullReference(this.DataFolder, "DataFolder", "Desktop");

                IDbConnection conn = new tsDbConnection();
                try
                {
                    conn.ConnectionString = string.Format("provider=Accounting Data;dbq={0};uid={1};pwd={2};do_compatibility_check=true;",
                        this.DataFolder,
                        this.UserID,
                        this.Password);
                    conn.Open();
                    tsDbCommand cmd = (tsDbCommand)conn.CreateCommand();
                    cmd.CommandType = CommandType.Text;

                    cmd.CommandText = "select DCAUTH1, DCAUTH2, DCAUTH3, DCAUTH4, DCAUTH5 from APM_MASTER_AP_CONTROLS";

                    int records;
                    // Only the first row is read; an empty table, or a DBNull value in a cast
                    // below, throws and takes the catch path.
                    DataSet ds = (DataSet)cmd.Execute(out records);
                    DataTable dt = ds.Tables[0];
                    DataRow dr = dt.Rows[0];
                    bool isUsed = (bool)dr[AUTH_FIELD1];
                    bool isUsed2 = (bool)dr[AUTH_FIELD2];
                    bool isUsed3 = (bool)dr[AUTH_FIELD3];
                    bool isUsed4 = (bool)dr[AUTH_FIELD4];
                    bool isUsed5 = (bool)dr[AUTH_FIELD5];

                    // HideValue is converted to an integer and then to a bool, so 0 means false
                    // and any other number means true.
                    bool hideValue = Convert.ToBoolean(Convert.ToInt32(this.HideValue));

                    // Example: with hide value 1 and all five flags true, every flag matches and
                    // the result is false; if any one flag is false, the result is true.
                    if ((isUsed != hideValue) || (isUsed2 != hideValue) || (isUsed3 != hideValue) || (isUsed4 != hideValue) || (isUsed5 != hideValue))
                    {
                        policyVal = true;
                    }
                    else
                    {
                        policyVal = false;
                    }

                    // Cache the last state
                    this.lastPolicyVal = policyVal;
                }
                catch (Exception error)
                {
                    // The cached lastPolicyVal is left unchanged here, so policyVal keeps its
                    // earlier value.
                    this.LogProblems(error);
                }
                finally
                {
                    conn.Close();
                }

                // Cleared on both success and failure paths.
                this.HeaderChanged = false;
                return policyVal;
            }
        }

        /// <summary>
        /// Logs errors.
        /// </summary>
        /// <param name="error">Exception.</param>
        private void LogProblems(Exception error)
        {
            string message = string.Format("Unable to read {0}, {1}, {2}, {3}, or {4} in {5} file.", AUTH_FIELD1, AUTH_FIELD2, AUTH_FIELD3, AUTH_FIELD4, AUTH_FIELD5, this.File);

            // A null error is logged with only the field and file summary.
            if (error == null)
            {
                EventLogger.WriteMessage("Catalog AP Setup Authorizations task policy", message, MessageType.Error);
            }
            else
            {
                string fullMessage = string.Format("{0}\n{1}", message, error.Message);

                EventLogger.WriteMessage("Catalog AP Setup Authorizations task policy", fullMessage, MessageType.Error);
            }
        }
    }
}
