// Stand-in for I2 Localization (I2.Loc): the language source resource "I2Languages" names the languages; it holds no terms,
// so every term translates to itself.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    [Serializable]
    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public static implicit operator LocalizedString(string term)
        {
            LocalizedString s = new LocalizedString();
            s.mTerm = term;
            return s;
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(mTerm) ? string.Empty : LocalizationManager.GetTermTranslation(mTerm);
        }
    }

    public class LanguageSourceData
    {
        public List<string> languages = new List<string>();
    }

    // The language source asset, loaded from the resources by UpdateSources.
    public class LanguageSourceAsset : ScriptableObject
    {
        public LanguageSourceData mSource = new LanguageSourceData();
    }

    public static class LocalizationManager
    {
        static readonly List<LanguageSourceData> sources = new List<LanguageSourceData>();
        static string currentLanguage = "English";

        public static List<LanguageSourceData> Sources
        {
            get { return sources; }
        }

        public static string CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                if (!string.IsNullOrEmpty(value) && GetAllLanguages(true).Contains(value))
                {
                    currentLanguage = value;
                }
            }
        }

        public static string GetTermTranslation(string Term)
        {
            return Term;
        }

        public static void UpdateSources()
        {
            sources.Clear();
            LanguageSourceAsset asset = Resources.Load<LanguageSourceAsset>("I2Languages");
            if (asset != null)
            {
                sources.Add(asset.mSource);
            }
        }

        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            List<string> languages = new List<string> { "English" };
            foreach (LanguageSourceData source in sources)
            {
                foreach (string language in source.languages)
                {
                    if (!languages.Contains(language))
                    {
                        languages.Add(language);
                    }
                }
            }
            return languages;
        }
    }

    // Keeps named parameters; a Text on the same object whose text holds {[NAME]} tokens shows them filled in.
    public class LocalizationParamsManager : MonoBehaviour
    {
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        string template;

        public void SetParameterValue(string ParamName, string ParamValue, bool localize = true)
        {
            parameters[ParamName] = ParamValue;
            Text text = GetComponent<Text>();
            if (text == null)
            {
                return;
            }
            if (template == null)
            {
                if (text.text == null || !text.text.Contains("{["))
                {
                    return;
                }
                template = text.text;
            }
            string result = template;
            foreach (KeyValuePair<string, string> pair in parameters)
            {
                string value = localize ? LocalizationManager.GetTermTranslation(pair.Value) : pair.Value;
                result = result.Replace("{[" + pair.Key + "]}", value);
            }
            text.text = result;
        }
    }
}
