/*
 * Hosts a WebView2 browser that navigates to the given URL once the window has rendered,
 * optionally clearing browsing data for a logout. Closing the window cancels the token exposed as
 * CancellationToken, unless CloseWithoutCancelation first sets Cancel to false.
 */
using System;
using System.Runtime.Versioning;
using System.Windows;
using Microsoft.Web.WebView2.Core;

namespace JalviLor.Windows.Dialogs;

/// <summary>
/// Interaction logic for EIdentity.xaml
/// </summary>
public partial class EIdentity : Window
{
    private System.Threading.CancellationTokenSource CancellationTokenSource;
    public System.Threading.CancellationToken CancellationToken;

    private string url;
    private bool isLogOut;

    public bool Cancel { get; set; }

    public EIdentity(string url, bool isLogOut = false)
    {
        this.url = url;
        this.isLogOut = isLogOut;
        this.InitializeComponent();
        this.CancellationTokenSource = new System.Threading.CancellationTokenSource();
        this.CancellationToken = this.CancellationTokenSource.Token;
        this.Cancel = true;
    }

    protected async override void OnContentRendered(EventArgs e)
    {
        base.OnContentRendered(e);
        // CoreWebView2 exists only after this await, so navigation cannot start in the
        // constructor.
        await this.browser.EnsureCoreWebView2Async();
        if (this.browser != null && this.browser.CoreWebView2 != null)
        {
            this.browser.CoreWebView2.Navigate(this.url);
            if (this.isLogOut)
            {
                // For a logout, the profile's cookies and other browsing data are cleared after
                // navigation has started.
                await this.browser.CoreWebView2.Profile.ClearBrowsingDataAsync();
            }

        }
    }

    public void CloseWithoutCancelation()
    {
        this.Cancel = false;
        this.Close();
    }

    private void EIdentity_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        if (this.Cancel == true)
        {
            this.CancellationTokenSource.Cancel();
        }
    }
}
