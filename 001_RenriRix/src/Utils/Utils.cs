/*
 * Stateless helpers for the proxy settings and the window host. They cover parsing a host, port
 * and proxy protocol out of a typed address, DNS lookup, owning a WPF window by a native handle,
 * and opening a link in the default browser. Every parse or lookup failure becomes a false result
 * or null instead of an exception.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Interop;
using EO.Base;
using RenriRix.Handlers;

namespace RenriRix.Utils
{
    public static class InternetUtils
    {
        public static bool HasNetworkConnection() => NetworkInterface.GetIsNetworkAvailable();

        /// <summary>
        /// A relative or scheme-less string fails here, and so does an absolute URI with an empty
        /// host, such as a file URI with no server.
        /// </summary>
        private static bool TryGetUri(string url, out Uri uri) =>
            Uri.TryCreate(url, UriKind.Absolute, out uri) && !string.IsNullOrEmpty(uri.Host);

        public static bool TryGetHost(string url, out string host)
        {
            host = TryGetUri(url, out Uri uri) ? uri.Host : null;
            return host != null;
        }

        /// <summary>The host of an address, or the address itself when it names no scheme.</summary>
        public static string GetHost(string url) => TryGetHost(url, out string host) ? host : url?.Split('/', ':')[0];

        public static bool TryGetPort(string url, out int port)
        {
            // Uri.Port gives the scheme's default port (80 for http) when none is written, and -1
            // for a scheme without a known default, which fails the check.
            port = TryGetUri(url, out Uri uri) ? uri.Port : 0;
            return port > 0;
        }

        public static bool TryGetIPs(string host, out IPAddress[] ips)
        {
            try
            {
                // An IP literal is returned as it is. A failed lookup or an empty result both give
                // false.
                ips = Dns.GetHostAddresses(host);
            }
            catch (Exception)
            {
                ips = null;
            }
            return ips != null && ips.Length > 0;
        }
    }

    public static class ProxyUtils
    {
        public static int GetDefaultPort(string url) =>
            TryGetProxyType(url, out ProxyType type) && type == ProxyType.HTTPS ? 443 : type >= ProxyType.Socks4 ? 1080 : 80;

        /// <summary>The protocol an address names by its scheme (http, https, socks4, socks4a, socks5).</summary>
        public static bool TryGetProxyType(string url, out ProxyType type)
        {
            type = ProxyType.HTTP;
            // The scheme is matched case-insensitively against the ProxyType member names. An
            // address that does not parse leaves type at HTTP.
            return Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && Enum.TryParse(uri.Scheme, true, out type);
        }
    }

    public static class WindowUtil
    {
        /// <summary>The host program's main window.</summary>
        public static IntPtr GetProcessMainWindow() => Process.GetCurrentProcess().MainWindowHandle;

        /// <summary>
        /// Setting Owner through WindowInteropHelper lets a native window handle own a WPF window,
        /// so the window stays above that owner.
        /// </summary>
        public static void SetParentWindowHandle(Window window, IntPtr parent) => new WindowInteropHelper(window).Owner = parent;

        public static void ClearParentWindowHandle(Window window) => new WindowInteropHelper(window).Owner = IntPtr.Zero;
    }

    public static class WebBrowserUtils
    {
        /// <summary>Opens the address in the user's default browser; a failure is logged under the feature.</summary>
        public static bool TryLaunchInDefaultBrowser(string url, string featureKey)
        {
            try
            {
                // UseShellExecute must be true for a URL to be opened by its registered handler on
                // .NET Core and later, where the default is false.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                return true;
            }
            catch (Exception e)
            {
                ErrorHandler.LogError($"{featureKey}: could not open {url}. {e}", Enums.ErrorLevel.WARNING);
                return false;
            }
        }
    }
}
