/*
 * Moves this object along its z axis while exactly two touches are down. The distance it moves is
 * the change in finger spacing since the last frame, multiplied by ZoomScale.
 */
using UnityEngine;

public class PinchToZoom : MonoBehaviour
{
    public float ZoomScale = 1.0f;

    void Update()
    {
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Pinching inward gives a positive difference and moves the object toward +z. For
            // example, spacing that goes from 300 to 250 pixels gives 50, so z grows by 50 ×
            // ZoomScale; spreading the fingers moves it toward −z.
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z + deltaMagnitudeDiff * ZoomScale);
        }
    }
}
