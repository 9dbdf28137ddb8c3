#:project ../src/APDesktop.csproj

// Does the desktop host's part, which is not to be had: configures the policy as the host would,
// asks it once and prints its answer. Usage: dotnet run example/Program.cs -- DIR HIDEVALUE
using Sage.CRE.Business.AP.Desktop;

apSetupAuthorizationsTaskPolicy policy = new apSetupAuthorizationsTaskPolicy();
policy.DataFolder = args.Length > 0 ? args[0] : null;
policy.HideValue = args.Length > 1 ? args[1] : null;
policy.UserID = "Admin";
policy.Password = string.Empty;
policy.File = "APM_MASTER_AP_CONTROLS";
System.Console.WriteLine(policy.Evaluate());
