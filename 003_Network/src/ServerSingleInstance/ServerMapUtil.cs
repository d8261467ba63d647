/*
 * Static map helpers for the server side; a height below -1000 counts as invalid, and the default
 * camp is always Country_Empire.
 */
using UnityEngine;

namespace ServerSingleInstance
{
    public static class ServerMapUtil
    {
        public static Country getServerMapDefaultCamp()
        {
            return Country.Country_Empire;
        }

        public static bool IsInMapPoint(Vector3 pos, MapPointType point_type)
        {
            return false;
        }

        public static bool IsInvalidHeight(float height)
        {
            return height < -1000f;
        }

        public static float CheckMapHeight(Vector3 pos)
        {
            return pos.y;
        }
    }
}
