using UnityEngine;

public class childChk : MonoBehaviour {

    public int childNum = 0;
    private bool enabled;

    void OnBecameVisible() {
        Debug.Log("enabled = true");
        enabled = true;
    }

    void OnBecameInvisible() {
        Debug.Log("enabled = false");
        enabled = false;
    }

    void Start()
    {
        childNum = 0;
    }

    void Update()
    {
        if (!enabled) return;
        childNum = transform.childCount;
        if (childNum == 0)
        {
            Destroy(this.gameObject);
        }
    }
}
