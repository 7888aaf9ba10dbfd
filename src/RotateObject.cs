/*
 * Spins its own transform in local space during every physics step, by rotateSpeed degrees per
 * second, with axisType choosing the axis and rotateType the direction.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour
{
    public AxisType axisType;
    public float rotateSpeed = 100;
    public RotateType rotateType = RotateType.RIGHT;
 
    /// <summary>
    /// At rotateSpeed 100 and a fixed step of 0.02 seconds, each call turns 2 degrees.
    /// </summary>
    void FixedUpdate()
    {
        // The axis names do not match the vectors used here: X turns about z, Y turns about x and
        // Z turns about y.
        if (axisType == AxisType.X)
        {
            if (rotateType == RotateType.RIGHT)
            {
                transform.Rotate(Vector3.back * Time.fixedDeltaTime * rotateSpeed);
            }
            else
            {
                transform.Rotate(Vector3.forward * Time.fixedDeltaTime * rotateSpeed);
            }
        }
        else if (axisType == AxisType.Y)
        {
            if (rotateType == RotateType.RIGHT)
            {
                transform.Rotate(Vector3.right * Time.fixedDeltaTime * rotateSpeed);
            }
            else
            {
                transform.Rotate(Vector3.left * Time.fixedDeltaTime * rotateSpeed);
            }
        }
        else if (axisType == AxisType.Z)
        {
            if (rotateType == RotateType.RIGHT)
            {
                transform.Rotate(Vector3.up * Time.fixedDeltaTime * rotateSpeed);
            }
            else
            {
                transform.Rotate(Vector3.down * Time.fixedDeltaTime * rotateSpeed);
            }
        }
    }
}
