// Stand-in for the desktop host, which is not to be had: the base class that it loads task
// policies through, with the members that the policy uses.
namespace Sage.ApplicationServices.UI.Desktop
{
    /// <summary>
    /// A task policy that the host configures and asks whether its toolbar line shows.
    /// </summary>
    public abstract class HeaderSettingPolicy
    {
        // Set by the host
        public string DataFolder { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public string HideValue { get; set; }
        public string File { get; set; }
        public bool HeaderChanged { get; set; }

        /// <summary>
        /// Evaluates the policy; the one call the host makes.
        /// </summary>
        /// <returns>True if the line shows.</returns>
        public bool Evaluate()
        {
            return this.PolicyValue();
        }

        /// <summary>
        /// Evaluates the policy value.
        /// </summary>
        /// <returns>True if the line shows.</returns>
        protected abstract bool PolicyValue();
    }
}

namespace Sage.Common.Syscon.DesktopTaskPolicies
{
    /// <summary>
    /// Stand-in for the host's container component; only a using alias names it.
    /// </summary>
    public class tsContainerComponent
    {
    }
}
