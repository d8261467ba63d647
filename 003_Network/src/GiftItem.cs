/*
 * Holds one gift item: item id, count and probability.
 */
using System;

public class GiftItem
{
    public UInt32 id;
    public UInt32 Item;
    public UInt32 Num;
    public UInt32 Probability;
}
