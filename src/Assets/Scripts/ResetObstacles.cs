/*
 * Remembers where every object on the "Street" layer under this object, itself included, stands,
 * and puts them back each time the component is enabled. Awake runs before the first OnEnable, so
 * the saved positions and rotations exist before the first reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetObstacles : MonoBehaviour
{
    private List<Transform> moveObjectsTransforms;
    private Vector3[] positions;
    private Quaternion[] rotations;

    void Awake()
    {
        moveObjectsTransforms = new List<Transform>();
        Transform[] transforms = GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            if (transforms[i].gameObject.layer == LayerMask.NameToLayer("Street"))
            {
                moveObjectsTransforms.Add(transforms[i]);
            }
        }
        // Both arrays line up by index with moveObjectsTransforms.
        positions = new Vector3[moveObjectsTransforms.Count];
        rotations = new Quaternion[moveObjectsTransforms.Count];

        for (int i = 0; i < moveObjectsTransforms.Count; i++)
        {
            positions[i] = moveObjectsTransforms[i].position;
            rotations[i] = moveObjectsTransforms[i].rotation;
        }
    }

    void OnEnable()
    {
        ResetPositions();
    }

    void ResetPositions()
    {
        for (int i = 0; i < moveObjectsTransforms.Count; i++)
        {
            moveObjectsTransforms[i].position = positions[i];
            moveObjectsTransforms[i].rotation = rotations[i];
        }
    }

}
