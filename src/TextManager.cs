using UnityEngine;
using System.Collections;


using System.IO;


/// <summary>
/// Singleton. GetInstance and the static methods create a hidden "_LNG" object that holds the
/// single component.
/// </summary>
public class TextManager :  MonoBehaviour
{

    static TextManager instance = null;

	private TextManager() {
         // no need for initialization.
    }

    public static TextManager GetInstance()
	{
		return Instance;
	}

    private static TextManager Instance
    {
		
		get
        {
            // "instance" is what you are after, the static variable of this class.
            if (instance == null)
            {
                // create the hidden game object that will help TextManager in operation.
                // passing in a TextManager type as a component is how we can create our object as
                // a Singleton.
			   GameObject obj = new GameObject("_LNG");
			   
			   
                instance = (TextManager)obj.AddComponent(typeof(TextManager));  // Set the one TextManager instance to this new script instance, so that everything runs
            }
			

            return instance;
        }
    }

	///////////////////////////////////////////////////////////////////////////

    // the (somewhat) simulated hashtable.
    static Hashtable textTable;	public void SetLanguage(string lang) {  // SET LANGUAGE //

		tmpJez = "set-" + lang;
		
		// If the requested file is missing, local_en is loaded instead, and whether that load
		// succeeds is not checked.
		if (!LoadLanguage (lang))  
		{	    LoadLanguage ("local_en"); 
		}
	}
	 static string tmpJez;
    /////////////////////////////////////////
    
    
    /////////////////////////////////////////
    
    // attempts to load a language file via a key - the filename - 
    // returns TRUE if the file was found and loaded
    // returns FALSE if the file wasn't found
    //
    // nullifies the textTable if null is sent in.
    //
    // if an unsupported file is read in, the function does not return an error BUT no 
    // languages will be loaded.
    
    public static bool LoadLanguage(string filename)
    {	tmpJez = "Load-" + filename;
        GetInstance();

        // null gets sent in, so essentially there are 0 paired strings.

        if (filename == null)
        {
            textTable = null;
            return false;
        }

        // Loaded from Languages/<filename> inside a Resources folder, without extension.
        string filePath = "Languages/" + filename + string.Empty;

        // catch errors (file not existing

        TextAsset textFile = (TextAsset) Resources.Load(filePath, typeof(TextAsset));

        if (textFile == null)
        {
            // Returns before the table is touched, so the previous language stays in effect.
            return false;
        }

        // creates the textTable if and only if it hasn't been 
        // instantiated yet

        if (textTable == null)
        {
            textTable = new Hashtable();

        }
        else
        {
                // Cleared so keys from the previous language don't survive.
                textTable.Clear();
        }


        StringReader reader = new StringReader(textFile.text);

        string cur_msgid = null;
        string cur_msgstr = null;
        string cur_allstr = null;
        string output = null;

        while ((output = reader.ReadLine()) != null)
        {

            if (output.StartsWith("msgid \""))
            {
                // Strips the 7-char msgid prefix and the closing quote: msgid "Play" (12 chars)
                // gives Substring(7, 4) = Play. The line must end with a quote.
                cur_msgid = output.Substring(7, output.Length - 8);
                cur_allstr = cur_msgid;
            }
            else if (output.StartsWith("msgstr \""))
            {
                // Same for the 8-char msgstr prefix: msgstr "Bok" gives Substring(8, 3) = Bok.
                cur_msgstr = output.Substring(8, output.Length - 9);
            }
            else
            {
                // A pair is stored only when another line follows it, so the last msgstr needs a
                // line after it. Hashtable.Add throws on a repeated msgid.
                if (cur_msgid != null && cur_msgstr != null)
                {
                    // store current datastream, reset to null after storage
                    textTable.Add(cur_msgid, cur_msgstr);
                    cur_msgstr = null;
                    cur_msgid = null;
                }
                else if (cur_msgstr == null)
                {
                    // A plain line after a stored pair, or after a msgid with no msgstr, replaces
                    // that msgid's text. Before any msgid the key is null and Remove throws, so
                    // the file must open with a msgid line.
                    cur_msgstr = output;
                    textTable.Remove(cur_allstr);
                    textTable.Add(cur_allstr, cur_msgstr);
                }
                else
                {
                    // With no msgid pending, each further plain line is appended to the same entry
                    // after a newline.
                    cur_msgstr = cur_msgstr + "\n" + output;
                    textTable.Remove(cur_allstr);
                    textTable.Add(cur_allstr, cur_msgstr);
                }
            }
        }


        tx_LOC[] texts = FindObjectsOfType(typeof(tx_LOC)) as tx_LOC[];

        foreach (tx_LOC text in texts)
        {
            // Toggling the parent off and on reruns enable callbacks beneath it so labels can
            // reread their text. FindObjectsOfType returns only active objects, and each tx_LOC
            // needs a parent.
            text.transform.parent.gameObject.SetActive(false);
            text.transform.parent.gameObject.SetActive(true);
        }

        reader.Close();
        return true;
    }

    // returns a single string from the table
    // if the language has been loaded.
    public static string GetText(string key)
    {
        if (key != null)
        {
            if (textTable != null)
            {
                if (textTable.ContainsKey(key))
                {
                    string tmp = (string) textTable[key];

                    if (tmp.Length > 0)
                    {
                        key = tmp;
                    }
                }
            }
        }
        // Returns the key itself when nothing is loaded, the key is absent or its text is empty.
        return key;
    }


}
