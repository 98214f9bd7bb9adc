using UnityEngine;

/// <summary>
/// The camera's token: each frame it stands where the car the player drives stands, while one is set.
/// </summary>
public class CameraCarTokenScript : MonoBehaviour
{
    public static Transform tokenTransform;

    void Update()
    {
        if (tokenTransform)
        {
            transform.position = tokenTransform.position;
            transform.rotation = tokenTransform.rotation;
        }
    }
}
