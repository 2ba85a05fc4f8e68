/*
 * Marks the mesh that draws LineDrawer's line; LineDrawer only holds the reference.
 */
using UnityEngine;

public class LineDrawerMesh : MonoBehaviour
{
}
