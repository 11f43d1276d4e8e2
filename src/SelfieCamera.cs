/*
 * Takes a close-up portrait of the current character and saves it as a PNG. TakeSelfieImage turns
 * the character to face the camera, places the camera off the chest bone along
 * CameraOffsetPosition and aims it there. createImage then hides background objects, renders once
 * into the camera's target texture, encodes the pixels and hands the bytes to AsyncFS before
 * restoring everything. The camera stays disabled between shots.
 */
using UnityEngine;

public class SelfieCamera : MonoBehaviour
{

    private Camera ImageCamera;
    public GameObject selfieCameraObject;
    public GameObject flash;
    public Vector3 CameraOffsetPosition = Vector3.left;
    public float CameraDistance = 0.50f;
    public float NinjaCameraDistance = 3.30f;


    // Use this for initialization
    void Start()
    {
        ImageCamera = selfieCameraObject.GetComponent<Camera>();
        ImageCamera.enabled = false;
        flash.SetActive(false);
    }

    public void TakeSelfieImage(string fileName)
    {
        // When the recipe's Class is 4, NinjaCameraDistance is used instead.
        float cameraDistance = CreaturesManager.Instance.GetCurrentCreatureRecipe().Class != 4
            ? CameraDistance
            : NinjaCameraDistance;
        var leftShoulder = GameObject.Find("Bone_Chest");
        CreaturesManager.Instance.RotateCharacterToFaceCamera();
        // Without the chest bone, nothing is captured.
        if (leftShoulder != null)
        {
            ImageCamera.transform.localPosition=Vector3.zero;
            Vector3 lookPosition = leftShoulder.transform.position + CameraOffsetPosition*cameraDistance;
            ImageCamera.transform.position = lookPosition;
            ImageCamera.transform.LookAt(leftShoulder.transform);
            RaycastHit hit;
            Ray ray = new Ray(ImageCamera.transform.position, ImageCamera.transform.forward);
            if (Physics.Raycast(ray, out hit, 100))
            {
                var offset = cameraDistance - hit.distance;
                // Moves back along the view ray so the hit surface ends up twice cameraDistance
                // ahead; for example, distance 0.5 and a hit at 0.3 give an offset of 0.2, a move
                // of 0.7 behind lookPosition, and 1.0 to the hit.
                ImageCamera.transform.position = lookPosition + -(cameraDistance + offset) * ray.direction;
            }
            else
            {
                Debug.LogError("Could not find selfie character to take a picture of!");
            }
            createImage(ImageCamera, fileName);
        }
    }
    private void createImage(Camera camera, string fileName)
    {
        // Only active tagged objects are found, so only those are enabled again afterwards.
        GameObject[] backgrounds = GameObject.FindGameObjectsWithTag("Backgrounds");

        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].SetActive(false);
        }

        flash.SetActive(true);
        camera.enabled = true;

        int width = camera.targetTexture.width;
        int height = camera.targetTexture.height;
        Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);

        camera.Render();
        // ReadPixels reads from the active render texture, so it is pointed at the target first
        // and cleared after.
        RenderTexture.active = camera.targetTexture;

        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        RenderTexture.active = null;
        byte[] bytes = image.EncodeToPNG();
        // The pixels live on in the PNG bytes, so the texture is freed at once.
        Destroy(image);
        AsyncFS.Instance.Save(fileName, bytes, (AsyncFS.OperationStatus stat) => { });

        camera.enabled = false;
        flash.SetActive(false);

        for (int i = 0; i < backgrounds.Length; i++)
        {
            backgrounds[i].SetActive(true);
        }
    }

}
