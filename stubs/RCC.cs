// Stand-in for Realistic Car Controller (BoneCracker Games): a plain car whose speed and engine rpm
// follow gas, brake and gear, its shared settings, its follow camera and its on-screen wheel.
using System;
using UnityEngine;

/// <summary>
/// A plain car. Each physics step the speed (km/h, as RCC reports it) grows with gasInput in the
/// gear's direction, falls with brakeInput and rolling loss, and the car moves along its forward
/// axis and turns with steerInput. A kinematic Rigidbody holds it still; with the engine off gas
/// does nothing and the rpm falls to zero.
/// </summary>
public class RCC_CarControllerV3 : MonoBehaviour
{
    public enum IndicatorsOn
    {
        Off,
        Right,
        Left,
        All
    }

    public float gasInput;
    public float brakeInput;
    public float steerInput;
    public float engineRPM;
    public IndicatorsOn indicatorsOn = IndicatorsOn.Off;

    private const float Acceleration = 6f;
    private const float BrakeDeceleration = 12f;
    private const float RollingDeceleration = 0.5f;
    private const float TopSpeed = 50f;
    private const float ReverseTopSpeed = 10f;
    private const float MinEngineRPM = 800f;
    private const float MaxEngineRPM = 7000f;
    private const float WheelBase = 2.6f;
    private const float MaxSteerAngle = 40f;

    private bool engineRunning = true;
    private int direction = 1;
    private float velocity;

    /// <summary>Speed in km/h; setting it makes the car roll at that speed in its gear's direction.</summary>
    public float speed
    {
        get { return Mathf.Abs(velocity) * 3.6f; }
        set { velocity = direction * Mathf.Abs(value) / 3.6f; }
    }

    public void StartEngine()
    {
        engineRunning = true;
    }

    public void KillEngine()
    {
        engineRunning = false;
    }

    /// <summary>-1 is reverse; any other gear drives forward.</summary>
    public void ChangeGear(int gear)
    {
        direction = gear < 0 ? -1 : 1;
    }

    public void muteSounds()
    {
        SetMute(true);
    }

    public void unMuteSounds()
    {
        SetMute(false);
    }

    private void SetMute(bool mute)
    {
        foreach (AudioSource source in GetComponentsInChildren<AudioSource>())
        {
            source.mute = mute;
        }
    }

    void FixedUpdate()
    {
        float dt = Time.deltaTime;
        Rigidbody body = GetComponent<Rigidbody>();
        float gas = engineRunning ? Mathf.Clamp01(gasInput) : 0f;
        float top = direction > 0 ? TopSpeed : ReverseTopSpeed;

        if (body != null && body.isKinematic)
        {
            velocity = 0f;
        }
        else
        {
            velocity += direction * gas * Acceleration * dt;
            float loss = (Mathf.Clamp01(brakeInput) * BrakeDeceleration + RollingDeceleration) * dt;
            velocity = Mathf.MoveTowards(velocity, 0f, loss);
            velocity = Mathf.Clamp(velocity, -ReverseTopSpeed, TopSpeed);

            float steerAngle = Mathf.Clamp(steerInput, -1f, 1f) * MaxSteerAngle;
            float yaw = velocity / WheelBase * (float)Math.Tan(steerAngle * Math.PI / 180.0) * Mathf.Rad2Deg;
            transform.rotation = transform.rotation * Quaternion.Euler(0f, yaw * dt, 0f);
            transform.position += transform.forward * (velocity * dt);
        }

        float targetRPM = 0f;
        if (engineRunning)
        {
            float load = Mathf.Clamp01(Mathf.Abs(velocity) / top * 0.7f + gas * 0.3f);
            targetRPM = MinEngineRPM + (MaxEngineRPM - MinEngineRPM) * load;
        }
        engineRPM = Mathf.MoveTowards(engineRPM, targetRPM, 10000f * dt);
    }
}

/// <summary>RCC's shared settings, one object reached as Instance (or instance).</summary>
public class RCC_Settings
{
    public enum Units
    {
        KMH,
        MPH
    }

    private static RCC_Settings shared;

    public static RCC_Settings Instance
    {
        get
        {
            if (shared == null)
            {
                shared = new RCC_Settings();
            }
            return shared;
        }
    }

    public static RCC_Settings instance
    {
        get { return Instance; }
    }

    public Units units = Units.KMH;
    public float gyroSensitivity = 2.5f;
    public bool useAccelerometerForSteering;
    public bool useSteeringWheelForSteering;
}

/// <summary>
/// Third-person follow camera: stays TPSDistance behind and TPSHeight above playerCar, looking at
/// it; ChangeCameraAngles(1..6) swings it round the car in 60 degree steps (1 is behind).
/// </summary>
public class RCC_Camera : MonoBehaviour
{
    public RCC_CarControllerV3 playerCar;
    public float TPSDistance = 6f;
    public float TPSHeight = 2f;

    private int cameraAngle = 1;

    public void ChangeCameraAngles(int angle)
    {
        cameraAngle = angle;
    }

    void LateUpdate()
    {
        if (playerCar == null)
        {
            return;
        }
        Transform car = playerCar.transform;
        Vector3 back = Quaternion.Euler(0f, (cameraAngle - 1) * 60f, 0f) * -car.forward;
        transform.position = car.position + back * TPSDistance + Vector3.up * TPSHeight;
        transform.LookAt(car);
    }
}

/// <summary>
/// The on-screen steering wheel. While steeringWheelPressed the wheel stays at
/// steeringWheelAngle (degrees, as dragged); released, it turns back to centre.
/// </summary>
public class RCC_UISteeringWheelController : MonoBehaviour
{
    public float steeringWheelAngle;
    public bool steeringWheelPressed;
    public float steeringWheelMaximumSteerAngle = 270f;
    public float steeringWheelResetPosSpeed = 200f;

    public float GetSteeringWheelInput()
    {
        return Mathf.Clamp(steeringWheelAngle / steeringWheelMaximumSteerAngle, -1f, 1f);
    }

    void Update()
    {
        if (!steeringWheelPressed)
        {
            steeringWheelAngle = Mathf.MoveTowards(steeringWheelAngle, 0f, steeringWheelResetPosSpeed * Time.deltaTime);
        }
    }
}
