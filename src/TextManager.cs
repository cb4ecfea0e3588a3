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
        string path = "Languages/" + filename + string.Empty;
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
        string key2 = null;
        string text = null;
        string text2;
        while ((text2 = stringReader.ReadLine()) != null)
        {
            if (text2.StartsWith("msgid \""))
            {
                key = text2.Substring(7, text2.Length - 8);
                key2 = key;
            }
            else if (text2.StartsWith("msgstr \""))
            {
                text = text2.Substring(8, text2.Length - 9);
            }
            else if (key != null && text != null)
            {
                TextManager.textTable.Add(key, text);
                text = null;
                key = null;
            }
            else if (text == null && key2 != null)
            {
                text = text2;
                TextManager.textTable.Remove(key2);
                TextManager.textTable.Add(key2, text);
            }
            else if (key2 != null)
            {
                text = text + "\n" + text2;
                TextManager.textTable.Remove(key2);
                TextManager.textTable.Add(key2, text);
            }
        }
        if (key != null && text != null)
        {
            TextManager.textTable.Add(key, text);
        }
        stringReader.Close();
        return true;
    }

    public static string GetText(string key)
    {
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
