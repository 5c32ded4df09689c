using UnityEngine;

/// <summary>
/// A collider that the player looks at to take the wheel of Car.
/// </summary>
public class drivetriggerscript : MonoBehaviour
{
	public carscript Car;
}
