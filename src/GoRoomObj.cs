/*
 * Resolves a target room at start: when roomPos is zero, it takes the pos of the last room whose
 * first entry has roomType.
 */
using UnityEngine;


public class GoRoomObj : MonoBehaviour
{
    public RoomEnum roomType;

    public Vector2 roomPos = Vector2.zero;

    public void Start()
    {
        if(roomPos == Vector2.zero)
        {
            foreach(var item in LevelManager.Instance.map.roomList.Values)
            {
                if(item[0].roomType == roomType)
                {
                    roomPos = item[0].pos;
                }
            }
        }
    }
}
