/*
 * Loads translated strings for English and German from an XML resource and applies them to
 * SpriteText objects. Awake restores the saved language and calls Populate, which fills one
 * dictionary per language from /texts/text entries. Resolve picks the current language's entry for
 * an id, records each text's original size and spacing the first time it sees that text, and
 * scales them by the entry's factors. ReLocalizeAllSpriteTexts asks every SpriteText in the scene
 * to localize itself again, for example after CurrentLanguage changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Class that manages localization of all sprite texts. Should never be accessed directly, use localization messages
/// instead e.g. Localize() and ReLocalize()
/// </summary>
public class Localizer : MonoBehaviour 
{
	private class LocalizationParamaters
	{
		public string translation = string.Empty;
		public float fontSizeFactor = 1.0f;
		public float characterSpacingFactor = 1.0f;
		public float lineSpacingFactor = 1.0f;
	}

	private class TextInfo
	{
		/// <summary>
		/// Set once any factor other than 1 has been applied; after that every Resolve rewrites all
		/// three metrics from the defaults.
		/// </summary>
		public bool restoreParameters;
		public float defaultFontSize;
		public float defaultCharacterSpacing;
		public float defaultLineSpacing;
	}

	private Language currentLanguage;
	private static Localizer instance = null;
    private Dictionary<string, LocalizationParamaters> englishTranslations = new Dictionary<string, LocalizationParamaters>();
    private Dictionary<string, LocalizationParamaters> germanTranslations = new Dictionary<string, LocalizationParamaters>();
	/// <summary>
	/// Original metrics per SpriteText, captured on its first Resolve so that factors always scale
	/// the unmodified values.
	/// </summary>
	private Dictionary<SpriteText, TextInfo> textInfo = new Dictionary<SpriteText, TextInfo>();

	private const string LocalizationFile = @"\Localization\localization_text_data";

	public Language CurrentLanguage
    {
		get
		{
			return currentLanguage;
		}
		set
		{
			currentLanguage = value;
			// The language is saved as its enum number, which Awake casts back.
			UserSettings.Language = (int)value;
		}
	}

	public static Localizer Instance
	{
		get
		{
			if (!instance)
			{
				AssertUtility.Error("Localizer instance is not valid. Localizer is probably missing from the scene.");
			}
			return instance;
		}
	}

	/// <summary>
	/// sets the text of the given key in the current language into the target text
	/// </summary>
	/// <param name="id">
	/// A <see cref="System.String"/>
	/// </param>
	public void Resolve(string id, ref SpriteText targetText)
	{
		Resolve(id, ref targetText, false);
	}

	public void Resolve(string id, ref SpriteText targetText, bool toUpper)
	{
		LocalizationParamaters loc = null;
		// Any language value other than English and German leaves loc null, which ends in the
		// LOC_ERROR text.
		switch (currentLanguage)
		{
			case Language.English:
				{
					if(englishTranslations.ContainsKey(id))
					{
						loc = englishTranslations[id];
					}
					else
					{
                        // A missing key logs a warning and also leaves loc null.
                        AssertUtility.Warning("Localization key was not found: " + id);
					}
					break;
				}
			case Language.German:
				{
					if(germanTranslations.ContainsKey(id))
					{
						loc = germanTranslations[id];
					}
					else
					{
                        AssertUtility.Warning("Localization key was not found: " + id);
					}
					break;
				}
		}

		if(!textInfo.ContainsKey(targetText))
		{
			TextInfo info = new TextInfo();
			info.defaultCharacterSpacing = targetText.CharacterSpacing;
			info.defaultFontSize = targetText.characterSize;
			info.defaultLineSpacing = targetText.lineSpacing;
			textInfo.Add(targetText, info);
		}
		TextInfo ti = textInfo[targetText];

		if (loc != null)
        {	
			// set font size if damn neccessary
			if(loc.fontSizeFactor != 1.0f|| ti.restoreParameters)
			{
				ti.restoreParameters = true;
				targetText.SetCharacterSize(ti.defaultFontSize * loc.fontSizeFactor);
			}
			if(loc.characterSpacingFactor != 1.0f || ti.restoreParameters)
			{
            	ti.restoreParameters = true;
				targetText.CharacterSpacing = ti.defaultCharacterSpacing * loc.characterSpacingFactor;
			}
			if(loc.lineSpacingFactor != 1.0f || ti.restoreParameters)
			{
				ti.restoreParameters = true;
				targetText.SetLineSpacing(ti.defaultLineSpacing * loc.lineSpacingFactor);
            }
            
            if (toUpper) //there seems to be bug/feature in text renderer. When text is the same it doesnt update then
            {
                targetText.Text = string.Empty;
                targetText.Text = loc.translation.ToUpper();
            }
            else
            {
                targetText.Text = loc.translation;
            }
		}
        else
        {
			//Translation missing? Error text littering all around
            targetText.Text = "LOC_ERROR:" + id;
        }
	}

	/// <summary>
	/// refresh all sprite text's languages
	/// </summary>
	public void ReLocalizeAllSpriteTexts()
	{
		SpriteText[] texts = (SpriteText[])FindObjectsOfType(typeof(SpriteText));
		foreach (SpriteText spriteText in texts)
		{
			if(spriteText)
			{
				// DontRequireReceiver lets objects without a LocalizeSpriteText handler ignore the
				// message.
				spriteText.SendMessage("LocalizeSpriteText", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(this);
		if (instance != null)
		{
			AssertUtility.Error("You can have only one Localizer in the scene!");
		}
		else
		{
			instance = this;
		}
		// Reads the saved language directly rather than through the setter, so nothing is written
		// back during Awake.
		currentLanguage = (Language)UserSettings.Language;
		Populate();
	}

    private LocalizationParamaters GenerateTranslation(XmlElement xn)
    {
        LocalizationParamaters translation = new LocalizationParamaters();
        translation.translation = xn.InnerText; //get inner text
        // Absent attributes read as empty strings, so their factor stays 1.0.
        string fontSize = xn.GetAttribute("fontsize");
		string charSpacing = xn.GetAttribute("character_spacing");
        string lineSpacing = xn.GetAttribute("line_spacing");

        if (fontSize != string.Empty)
        {
			// Invariant culture makes a value such as 0.85 parse the same on systems that use a
			// comma as the decimal separator.
			translation.fontSizeFactor = (float)Convert.ToDouble(fontSize, CultureInfo.InvariantCulture);
        }

		if(charSpacing != string.Empty)
		{
			translation.characterSpacingFactor = (float)Convert.ToDouble(charSpacing, CultureInfo.InvariantCulture);
		}

        if (lineSpacing != string.Empty)
        {
            translation.lineSpacingFactor = (float)Convert.ToDouble(lineSpacing, CultureInfo.InvariantCulture);
        }
        
        return translation;
    }

    private void Reload()
    {
        // Clearing comes first because Populate keeps the first entry for an id and would
        // otherwise ignore the reloaded values.
        germanTranslations.Clear();
        englishTranslations.Clear();

        Populate();
    }

    private void Populate()
    {
		XmlDocument doc = new XmlDocument();
		// With no resolver, the parser does not fetch external DTDs or entities.
		doc.XmlResolver = null;

		TextAsset textAsset = (TextAsset)Resources.Load("Localization/localization_text_data", typeof(TextAsset));
        if (textAsset)
        {
            Debug.Log("Localization asset loaded: " + textAsset.name);
        }

		doc.LoadXml(textAsset.text);

        // Each text element carries an id child plus english and german children, which hold the
        // translation and optional factor attributes.
        XmlNodeList nodes = doc.SelectNodes("/texts/text");

        foreach (XmlNode node in nodes) 
        {
            string id = node["id"].InnerText;

            XmlElement englishValue = node["english"];
            XmlElement germanValue = node["german"];

            // For a duplicate id the first entry is kept; the error is reported only in the
            // editor.
            if (englishTranslations.ContainsKey(id))
            {
                if (Application.isEditor)
                {
                    AssertUtility.Error("Localization file contains duplicate key: " + id);
                }
            }
            else
            {
                englishTranslations.Add(id, GenerateTranslation(englishValue));
            }

            // German entries are added only when not running on mobile.
            if (!ComputerInfo.Instance.RunningOnMobile())
            {
                if (germanTranslations.ContainsKey(id))
                {
                    if (Application.isEditor)
                    {
                        AssertUtility.Error("Localization file contains duplicate key: " + id);
                    }
                }
                else
                {
                    germanTranslations.Add(id, GenerateTranslation(germanValue));
                }
            }
        }
	}
	
	public enum Language
	{
		English = 0,
		German = 1,        
	}	
}
