using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 torqueDirection;
    public float torqueMagnitude;
    private Rigidbody body;

    // Start is called before the first frame update
    public void Start()
    {
        body = GetComponent<Rigidbody>();
        body.AddRelativeTorque(torqueMagnitude * torqueDirection, ForceMode.VelocityChange);
    }


}
