// Stand-in for the maker's SDK word filter (Gift.Utils.SensitiveWordUtil): loads a word list (one
// word per line) from the resource path it is given and masks each listed word.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gift.Utils
{
    public class SensitiveWordUtil
    {
        private readonly List<string> _words = new List<string>();
        private string _sourceText = string.Empty;

        public SensitiveWordUtil(string resourcePath)
        {
            TextAsset asset = Resources.Load<TextAsset>(resourcePath);
            if (asset != null)
            {
                foreach (string line in asset.text.Split('\n'))
                {
                    if (line.Trim().Length > 0)
                    {
                        _words.Add(line.Trim());
                    }
                }
            }
        }

        public string SourctText
        {
            set { _sourceText = value ?? string.Empty; }
        }

        /// <summary>
        /// Replaces every letter of each listed word, in any case, with the mask.
        /// </summary>
        public string Filter(char mask)
        {
            string result = _sourceText;
            foreach (string word in _words)
            {
                int index = result.IndexOf(word, StringComparison.OrdinalIgnoreCase);
                while (index >= 0)
                {
                    result = result.Substring(0, index) + new string(mask, word.Length) + result.Substring(index + word.Length);
                    index = result.IndexOf(word, index + word.Length, StringComparison.OrdinalIgnoreCase);
                }
            }
            return result;
        }
    }
}
