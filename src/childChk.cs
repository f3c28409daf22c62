/*
 * Destroys its own object once it has no children left. The check runs only while a renderer
 * reports the object visible, and visible starts false, so nothing happens until it is first seen.
 */
using UnityEngine;

public class childChk : MonoBehaviour {

    public int childNum = 0;
    private bool visible;

    void OnBecameVisible() {
        Debug.Log("enabled = true");
        visible = true;
    }

    void OnBecameInvisible() {
        Debug.Log("enabled = false");
        visible = false;
    }

    void Start()
    {
        childNum = 0;
    }

    void Update()
    {
        if (!visible) return;
        childNum = transform.childCount;
        if (childNum == 0)
        {
            Destroy(this.gameObject);
        }
    }
}
