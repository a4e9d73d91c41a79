/*
 * On Android only, quits the application while the Escape (back) key is held.
 */
using UnityEngine;

public class SupportBackScript : MonoBehaviour
{
    void FixedUpdate()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKey(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
