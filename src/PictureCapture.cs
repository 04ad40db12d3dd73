/*
 * Shows the device camera on this object's material and saves a frame as the player's avatar PNG.
 * Call StartCamera before TakePhoto, because Start only creates an idle texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PictureCapture : MonoBehaviour
{
    WebCamTexture webCamTexture;
    public Quaternion baseRotation;

    // Use this for initialization
    void Start()
    {
        webCamTexture = new WebCamTexture();
        baseRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame, turns the display about Y by the camera's reported rotation, relative to the
        // rotation recorded when the camera started.
        transform.rotation = baseRotation * Quaternion.AngleAxis(webCamTexture.videoRotationAngle, Vector3.up);
    }

    public void StartCamera()
    {
        webCamTexture = new WebCamTexture();
        GetComponent<Renderer>().material.mainTexture = webCamTexture;
        baseRotation = transform.rotation;
        webCamTexture.Play();
    }

    public void TakePhoto()
    {
        StartCoroutine(Capture());
    }

    IEnumerator Capture()
    {
        
        yield return new WaitForEndOfFrame();
        Texture2D photo = new Texture2D(webCamTexture.width, webCamTexture.height);
        photo.SetPixels(webCamTexture.GetPixels());
        photo.Apply();

        //Encode to a PNG
        byte[] bytes = photo.EncodeToPNG();
        // A 180° video rotation is stored as the inverted flag together with the image.
        SingeltonBase<PlayerData>.Instance.SavePlayerAvatar(bytes, webCamTexture.videoRotationAngle == 180);
        FindObjectOfType<LicenseMenuEventListener>().ManuallyUpdateLicense();
    }

}
