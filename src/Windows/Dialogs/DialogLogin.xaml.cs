/*
 * Runs a login dialog for one document on one endpoint. When the user confirms with the button or
 * Enter, Login signs in through the REST client's e-identity flow and then requests a token for
 * the document. On success Token is filled and the dialog closes with true; otherwise ErrorMessage
 * is set and it closes with false. Sign-in failures also call LogOffEIdentity before closing, and
 * the confirm button stays disabled while Login runs.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using JalviLor.Localization;
using JalviLor.Models;

using IdentityModel.OidcClient;

using Microsoft.Windows.Shell;

using Newtonsoft.Json;

using Serilog;

namespace JalviLor.Windows.Dialogs;

/// <summary>
/// Interaction logic for DialogLogin.xaml
/// </summary>
public partial class DialogLogin : Window
{
    /// <summary>
    /// Placed in ErrorMessage instead of localized text when the server answers 404 for the
    /// document, so the caller can tell a missing document from other failures by comparing against
    /// this value.
    /// </summary>
    public static string STATUS_DOCUMENT_NOTFOUND = "<#DOCUMENT_NOTFOUND#>";

    /// <summary>
    /// Shows the endpoint and file name, and binds the shell close-window command so invoking it
    /// closes this dialog.
    /// </summary>
    public DialogLogin(string filename, string endpoint, int idDokument)
    {
        this.InitializeComponent();
        this.CommandBindings.Add(new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, (s, e) => this.Close()));
        this.Endpoint = endpoint;
        this.IdDokument = idDokument;
        this.lEndpoint.Text = this.Endpoint;
        this.lEndpoint.ToolTip = this.Endpoint;
        this.lFilename.Text = filename;
    }

    private string Endpoint { get; set; }

    private int IdDokument { get; set; }

    public string Token { get; set; }

    public string ErrorMessage { get; set; }

    private async Task Login()
    {
        var restClient = new DownloadUpload.RestClient(this.Endpoint);
        {
            try
            {
                this.IsUIEnabled(false);
                var loginResult = await restClient.Client.LoginEIdentity(this);
                if (loginResult.IsError == true)
                {
                    Log.Warning("{Type} - IsError. Result={Result}, IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DialogLogin), loginResult.Error, this.IdDokument, this.Endpoint);
                    this.ErrorMessage = LocalizationLocal.GetString("DO_TokenRefreshFailed") + ": " + loginResult.Error;
                    await restClient.Client.LogOffEIdentity(this);
                    this.DialogResult = false;
                    return;
                }

                // The second check covers a result that reports no error yet carries no access
                // token.
                if (loginResult.AccessToken == null)
                {
                    Log.Warning("{Type} - AccessToken=null. Result={Result}, IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DialogLogin), loginResult.Error, this.IdDokument, this.Endpoint);
                    this.ErrorMessage = LocalizationLocal.GetString("DO_TokenRefreshFailed") + ": " + loginResult.Error;
                    await restClient.Client.LogOffEIdentity(this);
                    this.DialogResult = false;
                    return;
                }

                // Reached only after a successful sign-in; the document token is requested for
                // IdDokument and taken from the Token field of the JSON body.
                var responseMessage = await restClient.GetDocumentTokenAsync(this.IdDokument);

                if (responseMessage.IsSuccessStatusCode == true)
                {
                    var text = await responseMessage.Content?.ReadAsStringAsync();
                    if (string.IsNullOrEmpty(text) == false)
                    {
                        var tokenInfo = JsonConvert.DeserializeObject<TokenInfo>(text);
                        this.Token = tokenInfo.Token;

                        // Setting DialogResult on a window shown with ShowDialog closes it and
                        // hands the value back to the caller, so each branch sets it once and
                        // returns.
                        this.DialogResult = true;
                        return;
                    }
                    else
                    {
                        // A success status with an empty body still counts as failure, with only
                        // the localized message.
                        Log.Warning("{Type} - GetDocumentTokenAsync Content=null. IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DialogLogin), this.IdDokument, this.Endpoint);
                        this.ErrorMessage = LocalizationLocal.GetString("DO_TokenRefreshFailed") ?? "";
                        this.DialogResult = false;
                        return;
                    }
                }
                else
                {
                    if (responseMessage.StatusCode == HttpStatusCode.NotFound) // not found
                    {
                        Log.Warning("{Type} - GetDocumentTokenAsync IsSuccessStatusCode=false, Result={Result}, IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DialogLogin), "Document NotFound", this.IdDokument, this.Endpoint);

                        this.ErrorMessage = STATUS_DOCUMENT_NOTFOUND;
                    }
                    else
                    {
                        // For other error statuses the response body is logged and appended to the
                        // localized message.
                        var result = await responseMessage.Content?.ReadAsStringAsync();

                        Log.Warning("{Type} - GetDocumentTokenAsync IsSuccessStatusCode=false. Result={Result}, IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DialogLogin), result, this.IdDokument, this.Endpoint);

                        this.ErrorMessage = LocalizationLocal.GetString("DO_TokenRefreshFailed") + " " + result;

                    }

                    this.DialogResult = false;

                    return;

                }

            }
            catch (DownloadUpload.LoginException er)
            {
                // A LoginException also logs the identity session off; the general catch below
                // does not.
                Log.Error(er, "{Type} - Login exception - logOff. Result={Result}, Endpoint={Endpoint}", nameof(DownloadUpload.WorkStatementClient), er.Message, this.Endpoint);
                this.ErrorMessage = LocalizationLocal.GetString("DO_TokenRefreshFailed") + ": " + er.Message;

                await restClient.Client.LogOffEIdentity(this);
                this.DialogResult = false;

            }
            catch (Exception er)
            {
                Log.Error(er, "{Type} - Exception. Result={Result}, IdDokument={IdDokument}, Endpoint={Endpoint}", nameof(DialogLogin), er.Message, this.IdDokument, this.Endpoint);
                this.ErrorMessage = LocalizationLocal.GetString("DO_TokenRefreshFailed") + ": " + er.Message;
                this.DialogResult = false;
            }
            finally
            {
                // Re-enables the button after every outcome, including after DialogResult has
                // already been set.
                this.IsUIEnabled(true);
            }
        }
    }

    private async void btnConfirm_Click(object sender, RoutedEventArgs e)
    {
        await this.Login();
    }

    protected override async void OnKeyDown(KeyEventArgs e)
    {
        // A disabled button means a login is still running, so Enter does not start a second one.
        if (e.Key == Key.Enter && this.btnConfirm.IsEnabled)
        {
            await this.Login();
            e.Handled = true;
        }

        // Enter is still passed on to the base handler after the login.
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Povolí tlačítko Přihlásit, změna textu
    /// </summary>
    private void IsUIEnabled(bool enabled)
    {
        this.btnConfirm.IsEnabled = enabled;
        // The button text doubles as a progress label: Login when idle, LogingInProcess while
        // busy.
        this.btnConfirm.Content = enabled == true ? LocalizationLocal.GetString("Login") : LocalizationLocal.GetString("LogingInProcess");
    }
}
