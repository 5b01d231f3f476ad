/*
 * Turns toMatch so that it matches how the cube trans is turned as seen from the main camera.
 * FaceToCamera moves six probe points, one on each side of trans, into world space. It picks the
 * probe nearest the camera (flattened to trans's height) and the probe nearest a point 10 units
 * above trans. It joins the two indices into a two-digit code, which SetRotation maps to local
 * Euler angles for toMatch.
 */
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Index order matters to the switch codes: 0 and 2 are opposite on z, 1 and 3 on x, 4 and 5 on
    /// y.
    /// </summary>
    static Vector3[] checkPoints =
    {
        new Vector3(0,0,-.1f),
        new Vector3(-.1f,0,0),
        new Vector3(0,0,.1f), //Checkpoints to figure ut direction we are facing. If space is off we did not figure correct direction
        new Vector3(.1f,0,0),
        new Vector3(0, .1f, 0),
        new Vector3(0, -.1f, 0),
    };
    public static void FaceToCamera(this Transform trans, Transform toMatch)
    {
        // previousIndexSecond can become -1 when the first probe takes the upward lead, which
        // gives a code with no case.
        int index = -1, indexSecond = -1, previousIndexSecond = 0; //Finding normals of the closest and second closest side
        float distance = 1000, distance2 = 1000f; //Finding closest sides of cube to the camera
        // camFlat drops the camera to trans's height, so the first pick compares only sideways
        // distance.
        Vector3 cam = Camera.main.transform.position, camFlat = new Vector3(cam.x,trans.position.y, cam.z),
        camUp = new Vector3(trans.position.x, trans.position.y + 10, trans.position.z);

        Vector3[] positions = new Vector3[checkPoints.Length];
        for (int i = 0; i < checkPoints.Length; i++)
        {
            positions[i] = trans.TransformPoint(checkPoints[i]);
            float tempD = Vector3.Distance(camFlat, positions[i]);
            if (distance > tempD)
            {
                distance = tempD;
                index = i;
            }
            tempD = Vector3.Distance(camUp, positions[i]);
            if (distance2 > tempD)
            {
                distance2 = tempD;
                // previousIndexSecond keeps the upward face that led before this one, as a fallback.
                previousIndexSecond = indexSecond;
                indexSecond = i; //Finding closest and second closest sides of cube to the camera
            }
        }

        // The code is index*10+indexSecond, e.g. front probe 1 with upward probe 4 gives 14, which
        // is y=90. If that pair has no case, the earlier upward leader is tried; if that fails
        // too, toMatch is left as it is.
        if (!SetRotation(index * 10 + indexSecond, toMatch))
            SetRotation(index * 10 + previousIndexSecond, toMatch);
    }
    static bool SetRotation(int combo, Transform toSet)
    {
        Vector3 eulerRotation = Vector3.zero;
        // A leading zero such as 04 just marks front face 0. Every front face has four cases for
        // the remaining perpendicular upward faces, with z turning in 90-degree steps.
        switch (combo)
        {
            case 04: break;
            case 01: eulerRotation.z = 90;  break;
            case 05: eulerRotation.z = 180; break;
            case 03: eulerRotation.z = 270; break;

            case 14: eulerRotation.y = 090; break;
            case 12: eulerRotation.y = 090; eulerRotation.z = 90;  break;
            case 15: eulerRotation.y = 090; eulerRotation.z = 180; break;
            case 10: eulerRotation.y = 090; eulerRotation.z = 270; break;

            case 24: eulerRotation.y = 180; break;
            case 23: eulerRotation.y = 180; eulerRotation.z = 90; break;
            case 25: eulerRotation.y = 180; eulerRotation.z = 180; break;
            case 21: eulerRotation.y = 180; eulerRotation.z = 270; break;

            case 34: eulerRotation.y = 270; break;
            case 30: eulerRotation.y = 270; eulerRotation.z = 90; break;
            case 35: eulerRotation.y = 270; eulerRotation.z = 180; break;
            case 32: eulerRotation.y = 270; eulerRotation.z = 270; break;

            case 42: eulerRotation.x = 090; break;
            case 41: eulerRotation.x = 090; eulerRotation.z = 90; break;
            case 40: eulerRotation.x = 090; eulerRotation.z = 180; break;
            case 43: eulerRotation.x = 090; eulerRotation.z = 270; break;

            case 50: eulerRotation.x = 270; break;
            case 51: eulerRotation.x = 270; eulerRotation.z = 90; break;
            case 52: eulerRotation.x = 270; eulerRotation.z = 180; break;
            case 53: eulerRotation.x = 270; eulerRotation.z = 270; break;

            // Codes whose two faces are the same or opposite land here and set nothing.
            default: return false;
        }
        toSet.localEulerAngles = eulerRotation;
        return true;
    }
}
