/*
 * Writes a four-line debug readout to this object's TextMesh on each game update. It shows the
 * real time since startup, the time since the level loaded, the hero robot's electro value, and
 * that value multiplied by its electro time.
 */
using UnityEngine;

public class RobotDebugInfo : BaseBehaviour {

	private TextMesh mTextMesh;

	protected override void Start ()
	{
		base.Start ();

		mTextMesh = GetComponent (typeof(TextMesh)) as TextMesh;

	}
	
	protected override void GameUpdate() {
		base.GameUpdate ();
		//AllT:15  AfterD:13 EleL:10  EleT:5.0 

		string debugInfo = "AllT:";

		debugInfo += Time.realtimeSinceStartup.ToString ("0") + "\nAfterD:";
		debugInfo += Time.timeSinceLevelLoad.ToString ("0") + "\nEleL:";
		debugInfo += AppRoot.Instance.HeroRobot.RobotControllerComponent.ElectroValue.ToString ("0.00") + "\nEleT:";
		debugInfo += (AppRoot.Instance.HeroRobot.RobotControllerComponent.ElectroValue * 
		              AppRoot.Instance.HeroRobot.RobotControllerComponent.mElectroTime) .ToString ("0.0") + " ";

		mTextMesh.text = debugInfo;
	}
}
