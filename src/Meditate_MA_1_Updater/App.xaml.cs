using System.Windows;

namespace Meditate_MA_1_Updater
{
    /// <summary>
    /// CulturesHelper reaches resources through Application.Current, so this instance must exist
    /// before it does.
    /// </summary>
    public class App : Application
    {
        public App()
        {
        }
    }  
}
