/*
 * Checks that the application assembly embeds its English language file and every file that
 * Informations lists, by reading all keys of its WPF .g.resources stream into a set and looking
 * each expected key up there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using Norremex.Meditate.MA1.Struct;
using Xunit;

namespace Norremex.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// WPF keeps Resource items in the assembly's .g.resources, under their lower-case,
        /// URI-escaped paths.
        /// </summary>
        [Fact]
        public void TheLanguageFileAndTheFiveImagesAreBuiltIn()
        {
            // Global serves only to find the application assembly, whose simple name plus
            // ".g.resources" names the stream.
            Assembly app = typeof(Global).Assembly;
            var names = new HashSet<string>();
            using (var reader = new ResourceReader(app.GetManifestResourceStream(app.GetName().Name + ".g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                    names.Add((string)entry.Key);
            }

            Assert.Contains("languages/lang.en-us.xml", names);
            // Each listed name takes key form: leading slashes dropped, URI-escaped, then
            // lower-cased, so "/Logo Big.png" becomes "logo%20big.png".
            foreach (string file in new Informations().FileName)
                Assert.Contains(Uri.EscapeDataString(file.TrimStart('/')).ToLowerInvariant(), names);
        }
    }
}
