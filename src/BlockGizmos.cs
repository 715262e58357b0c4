/*
 * Holds a reference to another block and a size vector, with no behaviour.
 */
using UnityEngine;

public class BlockGizmos : MonoBehaviour
{

    public BlockGizmos blockLink;
    public Vector3 size;
}
