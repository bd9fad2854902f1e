/*
 * Turns an on-screen steering wheel by touch drag and feeds its normalized angle to the
 * VehicleController. While the wheel is pressed, each drag adds the change in angle between the
 * touch and the wheel centre. When it is released, Update spins it back to zero at a fixed rate
 * and then marks it reset.
 */
using UnityEngine;


public class rotateSteer : MonoBehaviour
{

	public Camera camera;
	public VehicleController vhCont;
	public float wheelAngleMax = 500;
	public float speedRotateBack = 1000;
	public float wheelAngleScaledToOne;

	private Vector3 wheelCenter;
	private float wheelAngle;
	private float wheelOldAngle;
	private bool isReset = false;

	bool isPressed = false;

	void Start()
	{
		// The centre is projected to screen space only once, so it goes stale if the wheel later
		// moves on screen.
		wheelCenter = camera.WorldToScreenPoint(gameObject.transform.position);
		Debug.Log(wheelCenter);
	}

	void Update()
	{
		if (!isPressed && !isReset)
			resetWheel();
	}

	void OnPress(bool isPressed)
	{
		this.isPressed = isPressed;
		Debug.Log(wheelCenter + "**********" + UICamera.lastTouchPosition);
		// Baseline angle for the drag, so the first OnDrag adds only the motion since the press.
		wheelOldAngle = Vector2.Angle(Vector2.up, new Vector3(UICamera.lastTouchPosition.x - wheelCenter.x, UICamera.lastTouchPosition.y - wheelCenter.y, 0));
		isReset = false;
	}

	void OnDrag(Vector2 delta) 
	{
		if (isPressed == true)
		{
			doSteeringCalculations();
			doSteeringWidgetRotation();
			vhCont.updateSteerWheel(wheelAngleScaledToOne);
		}
	}

	private void doSteeringCalculations()
	{
		// Vector2.Angle is unsigned, 0 to 180 from straight up, so the side of the centre the
		// touch is on picks the sign. Touches within 5 pixels of the centre are ignored.
		float newAngle = Vector2.Angle(Vector2.up, new Vector3(UICamera.lastTouchPosition.x - wheelCenter.x, UICamera.lastTouchPosition.y - wheelCenter.y, 0));
		if (Vector2.Distance(new Vector2(UICamera.lastTouchPosition.x, UICamera.lastTouchPosition.y), new Vector2(wheelCenter.x, wheelCenter.y)) > 5)
		{
			if (UICamera.lastTouchPosition.x > wheelCenter.x)
				wheelAngle -= (newAngle - wheelOldAngle);
			else
				wheelAngle += (newAngle - wheelOldAngle);
		}
		// Clamped to plus or minus wheelAngleMax; the default of 500 allows more than one full
		// turn.
		if (wheelAngle > wheelAngleMax)
		{
			wheelAngle = wheelAngleMax;
		}
		else if (wheelAngle < -wheelAngleMax)
		{
			wheelAngle = -wheelAngleMax;
		}
		wheelOldAngle = newAngle;

		log("Wheel Angle: " + wheelAngle);
	}

	private void doSteeringWidgetRotation()
	{
		transform.rotation = Quaternion.Euler(0, 0, wheelAngle);
		if (wheelAngle != 0)
		{
			// The sign flips: wheelAngle 250 with a max of 500 gives -0.5.
			wheelAngleScaledToOne = -wheelAngle / wheelAngleMax;
		}
		else
		{
			wheelAngleScaledToOne = 0;
		}
		log("Wheel Angle Scale To One: " + wheelAngleScaledToOne);
	}
	
	private void resetWheel()
	{
		if (!Mathf.Approximately(0, wheelAngle))
		{
			log("Resetting wheel angle: " + wheelAngle);
			// Degrees per second; at 1000 and a 0.02 s frame the wheel moves 20 degrees.
			float speedAdjusted = speedRotateBack * Time.deltaTime;

			// A step that would overshoot snaps to 0 and returns; the next frame's else branch
			// then sends 0 to the controller and sets isReset so that Update stops calling.
			if (Mathf.Abs(speedAdjusted) > Mathf.Abs(wheelAngle))
			{
				wheelAngle = 0;
				return;
			}
			else if (wheelAngle > 0)
			{
				wheelAngle -= speedAdjusted;
			}
			else
			{
				wheelAngle += speedAdjusted;
			}
			doSteeringWidgetRotation();
			vhCont.updateSteerWheel(wheelAngleScaledToOne);
		}
		else
		{
			wheelAngle = 0;
			wheelAngleScaledToOne = 0;
			doSteeringWidgetRotation();
			vhCont.updateSteerWheel(wheelAngleScaledToOne);
			isReset = true;
		}
	}

	public void reset()
	{
		wheelAngleScaledToOne = 0;
		wheelAngle = 0;
		wheelOldAngle = 0;
		isReset = false;
		isPressed = false;
	}

	private void log(string info)
	{
	}
}
