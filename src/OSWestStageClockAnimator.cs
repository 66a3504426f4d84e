/*
 * Sets the clock hands to the local system time, recomputing only when the hour or minute changes.
 */
using UnityEngine;

public class OSWestStageClockAnimator : MonoBehaviour
{
    public GameObject HoursObject;
    public GameObject MinutesObject;
    private float LastHours = -1;
    private float LastMinutes = -1;

    void Update()
    {
        if (LastMinutes != System.DateTime.Now.Minute || LastHours != System.DateTime.Now.Hour)
        {
            LastMinutes = System.DateTime.Now.Minute;
            LastHours = System.DateTime.Now.Hour;
            // Negative fractions turn the hands clockwise. Example: at 3:30 minutesRot is -0.5
            // (-180°) and hoursRot is (3 + 0.5) / -12, about -105°.
            float minutesRot = LastMinutes / -60;
            float hoursRot = (LastHours - minutesRot) / -12;

            HoursObject.transform.localRotation = Quaternion.Euler(0, 0, hoursRot * 360);
            MinutesObject.transform.localRotation = Quaternion.Euler(0, 0, minutesRot * 360);
        }
    }
}
