// Stand-in for NGUI (Tasharen Entertainment's UI package): Localization (the current language and
// its texts, read from the language file Resources/<Language>.txt, lines "KEY = Value", "//" comments)
// and UILocalize (sets its UILabel's text to the localized text of its key).
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public string startingLanguage = "English";
	string mLanguage;
	readonly Dictionary<string, string> mTexts = new Dictionary<string, string>();

	public static Localization instance
	{
		get
		{
			if (mInstance == null) mInstance = (Localization)FindObjectOfType(typeof(Localization));
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}
		else Destroy(gameObject);
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	public string currentLanguage
	{
		get { return string.IsNullOrEmpty(mLanguage) ? startingLanguage : mLanguage; }
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage) return;
			TextAsset file = Resources.Load(value) as TextAsset;
			if (file == null)
			{
				Debug.LogWarning("Localization: no language file " + value);
				return;
			}
			mLanguage = value;
			mTexts.Clear();
			foreach (string raw in file.text.Split('\n'))
			{
				string line = raw.Trim();
				int eq = line.IndexOf('=');
				if (line.StartsWith("//") || eq <= 0) continue;
				mTexts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			}
			foreach (UILocalize label in FindObjectsOfType(typeof(UILocalize))) label.OnLocalize();
		}
	}

	// The text of key in the current language, or the key itself when it has none.
	public string Get(string key)
	{
		if (mLanguage == null) currentLanguage = startingLanguage;
		string text;
		return key != null && mTexts.TryGetValue(key, out text) ? text : key;
	}
}

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnEnable()
	{
		if (mStarted) OnLocalize();
	}

	public void OnLocalize()
	{
		Localization loc = Localization.instance;
		UILabel label = GetComponent<UILabel>();
		if (loc != null && label != null && !string.IsNullOrEmpty(key)) label.text = loc.Get(key);
	}
}
