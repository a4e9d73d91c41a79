using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lifetime : MonoBehaviour
{
   [HideInInspector]public float lifeTime=5f;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("DestroyAfterLife");
    }

    IEnumerator DestroyAfterLife()
    {
        yield return new WaitForSecondsRealtime(lifeTime);
        Destroy(gameObject);
    }
}
