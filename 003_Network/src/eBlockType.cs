/*
 * Defines block-type values as distinct single bits, so several can be combined and tested with
 * bitwise operators.
 */
using UnityEngine;
enum eBlockType
{
    eBlockBussiness  = 0x00000001,
    eBlockNeutral    = 0x00000002,
    eBlockSafe       = 0x00000004,
    eBlockWalk       = 0x00000008,
    eBlockAvoid      = 0x00000010,
    eBlockDynamic    = 0x00000020,
    eBlockFight         =0x00000040,
}
