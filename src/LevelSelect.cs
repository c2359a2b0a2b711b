/*
 * Pages through groups of level buttons one at a time and turns a chosen level into a scene name
 * for the main menu. Each enable resets to the first group, so levels needs at least one entry.
 */
using UnityEngine;

public class LevelSelect : NMenu {
	
	public int world;
	public LevelStats.LevelType levelType;
	
	public GameObject[] levels;
	public UIWidget nextButton;
	public UIWidget previousButton;
	
	private int currentLevels;
	
	public void OnEnable () {
		DisableAllControls();
		currentLevels = 0;
		SetActive( levels[currentLevels], true );
		CheckNavButtons();
	}
	
	private void DisableAllControls () {
		foreach ( GameObject go in levels ) {
			SetActive( go, false );
		}
	}
	
	public void SelectLevel (int level)
	{
		string levelName = string.Empty;
		string c = string.Empty;
		// The number is padded to three digits, then prefixed by world and a type code. For
		// example, world 2, Survival, level 7 gives 2_2_007, while level 120 is left unpadded. A
		// type other than these two passes an empty name.
		if (level < 10) {
			c = "00";
		} else if (level < 100) {
			c = "0";
		} 
		switch (levelType) {
			case LevelStats.LevelType.Campaign:
				levelName = world + "_" + 1 + "_" + c + level;
				break;
			case LevelStats.LevelType.Survival:
				levelName = world + "_" + 2 + "_" + c + level;
				break;
		}	
		NMainMenu.Instance.SetSelecetdLevel (levelName);
	}
	
	/// <summary>
	/// Ends are only dimmed to half alpha; the click handlers do their own bounds checks.
	/// </summary>
	private void CheckNavButtons () {
		if ( currentLevels + 1 >= levels.Length ) {
			nextButton.alpha = .5f;
		} else {
			nextButton.alpha = 1f;
		}
		
		if ( currentLevels - 1 < 0 ) {
			previousButton.alpha = .5f;
		} else {
			previousButton.alpha = 1f;
		}
	}
	
	public void OnNextButton_Click () {
		if ( currentLevels + 1 < levels.Length ) {
			SetActive( levels[currentLevels], false );
			currentLevels++;
			SetActive( levels[currentLevels], true );
			CheckNavButtons();
			SoundPlayer.Instance.PlayClick();
		}
	}
	
	public void OnPreviousButton_Click () {
		if ( currentLevels - 1 >= 0 ) {
			SetActive( levels[currentLevels], false );
			currentLevels--;
			SetActive( levels[currentLevels], true );
			CheckNavButtons();
			SoundPlayer.Instance.PlayClick();
		}
	}
}
