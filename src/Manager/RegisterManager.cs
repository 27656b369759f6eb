/*
 * Keeps the per-user registration of the jallevex URL protocol in step with the running
 * executable, and finds a SID for the current user. UpdateRegister writes the protocol keys,
 * appends a registry delete to the JalviLor uninstall command and sets a Chrome policy value.
 * CheckRegister reads the same values back in the same order and reports NotOk at the first one
 * that differs. Both build their expected paths from GetExePath, so what one writes is what the
 * other compares. GetCurrentUserSID resolves the SID once, then serves it from a static field and
 * from the persisted SID setting; UpdateRegister clears only the setting, while ResetCurrentSID
 * clears both.
 */
using Microsoft.Win32;
using System;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Reflection;
using System.Security.Principal;

namespace JalviLor.Manager
{
    /// <summary>
    /// Static helper that writes and verifies the per-user registry entries for the jallevex
    /// protocol, and resolves and caches the current user's SID.
    /// </summary>
    public static class RegisterManager
    {
        /// <summary>
        /// Outcome of UpdateRegister and CheckRegister. NotOk comes only from CheckRegister when a
        /// value differs. Unauthorized comes from an UnauthorizedAccessException, and Error comes
        /// from any other exception, including the cast and null failures noted below.
        /// </summary>
        public enum RegisterStatus
        {
            Ok,
            NotOk,
            Unauthorized,
            Error
        }

        /// <summary>
        /// Writes what CheckRegister later verifies, in the same order: protocol key, icon, open
        /// command, uninstall string, Chrome policy. Keys are created or reopened and values are
        /// overwritten. The uninstall string is only wrapped when it does not yet contain the
        /// delete, so repeated calls end in the same state. Nothing is rolled back, so a failure
        /// partway leaves the earlier steps written.
        /// </summary>
        public static RegisterStatus UpdateRegister()
        {
            try
            {
                // Clears only the persisted SID, not the static SID field. This process keeps any
                // SID it already cached, while a later process resolves it again through
                // GetCurrentUserSID.
                Properties.Settings.Default.SID = "";
                Properties.Settings.Default.Save();

                //HKEY_CURRENT_USER\Software\Classes\MyApp
                //  (Default) = "URL:MyApp"
                //  URL Protocol = ""
                
                //HKEY_CURRENT_USER\Software\Classes\MyApp\DefaultIcon
                //  (Default) = "C:\BIN\MyApp.EXE,1"
                
                //HKEY_CURRENT_USER\Software\Classes\MyApp\shell\open\command
                //  (Default) = ""C:\BIN\MyApp.EXE" "%1""
                //" %1" is passed as a command line argument when MyApp is launched.
                //The "url:MyApp" text is the actual URL.

                Serilog.Log.Information("RegisterManager - UpdateRegister: START");

                // CreateSubKey opens the key for writing and creates it if it is absent. The name
                // differs in case from CheckRegister's Software\Classes\Jallevex, but registry
                // names are case-insensitive, so both refer to the same key. The using
                // declarations keep each key open until the end of the try block.
                using var keyProtocol = Registry.CurrentUser.CreateSubKey($@"SOFTWARE\Classes\Jallevex");
                // The empty value name addresses the key's default value.
                keyProtocol.SetValue("", "URL:jallevex");
                keyProtocol.SetValue("URL Protocol", "");

                // The path is lowercased, so the icon and command values below store it in lower
                // case, and CheckRegister, using the same helper, compares like with like. If the
                // executable moves, the stored path no longer matches and CheckRegister reports
                // NotOk until this method runs again.
                string exePath = GetExePath();
                using var keyIcon = keyProtocol.CreateSubKey("DefaultIcon");
                keyIcon.SetValue("", Path.Combine(Path.GetDirectoryName(exePath), "resources", "jallevex.ico").ToLower());

                using var keyCommand = keyProtocol.CreateSubKey(@"shell\open\command");
                // Quoting the exe path and "%1" makes a path or a link containing spaces arrive as
                // one argument each. CheckRegister compares this whole string exactly, for example
                // "c:\bin\jalvilor.exe" "%1", so any format change here must be mirrored there.
                keyCommand.SetValue("", "\"" + exePath + "\" \"%1\"");
                // Reads the value back so the log shows what the registry actually holds.
                Serilog.Log.Information($"RegisterManager - UpdateRegister: OK. command = {keyCommand.GetValue("")}");

                //Remove registry when uninstall
                Serilog.Log.Information("RegisterManager - UpdateUninstallString: START");
                // Opened read-only; each entry is opened separately with write access below so its
                // UninstallString can be changed.
                using var uninstallRegKey = Registry.CurrentUser.OpenSubKey($@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");

                if (uninstallRegKey != null)
                {
                    var uninstallList = uninstallRegKey.GetSubKeyNames();
                    foreach (var item in uninstallList)
                    {
                        using var key = uninstallRegKey.OpenSubKey(item, true);
                        // object.Equals tolerates a subkey that failed to open or has no
                        // DisplayName. Only the first entry named JalviLor is considered.
                        if (object.Equals(key?.GetValue("DisplayName"), "JalviLor"))
                        {
                            // A JalviLor entry without an UninstallString makes ToString throw
                            // here, and the general catch turns that into Error.
                            string uninstallString = key.GetValue("UninstallString").ToString();
                            string jallevexKey = @"HKEY_CURRENT_USER\SOFTWARE\Classes\Jallevex";
                            // This check keeps repeated calls from wrapping the command a second
                            // time.
                            if (!uninstallString.Contains(jallevexKey))
                            {
                                // For example, X becomes cmd /c "X & reg delete
                                // HKEY_CURRENT_USER\SOFTWARE\Classes\Jallevex /f". The & runs the
                                // delete after X whatever X's result, and /f suppresses the
                                // confirmation prompt.
                                string deleteRegString = "cmd /c \"" + uninstallString + " & reg delete " + jallevexKey + " /f\"";
                                key.SetValue("UninstallString", deleteRegString);
                                key.Close();
                                Serilog.Log.Information("RegisterManager - UpdateUninstallString: OK. uninstallString = " + deleteRegString);
                            }
                            // The loop stops at the first JalviLor entry whether or not it was
                            // changed.
                            break;
                        }
                    }
                }

                Serilog.Log.Information("RegisterManager - Update Chrome: START");
                // Chrome enable dialog for external protocol
                using var chromeRegKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Policies\Google\Chrome");
                // GetValue returns the default 0 when the value is absent. A value stored as
                // something other than a DWORD fails the int cast and ends in Error. The policy is
                // written only when it is missing or differs from 1.
                if (chromeRegKey == null || (int)chromeRegKey.GetValue("ExternalProtocolDialogShowAlwaysOpenCheckbox", 0) != 1)
                {
                    // Reopened through CreateSubKey because chromeRegKey was opened read-only.
                    using var chromeWriteKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Policies\Google\Chrome");
                    chromeWriteKey.SetValue("ExternalProtocolDialogShowAlwaysOpenCheckbox", 1, RegistryValueKind.DWord);
                }
                Serilog.Log.Information("RegisterManager - Update Chrome: OK");
            }
            catch (UnauthorizedAccessException ex)
            {
                Serilog.Log.Error(ex, "RegisterManager - UpdateRegister: UnauthorizedAccessException");
                // Any values written before the failure stay in place.
                return RegisterStatus.Unauthorized;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "RegisterManager - UpdateRegister: Exception");
                return RegisterStatus.Error;
            }

            // Ok is also returned when no JalviLor uninstall entry exists.
            return RegisterStatus.Ok;
        }


        /// <summary>
        /// Verifies the values UpdateRegister sets without writing anything, and returns NotOk at
        /// the first mismatch, logging which check failed. Each value is compared in its own way:
        /// the default protocol value must equal URL:jallevex exactly, URL Protocol only has to
        /// exist, the icon path is compared case-insensitively, and the command string is compared
        /// exactly.
        /// </summary>
        public static RegisterStatus CheckRegister()
        {
            try
            {
                Serilog.Log.Information("RegisterManager - CheckRegister: START.");
                using var keyProtocol = Registry.CurrentUser.OpenSubKey($@"Software\Classes\Jallevex");
                if (keyProtocol == null)
                {
                    Serilog.Log.Warning("RegisterManager - CheckRegister: 'HKEY_CURRENT_USER\\Software\\Classes\\Jallevex' not found");
                    return RegisterStatus.NotOk;
                }

                object keyValue = keyProtocol.GetValue("");
                // The (string) cast throws InvalidCastException if the value is stored as another
                // kind, which ends in Error rather than NotOk. The same holds for the icon and
                // command checks below.
                if (keyValue == null || !((string)keyValue).Equals("URL:jallevex"))
                {
                    Serilog.Log.Warning("RegisterManager - CheckRegister: 'URL:jallevex' not found ");
                    return RegisterStatus.NotOk;
                }

                keyValue = keyProtocol.GetValue("URL Protocol");
                if (keyValue == null)
                {
                    Serilog.Log.Warning("RegisterManager - CheckRegister: 'URL Protocol' not found ");
                    return RegisterStatus.NotOk;
                }

                string exePath = GetExePath();
                using var keyIcon = keyProtocol.OpenSubKey("DefaultIcon");
                // A missing DefaultIcon subkey yields null through ?. and so gives NotOk rather
                // than an exception.
                keyValue = keyIcon?.GetValue("");
                if (keyValue == null || !((string)keyValue).ToLower().Equals(Path.Combine(Path.GetDirectoryName(exePath), "resources", "jallevex.ico").ToLower()))
                {
                    Serilog.Log.Warning("RegisterManager - CheckRegister: DefaultIcon is invalid");
                    return RegisterStatus.NotOk;
                }

                using var keyCommand = keyProtocol.OpenSubKey(@"shell\open\command");
                keyValue = keyCommand?.GetValue("");
                // The exact comparison uses the lowercased exe path, so a command holding another
                // path or different quoting gives NotOk.
                if (keyValue == null || !((string)keyValue).Equals("\"" + exePath + "\" \"%1\""))
                {
                    Serilog.Log.Warning("RegisterManager - CheckRegister: command is invalid");
                    return RegisterStatus.NotOk;
                }
                Serilog.Log.Information($"RegisterManager - CheckRegister: OK. command = {keyCommand.GetValue("")}");

                //Remove registry when uninstall
                Serilog.Log.Information("RegisterManager - CheckUninstallString: START");
                using var uninstallRegKey = Registry.CurrentUser.OpenSubKey($@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");

                // A missing Uninstall key or JalviLor entry passes the check. Only a JalviLor entry
                // without the delete command gives NotOk.
                if (uninstallRegKey != null)
                {
                    var uninstallList = uninstallRegKey.GetSubKeyNames();
                    foreach (var item in uninstallList)
                    {
                        using var key = uninstallRegKey.OpenSubKey(item, true);
                        if (object.Equals(key?.GetValue("DisplayName"), "JalviLor"))
                        {
                            // A missing UninstallString throws here as in UpdateRegister and ends
                            // in Error.
                            string uninstallString = key.GetValue("UninstallString").ToString();
                            string jallevexKey = @"HKEY_CURRENT_USER\SOFTWARE\Classes\Jallevex";
                            if (uninstallString.Contains(jallevexKey))
                            {
                                Serilog.Log.Information($"RegisterManager - CheckUninstallString: OK. uninstallString = " + uninstallString);
                                // Only the first JalviLor entry is checked.
                                break;
                            }
                            Serilog.Log.Warning("RegisterManager - CheckUninstallString: uninstallString is invalid");
                            return RegisterStatus.NotOk;
                        }
                    }
                }

                Serilog.Log.Information("RegisterManager - Check Chrome: START");
                // Chrome enable dialog for external protocol
                using var chromeRegKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Policies\Google\Chrome");
                // Unlike the uninstall entry, a missing Chrome policy key fails the check.
                if (chromeRegKey == null)
                {
                    Serilog.Log.Warning("RegisterManager - Check Chrome: 'HKEY_CURRENT_USER\\Software\\Policies\\Google\\Chrome' not found");
                    return RegisterStatus.NotOk;
                }
                // Same default and cast behavior as in UpdateRegister: an absent value reads as 0
                // and gives NotOk, and a non-DWORD value gives Error.
                var chromeValue = (int)chromeRegKey.GetValue("ExternalProtocolDialogShowAlwaysOpenCheckbox", 0);
                if (chromeValue != 1)
                {
                    Serilog.Log.Warning("RegisterManager - Check Chrome: ExternalProtocolDialogShowAlwaysOpenCheckbox invalid");
                    return RegisterStatus.NotOk;
                }
                Serilog.Log.Information("RegisterManager - Check Chrome: OK");

            }
            catch (UnauthorizedAccessException ex)
            {
                Serilog.Log.Error(ex, "RegisterManager - CheckRegister: UnauthorizedAccessException");
                return RegisterStatus.Unauthorized;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, "RegisterManager - CheckRegister: Exception");
                return RegisterStatus.Error;
            }
            Serilog.Log.Information("RegisterManager - CheckRegister: SUCCESS");
            return RegisterStatus.Ok;
        }

        /// <summary>
        /// Location of the assembly holding this code, lowercased with the current culture. Both
        /// the registry writes and the checks depend on this exact string.
        /// </summary>
        public static string GetExePath()
        {
            return Assembly.GetExecutingAssembly().Location.ToLower();
        }

        /// <summary>
        /// Process-wide cache; null means not yet resolved. UpdateRegister leaves it alone, and
        /// ResetCurrentSID clears it.
        /// </summary>
        private static string SID;
        /// <summary>
        /// Tries sources in order: the cached field, the persisted setting, the LogonUI session
        /// data in the local machine registry, UserPrincipal.Current, the current WindowsIdentity's
        /// User, and finally the user name. The first source that succeeds stores its result in
        /// both the field and the setting, so later calls and later processes stop at the first two
        /// steps. The last fallback can store a user name instead of a SID, which is then returned
        /// from the cache like one.
        /// </summary>
        public static string GetCurrentUserSID()
        {
            if (SID != null)
                return SID;

            if (!string.IsNullOrWhiteSpace(Properties.Settings.Default.SID))
            {
                SID = Properties.Settings.Default.SID;
                Serilog.Log.Information("GetCurrentUserSID - Properties.Settings.Default.SID: " + SID + ".");
                return SID;
            }

            try
            {
                Serilog.Log.Information($"Is64BitOperatingSystem={Environment.Is64BitOperatingSystem}");
                // The view follows the OS bitness, so a 32-bit process on a 64-bit system still
                // opens the 64-bit view of the key.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32))
                {
                    using (RegistryKey subKey = key?.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Authentication\LogonUI\SessionData"))
                    {
                        if (subKey != null)
                        {
                            var sessionNames = subKey.GetSubKeyNames();
                            // Sessions are scanned in the order GetSubKeyNames returns them. The
                            // first session whose LoggedOnSAMUser or LoggedOnUser value matches
                            // the current identity name wins.
                            for (int i = 0; i < sessionNames.Length; i++)
                            {
                                using (RegistryKey sessionKey = subKey.OpenSubKey(sessionNames[i]))
                                {
                                    if (sessionKey != null)
                                    {
                                        var loggedOnUserSid = sessionKey.GetValue("LoggedOnUserSID")?.ToString();
                                        if (loggedOnUserSid != null)
                                        {
                                            Serilog.Log.Information("SID " + loggedOnUserSid);
                                            var valueNames = sessionKey.GetValueNames();
                                            for (int j = 0; j < valueNames.Length; j++)
                                            {
                                                var value = sessionKey.GetValue(valueNames[j])?.ToString();
                                                // Every value of each session that has a
                                                // LoggedOnUserSID is logged, whether it matches or
                                                // not.
                                                Serilog.Log.Information("Name " + valueNames[j] + " value " + value);
                                                if (valueNames[j] == "LoggedOnSAMUser" || valueNames[j] == "LoggedOnUser")
                                                {
                                                    if (value != null)
                                                    {
                                                        if (value.ToLower().Trim() == WindowsIdentity.GetCurrent()?.Name?.ToLower().Trim())
                                                        {
                                                            SID = loggedOnUserSid;
                                                            Serilog.Log.Information("GetCurrentUserSID - LoggedOnUserSID: " + SID + ".");
                                                            Properties.Settings.Default.SID = SID;
                                                            Properties.Settings.Default.Save();
                                                            return SID;
                                                        }
                                                    }
                                                }
                                            }
                                            
                                        }
                                        else
                                        {
                                            Serilog.Log.Information("LoggedOnUserSID is null");
                                        }
                                    }
                                    else
                                    {
                                        Serilog.Log.Information("Key is null: " + sessionNames[i]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Serilog.Log.Information("Register Key is null: " + @"SOFTWARE\Microsoft\Windows\CurrentVersion\Authentication\LogonUI\SessionData");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure in the registry search is only logged. Resolution then continues
                // below, as it also does when no session matched.
                Serilog.Log.Error(ex, "GetCurrentUserSID - Exception - Register: " + ex.Message);
            }

            // Misto toho protodze to v nektetych pripadech v ostrem nejde (naparklych uzivatelich) vezmu SID
            try
            {
                // Only InvalidCastException is caught here, so other exceptions from
                // UserPrincipal.Current propagate out of GetCurrentUserSID to the caller.
                SID = UserPrincipal.Current.Sid.ToString();
                Serilog.Log.Information("GetCurrentUserSID - UserPrincipal.Current.SID: " + SID + ".");
                Properties.Settings.Default.SID = SID;
                Properties.Settings.Default.Save();
                return SID;
            }
            catch (InvalidCastException ex)
            {
                // The measured value could not be translated from DOMAIN\username to SID
                Serilog.Log.Warning(ex, "GetCurrentUserSID - InvalidCastException: " + ex.Message);

                // Falls back to the token's user SID; when that is null, the plain user name is
                // used instead.
                SecurityIdentifier caller = WindowsIdentity.GetCurrent().User;
                if (caller != null)
                {
                    SID = caller.ToString();
                    Serilog.Log.Information("GetCurrentUserSID - SID: " + SID + ".");
                    Properties.Settings.Default.SID = SID;
                    Properties.Settings.Default.Save();
                    return SID;
                }
                
                // Stores and persists a name, not a SID. It stays cached until ResetCurrentSID
                // runs, or UpdateRegister clears the setting and a new process starts.
                SID = Environment.UserName;
                Serilog.Log.Information("GetCurrentUserSID - Environment.UserName: " + SID + ".");
                Properties.Settings.Default.SID = SID;
                Properties.Settings.Default.Save();
                return SID;
            }
        }

        /// <summary>
        /// Reset aktualni promene SID
        /// </summary>
        /// <returns></returns>
        public static string ResetCurrentSID()
        {
            // Clears both the field and the setting, so the call below skips both caches and runs
            // the full resolution again.
            SID = null;
            Properties.Settings.Default.SID = "";
            Properties.Settings.Default.Save();
            return RegisterManager.GetCurrentUserSID();
        }
    }
}
