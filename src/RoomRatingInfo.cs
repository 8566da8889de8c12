/*
 * Pairs a Photon RoomInfo with an integer rating so a room and its score travel together.
 */
using Photon;

public class RoomRatingInfo
{
    public int Rating;
    public RoomInfo Info;
    public RoomRatingInfo(RoomInfo roomInfo, int rating)
    {
        Rating = rating;
        Info = roomInfo;
    }
}
