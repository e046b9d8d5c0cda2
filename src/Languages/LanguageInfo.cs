/*
 * Describes a UI language by its culture name and display name, and holds the fixed table of seven
 * supported languages, keyed by culture name. The constructor is private, so every instance comes
 * from that table and the same name always yields the same object. Plain reference comparison in
 * list lookups therefore matches languages correctly.
 */
using System.Collections.Generic;

using System.ComponentModel;

namespace Norremex.Languages
{
    public class LanguageInfo
    {
        public readonly string Name;
        private readonly string displayName;
        public string DisplayName
        {
            get { return displayName; }
        }
        private LanguageInfo(string name, string displayName)
        {
            this.Name = name;
            this.displayName = displayName;
        }
        public static readonly Dictionary<string, LanguageInfo> SuportLanguages = new Dictionary<string, LanguageInfo>() { 
           { "en-US", new LanguageInfo("en-US","English")},
           { "zh-TW", new LanguageInfo("zh-TW","繁體中文")},
           { "zh-CN", new LanguageInfo("zh-CN","简体中文")},
           { "de-DE", new LanguageInfo("de-DE","Deutsch")},
           { "fr-FR", new LanguageInfo("fr-FR","Français")},
           { "ja-JP", new LanguageInfo("ja-JP","日本語")},
           { "ko-KR", new LanguageInfo("ko-KR","한국어")}
            
          };
        /// <summary>
        /// Returns null for an unknown name instead of throwing; a null name makes ContainsKey
        /// throw.
        /// </summary>
        public static LanguageInfo GetLanguageInfo(string name)
        {
            if (SuportLanguages.ContainsKey(name))
            {
                return SuportLanguages[name];
            }
            return null;
        }
        /// <summary>
        /// The display name is what a bound list shows for each entry.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }
    }
}
