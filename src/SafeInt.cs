/*
 * Stores an int as two offset, scaled longs with new random R and r on every write; IsSafe checks
 * their difference. E.g. 5 with R 100, r 2: 210 and -190, difference 400 = 2·100·2, read as 210/2
 * - 100 = 5.
 */
using System;
using System.Security.Cryptography;

using UnityEngine;

public class SafeInt : SafeVar
{
    long integerBig;
    long integerLittle;

    int R = 0;
    int r = 0;

    public SafeInt()
    {
        Value = 0;
    }

    override public bool IsSafe()
    {
        return integerBig - integerLittle == 2 * R * r;
    }

    public int Value
    {
        set
        {
            R = UnityEngine.Random.Range(100, 100000);
            r = UnityEngine.Random.Range(2, 10);
            integerBig = ((long)value + R) * r;
            integerLittle = ((long)value - R) * r;
        }
        get
        {
            return (int)(integerBig / r - R);
        }
    }
}
