/*
 * Holds a button prefab and up/down buttons; enabling it does nothing.
 */
using UnityEngine;

public class LevelLoadMenu : MonoBehaviour {
	
	public GameObject button;
	
	public tk2dUIUpDownButton[] buttons;
	
	void OnEnable () {
	}
}
