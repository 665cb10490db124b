/*
 * Small helpers used elsewhere: navigation named by an AppView member, conversion between
 * SecureString and plain text, and credential building and value comparison for ProxyInfo.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using EO.Base;
using RenriRix.Enums;
using RenriRix.ViewModels;

namespace RenriRix.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// The enum member's name serves as the view key, so AppView names must match the string
        /// keys the views are registered under.
        /// </summary>
        public static bool TryNavigate(this ViewModelWithNavigationBase viewModel, AppView view, bool allowBackwardNavigation) =>
            viewModel.Navigate(view.ToString(), allowBackwardNavigation);

        public static string GetValue(this SecureString secure)
        {
            // Copies the secret into unmanaged memory. The finally block zeroes and frees that
            // buffer even when the copy fails; the returned string is an ordinary managed string.
            IntPtr text = Marshal.SecureStringToGlobalAllocUnicode(secure);
            try
            {
                return Marshal.PtrToStringUni(text);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(text);
            }
        }

        public static void SetValue(this SecureString secure, string value)
        {
            // Clearing first makes the new value replace the old content instead of being appended
            // to it.
            secure.Clear();
            foreach (char c in value)
                secure.AppendChar(c);
        }

        /// <summary>The proxy's credentials, or null without a user name.</summary>
        public static NetworkCredential GetCredentials(this ProxyInfo info) =>
            string.IsNullOrEmpty(info.UserName) ? null : new NetworkCredential(info.UserName, info.Password);

        /// <summary>
        /// Equal only when all five fields match by value; a null other gives false.
        /// </summary>
        public static bool EqualsTo(this ProxyInfo info, ProxyInfo other) =>
            other != null && info.Type == other.Type && info.HostName == other.HostName && info.Port == other.Port
            && info.UserName == other.UserName && info.Password == other.Password;
    }
}
