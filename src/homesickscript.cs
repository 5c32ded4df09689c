/*
 * Keeps a list of home positions and, once a second, finds the home nearest the player. FStart
 * copies FirstHome's position and angles into startPosRot and prevPos, puts a zero home at the
 * front of homeCoords and starts two coroutines. One reads the save ID from FirstHome after a
 * short real-time wait; the other repeats DoCheckClosest while the component is enabled.
 * GenerateHome appends further homes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class homesickscript : MonoBehaviour
{
    public float dist;
    public float nextDist;
    public List<posRotd> homeCoords;
    public posRotd startPosRot;
    public Transform FirstHome;
    public tosaveitemscript tosave;
    public uint ID;
    public Vector3d prevPos;
    public bool gotId;
    public Transform MoveTo;
    private void Awake()
    {
        // nextDist grows by dist with each GenerateHome, so with dist 500 it reads 1500 after two
        // generated homes.
        nextDist = dist;
    }
    public void FStart()
    {
        Debug.Log("homesickscript FStart()");
        startPosRot.pos.x = FirstHome.position.x;
        startPosRot.pos.y = FirstHome.position.y;
        startPosRot.pos.z = FirstHome.position.z;
        startPosRot.rot.x = FirstHome.eulerAngles.x;
        startPosRot.rot.y = FirstHome.eulerAngles.y;
        startPosRot.rot.z = FirstHome.eulerAngles.z;
        prevPos.x = startPosRot.pos.x;
        prevPos.y = startPosRot.pos.y;
        prevPos.z = startPosRot.pos.z;
        posRotd newPosRot = new posRotd();
        newPosRot.pos.x = 0;
        newPosRot.pos.y = 0;
        newPosRot.pos.z = 0;
        newPosRot.rot.y = 0;
        // The inserted home has zero position and heading, so when it is the nearest, the offset
        // is startPosRot.pos unrotated.
        homeCoords.Insert(0, newPosRot);
        StartCoroutine(IDSet());
        StartCoroutine(CheckClosest());
    }
    IEnumerator IDSet()
    {
        // The wait uses real time, so a paused time scale does not delay reading the ID.
        yield return new WaitForSecondsRealtime(0.1f);
        tosave = FirstHome.GetComponent<tosaveitemscript>();
        ID = tosave.idInSave;
        gotId = true;
    }
    public void GenerateHome(double x, double y, double z, float r)
    {
        nextDist += dist;
        posRotd newPosRot = new posRotd();
        newPosRot.pos.x = x;
        newPosRot.pos.y = y;
        newPosRot.pos.z = z;
        newPosRot.rot.y = r;
        homeCoords.Add(newPosRot);
    }
    IEnumerator CheckClosest()
    {
        while (enabled)
        {
            yield return new WaitForSeconds(1);
            DoCheckClosest();
        }
    }
    public void DoCheckClosest()
    {
        double minVal = double.MaxValue;
        int minInt = -1;
        Vector3d playerPos = mainscript.GlobalFromUnityPos(mainscript.s.player.transform.position);
        for (int i = 0; i < homeCoords.Count; i++)
        {
            // Squared horizontal distance from the player to home i; the loop stops at the first
            // home farther than the closest so far.
            double nextVal = (playerPos.x - homeCoords[i].pos.x) * (playerPos.x - homeCoords[i].pos.x) + (playerPos.z - homeCoords[i].pos.z) * (playerPos.z - homeCoords[i].pos.z);
            if (nextVal < minVal)
            {
                minVal = nextVal;
                minInt = i;
            }
            else if (nextVal > minVal)
            {
                break;
            }
        }
        if (minInt != -1)
        {
            Vector3 offsetPos = new Vector3((float)startPosRot.pos.x, (float)startPosRot.pos.y, (float)startPosRot.pos.z);
            // startPosRot.pos is turned by the home's heading and added to the home's position;
            // e.g. offset (10, 0, 0) with heading 90 becomes (0, 0, −10), and a home at (1000, 0,
            // 2000) then gives (1000, 0, 1990).
            offsetPos = Quaternion.Euler(0f, (float)homeCoords[minInt].rot.y, 0f) * offsetPos;
            Vector3d nextPos = new Vector3d();
 
            nextPos.x = homeCoords[minInt].pos.x + offsetPos.x;
            nextPos.y = homeCoords[minInt].pos.y + offsetPos.y;
            nextPos.z = homeCoords[minInt].pos.z + offsetPos.z;
        }
    }
}
