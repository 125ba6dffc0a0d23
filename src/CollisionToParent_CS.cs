/*
 * Passes this object's 2D trigger enter, stay and exit events to objToSend. It uses SendMessage
 * under the names MyOnTriggerEnter2D, MyOnTriggerStay2D and MyOnTriggerExit2D, so the receiver
 * needs methods with those names. With the default SendMessage options, Unity logs an error when
 * none is found.
 */
using UnityEngine;

public class CollisionToParent_CS : MonoBehaviour {

    public Transform objToSend;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        objToSend.SendMessage("MyOnTriggerEnter2D", other);
    }

    void OnTriggerStay2D(Collider2D other)
    {
        objToSend.SendMessage("MyOnTriggerStay2D", other);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        objToSend.SendMessage("MyOnTriggerExit2D", other);
    }
}
