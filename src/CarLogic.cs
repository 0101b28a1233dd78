/*
 * Drives a two-wheeled physics car during a run and runs its in-game HUD. Start applies the
 * selected car's stats from CarShop's static tables to the wheel joints, finds the HUD under the
 * first child of the object named Canvas, and wires the forward and reverse buttons to CarAcc,
 * which stores the input in val. FixedUpdate turns val into a smoothed dir and a motor speed
 * written to both wheel joints, while Update burns fuel and draws the gauges and distance. When
 * fuel reaches zero, mCrash moves from 0 to 1 to 2, and Over then saves coins and best distances
 * to PlayerPrefs and loads the Gameui scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CarLogic : MonoBehaviour {

	/// <summary>
	/// Run state shared with other scripts through statics: mCrash is 0 while driving, 1 once the
	/// run must stop and 2 after the end sequence has started.
	/// </summary>
	public static int mCrash=0;
	public static int mCoinCollect=0;
	/// <summary>
	/// Coin balance across runs; Over adds this run's mCoinCollect to it, CarShop spends from it,
	/// and both save it under the TotalCoin key.
	/// </summary>
	public static int mTotalCoin=0;
	public static float mCurDis=0;
	
	private WheelJoint2D[] wheelJoints;
	public Transform centerOfMass;
	public Transform mJoint;
	/// <summary>
	/// JointMotor2D and JointSuspension2D are structs, so these fields are copies; a change takes
	/// effect only when it is written back to wheelJoints.
	/// </summary>
	private JointMotor2D motorBack;
	private JointSuspension2D mSuspension;
	private Collider2D mGrip;
	/// <summary>
	/// Raw throttle input set by CarAcc: 1 forward, -1 reverse, 0 released.
	/// </summary>
	public static int val=0;
	private float slope;
	public Vector3 CarPos;
	/// <summary>
	/// val smoothed toward its target each physics step; it scales both the motor acceleration and
	/// the speedometer needle.
	/// </summary>
	private float dir;

	/// <summary>
	/// Negative motor speeds drive the car forward, so the forward limit is the negative one;
	/// CarProperty replaces all four of these values.
	/// </summary>
	private float maxFwdSpeed= -1000;
    private float maxBwdSpeed= 1000;

    private float accelerationRate= 500;
    private float decelerationRate= -100;
	
	private float gravity=9.81f;

	private Button BtnFwd,BtnRev;

	/// <summary>
	/// Best distance per world and car; Start fills only the entry for the current world and car
	/// from CarShop.CarBest.
	/// </summary>
	int[,] CarDis = new int[4,4];

	private GameObject Canvas;
	public static float mFuel;
	private float tmpDist,mTopDist;
	private float mMaxFuel=10f;

	/// <summary>
	/// Best distance per world, indexed by CarShop.mWorldNo; it drives the to-best panel and is
	/// saved by Over.
	/// </summary>
	public static int[] mWorldBest=new int[4];

	float mToBest=100f;

	/// <summary>
	/// Set true when a fuel pickup spawns and false when it is collected; it shows or hides the
	/// fuel-distance panel.
	/// </summary>
	public static bool isPetrolTaken=false;
	public static Vector2 mPetrolPos;

	private void Start () {
		wheelJoints = gameObject.GetComponents<WheelJoint2D>();
		// CarProperty reads wheelJoints[0], so it has to run after the joints are fetched.
		CarProperty();
		CarPos=transform.position;
		mCrash=0;
		// HUD children by index: 0 and 1 are the pedals, 2 the coin count, 3 the speedometer, 4
		// the fuel gauge, 5 the rpm gauge, 6 the low-fuel warning, 7 the to-best panel, 8 the
		// panel shown once the best is passed, and 9 the fuel distance.
		Canvas=GameObject.Find("Canvas").transform.GetChild(0).gameObject;
		BtnFwd=Canvas.transform.GetChild(0).gameObject.GetComponent<Button>();
		BtnRev=Canvas.transform.GetChild(1).gameObject.GetComponent<Button>();
		Canvas.transform.GetChild(6).gameObject.SetActive(false); //low fuel

		// Pressing a pedal sets val to 1 or -1, and releasing either pedal sets it back to 0; each
		// button must carry an EventTrigger component for these entries to attach.
		UnityEngine.EventSystems.EventTrigger.Entry entryFwd  = new UnityEngine.EventSystems.EventTrigger.Entry();
     	entryFwd.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
     	entryFwd.callback.AddListener((eventData) => { CarAcc(1); }); 
        BtnFwd.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(entryFwd);

        UnityEngine.EventSystems.EventTrigger.Entry exitFwd  =   new UnityEngine.EventSystems.EventTrigger.Entry();
     	exitFwd.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
     	exitFwd.callback.AddListener((eventData) => { CarAcc(0); }); 
        BtnFwd.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(exitFwd);

        UnityEngine.EventSystems.EventTrigger.Entry entryRev  = new UnityEngine.EventSystems.EventTrigger.Entry();
     	entryRev.eventID = UnityEngine.EventSystems.EventTriggerType.PointerDown;
     	entryRev.callback.AddListener((eventData) => { CarAcc(-1); }); 
        BtnRev.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(entryRev);

        UnityEngine.EventSystems.EventTrigger.Entry exitRev  =   new UnityEngine.EventSystems.EventTrigger.Entry();
     	exitRev.eventID = UnityEngine.EventSystems.EventTriggerType.PointerUp;
     	exitRev.callback.AddListener((eventData) => { CarAcc(0); }); 
        BtnRev.GetComponent<UnityEngine.EventSystems.EventTrigger>().triggers.Add(exitRev);

		mCoinCollect=0;
		mCurDis=0;
		// Distance is measured along x from the spawn point.
		lastPos=transform.position;
		mFuel=mMaxFuel;

		CarDis[CarShop.mWorldNo,CarShop.CarSel]=CarShop.CarBest[CarShop.mWorldNo,CarShop.CarSel];

		Canvas.transform.GetChild(8).gameObject.SetActive(false);

		isPetrolTaken=false;

		mPetrolPos=Vector2.zero;
	}

	private void OnEnable() {
		GetComponentInParent<SetLevel>().PlayTheme();
		GetComponentInParent<SetLevel>().PlayCarBg();
	}

	Vector3 lastPos;
	private void Update() {
		Canvas.transform.GetChild(2).GetChild(0).GetComponent<Text>().text=mCoinCollect+string.Empty;

		//spheedometer
		float angle=0;
		float speed=gameObject.GetComponent<Rigidbody2D>().velocity.magnitude;
		// Lerp clamps its factor to 0..1, so at full dir the needle reaches 120 degrees once speed
		// hits 1.25 and stays there; Slerp then eases the needle toward that angle.
		angle=Mathf.Lerp(0, 120, Mathf.Abs((speed*0.8f*dir)));
		Canvas.transform.GetChild(3).GetChild(0).GetComponent<Image>().transform.rotation = Quaternion.Slerp(Canvas.transform.GetChild(3).GetChild(0).GetComponent<Image>().transform.rotation, Quaternion.Euler(0, 0, -angle), Time.deltaTime * 2);

		// Distance updates only while moving right, and mCurDis keeps the largest value, so
		// reversing never lowers it. Example: start x 0 and car at 42.6 give 42.6, shown as 43.
		if(gameObject.GetComponent<Rigidbody2D>().velocity.x>0){
			tmpDist=transform.position.x-lastPos.x;
		}

		if(tmpDist>=mCurDis){mCurDis=tmpDist;}

		Canvas.transform.GetChild(3).GetChild(1).GetComponent<Text>().text= mCurDis.ToString("f0")+string.Empty; //metre

		//rpm
		angle=Mathf.Lerp(0, 180, speed*Time.deltaTime*2);
		// The rpm angle scales with frame time as well as speed, and it tops out at 180 degrees
		// when the factor reaches 1.
		Canvas.transform.GetChild(5).GetChild(0).GetComponent<Image>().transform.rotation = Quaternion.Slerp(Canvas.transform.GetChild(5).GetChild(0).GetComponent<Image>().transform.rotation, Quaternion.Euler(0, 0, -angle), Time.deltaTime*2);

		// Fuel burns 0.35 per second, so a full tank of 10 lasts about 28.6 seconds; the clamp
		// also caps a pickup's +12 at 10. The gauge turns 18 degrees per unit, 180 when full.
		mFuel = Mathf.Clamp(mFuel-Time.deltaTime*0.35f,0,mMaxFuel);
		Canvas.transform.GetChild(4).GetChild(0).GetComponent<Image>().transform.rotation = Quaternion.Slerp(Canvas.transform.GetChild(4).GetChild(0).GetComponent<Image>().transform.rotation, Quaternion.Euler(0, 0, -18*mFuel), Time.deltaTime*2);

		// Below 2 units, about 5.7 seconds of driving remain.
		if(mFuel<2){
			Canvas.transform.GetChild(6).gameObject.SetActive(true); //low fuel
			Canvas.transform.GetChild(6).GetComponent<Animation>().Play();
			GetComponentInParent<SetLevel>().PlayLow(true);
		}else{
			Canvas.transform.GetChild(6).gameObject.SetActive(false); //low fuel
			GetComponentInParent<SetLevel>().PlayLow(false);
		}

		// mCrash is set once here. From then on FixedUpdate takes its stop branch, and its first
		// step sets mCrash to 2 and starts the end-of-run sequence once.
		if((mFuel<=0 && mCrash==0)){
			// A nonzero motor speed makes the first stop step in FixedUpdate call PlayMan even if
			// the car was already still.
			motorBack.motorSpeed=0.01f;
			mCrash=1;
			GetComponentInParent<SetLevel>().PlayLow(false);
		}

		// This uses mToBest from the previous frame. Its start value of 100 lets the "to best"
		// panel show on the first frame when a best exists.
		Canvas.transform.GetChild(7).gameObject.SetActive(mWorldBest[CarShop.mWorldNo]>0 && mToBest>0);
		mToBest=mWorldBest[CarShop.mWorldNo]-mCurDis;
		Canvas.transform.GetChild(7).GetChild(0).GetComponent<Text>().text=mToBest.ToString("f0")+" M";
		if(mWorldBest[CarShop.mWorldNo]>0 && mToBest<=0){
			Canvas.transform.GetChild(8).gameObject.SetActive(true);
			if(!Canvas.transform.GetChild(8).GetComponent<Animation>().isPlaying){
				Canvas.transform.GetChild(8).GetComponent<Animation>().Play();	
			}
		}

		Canvas.transform.GetChild(9).gameObject.SetActive(isPetrolTaken);
		// Distance to the fuel pickup is horizontal only; CoinColli keeps mPetrolPos current.
		float diff=Mathf.Abs(mPetrolPos.x-transform.position.x);
		Canvas.transform.GetChild(9).GetChild(0).GetComponent<Text>().text=diff.ToString("f0")+" M";
	}

	private void FixedUpdate() {
		// Driving physics runs only during gameplay; other screens leave the motor as it was.
		if(GameUi.Scr==GameUi.GameScr.GamePlay){
			if(mCrash==0){

				// A Lerp toward 0 never lands exactly on it, so dir is snapped once it is small;
				// the dir == 0 coasting branches below rely on this.
				if(val==0 && Mathf.Abs(dir)<0.01f){
					dir=0;
				}

				// Inside FixedUpdate, Time.deltaTime is the fixed step; at 0.02, dir covers 8% of
				// the gap to val each step.
				dir=Mathf.Lerp(dir, val, Time.deltaTime*4);
				if (val != 0){
					// With val at 1 or -1, both branches apply the same impulse torque,
					// -motorSpeed * 0.01, so forward driving (negative speed) pitches the body
					// counterclockwise.
					if(val>0){
						gameObject.GetComponent<Rigidbody2D>().AddTorque((-val * motorBack.motorSpeed*0.01f), ForceMode2D.Impulse);
					}else{
						gameObject.GetComponent<Rigidbody2D>().AddTorque((val * motorBack.motorSpeed*0.01f), ForceMode2D.Impulse);
					}
				} else {
					gameObject.GetComponent<Rigidbody2D>().AddTorque(0);
				}
				
					mJoint.transform.localRotation=transform.localRotation;
					// localEulerAngles.z lies in 0..360 and is folded into a signed angle; for
					// example, 350 becomes -10.
					slope=transform.localEulerAngles.z;
					if(slope>=180){
						slope=slope-360;
					}

					if (dir != 0) {
						// Throttle moves the speed by dir*accelerationRate per second, less the
						// slope pull g*sin(slope)*100. Example: dir 1 on flat ground with a 0.02
						// step lowers the speed by 20 toward maxFwdSpeed; at slope 30 the pull of
						// 490.5 cuts this to about 10.2.
						motorBack.motorSpeed = Mathf.Clamp(motorBack.motorSpeed -((dir * accelerationRate- gravity*Mathf.Sin(slope * Mathf.PI/180) * 100))* Time.deltaTime,maxFwdSpeed, maxBwdSpeed);
					}

					// With no throttle, a forward-turning wheel (negative speed) drifts back
					// toward 0 at 500 per second plus the slope pull, and the clamp stops it at 0
					// instead of reversing it; the second branch mirrors this for reverse. At
					// speed 0, the sign of the slope picks the branch.
					if ((dir == 0 && motorBack.motorSpeed < 0) || (dir == 0 && motorBack.motorSpeed == 0 && slope<0) ){
						motorBack.motorSpeed =Mathf.Clamp(motorBack.motorSpeed -((decelerationRate- gravity*Mathf.Sin(slope* Mathf.PI/180) * 100))* Time.deltaTime,maxFwdSpeed, 0);
					} else if ((dir == 0 && motorBack.motorSpeed > 0) || (dir == 0 && motorBack.motorSpeed == 0 && slope>0)) {
						motorBack.motorSpeed = Mathf.Clamp(motorBack.motorSpeed -((-decelerationRate- gravity*Mathf.Sin(slope* Mathf.PI/180) * 100)) * Time.deltaTime, 0, maxBwdSpeed);
					}

				// Writing the modified copy back is what changes the joints' motors.
				wheelJoints[0].motor = motorBack;
				wheelJoints[1].motor = motorBack;
			}else{
				// Stop branch: the motor is cut and released so the car rolls freely with low
				// angular drag.
				dir=0;
				if(motorBack.motorSpeed!=0){
					GetComponentInParent<SetLevel>().PlayMan();
				}				
				motorBack.motorSpeed=0;
				wheelJoints[0].useMotor = false;
				wheelJoints[1].useMotor = false;
				wheelJoints[0].motor = motorBack;
				wheelJoints[1].motor = motorBack;
				gameObject.GetComponent<Rigidbody2D>().angularDrag=0.1f;
				if(mCrash==1){	mCrash=2;	StartCoroutine(Over());	}
			}
		}
	}

	public void CarAcc(int Acc){
		val=Acc;
	}

	/// <summary>
	/// Runs once per run, five seconds after the stop, so the car's final roll still counts toward
	/// mCurDis.
	/// </summary>
	IEnumerator Over(){
		yield return new WaitForSeconds(5);
		GetComponentInParent<SetLevel>().StopBg();
		mTotalCoin+=mCoinCollect;

		// Bests are stored as whole metres; the (int) cast truncates, so 42.9 is saved as 42.
		if(mCurDis>mWorldBest[CarShop.mWorldNo]){mWorldBest[CarShop.mWorldNo]=(int)mCurDis;}
		if(mCurDis>CarDis[CarShop.mWorldNo,CarShop.CarSel]){CarDis[CarShop.mWorldNo,CarShop.CarSel]=(int)mCurDis;}

		if(CarDis[CarShop.mWorldNo,CarShop.CarSel]>CarShop.CarBest[CarShop.mWorldNo,CarShop.CarSel]){CarShop.CarBest[CarShop.mWorldNo,CarShop.CarSel]=CarDis[CarShop.mWorldNo,CarShop.CarSel];}
		
		// Saved keys include the world and car numbers; for example, world 1 and car 2 give
		// WorldBest1 and 1CarBest2.
		PlayerPrefs.SetInt("TotalCoin", mTotalCoin);
		PlayerPrefs.SetInt("WorldBest"+CarShop.mWorldNo,mWorldBest[CarShop.mWorldNo]);
		PlayerPrefs.SetInt(CarShop.mWorldNo+"CarBest"+CarShop.CarSel,CarShop.CarBest[CarShop.mWorldNo,CarShop.CarSel]);

		AdManager.Instance.ShowInterstitial();
		GameUi.Scr=GameUi.GameScr.GameOver;
		SceneManager.LoadScene("Gameui");
	}

	void CarProperty(){
		// AWR sets the height of the centre of mass; each AWR upgrade lowers it by 0.09.
		centerOfMass.transform.localPosition = new Vector2(centerOfMass.transform.localPosition.x,CarShop.AWR[CarShop.CarSel]);
		gameObject.GetComponent<Rigidbody2D>().centerOfMass = centerOfMass.transform.localPosition;

		// The rates are fixed here; top speed comes from mMaxSpd, with reverse capped at 70%, so
		// 1500 gives -1500 forward and 1050 back.
		motorBack = wheelJoints[0].motor;
		accelerationRate=1000;
		decelerationRate=-500;
		maxFwdSpeed=-CarShop.mMaxSpd[CarShop.CarSel];
		maxBwdSpeed=CarShop.mMaxSpd[CarShop.CarSel]*0.7f;
		motorBack.maxMotorTorque=CarShop.ENGINE[CarShop.CarSel];

		mSuspension.dampingRatio=CarShop.SUS[CarShop.CarSel];
		mSuspension.frequency=2;
		mSuspension.angle=90;
		wheelJoints[0].suspension=mSuspension;
		wheelJoints[1].suspension=mSuspension;

		// sharedMaterial changes the material asset itself, which every collider using it sees.
		transform.GetChild(0).GetComponent<CircleCollider2D>().sharedMaterial.friction=CarShop.GRIP[CarShop.CarSel];
	}

	private void OnTriggerEnter2D(Collider2D col) {
	}

	public void UpForce(){
	}
}
