/*
 * Picks the culture and starts the main window. A language named in GUI_LANG is applied to both
 * the current and the UI culture, and en-US replaces any name that is not a valid culture. With no
 * language set, the system culture stays unless the application has no resources for it, in which
 * case en-US is used.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Properties;

namespace VAEM
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            if (Setup.Default.GUI_LANG.Length > 0)      // load lang from settings if possible
            {
                CultureInfo culture;
                try
                {
                    culture = new CultureInfo(Setup.Default.GUI_LANG);
                }
                catch (Exception)
                {
                    culture = new CultureInfo("en-US");
                }
                CultureInfo.CurrentCulture = culture;
                CultureInfo.CurrentUICulture = culture;
            }
            // Fills the language lists that IsLanguageSupported reads below, so it must run first.
            Utils.LoadAvailableApplicationLanguages();

            if (Setup.Default.GUI_LANG.Length == 0)     // fallback lang is system if none is set in settings
            {
                if (!Utils.IsLanguageSupported(CultureInfo.CurrentUICulture.ToString()))
                {
                    CultureInfo culture;
                    culture = new CultureInfo("en-US");
                    CultureInfo.CurrentCulture = culture;
                    CultureInfo.CurrentUICulture = culture;
                }
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CWindow.GetInstance());
        }
    }
}
