using UnityEngine;

public class CatchGrass : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Ball reaching the ground hands off to its Broker to end its flight.
	/// </summary>
	void OnCollisionEnter2D(Collision2D col)
	{
		if (col.gameObject.tag == "Ball")
		{
			Broker catchBroker = col.gameObject.GetComponent<Broker>();
			catchBroker.DownTrigger();
		}
	}
}
