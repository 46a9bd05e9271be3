using UnityEngine;

/// <summary>
/// The player's progress (tier, money) and settings (volumes and quality from the blackboard,
/// language from Localization), kept in PlayerPrefs so they survive a restart.
/// </summary>
[AddComponentMenu("")]
public class ProfileService : GameService
{
	private int tier;
	private int money;

	public override void Initialize(params object[] parameters)
	{
		Name = "ProfileService";
		base.Initialize(parameters);
	}

	// Progress is saved as it changes.
	public int Tier
	{
		get { return tier; }
		set { tier = Save("tier", value); }
	}

	public int Money
	{
		get { return money; }
		set { money = Save("money", value); }
	}

	private static int Save(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
		return value;
	}

	/// <summary>
	/// Restores what was saved. Volumes only go to the blackboard, as SimTaxi12 applies them when
	/// it sets up the level; quality is applied through OnQualityChanged.
	/// </summary>
	public void LoadProfile()
	{
		tier = PlayerPrefs.GetInt("tier", 0);
		money = PlayerPrefs.GetInt("money", 0);
		if (PlayerPrefs.HasKey("music_volume"))
			Game.Blackboard.SetVariable("music_volume", PlayerPrefs.GetFloat("music_volume"), true);
		if (PlayerPrefs.HasKey("fx_volume"))
			Game.Blackboard.SetVariable("fx_volume", PlayerPrefs.GetFloat("fx_volume"), true);
		if (PlayerPrefs.HasKey("language"))
			Localization.instance.currentLanguage = PlayerPrefs.GetString("language");
		if (PlayerPrefs.HasKey("quality"))
		{
			Game.Blackboard.SetVariable("quality", PlayerPrefs.GetInt("quality"), true);
			Notifications.Invoke("OnQualityChanged");
		}
	}

	// Tier and money are already saved; this adds the settings.
	public void SaveProfile()
	{
		PlayerPrefs.SetString("language", Localization.instance.currentLanguage);
		SaveAudioVolume();
		SaveQuality();
	}

	public void SaveAudioVolume()
	{
		PlayerPrefs.SetFloat("music_volume", Game.Blackboard.GetVariable<float>("music_volume"));
		PlayerPrefs.SetFloat("fx_volume", Game.Blackboard.GetVariable<float>("fx_volume"));
		PlayerPrefs.Save();
	}

	public void SaveQuality()
	{
		PlayerPrefs.SetInt("quality", Game.Blackboard.GetVariable<int>("quality"));
		PlayerPrefs.Save();
	}
}
