/*
 * Magnet pickup. When a Player-tagged object collides with it or enters it, it plays the MAGNET
 * sound and attaches the eff effect to the player. It then sets isMagnet on GameSystemController
 * and destroys itself.
 */
using UnityEngine;

public class magSet : MonoBehaviour {
    private GameSystemController gsCtrl;

    public GameObject eff;
	// Use this for initialization
	void Start () {
        gsCtrl = GameObject.Find("GameSystemController").GetComponent<GameSystemController>();
	}
	
	// Update is called once per frame
	void Update () {	
	}

    private void effInstant(Transform parent)
    {
        GameObject e = Instantiate(eff);
        if (parent != null)
        {
            // Parenting keeps the world position, so the local values below re-centre the effect
            // on the parent. With no parent they place it at the world origin.
            e.transform.parent = parent;
        }
        e.transform.localPosition = Vector3.zero;
        e.transform.localRotation = Quaternion.Euler(270,0,0);
        e.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Both physics callbacks do the same work, so the pickup works whether its collider is a
    /// trigger or solid.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            SoundManager.Instance.PlaySE(SOUNDNUMBER.MAGNET);
            effInstant(other.gameObject.transform);
            gsCtrl.isMagnet = true;
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            SoundManager.Instance.PlaySE(SOUNDNUMBER.MAGNET);

			effInstant( other.gameObject.transform );
            gsCtrl.isMagnet = true;
            Destroy(this.gameObject);
        }
    }

}
