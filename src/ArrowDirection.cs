using UnityEngine;

/// <summary>
/// The arrow that points the way to the level's park, which VehicleUI hands in.
/// </summary>
public class ArrowDirection : MonoBehaviour
{
	GameObject park;

	public void currentPark(GameObject obj)
	{
		park = obj;
	}

	void Update()
	{
		// Turns about the vertical axis only, to the yaw from the arrow to the park.
		Vector3 dir = park.transform.position - transform.position;
		transform.rotation = Quaternion.Euler(0, Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg, 0);
	}
}
