/*
 * Supplies language-specific strings from paired English and Spanish arrays on the single object
 * named Translations. GetInstance finds and caches that component on first use and calls
 * checkLanguage. checkLanguage picks Spanish for the Spanish, Basque or Catalan system languages
 * and English for all others, then nulls the arrays of the other language. Each getter indexes the
 * array for currentLanguage by id, and the Replaced variants substitute a %STRING placeholder.
 * Awake keeps the object across scene loads, so the cached instance stays usable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Translations : MonoBehaviour {
	
	/// <summary>
	/// Cached component. Unity's bool check treats a destroyed object as false, so GetInstance
	/// searches again in that case.
	/// </summary>
	static Translations instance;
	
	static Dictionary<string,int> ga;
	
	public enum Language {english, spanish};
	
	/// <summary>
	/// Starts as english, the enum's first value, until checkLanguage runs.
	/// </summary>
	Language currentLanguage;
	
	public string[] englishText;
	public string[] spanishText;
	
	public string[] englishWeaponTitle;
	public string[] spanishWeaponTitle;
	
	public string[] englishItemTitle;
	public string[] spanishItemTitle;
	
	public string[] englishItemDesc;
	public string[] spanishItemDesc;
	
	public string[] englishMainMenu;
	public string[] spanishMainMenu;
	
	public string[] questTitleEng;
	public string[] questTitleEsp;
	
	public string[] questDescEng;
	public string[] questDescEsp;
	
	public string[] conversationEng;
	public string[] conversationEsp;
	
	public string[] errorEng;
	public string[] errorEsp;
	
	public string[] npcNameEng;
	public string[] npcNameEsp;	
	
	public string[] spellTitleEng;
	public string[] spellTitleEsp;
	
	public string[] spellDescEng;
	public string[] spellDescEsp;
	
	public static Translations GetInstance() {
		// The search runs only while no live instance is cached, so checkLanguage runs once for
		// each instance found.
		if(!instance) {
			GameObject g = GameObject.Find("Translations");
			// When no object named Translations exists, or it lacks this component, the method
			// returns null.
			if(g != null) {
				instance = g.GetComponent<Translations>();
				if (instance != null) {
					instance.checkLanguage();
				}
			}
		}
		return instance;
	}
	
	/// <summary>
	/// This reflects checkLanguage's choice only when the instance was obtained through
	/// GetInstance.
	/// </summary>
	public Language getLanguage() {
		return currentLanguage;
	}
	
	private void checkLanguage() {
		// The enum name is lower-cased, so SystemLanguage.Spanish matches the case "spanish".
		string systemLanguage = Application.systemLanguage.ToString().ToLower();
		switch(systemLanguage) {
		case "spanish":
		case "basque":
		case "catalan":
			this.currentLanguage = Language.spanish;
			// The unused language's arrays are set to null, so from here on only the getters for
			// the chosen language have data.
			this.englishText = null;
			this.englishWeaponTitle = null;
			this.englishItemTitle = null;
			this.englishItemDesc = null;
			this.englishMainMenu = null;
			this.questTitleEng = null;
			this.questDescEng = null;
			this.conversationEng = null;
			this.errorEng = null;
			this.npcNameEng = null;
			this.spellTitleEng = null;
			this.spellDescEng = null;
		break;
			// Every other system language, including Unknown, falls back to English.
			default:
			this.currentLanguage = Language.english;
			this.spanishText = null;
			this.spanishWeaponTitle = null;
			this.spanishItemTitle = null;
			this.spanishItemDesc = null;
			this.spanishMainMenu = null;
			this.questTitleEsp = null;
			this.questDescEsp = null;
			this.conversationEsp = null;
			this.errorEsp = null;
			this.npcNameEsp = null;
			this.spellTitleEsp = null;
			this.spellDescEsp = null;
		break;
		}
	}
	
	void Awake() {
		// Keeps this component alive across scene loads, which the cached static instance depends
		// on.
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Getters index the current language's array directly. An id outside the array throws
	/// IndexOutOfRangeException, and there is no fallback text.
	/// </summary>
	public string getMainMenuText(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = englishMainMenu[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spanishMainMenu[_id];
		}
		return returnText;
	}
	
	public string getConversation(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = conversationEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = conversationEsp[_id];
		}
		return returnText;
	}
	
	public string getError(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = errorEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = errorEsp[_id];
		}
		return returnText;
	}
	
	/// <summary>
	/// Every occurrence of %STRING is replaced; for example, the entry "Need %STRING gold" with
	/// _replace "50" gives "Need 50 gold".
	/// </summary>
	public string getErrorReplaced(int _id, string _replace) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = errorEng[_id].Replace("%STRING", _replace);
		} else if (currentLanguage == Language.spanish) {
			returnText = errorEsp[_id].Replace("%STRING", _replace);
		}
		return returnText;
	}
	
	/// <summary>
	/// Applies the same substitution as getErrorReplaced to the general text table read by getText.
	/// </summary>
	public string getTextReplaced(int _id, string _replace) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = englishText[_id].Replace("%STRING", _replace);
		} else if (currentLanguage == Language.spanish) {
			returnText = spanishText[_id].Replace("%STRING", _replace);
		}
		return returnText;
	}
	
	/// <summary>
	/// This is the general table, which TranslateLabels and TranslationsManager use to fill UI
	/// text.
	/// </summary>
	public string getText(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = englishText[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spanishText[_id];
		}
		return returnText;
	}
	
	public string getWeaponTitle(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = englishWeaponTitle[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spanishWeaponTitle[_id];
		}
		return returnText;
	}
	
	public string getNPCName(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = npcNameEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = npcNameEsp[_id];
		}
		return returnText;
	}	
	
	public string getItemTitle(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = englishItemTitle[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spanishItemTitle[_id];
		}
		return returnText;
	}
	
	public string getItemDesc(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = englishItemDesc[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spanishItemDesc[_id];
		}
		return returnText;
	}
	
	public string getQuestTitle(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = questTitleEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = questTitleEsp[_id];
		}
		return returnText;
	}
	
	public string getQuestDesc(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = questDescEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = questDescEsp[_id];
		}
		return returnText;
	}
	
	public string getSpellTitle(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = spellTitleEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spellTitleEsp[_id];
		}
		return returnText;
	}
	
	public string getSpellDesc(int _id) {
		string returnText = null;
		if (currentLanguage == Language.english) {
			returnText = spellDescEng[_id];
		} else if (currentLanguage == Language.spanish) {
			returnText = spellDescEsp[_id];
		}
		return returnText;
	}
}
