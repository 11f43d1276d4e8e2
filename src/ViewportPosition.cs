/*
 * Places this object each frame at a viewport point that the main camera turns into world space.
 * The point's allowed box and its default come from the current fighter's class. Update detects a
 * class change by comparing the torso part's FightingClass with the last one seen, and
 * onClassChange then resets both range and point. A two-finger pinch whose first touch hits a
 * collider shifts the point's z, which ViewportToWorldPoint reads as the distance from the camera.
 */
using UnityEngine;

public class ViewportPosition : MonoBehaviour
{

    public Vector3 ViewportCoordinatesStart;

    public Vector3 ViewportCoordinatesRangeMiddleDefault;
    public Vector3 ViewportCoordinatesRangeEnd;

    public Vector3 ViewportCoordinatesNinjaStart;
    public Vector3 ViewportCoordinatesNinjaMiddleDefault;
    public Vector3 ViewportCoordinatesNinjaRangeEnd;

    public Vector3 ViewportCoordinatesMageStart;
    public Vector3 ViewportCoordinatesMageMiddleDefault;
    public Vector3 ViewportCoordinatesMageRangeEnd;
    public Vector3 CurrentViewportCoordinates;

    public UnityHelpers.Vector3Range currentRange = new UnityHelpers.Vector3Range();

    bool isfirstLoad;
    FightingClass lastClass;

    public bool ForceCharacterChangeFromEditor;

    public float ZoomScale = 1;

    void Update()
    {
        // The first frame applies class defaults unconditionally, even when no creature is loaded
        // and the class reads as 0.
        if (!isfirstLoad)
        {
            isfirstLoad = true;
            lastClass = getCurrentClass();
            onClassChange();
        }
        else if (getCurrentClass() != lastClass)
        {
            onClassChange();
            lastClass = getCurrentClass();
        }

        // While this is on, the defaults are reapplied every frame, which also undoes any pinch
        // zoom.
        if (ForceCharacterChangeFromEditor)
        {
            onClassChange();
        }



        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);


            // Only the first touch is tested, against colliders within 100 units.
            Ray raySamus = Camera.main.ScreenPointToRay(touchZero.position);
            RaycastHit hit;
            if (Physics.Raycast(raySamus, out hit, 100))
            {
                Debug.Log("hit:" + hit.collider.name);
                // Find the position in the previous frame of each touch.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                // Find the magnitude of the vector (the distance) between the touches in each frame.
                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // Find the difference in the distances between each frame.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                // ... change the viewport depth based on the change in distance between the touches.
                CurrentViewportCoordinates = new Vector3(CurrentViewportCoordinates.x, CurrentViewportCoordinates.y, CurrentViewportCoordinates.z + deltaMagnitudeDiff * ZoomScale);
            }

        }

        // Clamp writes the limited value back into CurrentViewportCoordinates, so pinching cannot
        // push it beyond the range.
        transform.position = Camera.main.ViewportToWorldPoint(currentRange.Clamp(ref CurrentViewportCoordinates));
    }

    void onClassChange()
    {
        // Thrown uses the Ninja fields and Mage the Mage fields; every other class, including 0,
        // uses the plain ones.
        if (isClass(FightingClass.Thrown))
        {
            currentRange.Min = ViewportCoordinatesNinjaStart;
            currentRange.Max = ViewportCoordinatesNinjaRangeEnd;
            CurrentViewportCoordinates = ViewportCoordinatesNinjaMiddleDefault;
        }
        else if (isClass(FightingClass.Mage))
        {
            currentRange.Min = ViewportCoordinatesMageStart;
            currentRange.Max = ViewportCoordinatesMageRangeEnd;
            CurrentViewportCoordinates = ViewportCoordinatesMageMiddleDefault;
        }
        else
        {
            currentRange.Min = ViewportCoordinatesStart;
            currentRange.Max = ViewportCoordinatesRangeEnd;
            CurrentViewportCoordinates = ViewportCoordinatesRangeMiddleDefault;
        }
    }


    FightingClass getCurrentClass()
    {
        if (CreaturesManager.Instance != null &&
            CreaturesManager.Instance.Behaviour != null &&
            CreaturesManager.Instance.Behaviour.CharacterModel != null &&
            CreaturesManager.Instance.Behaviour.CharacterModel.Torso != null &&
            CreaturesManager.Instance.Behaviour.CharacterModel.Torso.PartModel != null)
            return CreaturesManager.Instance.Behaviour.CharacterModel.Torso.PartModel.FightingClass;

        // 0 is not a FightingClass member, so onClassChange falls through to its default range.
        return 0;
    }

    bool isClass(FightingClass fightingClass)
    {
        if (getCurrentClass() == fightingClass)
            return true;

        return false;
    }
}
