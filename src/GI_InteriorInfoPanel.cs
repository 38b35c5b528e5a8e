using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives in-car gauge needles and digital readouts. It registers itself with the race GUI manager
/// while enabled.
/// </summary>
public class GI_InteriorInfoPanel : MonoBehaviour {

    //Instructions

    //The Info Panel object asset should generally be a child prefab of the car. The panel
    //has gauges with digital read outs. The gauges for speed and rpm point to Unity 3D
    //Transform objects that display the needle direction. If you set up a new game object
    //with these references you can have gauges on any object.

    public Transform SpeedNeedle;//needle that rotates around to indicate speed
    public Transform RPMNeedle;// needle that rotates around to indicate RPM
    public Text SpeedText;//Digital readout of current speed MPH
    public Text RPMText;//Digital readout of current RPM
    public Text DistanceText;//current distance remaining to complete race

    public Vector2 SpeedNeedleRotateRange;//Z-axis local angle low and high range
    public Vector2 RPMNeedleRotateRange;//Z-axis local angle low and high range
    public float NeedleSmoothing = 1f;//1 = normal, higher is faster, lower is slower

    //Private member data
    private Vector3 SpeedEulers = Vector3.zero;//Used to remember the original Euler angles of the gauge
    private Vector3 RPMEulers = Vector3.zero;

    //====================== START ==========================
    void Start() {

        //Remember the original Euler angles of the speed meter object
        if (SpeedNeedle) {
            SpeedEulers = SpeedNeedle.localEulerAngles;
        }

        //Again, but for the RPM
        if (RPMNeedle) {
            RPMEulers = RPMNeedle.localEulerAngles;
        }
    }

    //Register the panel with the GUI manager when the object is enabled at scene start
    void OnEnable() {
        if (GI_RaceGUIManager.instance) {
            GI_RaceGUIManager.instance.RegisterInteriorInfoPanel(this);
        }
    }

    //Unregister the panel with the GUI manager when the object is disabled
    void OnDisable() {
        if (GI_RaceGUIManager.instance) {
            GI_RaceGUIManager.instance.UnregisterInteriorInfoPanel(this);
        }
    }

    //=================== SET INFO ========================
    // Used by the GUI manager and invoked via the Interior
    // camera script every Update. Called to update gauges.

    public void SetInfo(float speed, float rpm, string distance, Car theCar) {

        //Make sure RPM looks like something and not 0
        if (rpm < 1000) {
            // Clamps only the RPM value used for the text readout. The needle reads the car's RPM
            // directly.
            rpm = 1000;
        }

        //Update digital readouts if they exist
        if (SpeedText) {
            // The cast truncates toward zero before Abs, so -12.7 displays as 12.
            SpeedText.text = Mathf.Abs((int) speed).ToString();
        }
        if (RPMText) {
            RPMText.text = Mathf.Abs((int) rpm).ToString();
        }
        if (DistanceText) {
            DistanceText.text = distance;
        }

        //Update RPM gauge needle rotation
        if (RPMNeedle && theCar) {
            // Maps 1000 to 5500 RPM onto the rotate range. Lerp clamps t to 0..1, so values
            // outside that band pin the needle. At 3250 RPM, t = 0.5.
            Vector3 AngleTarget = new Vector3(RPMEulers.x, RPMEulers.y, Mathf.Lerp(RPMNeedleRotateRange.x, RPMNeedleRotateRange.y, (theCar.GetCurrentRPM() - 1000f) / 4500f));
            // Frame-rate-scaled exponential easing toward the target. Vector3.Lerp on Euler angles
            // can take the long way around if the angles wrap past 0/360.
            RPMNeedle.localEulerAngles = Vector3.Lerp(RPMNeedle.localEulerAngles, AngleTarget, Time.deltaTime * NeedleSmoothing);
        }

        //Update speedometer gauge needle rotation
        if (SpeedNeedle && theCar) {
            // Full scale is the top speed converted by 2.2369363 (m/s to mph) plus 40 mph of
            // headroom. For a top speed of 40 m/s, that is about 129.5 mph.
            Vector3 AngleTarget = new Vector3(SpeedEulers.x, SpeedEulers.y, Mathf.Lerp(SpeedNeedleRotateRange.x, SpeedNeedleRotateRange.y, speed / ((theCar.GetTopSpeed() * 2.2369363f) + 40f)));
            SpeedNeedle.localEulerAngles = Vector3.Lerp(SpeedNeedle.localEulerAngles, AngleTarget, Time.deltaTime * NeedleSmoothing);
        }
    }
}
