/*
 * Turns the device's gravity into tilt angles in degrees each frame. It reads the gyroscope's
 * gravity where that is supported and enabled, and otherwise averages accelerometer events. Both
 * paths end in ReverseAngleAndCalibrate, which can flip X and Y for landscape-right. It then
 * subtracts a stored X zero and can negate the result for inverted tilt. Calibrate() saves the
 * current X angle as that zero, both here and in TPBase.AngleCalibrate, which Awake reads back
 * when bXCalibrate is set. Orientation and gyroscope support are read only once, in Awake.
 */
using UnityEngine;

public class TPTiltControl : MonoBehaviour
{
	public Vector3 accurateVector;
	public float accurateXAngle;
	public float accurateYAngle;
	public float accurateZAngle;
	public float accurateDeltaTime;
	
	public float accurateXAngleAmount;
	public float accurateYAngleAmount;
	public float accurateZAngleAmount;
	
	public float calibrateXAngle;
	public bool bXCalibrate;
	
	public bool bXYAngleReverseLandscapeRight;	// 橫放右方時， XY的Tilt是反向的，必須調整
	
	private bool bGyroscope;
	
	private bool bRight;
	public bool bUseGyroscope = true;
	
	private float XAngleCalibrateDelta;
	
	private void Awake()
	{
		TPUnity.SafeDieClear<TPTiltControl>(ref TPBase.TiltControl, this);
		// The shared calibration is read only here; later changes to TPBase.AngleCalibrate need
		// Calibrate(float) to take effect.
		XAngleCalibrateDelta = bXCalibrate ? TPBase.AngleCalibrate : 0;
		// This is read once, so rotating the screen later does not change the reversal.
		bRight = (Screen.orientation == ScreenOrientation.LandscapeRight);
		bGyroscope = SystemInfo.supportsGyroscope && bUseGyroscope;
	}
	
	private void ReverseAngleAndCalibrate()
	{
		if (bXYAngleReverseLandscapeRight && bRight)
		{
			accurateXAngle = -accurateXAngle;
			accurateYAngle = -accurateYAngle;
		}
        if (bXCalibrate)
        {
            // Example: accurate 20 and zero 5 give 15 normally and -15 when inverted.
            if (TPBase.bInvertTilt)
                calibrateXAngle = XAngleCalibrateDelta - accurateXAngle;
            else
                calibrateXAngle = accurateXAngle - XAngleCalibrateDelta;
        }
        else
        {
            if (TPBase.bInvertTilt)
                calibrateXAngle = -accurateXAngle;
            else
                calibrateXAngle = accurateXAngle;
        }
	}
	
	private void ReadAcceleration()
	{
		AccelerationEvent[] evts = Input.accelerationEvents;
		int i;
		int imax;
		if (evts != null && evts.Length > 0)
		{
			// These are reset only when events arrived; in a frame with none, the previous angles
			// stay.
			accurateVector = Vector3.zero;
			accurateDeltaTime = 0;
			for (i = 0, imax = evts.Length; i < imax; i++)
			{
				// This is a time-weighted sum. Dividing by the total time further down makes it an
				// average.
				accurateVector += evts[i].acceleration * evts[i].deltaTime;
				accurateDeltaTime += evts[i].deltaTime;
			}
			Vector3 vAcc = Input.acceleration;
			// Events whose times add up to zero cannot be averaged, so the current single reading
			// is used instead.
			if (TPMath.FloatIsZero(accurateDeltaTime))
			{
				vAcc.Normalize();
				// 90 minus the angle to an axis equals the arcsine of that component. A unit
				// vector along +x gives 90, and a component of 0.5 gives 30.
				accurateXAngle = 90 - Mathf.Acos(Mathf.Clamp(Vector3.Dot(vAcc, Vector3.right), -1, 1)) * Mathf.Rad2Deg;
				accurateYAngle = 90 - Mathf.Acos(Mathf.Clamp(Vector3.Dot(vAcc, Vector3.up), -1, 1)) 	* Mathf.Rad2Deg;
				accurateZAngle = 90 - Mathf.Acos(Mathf.Clamp(Vector3.Dot(vAcc, Vector3.forward), -1, 1)) * Mathf.Rad2Deg;
				
				ReverseAngleAndCalibrate();
				return;
			}
			// These hold the weighted sums before averaging.
			accurateXAngleAmount = accurateVector.x;
			accurateYAngleAmount = accurateVector.y;
			accurateZAngleAmount = accurateVector.z;
			// Dividing by the total time turns the weighted sum into an average.
			accurateVector /= accurateDeltaTime;
			accurateVector.Normalize();
			accurateXAngle = 90 - Mathf.Acos(Mathf.Clamp(Vector3.Dot(accurateVector, Vector3.right), -1, 1)) * Mathf.Rad2Deg;
			accurateYAngle = 90 - Mathf.Acos(Mathf.Clamp(Vector3.Dot(accurateVector, Vector3.up), -1, 1)) * Mathf.Rad2Deg;
			accurateZAngle = 90 - Mathf.Acos(Mathf.Clamp(Vector3.Dot(accurateVector, Vector3.forward), -1, 1)) * Mathf.Rad2Deg;
			
			ReverseAngleAndCalibrate();
		}
	}
	
	/// <summary>
	/// This changes only this instance's zero, not TPBase.AngleCalibrate.
	/// </summary>
	public void Calibrate(float xCal)
	{
        XAngleCalibrateDelta = xCal;
	}
	
	public void Calibrate()
	{
		TPBase.AngleCalibrate =
        XAngleCalibrateDelta = accurateXAngle;
	}
	
	private void ReadGyroscope()
	{
		accurateVector = Input.gyro.gravity;
		// This maps each component linearly, unlike the arcsine mapping from the accelerometer: a
		// component of 0.5 gives 45 here, against 30 there.
		accurateXAngle = accurateVector.x * 90;
		accurateYAngle = accurateVector.y * 90;
		accurateZAngle = accurateVector.z * 90;
		ReverseAngleAndCalibrate();
	}

	// Update is called once per frame
	private void Update ()
	{
		if (bGyroscope)
		{
            ReadGyroscope();
		}
		else
		{
			ReadAcceleration();			
		}
	}
}
