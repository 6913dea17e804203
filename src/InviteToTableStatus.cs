/*
 * Invitation states for a table; NotSent, zero, is the default.
 */
using UnityEngine;
using UnityEngine.UI;


public enum InviteToTableStatus
{
    NotSent = 0,
    Sent = 1,
    Accepted = 2,
    Declined = 3,
}
