using UnityEngine;

public class checkang : MonoBehaviour {
    public GameObject darumaObj;
    public float dispANG = 0.0f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        dispANG = chkAngle(darumaObj.transform.position, transform.position);
	}

    /**
      * 2点の角度を求める
      */
    private float chkAngle(Vector3 v1, Vector3 v2)
    {
        Vector2 v1_2d = new Vector2(v1.x, v1.y);
        Vector2 v2_2d = new Vector2(v2.x, v2.y);

        // 基準ベクトル
        Vector2 baseVec = Vector2.right;

        // 目標に至るベクトル
        Vector2 targetVec = v2_2d - v1_2d;

        // 角度
        float angleDeg = Vector3.Angle(baseVec, targetVec);

        return angleDeg;
    }
}
