/*
 * A plain holder for one text string.
 */
using UnityEngine;

public class InviteClass
{
    public string text;
}
