/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;


public class XML_DB_Ref : MonoBehaviour {
	
}
