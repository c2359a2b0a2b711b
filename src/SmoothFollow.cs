using UnityEngine;

/// <summary>
/// Camera follow that trails the target by Distance at Height, with the result clamped to the given
/// x and z bounds.
/// </summary>
public class SmoothFollow : MonoBehaviour {
  public Transform Target;
  public float Distance = 10f;
  public float Height = 5f;
  public float HeightDamping = 2f;
  public float RotationDamping = 3f;

  public bool smooth;
  public float smoothMultiplier;

  public bool dontLookAt;

  public float constXMin;
  public float constXMax;

  public float constZMin;
  public float constZMax;


  Transform tform;

 

  void Start() {
	tform = transform;
  }

  void LateUpdate() {


    // Early out if we don't have a target
    if (Target == null)
      return;

    // Calculate the current rotation angles
	float wantedRotationAngle = Target.eulerAngles.y;
    float wantedHeight = Target.position.y + Height;


    float currentRotationAngle = tform.eulerAngles.y;
    float currentHeight = tform.position.y;

    // Damp the rotation around the y-axis
    currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, RotationDamping * Time.deltaTime);

    // Damp the height
	currentHeight = Mathf.Lerp(currentHeight, wantedHeight, HeightDamping * Time.deltaTime);

    // Convert the angle into a rotation
    Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

	Vector3 pos  = tform.position;

    // Set the position of the camera on the x-z plane to:
    // distance meters behind the target
	pos +=  (Target.position - tform.position);

    pos -=  currentRotation * Vector3.forward * Distance;

	if (smooth) {

			tform.position = Vector3.Lerp(tform.position, pos, Time.deltaTime*smoothMultiplier);
			}
	else{
	tform.position = pos;
		}

	// Height is damped separately from the horizontal follow.
	tform.position += new Vector3(0f, currentHeight - tform.position.y, 0f);

	if (!dontLookAt)
		tform.LookAt(Target);

	// Clamping comes after LookAt, so at the bounds the camera may not face the target exactly.
	tform.position = new Vector3 (
		Mathf.Clamp(tform.position.x, constXMin, constXMax), 
		tform.position.y, 
		Mathf.Clamp(tform.position.z, constZMin, constZMax)
		);

  }
}
