/*
 * Picks the active string tables by language code and keeps the choice in PlayerPrefs key loc.
 * Awake chooses from the system language when auto is set. Start runs later and lets a saved code
 * override that choice. ChangeLang saves a new code and makes the GUI texts reload.
 */
using UnityEngine;

public class localizator : MonoBehaviour {
    public bool auto;
    public string lang_tupe = "en";
	public string[] lang;
    public string[] objs_lang;
	public string[] rus;
    public string[] rus_objs;
    public string[] en;
    public string[] en_objs;
	GameObject all_gui;

	void Start () {
        DontDestroyOnLoad(gameObject);

        // The object survives scene loads, and a saved code wins over Awake's pick.
        if (PlayerPrefs.HasKey("loc")){print(PlayerPrefs.GetString("loc"));lang_tupe = PlayerPrefs.GetString("loc");}

        // Any code other than en or rus leaves both tables unchanged.
        if (lang_tupe == "en"){lang = en;objs_lang = en_objs;}
        if (lang_tupe == "rus"){lang = rus;objs_lang = rus_objs;}
    }

    void Awake () {
        //set lang 
        if (auto)
        {
            // Awake sets only lang; objs_lang is first set in Start.
            lang = en;
            lang_tupe = "en";
            if (Application.systemLanguage == SystemLanguage.Russian)
            {
                lang = rus;
                lang_tupe = "rus";
            }
        }
        else
        {
            //set custom lang
            if(lang_tupe == "en")
            {
                lang = en;
            }
            if (lang_tupe == "rus")
            {
                lang = rus;
            }
        }
	}


    public void ChangeLang(string l)
    {
        lang_tupe = l;
        if (lang_tupe == "en") { lang = en; objs_lang = en_objs;PlayerPrefs.SetString("loc", "en"); }
        if (lang_tupe == "rus") { lang = rus; objs_lang = rus_objs; PlayerPrefs.SetString("loc", "rus"); }

        SetLang();
    }

    void SetLang()
    {
        all_gui = GameObject.FindGameObjectWithTag("GUI");
        if (all_gui != null)
        {
            // Broadcast reaches the GUI object and all its children, so each get_my_text rereads
            // its entry.
            all_gui.BroadcastMessage("GetMyText", SendMessageOptions.DontRequireReceiver);
        }
    }
    void Update () {
	
	}
}
