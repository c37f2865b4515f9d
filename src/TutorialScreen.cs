/*
 * While the screen is enabled, a click on the don't-show button stores HasSeenTutorial as 1 in
 * PlayerPrefs.
 */
using UnityEngine;

public class TutorialScreen : UIScreen {

		public tk2dUIItem btnDontShow;
	
		void OnEnable()
		{
			btnDontShow.OnClick += DontShow;
		}

		void DontShow()
		{
			PlayerPrefs.SetInt("HasSeenTutorial", 1);
		}

		void OnDisable()
		{
			btnDontShow.OnClick -= DontShow;
		}
}
