/*
 * While copySize is set, copies target's orthographic size onto this object's Camera every frame.
 */
using UnityEngine;

public class CopyCamera : MonoBehaviour
{

	public Camera target = null;
	public bool copySize;

	private Camera cam;

	void Start()
	{
		cam = GetComponent<Camera>();
	}

	void Update()
	{
		if (copySize)
		{
			cam.orthographicSize = target.orthographicSize;
		}
	}
}
