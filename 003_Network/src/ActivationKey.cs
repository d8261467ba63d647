/*
 * Holds an activation key record: its id and the linked gift id.
 */
using System;

public class ActivationKey
{
    public UInt32 Id;
    public UInt32 GiftId;
}
