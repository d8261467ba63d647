/*
 * getAdjustPos steps offset_dist beyond des_pos along the src-to-des direction, rotated by
 * offset_param degrees around Y, and keeps des_pos height; for example, src (0,0,0), des (10,0,0),
 * no rotation and dist 2 give (12,0,0).
 */
using UnityEngine;

namespace ServerSingleInstance
{
    public static class ServerAlgorithm
    {
        public static Vector3 getAdjustPos(Vector3 src_pos, Vector3 des_pos, float offset_param, float offset_dist)
        {
            Vector3 dir = des_pos - src_pos;
            dir.Normalize();

            if (0 != offset_param)
            {
                dir = Quaternion.Euler(0f, offset_param, 0f) * dir;
                dir.Normalize();
            }

            Vector3 adjust_pos = des_pos + offset_dist * dir;
            adjust_pos.y = des_pos.y;

            return adjust_pos;
        }
    }
}
