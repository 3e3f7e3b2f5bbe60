/*
 * Moves its object along a BezierPath each frame: it advances a normalized distance, has the path
 * evaluate position and rotation, and switches to whichever path Evaluate reports as current.
 */
using UnityEngine;

public class BezierPathController : MonoBehaviour
{
    public BezierPath bezierPath = null;
    float distance;
    float speed = 10;
    private BezierPath.BezierPathPoint pathPoint = new BezierPath.BezierPathPoint();
    // Update is called once per frame
    void Update()
    {
        if (bezierPath)
        {
            pathPoint.position = transform.position;
            pathPoint.rotation = transform.rotation;
            // Distance is a fraction of the path length. For example, speed 10, Length 200 and a
            // 0.02 s frame add 0.001.
            distance += speed * Time.deltaTime / bezierPath.Length;
            bezierPath.Evaluate(distance, ref pathPoint);
            if (pathPoint.currentPath != bezierPath)
            {
                bezierPath = pathPoint.currentPath;
            }
            // Evaluate may move the point onto another path, so the distance is read back from the
            // point rather than kept.
            distance = pathPoint.distanceFromStart;
            transform.position = pathPoint.position;
            transform.rotation = pathPoint.rotation;
        }
    }
}
