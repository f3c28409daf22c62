using UnityEngine;
using UnityEngine.UI;

public class changeRotate : MonoBehaviour {
    private Image im;
    public float _Step = 90f;
    public string name = string.Empty;

	// Use this for initialization
	void Start () {
        im = GameObject.Find(name).GetComponent<Image>();
	}
	
	// Update is called once per frame
	void Update () {
        im.transform.Rotate(new Vector3(0, 0, _Step * Time.deltaTime));
	}
}
