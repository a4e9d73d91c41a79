/*
 * Each frame it searches for a ProbeController until one is found; after that it fires one photo
 * attempt once x drops below photoTakingHorizontalPosition plus 0.05.
 */
using UnityEngine;

public class PhotoTakingArea : MonoBehaviour
{
    public float photoTakingHorizontalPosition;
    public ProbeController psycheProbeController;

    // Update is called once per frame
    void Update()
    {
        if (this.psycheProbeController == null) {
            this.psycheProbeController = FindObjectOfType<ProbeController>();
            Debug.Log("PhotoTakingArea trying to find probe.");
        } else if (transform.position.x - photoTakingHorizontalPosition < 0.05f) {
            this.psycheProbeController.TryToPhotograph(false);
            // Turning the component off stops Update, so only one photo is taken.
            this.enabled = false;
        }
    }
}
