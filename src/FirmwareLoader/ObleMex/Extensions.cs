/*
 * Helpers for Windows Forms code that run a delegate on a control's UI thread, raise events only
 * when a handler is attached, and format strings with the user-interface culture.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ObleMex
{
    // Extension method so we can use lambdas to invoke on any thread
    public static class InvokeExtensions
    {
        /// <summary>
        /// Control.Invoke is synchronous, so a background caller blocks until the method finishes
        /// on the UI thread.
        /// </summary>
        public static void SafeInvoke(this Control control, Action method)
        {
            if (control.InvokeRequired)
                control.Invoke(method);
            else
                method();
        }

        public static void OnEvent(this object source, EventHandler handler)
        {
            // The handler arrives as a parameter, so the null check and the call see the same
            // delegate even if subscribers change in between.
            if (handler != null)
                handler(source, EventArgs.Empty);
        }

        public static void OnEvent<TEventArgs>(this object source, EventHandler<TEventArgs> handler, TEventArgs e)
            where TEventArgs : EventArgs
        {
            if (handler != null)
                handler(source, e);
        }
    }

    public static class StringFormatExtensions
    {
        public static string FormatCurrentUI(this string format, params object[] args)
        {
            // Formats with CurrentUICulture, not CurrentCulture, so numbers follow the UI language
            // setting.
            return string.Format(CultureInfo.CurrentUICulture, format, args);
        }
    }
}
