/*
 * Keeps one static translation table for the game. Init picks the saved language, falling back to
 * local_en. LoadLanguage parses a msgid/msgstr text asset from Resources/Languages into the table.
 * GetText maps a key to its text and, for local_ar, swaps two names and passes the text through
 * ArabicFixer.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;


public class TextManager : MonoBehaviour
{
    private static Hashtable textTable;
    public static bool isArabic=false;

    public static void Init()
    {
        var lang = PlayerPrefs.GetString("UsedLanguage");
        if (!string.IsNullOrEmpty(lang))
        {
            // If the saved language's asset no longer loads, local_en replaces it both in memory
            // and in PlayerPrefs.
            if (!TextManager.LoadLanguage(lang))
            {
                lang = "local_en";
                PlayerPrefs.SetString("UsedLanguage", lang);
                TextManager.LoadLanguage(lang);
            }
        }
        else
        {
            lang = "local_en";
            PlayerPrefs.SetString("UsedLanguage", lang);
            TextManager.LoadLanguage(lang);
        }
    }

    public static void InitAfterResetProgress(string lng)
    {
        if (!string.IsNullOrEmpty(lng))
        {
            if(lng!="local_en")
            {
                LoadLanguage(lng);
            }
        }
    }

    public static bool LoadLanguage(string filename)
    {
        if (filename == null)
        {
            TextManager.textTable = null;
            return false;
        }
        string path = "Languages/" + filename;
        // isArabic follows filename even when the load then fails and the previous table stays.
        isArabic=false;
        if(filename == "local_ar")
        {
            isArabic = true;
        }
        TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
        if (textAsset == null)
        {
            return false;
        }
        if (TextManager.textTable == null)
        {
            TextManager.textTable = new Hashtable();
        }
        TextManager.textTable.Clear();
        StringReader stringReader = new StringReader(textAsset.text);
        string key = null;
        string lastKey = null;
        string text = null;
        string line;
        while ((line = stringReader.ReadLine()) != null)
        {
            if (line.StartsWith("msgid \""))
            {
                // Strips the 7-character prefix with its quote and the closing quote, so msgid
                // "Play" gives Play.
                key = line.Substring(7, line.Length - 8);
                lastKey = key;
            }
            else if (line.StartsWith("msgstr \""))
            {
                text = line.Substring(8, line.Length - 9);
            }
            else if (key != null && text != null)
            {
                // The first line after msgstr that is neither msgid nor msgstr commits the pair,
                // but is not stored itself. Add throws if the same msgid appears twice.
                TextManager.textTable.Add(key, text);
                text = null;
                key = null;
            }
            else if (text == null && lastKey != null)
            {
                // Later lines before the next msgid overwrite the last entry. The first replaces
                // it outright, and each one after that is appended after a newline.
                text = line;
                TextManager.textTable.Remove(lastKey);
                TextManager.textTable.Add(lastKey, text);
            }
            else if (lastKey != null)
            {
                text = text + "\n" + line;
                TextManager.textTable.Remove(lastKey);
                TextManager.textTable.Add(lastKey, text);
            }
        }
        // Stores a pair left pending when the file ends right after its msgstr line.
        if (key != null && text != null)
        {
            TextManager.textTable.Add(key, text);
        }
        stringReader.Close();
        return true;
    }

    public static string GetText(string key)
    {
        // Without a loaded table, and for an unknown key or an empty translation, the key itself
        // is returned.
        if (key == null || TextManager.textTable == null)
        {
            return key;
        }
        if (TextManager.textTable.ContainsKey(key))
        {
            string text = (string)TextManager.textTable[key];
            if (text.Length > 0)
            {
                if (isArabic)
                {
                    if(text.Contains("Daisy"))
                    {
                        text = text.Replace("Daisy", "جوجو");
                    }
                    if(text.Contains("Charlie"))
                    {
                        text = text.Replace("Charlie", "دندش");
                    }
                    key = ArabicSupport.ArabicFixer.Fix(text, true);
                }
                else
                {
                    key = text;
                }
            }
        }
        return key;
    }
}
