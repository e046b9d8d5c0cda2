/*
 * Creates the application with an empty language data provider resource, sets up the language
 * helper that fills it, then runs the main window.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Norremex;
using Norremex.Languages;
using Norremex.Meditate.MA1.Updater;

namespace Meditate_MA_1_Updater
{
    public class App : Application
    {
        public App()
        {
            // CulturesHelper puts the chosen language file here.
            Resources.Add("xmlLanguageProvider", new XmlDataProvider());
        }

        [STAThread]
        public static void Main()
        {
            App app = new App();
            // The App must already exist here, because the helper finds the provider through
            // Application.Current.
            Global.CulturesHelper = new CulturesHelper();
            app.Run(new MainWindow());
        }
    }  
}
