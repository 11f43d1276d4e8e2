/*
 * Takes a full-body picture of the current character and writes it as a PNG under the app's
 * persistent data folder. TakeSelfieImage clears the character root's rotation, finds the top of
 * the head from headgear or head mesh vertices and a reference point from the legs mesh, frames
 * the span between them and moves the camera back along Vector3.back far enough to fit it. It then
 * renders through createImage and puts the rotation back. TakeHighResBodyShot wraps the same shot
 * with the selfie canvas and background image shown. The camera, flash, canvas and background
 * start hidden and are hidden again after each shot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShareImageCamera : MonoBehaviour {
    public float CameraDistance = 5f;
    public Vector3 CameraDirection = Vector3.back;
    public Vector3 CameraOffsetPosition = Vector3.down;
    private Camera shareImageCamera;
    public GameObject shareImageCameraObject;
    public GameObject flash;
    public GameObject selfieCanvas;
    public GameObject backGroundImage;
    public float NinjaDistance;

    // Use this for initialization
    void Start () {
        shareImageCamera = shareImageCameraObject.GetComponent<Camera>();
        shareImageCamera.enabled = false;
        flash.SetActive(false);
        backGroundImage.SetActive(false);
        selfieCanvas.SetActive(false);
    }

    public void TakeSelfieImage(string fileName)
    {
        var charRoot = GameObject.Find("Character");
        var angle = charRoot.transform.localRotation;
        // The saved rotation is put back at the end whether or not the head bone is found.
        charRoot.transform.localRotation = new Quaternion();

        var head = GameObject.Find("Bone_Head");

        if (head != null)
        {
            Vector3 topOfHead;
            // When headgear is equipped, its vertices set the top instead of the head's.
            if (CreaturesManager.Instance.IsPartSlotEquipped(CYOSPartSlot.headgear))
            {
                List<Vector3> allPoints = new List<Vector3>();
                List<GameObject> allHats = CreaturesManager.Instance.Behaviour.CharacterModel.Helmet.GetInstantiatedGameObjects();

                foreach (GameObject hat in allHats)
                {
                    var meshRenderer = hat.GetComponentInChildren<MeshRenderer>();
                    Mesh mesh = hat.GetComponentInChildren<MeshFilter>().mesh;

                    Vector3[] vertices = mesh.vertices;
                    foreach (var point in vertices)
                    {
                        // Vertices are in mesh space, so each is taken into world space through
                        // its renderer's matrix before heights are compared.
                        allPoints.Add(meshRenderer.localToWorldMatrix.MultiplyPoint(point));
                    }
                }

                topOfHead = allPoints[0];

                foreach (var point in allPoints)
                {
                    if (point.y > topOfHead.y)
                        topOfHead = point;
                }
            }
            else
            {
                var headObject = CreaturesManager.Instance.Behaviour.CharacterModel.Head.GetInstantiatedGameObject();
                var skinnedMeshRenderer = headObject.GetComponentInChildren<SkinnedMeshRenderer>();
                Mesh mesh = skinnedMeshRenderer.sharedMesh;

                topOfHead = skinnedMeshRenderer.localToWorldMatrix.MultiplyPoint(mesh.vertices[0]);

                foreach (var point in mesh.vertices)
                {
                    var vector3 = skinnedMeshRenderer.localToWorldMatrix.MultiplyPoint(point);
                    topOfHead = vector3.y > topOfHead.y ? vector3 : topOfHead;
                }
            }

            var legsObject = CreaturesManager.Instance.Behaviour.CharacterModel.Legs.GetInstantiatedGameObject();
            var skinnedMeshRenderer2 = legsObject.GetComponentInChildren<SkinnedMeshRenderer>();
            Mesh mesh2 = skinnedMeshRenderer2.sharedMesh;

            Vector3 bottom = skinnedMeshRenderer2.localToWorldMatrix.MultiplyPoint(mesh2.vertices[0]);

            foreach (var point in mesh2.vertices)
            {
                var vector3 = skinnedMeshRenderer2.localToWorldMatrix.MultiplyPoint(point);
                bottom = vector3.y > bottom.y ? vector3 : bottom;
            }

            float height = topOfHead.y-bottom.y;
            
            Vector3 midPoint = bottom + (topOfHead - bottom) / 2;
            shareImageCamera.transform.localPosition = midPoint;
            // This is the distance at which a span of this height fills the vertical field of
            // view; height 2 with a 60 degree FOV gives 1 / tan 30°, about 1.73.
            float perspectiveOffset = height * .5f / Mathf.Tan(shareImageCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (CreaturesManager.Instance.IsPartSlotEquipped(CYOSPartSlot.headgear) == false)
            {
                // Without headgear, the fit distance is cut to 40% and the framing point dropped
                // by one unit.
                perspectiveOffset *= .4f;
                midPoint += Vector3.down;
            }
            // Only the position is set, so the camera keeps its current orientation. Class 4 adds
            // NinjaDistance to the distance.
            Vector3 cameraPoint = midPoint + Vector3.back * (CameraDistance + perspectiveOffset + 
                (CreaturesManager.Instance.GetCurrentCreatureRecipe().Class != 4
                    ? 0f
                    : NinjaDistance));

            shareImageCamera.transform.position = cameraPoint;
            createImage(shareImageCamera, fileName);
        }

        charRoot.transform.localRotation = angle;

    }

    public void TakeHighResBodyShot(string fileName)
    {
        selfieCanvas.SetActive(true);
        backGroundImage.SetActive(true);
        TakeSelfieImage(fileName);
        selfieCanvas.SetActive(false);
        backGroundImage.SetActive(false);
    }

    private void createImage(Camera camera, string fileName)
    {

        flash.SetActive(true);
        camera.enabled = true;

        int width = camera.targetTexture.width;
        int height = camera.targetTexture.height;
        Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);

        camera.Render();
        RenderTexture.active = camera.targetTexture;

        image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        RenderTexture.active = null;
        byte[] bytes = image.EncodeToPNG();
        // The pixels live on in the PNG bytes, so the texture is freed at once.
        Destroy(image);
        // Written synchronously, unlike SelfieCamera's AsyncFS save.
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, fileName), bytes);

        camera.enabled = false;
        flash.SetActive(false);
    }


}
