/*
 * Switches two groups of objects in opposite directions: true activates ActiveObjects and
 * deactivates InActiveObjects, and false does the reverse. Start applies SetActiveOnStart.
 */
using UnityEngine;

public class UI_SwitchObject : MonoBehaviour
{
	public bool SetActiveOnStart = false;
	public GameObject[] ActiveObjects;
	public GameObject[] InActiveObjects;
	private bool mActive = false;

	public bool GetState(){
		return this.mActive;
	}

	public void SetState(bool iActive){
		this.mActive = iActive;
		
		foreach(GameObject onTarget in ActiveObjects){
			onTarget.SetActiveRecursively(this.mActive);
		}
		foreach(GameObject offTarget in InActiveObjects){
			offTarget.SetActiveRecursively(!this.mActive);
		}
	}

	public void SwitchState(){
		mActive = !mActive;
		SetState(this.mActive);
	}
	
	void Start () {
		this.mActive = this.SetActiveOnStart;
		this.SetState(this.mActive);
	}
}
