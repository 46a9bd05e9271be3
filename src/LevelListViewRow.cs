/*
 * One row in the level list. Awake finds the lock and star sprites and the labels by child path,
 * and Start links the row to the LevelsListView on its parent. LoadRow copies a LevelInfo and
 * pushes its title, stars, lock state, difficulty key and time into those widgets.
 */
using UnityEngine;

public class LevelListViewRow : ListViewRow {
	
	// Local data
	public LevelInfo info;
	
	// UI Components
	UISprite uiLocked;
	UISprite uiStar1;
	UISprite uiStar2;
	UISprite uiStar3;
	
	UILabel uiDifficultyLabel;
	UILabel uiTitleLabel;
	UILabel uiTimeLabel;
	
	UILocalize uiDifficultyLabelValue;
	UILabel uiTimeLabelValue;
	
	
	/*
	 * Interface
	 */
	
	// Load from info
	public void LoadRow(LevelInfo info) {
		
		string starPic1 = string.Empty;
		string starPic2 = string.Empty;
		string starPic3 = string.Empty;
		
		// Save Info
		this.info = new LevelInfo(info);
		
		// Set text in Title
		uiTitleLabel.text = info.name;
		
		// Load star sprites
		LevelInfo.GetScorePicsNames(info.stars,out starPic1, out starPic2, out starPic3);
		
		// Each sprite change is followed by MarkAsChanged so NGUI rebuilds the widget.
		uiStar1.spriteName = starPic1;
		uiStar2.spriteName = starPic2;
		uiStar3.spriteName = starPic3;
		
		uiStar1.MarkAsChanged();
		uiStar2.MarkAsChanged();
		uiStar3.MarkAsChanged();
		
		// Load Lock sprite
		uiLocked.spriteName = LevelInfo.GetLockSpriteName(info.locked);
		uiLocked.MarkAsChanged();
		
		// Difficutly level
		uiDifficultyLabelValue.key = LevelInfo.DifficutlyToText(info.difficulty);
		// Difficulty is set by key through UILocalize, so it follows the current language. The
		// time is plain text, such as 02:05.
		uiTimeLabelValue.text = LevelInfo.GetTimeText(info.time);
	}
	
	
	/// <summary>
	/// Widgets are found in Awake, not Start. LevelsListView.AddMission calls LoadRow right after
	/// creating the row, before Start has run, but Awake runs when the object is instantiated.
	/// </summary>
	protected void Awake() {
		
		myTransform = transform;
		
		uiLocked = myTransform.Find("Pictures/lock").GetComponent<UISprite>();
		
		uiStar1 = myTransform.Find("Pictures/star1").GetComponent<UISprite>();
		uiStar2 = myTransform.Find("Pictures/star2").GetComponent<UISprite>();
		uiStar3 = myTransform.Find("Pictures/star3").GetComponent<UISprite>();
		
		uiDifficultyLabel = myTransform.FindChild("Labels/DifficultyLabel").GetComponent<UILabel>();
		uiTitleLabel = myTransform.FindChild("Labels/TitleLabel").GetComponent<UILabel>();
		uiTimeLabel = myTransform.FindChild("Labels/TimeLabel").GetComponent<UILabel>();
		
		uiTimeLabelValue = myTransform.FindChild("Labels/TimeLabelValue").GetComponent<UILabel>();
		uiDifficultyLabelValue = myTransform.FindChild("Labels/DifficultyLabelValue").GetComponent<UILocalize>();
	}
	
	protected override void Start() {
		
		base.Start();
		
		// Needed by ListViewRow.HighLight, which calls parentList.SelectRow. That call reaches
		// LevelsListView and its OnLoadLevelInfo notification.
		parentList = transform.parent.GetComponent<LevelsListView>();
		
		
	}
}
