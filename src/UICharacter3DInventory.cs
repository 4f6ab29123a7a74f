using UnityEngine;

#pragma warning disable CS0649


/// <summary>
/// Rotates the character preview by mouse drag around a pivot, within set horizontal and vertical
/// limits.
/// </summary>
public class UICharacter3DInventory : MonoBehaviour
{
	[SerializeField]
	private bool inverseRotation = true;
	[SerializeField]
	private Transform _pivot;

    [SerializeField] private float _rotationSensitivity = 15f;

	[SerializeField] private float _minRotationX = -360f;  // Limite horizontale droite
	[SerializeField] private float _maxRotationX = 360f;   // Limite horizontale gauche
	[SerializeField] private float _minRotationY = -30f;   // Limite verticale bas
	[SerializeField] private float _maxRotationY = 30f;    // Limite verticale haut

	private float _rotationX;
	private float _rotationY;
	private Quaternion _originalRotation;
	private int rotModifier = -1;

	public bool IsRotating
	{ get; set; }

	void Start()
	{
		// Couvre Rotation initiale du personnage
		_originalRotation = _pivot.localRotation;
	}

	void Update()
	{
		// Read every frame so inverting in the inspector takes effect at once.
		rotModifier = inverseRotation ? -1 : 1;
		if (IsRotating)
		{
			RotatePivot(_pivot);
		}
	}
	private void RotatePivot (Transform pivot)
	{
		// Obtenir le mouvement horizontal de la souris
		_rotationX += Input.GetAxis("Mouse X") * _rotationSensitivity * rotModifier;
		_rotationY += Input.GetAxis("Mouse Y") * _rotationSensitivity * rotModifier;

		// Limite l'angle de liaison
		_rotationX = ClampAngle(_rotationX, _minRotationX, _maxRotationX);
		_rotationY = ClampAngle(_rotationY, _minRotationY, _maxRotationY);

		// Quaternion utilisé pour appliquer la rotation
		Quaternion xQuaternion = Quaternion.AngleAxis(_rotationX, Vector2.up);
		Quaternion yQuaternion = Quaternion.AngleAxis(_rotationY, Vector2.left);

		// Appliquer la rotation au pivot
		pivot.localRotation = _originalRotation * xQuaternion * yQuaternion;
	}

	// Limite la plage d'angle d'un tour
	private float ClampAngle (float angle, float min, float max)
	{
		// Wraps only once; for example, 370 becomes 10 before clamping.
		if (angle > 360f)
		{
			angle -= 360f;
		}
		if (angle < -360f)
		{
			angle += 360f;
		}

		return Mathf.Clamp(angle, min, max);
	}
}
