/*
 * Each call moves a transform 30% of the way toward the average x,y position of all objects with
 * the given tag, keeping its own z.
 */
using System.Linq;
using UnityEngine;

public class MoveToMiddleOfObjects : ActionBase
{
    public Transform TransformToMove;
    public string ObjectsTag;

    protected override bool Execute()
    {
        var transforms = GameObject.FindGameObjectsWithTag(ObjectsTag).Select(x => x.transform);
        // With no tagged objects the transform stays put, because Average throws on an empty
        // sequence.
        if (!transforms.Any())
        {
            return true;
        }

        float middleX = transforms.Average(x => x.position.x);
        float middleY = transforms.Average(x => x.position.y);

        TransformToMove.position = Vector3.Lerp(
            TransformToMove.position,
            new Vector3(middleX, middleY, TransformToMove.position.z), 
            0.3f);



        return true;
    }
}
