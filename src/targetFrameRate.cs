/*
 * Component with only an empty Awake, so it performs no work.
 */
using UnityEngine;

public class targetFrameRate : MonoBehaviour {

	void Awake(){

	}

}
