/*
 * Sets up WMI access to a named machine: options are built first and then passed to
 * ConnectionScope, which connects before returning the scope.
 */
using System.Management;

class ProcessConnection
{
    public static ConnectionOptions ProcessConnectionOptions()
    {
        ConnectionOptions options = new ConnectionOptions();
        options.Impersonation = ImpersonationLevel.Impersonate;
        options.Authentication = AuthenticationLevel.Default;
        options.EnablePrivileges = true;
        return options;
    }
    public static ManagementScope ConnectionScope(string machineName, ConnectionOptions options, string path)
    {
        ManagementScope connectScope = new ManagementScope();
        // The path is appended as given, so it needs a leading backslash, for example \root\cimv2.
        connectScope.Path = new ManagementPath(@"\\" + machineName + path);
        connectScope.Options = options;
        connectScope.Connect();
        return connectScope;
    }

}
