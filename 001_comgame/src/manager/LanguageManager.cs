using System.Collections.Generic;
using System.IO;

namespace com.game.manager
{
    /// <summary>The words of the game, from the downloaded Language/Language.txt ("key=word" lines, "\n" for a new line).</summary>
    public class LanguageManager
    {
        private static readonly Dictionary<string, string> words = new Dictionary<string, string>();

        public static void Init()
        {
            words.Clear();
            foreach (string line in File.ReadAllLines(ClientUpdate.GetLocalAssetBundlePath("Language/Language.txt", true)))
            {
                int eq = line.IndexOf('=');
                if (eq > 0)
                {
                    words[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
                }
            }
        }

        /// <summary>The word for key, or the key itself where there is none.</summary>
        public static string GetWord(string key)
        {
            string word;
            return words.TryGetValue(key, out word) ? word : key;
        }
    }
}
