/*
 * Player skill logic that only passes the player to its base constructor.
 */
using UnityEngine;

namespace PlayerLogic
{
    class ServerPlayerLogic_Skill : ServerPlayerLogic
    {
        public ServerPlayerLogic_Skill(EntityPlayerServerLogicComponent player)
            : base(player)
        {
        }
    }
}
