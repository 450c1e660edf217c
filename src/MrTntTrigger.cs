/*
 * Both Unity callbacks here, Awake and trigger entry, are empty.
 */
using UnityEngine;
public class MrTntTrigger : MonoBehaviour {

	void Awake () {
	
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
	
	}
}
