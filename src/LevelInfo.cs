/*
 * Plain data for one level, plus static helpers that turn its fields into UI values. Difficulty
 * becomes a localization key, the locked flag a sprite name, seconds mm:ss text, and a star count
 * of 0 to 3 three star sprite names.
 */
using UnityEngine;

public class LevelInfo {
	
	public enum DifficultyLevel { Low, Medium, High };
	
	public int lineNumber;
	public string name;
	public int score;
	public int stars;
	public float time;
	public DifficultyLevel difficulty;
	/// <summary>
	/// false means the level is open and shows the check sprite.
	/// </summary>
	public bool locked = false; // False = Is open
	public string map;
	public string description;
	
	private const string starPicName = "star";
	private const string starGrayPicName = "star_gray";
	private const string lockOpenPic = "check";
	private const string lockClosedPic = "lock";
	
	public LevelInfo() {
		
	}
	
	public LevelInfo(LevelInfo info) {
		
		lineNumber = info.lineNumber;
		name = info.name;
		score = info.score;
		stars = info.stars;
		time = info.time;
		difficulty = info.difficulty;
		locked = info.locked;
		map = info.map;
		description = info.description;
		
	}
	
	public static string DifficutlyToText(DifficultyLevel d) {
		
		// Any value outside the three cases returns an empty string.
		string result = string.Empty;
		
		switch(d) {
			case DifficultyLevel.Low: result = "ID_DIFF_002"; break;
			case DifficultyLevel.Medium: result = "ID_DIFF_003"; break;
			case DifficultyLevel.High: result = "ID_DIFF_004"; break;
		}
		
		return result;
	}
	
	public static string GetLockSpriteName(bool locked) {
		// A bool is always either open (false) or closed (true), so one branch always matches and
		// the result is never empty.
		bool open = false;
		bool closed = true;
		
		string result = string.Empty;
		
		bool toCompare = locked;
		
		if(toCompare == open) {
			result = lockOpenPic;
		} else if(toCompare == closed) {
			result = lockClosedPic;
		}
		
		return result;
	}
	
	public static string GetTimeText(float t) {
		// Both casts truncate. For example, 125.7 s gives 2 min and 5 s, shown as 02:05, and 6000
		// s shows as 100:00.
		int min = (int)(t / 60);
		int sec = (int)(t % 60);
		
		string result = min.ToString("00") + ":" + sec.ToString("00");
		
		return result;
	}
	
	public static void GetScorePicsNames(int score, out string starPic1, out string starPic2, out string starPic3) {
		
		// A score outside 0 to 3 leaves all three names empty.
		starPic1 = string.Empty;
		starPic2 = string.Empty;
		starPic3 = string.Empty;
		
		// Stars fill from the left: a score of 2 gives star, star, star_gray.
		switch(score) {
		case 0: 
			starPic1 = starGrayPicName;
			starPic2 = starGrayPicName;
			starPic3 = starGrayPicName;
			break;
		case 1:
			starPic1 = starPicName;
			starPic2 = starGrayPicName;
			starPic3 = starGrayPicName;
			break;
		case 2:
			starPic1 = starPicName;
			starPic2 = starPicName;
			starPic3 = starGrayPicName;
			break;
		case 3:
			starPic1 = starPicName;
			starPic2 = starPicName;
			starPic3 = starPicName;
			break;
		}
		
	}
}
