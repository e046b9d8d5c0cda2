using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Windows.Data;
using Norremex.Meditate.MA1.Updater.Properties;

using System.IO;
using System.Windows.Resources;

namespace Norremex.Languages
{
    /// <summary>
    /// The supported-language list is static. The first instance fills it and picks the starting
    /// language.
    /// </summary>
    public class CulturesHelper : INotifyPropertyChanged
    {
        private static bool _isFoundInstalledLanguage = false;
        private static string _resourcePrefix = "Lang";
        private static string _languageFolder = "Languages";
        private static List<LanguageInfo> _supportedLanguages = new List<LanguageInfo>();

        public static List<LanguageInfo> SupportedLanguages
        {
            get { return _supportedLanguages; }
        }

        private static XmlDataProvider _xmlDataProvider;

        private LanguageInfo selectedLanguage;
        public LanguageInfo SelectedLanguage
        {
            get { return selectedLanguage; }
            set
            {

                // A language whose file did not load is not stored.
                if (!ChangeLanguage(value)) return;
                selectedLanguage = value;
                OnPropertyChanged(new PropertyChangedEventArgs("SelectedLanguage"));

            }
        }
        //創造Resources
        public CulturesHelper()
        {
            // The flag is set only when at least one language file is found. If none are found,
            // every new instance scans again.
            if (!_isFoundInstalledLanguage)
            {
                var languages = LanguageInfo.SuportLanguages.Keys;
                foreach (var languageName in languages)
                {
                    try
                    {
                        string lanSourcePath = string.Format("{0}\\{1}.{2}.xml", _languageFolder, _resourcePrefix, languageName);
                        // GetResourceStream throws IOException when the resource is missing, and
                        // that exception is what marks a language as absent. The stream is only
                        // probed here, not read, and closed at once.
                        StreamResourceInfo ri = Application.GetResourceStream(new Uri(lanSourcePath, UriKind.Relative));
                        ri.Stream.Dispose();
                        Log.ToConsole(LogMsgType.Normal, "找到 " + languageName);
                        _supportedLanguages.Add(LanguageInfo.GetLanguageInfo(languageName));
                        _isFoundInstalledLanguage = true;

                    }
                    catch (IOException)
                    {
                        Log.ToConsole(LogMsgType.Error, "找不到 " + languageName);
                    }
                }
                //如果有搜到支援的語系,用戶儲存的語系(user.config)/一般系統語系中進行設置
                if (_supportedLanguages.Count > 0)
                {
                    //custom config
                    string userlanguage = Settings.Default.DefaultLanguage;
                    Log.ToConsole(LogMsgType.Normal, "紀錄語系:" + userlanguage);
                    // A null or empty saved setting falls back to the OS culture name, for example
                    // "de-DE".
                    if (userlanguage == null || userlanguage.Equals(""))
                    {
                        userlanguage = CultureInfo.CurrentCulture.Name;
                        Log.ToConsole(LogMsgType.Normal, "系統語系:" + userlanguage);
                    }

                    LanguageInfo currentLanguage = LanguageInfo.GetLanguageInfo(userlanguage);
                    // A culture with no entry in SuportLanguages, or one whose file was not found,
                    // falls back to en-US, or to the first language found when en-US is missing.
                    if ((currentLanguage == null) || !_supportedLanguages.Contains(currentLanguage))
                    {
                        currentLanguage = LanguageInfo.GetLanguageInfo("en-US");
                        if (!_supportedLanguages.Contains(currentLanguage)) currentLanguage = _supportedLanguages[0];
                        Log.ToConsole(LogMsgType.Normal, "找不到紀錄/語系檔案，改用語系:" + currentLanguage.Name);
                    }

                    if (_supportedLanguages.Contains(currentLanguage))
                    {
                        // Going through the property runs ChangeLanguage, which loads the XML and
                        // saves the setting.
                        this.SelectedLanguage = currentLanguage;
                    }

                    // SelectedLanguage stays null when its file fails to load.
                    Settings.Default.DefaultLanguage = SelectedLanguage?.Name;
                    Settings.Default.Save();

                }
            }   
        }

        //正在選 XmlDataProvider 資料來源
        public static XmlDataProvider LanguageProvider
        {
            get
            {
                // Looked up once and then cached. FindResource throws if "xmlLanguageProvider" is
                // not among the application resources.
                if (_xmlDataProvider == null)
                {
                    _xmlDataProvider = (XmlDataProvider)Application.Current.FindResource("xmlLanguageProvider");
                }
                return _xmlDataProvider;
            }
        }
        /// <summary>
        /// Takes object so it can be passed a bound parameter. The cast runs outside the try, so a
        /// non-LanguageInfo argument throws. A language not in the found list is ignored. Returns
        /// true only when the language file was loaded.
        /// </summary>
        public static bool ChangeLanguage(object obj)
        {
            LanguageInfo language = (LanguageInfo)obj;
            if (language != null && _supportedLanguages.Contains(language))
            {
                string lanSourcePath = string.Format("{0}\\{1}.{2}.xml", _languageFolder, _resourcePrefix, language.Name);

                try
                {
                    using System.IO.Stream stream = Application.GetResourceStream(new Uri(lanSourcePath, UriKind.Relative)).Stream;
                    Log.ToConsole(LogMsgType.Outgoing, "載入語系 : " + language);
                    XmlDocument doc = new XmlDocument();
                    doc.Load(stream);

                    // The new document is assigned before the setting is saved. If Load fails, the
                    // provider keeps the previous document and the setting is not saved.
                    LanguageProvider.Document = doc;
                    Settings.Default.DefaultLanguage = language.Name;
                    Settings.Default.Save();
                    LanguageProvider.Refresh();
                    return true;
                }
                catch (Exception ex)
                {
                    Log.ToConsole(LogMsgType.Error, "載入失敗 : " + ex.Message);
                }
            }
            return false;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }
    }
}
