/*
 * Drives a four-wheel car through WheelColliders from phone tilt or UI calls, and ends the round
 * on a crash. Start reads "gameMode": in mode 1, Update polls the accelerometer through GetInput.
 * Throttle and brake arrive through updateVert and updateBrake, which store vert and brkSt.
 * FixedUpdate turns those fields into steer angles and rear-wheel motor or brake torque, while
 * Update snaps the wheel meshes to the ground. Crash and parking are reported through GameConstant
 * statics.
 */
using UnityEngine;

public class VehicleController : MonoBehaviour
{

    void Start()
    {
        if (PlayerPrefs.GetInt("gameMode") == 1)
        {
            driveMode = 1;
            carStr.SetActive(false);
        }
        else
        {
            carStr.SetActive(true);
            driveMode = 0;
        }


        GameConstant.currentObj = 0;
        // Fixed mass and a center of mass 0.95 below the body origin override inspector values; x
        // is kept and z is zeroed.
        rigidbody.mass = 1500f;
     
        Debug.Log(rigidbody.centerOfMass);

        rigidbody.centerOfMass = new Vector3(rigidbody.centerOfMass.x, -.95f, 0);
    }

    void OnCollisionEnter(Collision col)
    {
        Debug.Log("OnCollisionEnter"+col.gameObject.name);
        // Hitting a "block" disables the drive sounds so updateVert cannot restart them, freezes
        // the body and flags the finish.
        if (col.gameObject.tag == "block")
        {
            soundAcc.GetComponent<AudioSource>().enabled=false;
            breaksnd.GetComponent<AudioSource>().enabled=false;
            engineSnd.GetComponent<AudioSource>().enabled=false;
            crashSnd.Play();
            rigidbody.isKinematic = true;
            GameConstant.gameFinish = true;
            GameConstant.finishType=1;
            scrPanel.SetActive(true);
            crashScr.SetActive(true);
        }
    }


    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "park")
        {
            GameConstant.winner = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
       
    }

    
    public Transform wheelFLTrans1;
    public Transform wheelFRTrans1;
    public Transform wheelFLTrans;
    public Transform wheelFRTrans;
    public Transform wheelRLTrans;
    public Transform wheelRRTrans;

    public WheelCollider wheelFL;
    public WheelCollider wheelFR;
    public WheelCollider wheelRL;
    public WheelCollider wheelRR;

    public float hori;
    public float vert;

    public float maxTorque = 1f;
    public float decellerationSpeed = 30f;

    public float maxSpeed = 200f;


    public float lowSpeedSteerAngle = 15f;
    public float highSpeedSteerAngle = 5f;

    public float currentSpeed;


    public GameObject carStr;
    public Camera UIcamera;


    public Vector3 fistpss;

    bool startRotation;

    public GameObject mainCm;
    public GameObject secondInCm;

    public UILabel dlog;


    public AudioSource crashSnd;
    public GameObject soundAcc;
    public GameObject breaksnd;
    public GameObject engineSnd;
    public GameObject scrPanel;
    public GameObject crashScr;
    private int driveMode;

    public int moveDic = 1;

    private void GetInput()
    {
   

      float GyroTiltXFactor = 0.15f;
			float GyroTiltYFactor = 0.4f;

			float SteeringRotationFactor = 1.0f;

			// Truncates to one decimal toward negative infinity: 0.27 becomes 0.2, and -0.27
			// becomes -0.3.
			float xAxis = Mathf.Floor(Input.acceleration.x*10)/10;
			// Maps tilt -0.4..0.4 onto -1..1; 0.2 gives 0.5, and tilt past 0.4 overshoots until
			// the clamp below.
			hori = MapK(-GyroTiltYFactor, GyroTiltYFactor, xAxis, -SteeringRotationFactor, SteeringRotationFactor);

			float yAxis = Mathf.Floor(Input.acceleration.y*10)/10;
			yAxis = Mathf.Clamp(yAxis, -.9f, -0.1f); // Limit to almost horizontal

			// Tilts that map to 0.15 or less in size count as straight ahead.
			hori = Mathf.Clamp((Mathf.Abs(hori) > GyroTiltXFactor ) ? hori : 0.0f, -1,1);
    }



public  float MapK(float x, float y, float z, float i,float j)
	{
	    return (z - x) * ((j - i) / (y - x)) + i;
	}


    private void FixedUpdate()
    {

        // Both front wheels use the low-speed angle; at hori 0.5 and 15 that is 7.5 degrees.
        wheelFL.steerAngle = hori * lowSpeedSteerAngle;
        wheelFR.steerAngle = hori * lowSpeedSteerAngle;
        

        // Radius 0.5 at 200 rpm gives 6*0.5*200*60/1000 = 36, and reverse rpm gives a negative
        // speed.
        currentSpeed = 6 * wheelFL.radius * wheelRR.rpm * 60 / 1000;
        currentSpeed = Mathf.Round(currentSpeed);


        // Torque flows only with vert exactly 1 and speed within plus or minus maxSpeed, with its
        // sign set by GameConstant.moveDic; otherwise motor torque is cut and brake torque stays
        // as last set.
        if (currentSpeed <= maxSpeed && vert == 1 && currentSpeed >= maxSpeed*-1)
        {
            wheelRR.brakeTorque = 0f;
            wheelRL.brakeTorque = 0f;


            wheelRR.motorTorque = maxTorque * vert*GameConstant.moveDic;
            wheelRL.motorTorque = maxTorque * vert*GameConstant.moveDic;
        }
        else
        {
            wheelRR.motorTorque = 0f;
            wheelRL.motorTorque = 0f;
        }

        // brkSt 1 with the throttle released applies the constant decellerationSpeed brake; the
        // initial -1 applies none.
        if (vert < 1 && brkSt == 1)
        {
            wheelRR.brakeTorque = decellerationSpeed;
            wheelRL.brakeTorque = decellerationSpeed;
        }

        if(brkSt == 0)
        {
            // While braking, the brake sound plays only while speed is positive and pauses at zero
            // or in reverse.
            if(currentSpeed <= 0)
            {
                breaksnd.GetComponent<AudioSource>().Pause();
            }
            else if(!breaksnd.GetComponent<AudioSource>().isPlaying)
            {
                breaksnd.GetComponent<AudioSource>().Play();
            }
        }
    }

    int brkSt = -1;
    /// <summary>
    /// Status 0 starts braking with a speed-based torque and lets FixedUpdate run the brake sound;
    /// other values pause that sound.
    /// </summary>
    public void updateBrake(int status){
        brkSt = status;
        if(status == 0){
             // Brake force grows with speed either way; at speed 40 or -40 this sets 90.
             wheelRR.brakeTorque = 50f+Mathf.Abs(currentSpeed);
            wheelRL.brakeTorque = 50f+Mathf.Abs(currentSpeed);
        }else{
            breaksnd.GetComponent<AudioSource>().Pause();         
        }
       
    }

    public void updateVert(float val){
        vert = val;
        // Each loop starts only if it is enabled and not already playing, so a source disabled by
        // a crash stays silent; any value other than 1 stops the acceleration sound.
        if(vert==1){
           
             if(soundAcc.GetComponent<AudioSource>().enabled &&!soundAcc.GetComponent<AudioSource>().isPlaying)
            soundAcc.GetComponent<AudioSource>().Play();

            if(engineSnd.GetComponent<AudioSource>().enabled && !engineSnd.GetComponent<AudioSource>().isPlaying)
            engineSnd.GetComponent<AudioSource>().Play();
        

        }else{
            soundAcc.GetComponent<AudioSource>().Stop();
        }

    }

     public void updateSteerWheel(float val){
      hori = val;
    }


    RaycastHit hit = new RaycastHit();

    private void wheelPosition()
    {

        Vector3 localPostWl;
        // Casts along the collider's down axis for radius plus suspension travel; a hit puts the
        // wheel center one radius above the contact, and a miss hangs it at full extension.
        if (Physics.Raycast(wheelFL.transform.position, -wheelFL.transform.up, out hit, wheelFL.radius + wheelFL.suspensionDistance))
        {
            localPostWl = hit.point + (wheelFL.transform.up * wheelFL.radius);
        }
        else
        {
            localPostWl = wheelFL.transform.position - wheelFL.transform.up * wheelFL.suspensionDistance;
        }


        Vector3 localPostfr;
        if (Physics.Raycast(wheelFR.transform.position, -wheelFR.transform.up, out hit, wheelFR.radius + wheelFR.suspensionDistance))
        {
            localPostfr = hit.point + (wheelFR.transform.up * wheelFR.radius);
        }
        else
        {
            localPostfr = wheelFR.transform.position - wheelFR.transform.up * wheelFR.suspensionDistance;
        }

        Vector3 localPostrl;
        if (Physics.Raycast(wheelRL.transform.position, -wheelRL.transform.up, out hit, wheelRL.radius + wheelRL.suspensionDistance))
        {
            localPostrl = hit.point + (wheelRL.transform.up * wheelRL.radius);
        }
        else
        {
            localPostrl = wheelRL.transform.position - wheelRL.transform.up * wheelRL.suspensionDistance;
        }

        Vector3 localPostrr;
        if (Physics.Raycast(wheelRR.transform.position, -wheelRR.transform.up, out hit, wheelRR.radius + wheelRR.suspensionDistance))
        {
            localPostrr = hit.point + (wheelRR.transform.up * wheelRR.radius);
        }
        else
        {
            localPostrr = wheelRR.transform.position - wheelRR.transform.up * wheelRR.suspensionDistance;
        }

        wheelFLTrans.position = localPostWl;
        wheelFRTrans.position = localPostfr;
        wheelRLTrans.position = localPostrl;
        wheelRRTrans.position = localPostrr;
    }

    void Update()
    {
        wheelPosition();

        // Tilt is polled only in mode 1; in other modes hori comes from updateSteerWheel instead.
        if (driveMode == 1)
        {
            GetInput();
        }

    }
};
