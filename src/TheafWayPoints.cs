/*
 * Turns this object toward each waypoint in turn, waits pauseDuration seconds once it is within
 * 1.5 units, then moves on to the next, and starts over at the first when loop is set. It only
 * sets rotation and never changes position here.
 */
using UnityEngine;

public class TheafWayPoints : MonoBehaviour {
    public Transform[] _wayPoints;
    public bool loop = true;
    public int dampingLook = 4;

    public float pauseDuration;
    /// <summary>
    /// Zero means no wait has started; patrol stores Time.time here on arrival.
    /// </summary>
    float curTime;

    private int currentWayPoint;

    void Update()
    {
        if (currentWayPoint < _wayPoints.Length)
        {
            patrol();
        }
        else
        {
            if (loop)
            {
                currentWayPoint = 0;
            }
        }
    }
    void patrol()
    {
        Vector3 nextWayPoint = _wayPoints[currentWayPoint].position;
        // Uses this object's own height for the target, so the turn stays level.
        nextWayPoint.y = transform.position.y;
        Vector3 dirOfWayPoint = nextWayPoint - transform.position;
        if (dirOfWayPoint.magnitude < 1.5)
        {
            if (curTime == 0)
            {
                curTime = Time.time;
            }
            if (Time.time - curTime >= pauseDuration)
            {
                Debug.Log("increasing waypoint");
                currentWayPoint++;
                curTime = 0;
            }
        }
        else
        {
            Quaternion rotation = Quaternion.LookRotation(nextWayPoint - transform.position);
            // The blend factor grows with dampingLook; at 60 fps with the default 4, each frame
            // covers about 0.067 of the remaining turn.
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * dampingLook);
        }
    }
}
