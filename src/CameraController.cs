/*
 * Eases the camera toward a point one unit above the player in x and y only, with follow strength
 * ramping in after start.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public GameObject Player;
    public GameObject Camera;
    private float timer_;

    // Start is called before the first frame update
    void Start()
    {
        timer_ = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (timer_ < 6.0f) timer_ = Mathf.Min(timer_ + Time.deltaTime, 6.0f);
        // Zero until 2 s, rising to 10 at 4 s; with the delta clamped to length 1, top speed is 10
        // units per second.
        float GradualFollow = Mathf.Clamp(0.5f * (timer_ - 2.0f), 0.0f, 1.0f) * 10.0f;
        Vector3 camPositionDelta = (Player.transform.position + new Vector3(0.0f, 1.0f, 0.0f) - Camera.transform.position) * 0.2f;
        camPositionDelta.z = 0.0f;
        camPositionDelta = Vector3.ClampMagnitude(camPositionDelta, 1.0f);
        Camera.transform.position += camPositionDelta * Time.deltaTime * GradualFollow;
    }
}
