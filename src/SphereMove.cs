/*
 * Moves the object toward random points on the y=0 plane within ±5.5 on x and z, choosing a new
 * point and speed on arrival.
 */
using UnityEngine;

public class SphereMove : MonoBehaviour {
    // Start is called before the first frame update
    void Start () {
        Init ();
    }

    // Update is called once per frame
    void Update () {

        time += Time.deltaTime * speed;

        // Lerps from the current position by a fraction that grows every frame, so each frame
        // closes a larger share of the remaining gap.
        this.transform.position = Vector3.Lerp (this.transform.position, targetPosition, time);
        if (Vector3.Distance (this.transform.position, targetPosition) < 0.05f) {
            Init ();
        }
    }
    Vector3 targetPosition;
    float time;
    float speed;
    void Init () {
        time = 0;
        speed = Random.Range (0.005f, 0.015f);
        targetPosition = new Vector3 (Random.Range (-5.5f, 5.5f), 0, Random.Range (-5.5f, 5.5f));
    }
}
